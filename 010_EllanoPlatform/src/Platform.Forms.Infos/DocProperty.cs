using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.Forms.Infos
{
    /// <summary>
    /// A property (column) of a document type (table).
    /// </summary>
    public class DocProperty
    {
        public long DocPropertyId { get; set; }
        public long DocTypeId { get; set; }
        public string PropTableName { get; set; }
        public string DocPropertyName { get; set; }

        [TableName]
        public string __TableName { get { return "ellanoforms_docproperties"; } }
    }
}
