/*
 * Maps rows of the procedures table to a typed record that the action provider loads by version
 * guid and reads for its script, execution type and child tenant ids. GetQuery selects all columns
 * from the table named by __TableName, and GetDefaultSort orders by createddate ascending. The
 * Property enum supplies the filter column names through its member names.
 */
using Ellano.Data.Extensions.Attributes;
using Ellano.Data.Sorting;
using Ellano.Data.Sql;
using Ellano.Platform.Data;

namespace Ellano.QueryExecuter.Infos
{
    /// <summary>
    /// One stored database script, read from ellano_tenantprocedure and looked up by its version
    /// guid.
    /// </summary>
    internal class TenantProcedure : BaseInfo, IInfo
    {
        #region Properties
        public long ProcedureAppId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The action provider runs 2 on common databases and 3 on connected tenants; any other
        /// value runs nothing.
        /// </summary>
        public int ExecutionType { get; set; }

        public long ParentTenantId { get; set; }

        public long CommonDBId { get; set; }

        public string ChildTenantIds { get; set; }

        public string Query { get; set; }

        #endregion
       [TableName]
        public  string __TableName
        {
            get
            {
                return "ellano_tenantprocedure";
            }
        }
        public enum Property
        {
            ProcedureAppId,
            Name,
            Description,
            ExecutionType,
            ParentTenantId,
            CommonDBId,
            ChildTenantId,
            Query,
            VersionGuid
        }
        public SortList GetDefaultSort()
        {
            SortList sort = new SortList();
            sort.Add(new Sort("createddate", Data.Enums.SortOrder.Ascending));
            return sort;
        }
        public override Select GetQuery()
        {
            return (new Select(__TableName)).AllColumns();
        }
    }
}
