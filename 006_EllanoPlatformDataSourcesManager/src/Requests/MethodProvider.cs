namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// A manager method to save as a method provider, keyed by UniqueId.
    /// </summary>
    public class MethodProvider
    {
        public string MethodName { get; set; }
        public string UniqueId { get; set; }
        public int RequestTypeId { get; set; }
        public string ParamTypes { get; set; }
        public string SystemName { get; set; }
        public string RequestJson { get; set; }
    }
}
