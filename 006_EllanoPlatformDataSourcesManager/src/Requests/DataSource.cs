/*
 * Holds a data source to save as settable values: its id, its name, its provider id, and UserId,
 * Password and UserDeviceId kept as plain strings.
 */
using System;
using System.Collections.Generic;

namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// A data source to save.
    /// </summary>
    public class DataSource
    {
        public long DataSourceId { get; set; }
        public string DataSourceName { get; set; }
        public long DataSourceProviderId { get; set; }
        public string UserId { get; set; }
        public string Password { get; set; }
        public string UserDeviceId { get; set; }
    }
}
