namespace Ellano.Data.ORM
{
    /// <summary>
    /// A row named by table, key column and key value.
    /// </summary>
    public class EntityOptions
    {
        public object Id { get; set; }
        public string PkColumn { get; set; }
        public string TableName { get; set; }
    }
}
