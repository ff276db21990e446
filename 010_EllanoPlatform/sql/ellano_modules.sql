-- The tables of the platform modules: forms and document properties, reports, installed apps and
-- stages, connected tenants (read from the common store) and replication sources.
set client_min_messages = warning;

-- A dynamic form: its records go to the table tablename, keyed by primarykeycolumn.
create table if not exists ellanoforms_forms (
    formid bigserial primary key,
    formname text,
    formuniqueid text,
    tablename text,
    primarykeycolumn text,
    installedappid bigint not null default 0
);

-- A property (column docpropertyname) of a document type (table proptablename).
create table if not exists ellanoforms_docproperties (
    docpropertyid bigserial primary key,
    doctypeid bigint not null default 0,
    proptablename text,
    docpropertyname text
);

-- A report: its stored query (reportquery) and how it is shown.
create table if not exists ellanoanalytics_reports (
    reportid bigserial primary key,
    reportname text,
    uniqueid text,
    reporttypeid int not null default 0,
    datalistid bigint not null default 0,
    reportgroupid bigint not null default 0,
    reportcolumns text,
    chartcolumns text,
    reportquery text,
    sortcolumns text,
    datasourceid bigint not null default 0,
    installedappid bigint not null default 0
);

create table if not exists ellanoapps_installedapps (
    installedappid bigserial primary key,
    uniqueid text
);

create table if not exists ellanoapps_stages (
    stageid bigserial primary key,
    stagestatusid int not null default 0
);

-- A tenant database connected to the common store; nsdbconstr names its database.
create table if not exists ellanocommon_connectedtenants (
    connectedtenantid bigserial primary key,
    connectiontypeid int not null default 0,
    nsdbconstr text
);

create table if not exists ellanoreplication_sources (
    sourceid bigserial primary key,
    sourcename text
);
