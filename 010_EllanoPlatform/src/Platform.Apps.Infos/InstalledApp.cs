namespace Ellano.Platform.Apps.Infos
{
    public class InstalledApp
    {
        public long InstalledAppId { get; set; }
        public string UniqueId { get; set; }
    }
}
