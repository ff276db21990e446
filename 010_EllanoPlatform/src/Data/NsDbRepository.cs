namespace Ellano.Data
{
    /// <summary>
    /// The repository of the document-style ("ns") tables: text keys, generated when empty. It
    /// works like the default repository; the key type comes from the entity's __Id.
    /// </summary>
    public class NsDbRepository : Ellano.Platform.Data.Repository
    {
    }
}
