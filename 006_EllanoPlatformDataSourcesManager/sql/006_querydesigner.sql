-- The parts of a designer query as they are read (with the table and column names of their doc
-- properties), and the procedure that creates a data list's flat table. Idempotent.
set client_min_messages = warning;

create or replace view ellanodatasources_datalistcolumns_view as
select c.datalistcolumnid, c.datalistid, c.columnname, c.aliasname, c.datatypeid, c.docpropertyid, c.doctypeid,
       c.createddate, p.proptablename as doctypetablename, p.docpropertyname
from ellanodatasources_datalistcolumns c
left join ellanoforms_docproperties p on p.docpropertyid = c.docpropertyid;

create or replace view ellanodatasources_datalisttables_view as
select t.datalisttableid, t.datalistid, t.doctypeid, t.aliasname, t.createddate,
       (select p.proptablename from ellanoforms_docproperties p where p.doctypeid = t.doctypeid limit 1) as doctypetablename
from ellanodatasources_datalisttables t;

create or replace view ellanodatasources_datalistjoins_view as
select j.datalistjoinid, j.datalistid, j.leftdocpropertyid, j.rightdocpropertyid, j.jointypeid, j.createddate,
       l.proptablename as leftdoctablename, l.docpropertyname as leftdocpropertyname,
       r.proptablename as rightdoctablename, r.docpropertyname as rightdocpropertyname
from ellanodatasources_datalistjoins j
left join ellanoforms_docproperties l on l.docpropertyid = j.leftdocpropertyid
left join ellanoforms_docproperties r on r.docpropertyid = j.rightdocpropertyid;

-- Condition groups and conditions with their operators as the names of the ConditionType and
-- RelationalOperatorType values (src/Enums/QueryEnums.cs), the words BuildQuery writes.
create or replace view ellanodatasources_datalistconditiongroups_view as
select g.datalistconditiongroupid, g.datalistid, g.groupid, g.createddate,
       case g.logicaloperatortype when 1 then 'and' when 2 then 'or' end as logicaloperatortype
from ellanodatasources_datalistconditiongroups g;

create or replace view ellanodatasources_datalistconditions_view as
select c.datalistconditionid, c.datalistid, c.datalistconditiongroupid, c.docpropertyid, c.conditionvalue, c.createddate,
       case c.conditiontype when 1 then 'and' when 2 then 'or' end as conditiontype,
       case c.relationaloperatortype when 1 then 'equal' end as relationaloperatortype
from ellanodatasources_datalistconditions c;

-- Creates the table p_tablename from the rows of p_querystring, or refreshes it when it exists.
create or replace procedure sp_create_refresh_flattable(p_tablename text, p_querystring text)
language plpgsql as $$
begin
    execute format('drop table if exists %I', p_tablename);
    execute format('create table %I as %s', p_tablename, p_querystring);
end;
$$;
