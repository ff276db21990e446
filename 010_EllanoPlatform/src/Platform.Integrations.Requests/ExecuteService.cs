namespace Ellano.Platform.Integrations.Requests
{
    /// <summary>
    /// An integration call: the data API (DataApiInfo) and the options of the Get or Set that
    /// started it. Their types belong to the data sources part, so they are held as dynamic.
    /// </summary>
    public class ExecuteService
    {
        public dynamic GetOptions { get; set; }
        public dynamic SetOptions { get; set; }
        public dynamic DataApiInfo { get; set; }
        public string RequestUrl { get; set; }
    }
}
