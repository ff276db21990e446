using Ellano.Data.Sql;

namespace Ellano.Platform.Data
{
    /// <summary>
    /// Base of the read models. The table comes from the info's [TableName] property.
    /// </summary>
    public abstract class BaseInfo
    {
        public virtual Select GetQuery()
        {
            return new Select(Ellano.Data.ORM.TableMap.GetTableName(GetType())).AllColumns();
        }
    }

    /// <summary>
    /// Base of the read models that are not plain table reads.
    /// </summary>
    public abstract class NBaseInfo : BaseInfo
    {
    }
}
