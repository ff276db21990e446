namespace Ellano.Data
{
    /// <summary>
    /// Which registered database a command runs on, and the transaction it joins (may be null).
    /// </summary>
    public class ConnectionInfo
    {
        public string DatabaseId { get; set; }
        public DataTransaction Transaction { get; set; }
    }
}
