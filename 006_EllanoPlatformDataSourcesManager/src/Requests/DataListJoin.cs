/*
 * Holds one designer-query join as plain values: a left and a right document property id, each
 * with its table alias, an int JoinTypeId, and the DataListId the join belongs to.
 */
using System;
using System.Collections.Generic;

namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// A join of a designer query to save.
    /// </summary>
    public class DataListJoin
    {
        public long DataListJoinId { get; set; }
        public long DataListId { get; set; }
        public long LeftDocPropertyId { get; set; }
        public long RightDocPropertyId { get; set; }
        public int JoinTypeId { get; set; }
        public string LeftDocTableAliasName { get; set; }
        public string RightDocTableAliasName { get; set; }
    }
}
