using System;
using System.Collections.Generic;

namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// A setting of a data source provider to save.
    /// </summary>
    public class DataSourceSetting
    {
        public long SettingId { get; set; }
        public string SettingName { get; set; }
        public string SettingValue { get; set; }
        public long DataSourceProviderId { get; set; }
    }
}
