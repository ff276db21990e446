using System.Collections.Generic;

namespace Ellano.Data
{
    /// <summary>
    /// What a raw list read takes: the table, its columns (null: all) and the page (PageSize 0: all rows).
    /// </summary>
    public class GetOptions
    {
        public string TableName { get; set; }
        public List<string> Columns { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
    }
}
