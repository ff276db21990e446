/*
 * Maps one join of a data list between a left and a right doc property, with an int join type and
 * an alias name for each side.
 */
using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_datalistjoins.
    /// </summary>
    public class DataListJoinEntity : BaseEntity
    {
        public long DataListId { get; set; }
        public long LeftDocPropertyId { get; set; }
        public long RightDocPropertyId { get; set; }
        public int JoinTypeId { get; set; }
        /// <summary>
        /// Only the alias names are stored here. The DataListJoin info from the view carries the
        /// doc table and property names instead.
        /// </summary>
        public string LeftDocTableAliasName { get; set; }
        public string RightDocTableAliasName { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datalistjoins";
            }
        }
    }
}
