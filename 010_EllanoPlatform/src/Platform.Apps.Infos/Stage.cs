using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.Apps.Infos
{
    /// <summary>
    /// A workflow stage; StageStatusId 3 is the status that triggers actions.
    /// </summary>
    public class Stage
    {
        public long StageId { get; set; }
        public int StageStatusId { get; set; }

        [TableName]
        public string __TableName { get { return "ellanoapps_stages"; } }
    }
}
