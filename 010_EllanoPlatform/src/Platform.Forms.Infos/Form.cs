using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.Forms.Infos
{
    /// <summary>
    /// A dynamic form: its records go to the table TableName, keyed by PrimaryKeyColumn.
    /// </summary>
    public class Form
    {
        public long FormId { get; set; }
        public string FormName { get; set; }
        public string FormUniqueId { get; set; }
        public string PrimaryKeyColumn { get; set; }
        public string TableName { get; set; }
        public long InstalledAppId { get; set; }

        [TableName]
        public string __TableName { get { return "ellanoforms_forms"; } }
    }
}
