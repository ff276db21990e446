/*
 * Maps a replication source row, which SourceManager finds by SourceName.
 */
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.Replication.Infos
{
    public class Source
    {
        public long SourceId { get; set; }
        public string SourceName { get; set; }

        [TableName]
        public string __TableName { get { return "ellanoreplication_sources"; } }
    }
}
