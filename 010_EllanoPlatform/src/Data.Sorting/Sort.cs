/*
 * Pairs a column name with a SortOrder as one sort key, which Select quotes and turns into asc or
 * desc.
 */
using Ellano.Data.Enums;

namespace Ellano.Data.Sorting
{
    public class Sort
    {
        public Sort(string column, SortOrder order)
        {
            Column = column;
            Order = order;
        }

        public string Column { get; set; }
        public SortOrder Order { get; set; }
    }
}
