-- The stored scripts TenantProcedureExcution runs when a stage is reached, found by their versionguid.
create table if not exists ellano_tenantprocedure (
    procedureappid bigserial primary key,
    name text,
    description text,
    executiontype integer,
    parenttenantid bigint,
    commondbid bigint,
    childtenantids text,
    query text,
    versionguid text,
    createddate timestamp default now()
);

-- A database where a script failed, saved through the form
-- Ellano_Platform_Apps_TenantProcedure_App_TenantProcedure_CreateQueryExecutionForm.
create table if not exists ellano_queryexecution (
    queryexecutionid bigserial primary key,
    errormessage text,
    dbname text,
    procedureappid bigint,
    createddate timestamp default now()
);
