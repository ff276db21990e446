/*
 * The two directions of a sort; Select writes Descending as desc and anything else as asc.
 */
namespace Ellano.Data.Enums
{
    public enum SortOrder
    {
        Ascending,
        Descending
    }
}
