namespace Ellano.Platform.Forms.Providers
{
    /// <summary>
    /// A form as exported for import elsewhere (XML-serializable).
    /// </summary>
    public class FormExport
    {
        public string FormName { get; set; }
        public string FormUniqueId { get; set; }
        public string TableName { get; set; }
        public string PrimaryKeyColumn { get; set; }
        public string InstalledAppUniqueId { get; set; }
    }
}
