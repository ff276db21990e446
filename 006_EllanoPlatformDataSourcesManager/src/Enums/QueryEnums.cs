namespace Ellano.Platform.DataSources.Enums
{
    /// <summary>
    /// How conditions and condition groups of a designer query are joined; the names are the SQL
    /// keywords written between them.
    /// </summary>
    public enum ConditionType
    {
        and = 1,
        or = 2
    }

    /// <summary>
    /// The comparison of a designer-query condition.
    /// </summary>
    public enum RelationalOperatorType
    {
        equal = 1
    }

    /// <summary>
    /// The join of two designer-query tables; the name is the SQL keyword.
    /// </summary>
    public enum JoinType
    {
        inner = 1
    }
}
