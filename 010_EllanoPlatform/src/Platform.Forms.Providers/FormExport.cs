namespace Ellano.Platform.Forms.Providers
{
    /// <summary>
    /// A form as exported for import elsewhere (XML-serializable).
    /// </summary>
    public class FormExport
    {
    }
}
