-- The platform's own tables: tenants, their users (identities) and sessions.
create table if not exists ellano_tenants (
    tenantid bigint primary key,
    tenantname text not null
);

create table if not exists ellano_identities (
    userid bigserial primary key,
    username text not null,
    tenantid bigint not null references ellano_tenants (tenantid),
    permissionlevel integer not null default 0
);

-- A static session does not expire; tests and services sign in with one.
create table if not exists ellano_sessions (
    sessionid text primary key,
    userid bigint not null references ellano_identities (userid),
    tenantid bigint not null references ellano_tenants (tenantid),
    isstatic boolean not null default false
);
