using System;
using System.Collections.Generic;
using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// A table of a designer query, with the table name of its doc type, read from ellanodatasources_datalisttables_view.
    /// </summary>
    public class DataListTable : BaseInfo, IInfo
    {
        #region Properties
        public long DataListTableId { get; set; }
        public long DataListId { get; set; }
        public long DocTypeId { get; set; }
        public string AliasName { get; set; }
        public string DocTypeTableName { get; set; }
        #endregion
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datalisttables_view";
            }
        }
        public enum Property
        {
            DataListId
        }
    }
}
