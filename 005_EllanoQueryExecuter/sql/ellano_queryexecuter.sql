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
