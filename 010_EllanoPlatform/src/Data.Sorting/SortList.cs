using System.Collections.Generic;

namespace Ellano.Data.Sorting
{
    /// <summary>
    /// The sort of a read, first entry first.
    /// </summary>
    public class SortList : List<Sort>
    {
    }
}
