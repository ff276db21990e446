using System;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of a relational table: __Id is its bigserial key; a new entity (or id 0) is inserted,
    /// any other updated. The audit columns are written where the table has them.
    /// </summary>
    public abstract class BaseEntity
    {
        public long __Id { get; set; }
        public bool __IsNewEntity { get; set; }
        public long createdby { get; set; }
        public DateTime? createddate { get; set; }
        public int statusid { get; set; }
    }

    /// <summary>
    /// A row of a document-style ("ns") table: __Id is its text key, generated when empty.
    /// </summary>
    public abstract class NsBaseEntity
    {
        public string __Id { get; set; }
        public bool __IsNewEntity { get; set; }
    }
}
