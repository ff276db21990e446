namespace Ellano.Platform.Forms.Infos
{
    public class Form
    {
        public long FormId { get; set; }
        public string FormName { get; set; }
        public string FormUniqueId { get; set; }
        public string PrimaryKeyColumn { get; set; }
    }
}
