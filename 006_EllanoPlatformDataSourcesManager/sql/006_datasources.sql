-- Tables and views of the data sources part (006): the data-API catalogue, its logs and queue,
-- data lists and data sources. Idempotent: run on every database at every start.

set client_min_messages = warning;
-- Data-API catalogue
create table if not exists ellanodatasources_methodproviders (
    methodproviderid bigserial primary key,
    uniqueid text,
    methodname text,
    requesttypeid int not null default 0,
    paramtypes text,
    systemname text,
    requestjson text,
    createddate timestamp default now()
);

create table if not exists ellanodatasources_dataapis (
    dataapiid bigserial primary key,
    uniqueid text,
    methodproviderid bigint not null default 0,
    installedappid bigint not null default 0,
    packagename text,
    appname text,
    modulename text,
    methodname text,
    apiname text,
    description text,
    requesttypeid int not null default 0,
    executiontypeid int not null default 0,
    apitypeid int not null default 0,
    idvalue text,
    isdefault boolean not null default false,
    hasidvalue boolean not null default false,
    enablelog boolean not null default false,
    mappingjson text,
    staticfilter text,
    fromurl text,
    paramname1 text,
    paramname2 text,
    paramname3 text,
    paramname4 text,
    paramname5 text,
    paramname6 text,
    paramname7 text,
    paramname8 text,
    createddate timestamp default now()
);

-- A data API as it is read: with the manager type, parameter types and C# method name of its
-- method provider.
create or replace view ellanodatasources_dataapis_view as
select d.dataapiid, d.uniqueid, d.methodproviderid, d.installedappid, d.packagename, d.appname,
       d.modulename, d.methodname, d.apiname, d.description, d.requesttypeid, d.executiontypeid,
       d.apitypeid, d.idvalue, d.isdefault, d.hasidvalue, d.enablelog, d.mappingjson, d.staticfilter,
       d.fromurl, d.paramname1, d.paramname2, d.paramname3, d.paramname4, d.paramname5, d.paramname6,
       d.paramname7, d.paramname8, d.createddate,
       mp.systemname, mp.paramtypes, mp.methodname as methodfullname, mp.uniqueid as methodprovideruniqueid
from ellanodatasources_dataapis d
left join ellanodatasources_methodproviders mp on mp.methodproviderid = d.methodproviderid;

-- Data-API logs, their items and the API queue (document-style: text keys)
create table if not exists ellanodatasources_dataapilogs (
    dataapilogid text primary key,
    uniqueid bigint not null default 0,
    dataapiid bigint not null default 0,
    apiname text,
    apitypeid int not null default 0,
    apitype text,
    requesttypeid int not null default 0,
    requesttype text,
    statuscode int not null default 0,
    status text,
    tenantname text,
    identity text,
    requesturl text,
    requestobject text,
    responseobject text,
    idvalue text,
    parameters text,
    refid bigint not null default 0,
    refguid text,
    remotepkid text,
    pkid bigint not null default 0,
    refcolumnname1 text,
    refcolumnname2 text,
    refcolumnname3 text,
    refcolumnname4 text,
    refcolumnvalue1 text,
    refcolumnvalue2 text,
    refcolumnvalue3 text,
    refcolumnvalue4 text,
    exceptionmessage text,
    errorcode text,
    innerexception text,
    stacktrace text,
    createddate timestamp default now()
);

create table if not exists ellanodatasources_apilogitems (
    apilogitemid text primary key,
    uniqueid bigint not null default 0,
    dataapilogid text,
    dataapiloguniqueid bigint not null default 0,
    dataapiid bigint not null default 0,
    apiname text,
    apitypeid int not null default 0,
    apitype text,
    requesttypeid int not null default 0,
    requesttype text,
    statuscode int not null default 0,
    status text,
    tenantname text,
    identity text,
    requesturl text,
    requestobject text,
    responseobject text,
    idvalue text,
    parameters text,
    refid bigint not null default 0,
    refguid text,
    remotepkid text,
    pkid bigint not null default 0,
    refcolumnname1 text,
    refcolumnname2 text,
    refcolumnname3 text,
    refcolumnname4 text,
    refcolumnvalue1 text,
    refcolumnvalue2 text,
    refcolumnvalue3 text,
    refcolumnvalue4 text,
    exceptionmessage text,
    errorcode text,
    innerexception text,
    stacktrace text,
    createddate timestamp default now()
);

create table if not exists ellanodatasources_apiqueues (
    apiqueueid text primary key,
    methodname text,
    apistatusid int not null default 0,
    apistatus text,
    tenantname text,
    identity text,
    headers text,
    requesturl text,
    requestobject text,
    responsestatus text,
    remotepkid text,
    refid bigint not null default 0,
    refcolumnname1 text,
    refcolumnname2 text,
    refcolumnname3 text,
    refcolumnname4 text,
    refcolumnvalue1 text,
    refcolumnvalue2 text,
    refcolumnvalue3 text,
    refcolumnvalue4 text,
    createddate timestamp default now()
);

-- Data sources
create table if not exists ellanodatasources_datasourceproviders (
    datasourceproviderid bigserial primary key,
    uniqueid text,
    providerclass text,
    providertype text,
    datasourceprovidername text,
    createdby bigint,
    statusid int,
    createddate timestamp default now()
);

create table if not exists ellanodatasources_sourcesettingoptions (
    sourcesettingoptionid bigserial primary key,
    uniqueid text,
    settingname text,
    value text,
    datasourceproviderid bigint not null default 0,
    createdby bigint,
    statusid int,
    createddate timestamp default now()
);

create table if not exists ellanodatasources_datasources (
    datasourceid bigserial primary key,
    uniqueid text,
    datasourcename text,
    datasourceproviderid bigint not null default 0,
    userid text,
    password text,
    userdeviceid text,
    createddate timestamp default now()
);

create table if not exists ellanodatasources_datasourcesettings (
    settingid bigserial primary key,
    settingname text,
    settingvalue text,
    datasourceproviderid bigint not null default 0,
    createddate timestamp default now()
);

-- Data lists and their designer queries
create table if not exists ellanodatasources_datalists (
    datalistid bigserial primary key,
    uniqueid text,
    datalistname text,
    datalisttypeid int not null default 0,
    datasourceid bigint not null default 0,
    querystring text,
    columnstring text,
    replacequerystring text,
    querytypeid int not null default 0,
    searchcolumns text,
    contactcolumns text,
    parameters text,
    sortby text,
    isstoredprocedure boolean not null default false,
    storedprocedurename text,
    providerclass text,
    startingdate timestamp,
    nextrundate timestamp,
    tenuretype text,
    tenuretypeid int not null default 0,
    tenurevalue int not null default 0,
    scheduler text,
    onevent text,
    flattablename text,
    isflattable boolean not null default false,
    createdby bigint,
    statusid int,
    createddate timestamp default now()
);

create table if not exists ellanodatasources_datalistcolumns (
    datalistcolumnid bigserial primary key,
    datalistid bigint not null default 0,
    columnname text,
    aliasname text,
    datatypeid int not null default 0,
    docpropertyid bigint not null default 0,
    doctypeid bigint not null default 0,
    createddate timestamp default now()
);

create table if not exists ellanodatasources_datalisttables (
    datalisttableid bigserial primary key,
    datalistid bigint not null default 0,
    doctypeid bigint not null default 0,
    aliasname text,
    createddate timestamp default now()
);

create table if not exists ellanodatasources_datalistjoins (
    datalistjoinid bigserial primary key,
    datalistid bigint not null default 0,
    leftdocpropertyid bigint not null default 0,
    rightdocpropertyid bigint not null default 0,
    jointypeid int not null default 0,
    leftdoctablealiasname text,
    rightdoctablealiasname text,
    createddate timestamp default now()
);

create table if not exists ellanodatasources_datalistconditiongroups (
    datalistconditiongroupid bigserial primary key,
    datalistid bigint not null default 0,
    groupid bigint not null default 0,
    logicaloperatortype int not null default 0,
    createddate timestamp default now()
);

create table if not exists ellanodatasources_datalistconditions (
    datalistconditionid bigserial primary key,
    datalistid bigint not null default 0,
    datalistconditiongroupid bigint not null default 0,
    docpropertyid bigint not null default 0,
    conditiontype int not null default 0,
    conditionvalue text,
    relationaloperatortype int not null default 0,
    createddate timestamp default now()
);
