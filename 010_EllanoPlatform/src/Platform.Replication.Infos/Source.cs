namespace Ellano.Platform.Replication.Infos
{
    public class Source
    {
        public long SourceId { get; set; }
        public string SourceName { get; set; }
    }
}
