/*
 * Maps one doc type used by a data list, under an alias name. DataListColumnEntity and
 * DataListJoinEntity also carry doc type ids or alias names for the same list.
 */
using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_datalisttables.
    /// </summary>
    public class DataListTableEntity : BaseEntity
    {
        public long DataListId { get; set; }
        public long DocTypeId { get; set; }
        public string AliasName { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datalisttables";
            }
        }
    }
}
