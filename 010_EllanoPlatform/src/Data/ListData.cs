namespace Ellano.Data
{
    /// <summary>
    /// Rows of a GetList(GetOptions) as a JSON array, and the number of rows the filter matches.
    /// </summary>
    public class ListData
    {
        public string Data { get; set; }
        public long Count { get; set; }
    }
}
