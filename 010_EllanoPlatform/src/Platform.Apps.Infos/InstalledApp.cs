/*
 * Maps an installed app row, which AppManager reads by numeric id or by unique id.
 */
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.Apps.Infos
{
    public class InstalledApp
    {
        public long InstalledAppId { get; set; }
        public string UniqueId { get; set; }

        [TableName]
        public string __TableName { get { return "ellanoapps_installedapps"; } }
    }
}
