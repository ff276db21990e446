/*
 * Read model for one designer-query join, taken from a view. It holds both joined doc property
 * ids, the int join type, and each side's doc table and property names.
 */
using System;
using System.Collections.Generic;
using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// A join of a designer query: the two doc properties it joins and their tables, read from ellanodatasources_datalistjoins_view.
    /// </summary>
    public class DataListJoin : BaseInfo, IInfo
    {
        #region Properties
        public long DataListJoinId { get; set; }
        public long DataListId { get; set; }
        public long LeftDocPropertyId { get; set; }
        public long RightDocPropertyId { get; set; }
        public int JoinTypeId { get; set; }
        /// <summary>
        /// The view gives full doc table names, while DataListJoinEntity stores only alias names
        /// for each side.
        /// </summary>
        public string LeftDocTableName { get; set; }
        public string RightDocTableName { get; set; }
        public string LeftDocPropertyName { get; set; }
        public string RightDocPropertyName { get; set; }
        #endregion
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datalistjoins_view";
            }
        }
        /// <summary>
        /// DataListId is its only member, so joins are named per data list.
        /// </summary>
        public enum Property
        {
            DataListId
        }
    }
}
