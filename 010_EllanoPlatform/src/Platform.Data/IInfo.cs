using Ellano.Data.Sql;

namespace Ellano.Platform.Data
{
    /// <summary>
    /// A read model: it names the query that reads it.
    /// </summary>
    public interface IInfo
    {
        Select GetQuery();
    }
}
