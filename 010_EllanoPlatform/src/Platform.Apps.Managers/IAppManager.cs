/*
 * Declares the two installed-app lookups, by numeric id and by unique id; ReportManager reaches
 * the implementation through DependencyConfig.Resolve.
 */
using Ellano.Platform.Apps.Infos;
using Ellano.Platform.Data;

namespace Ellano.Platform.Apps.Managers
{
    /// <summary>
    /// Installed apps.
    /// </summary>
    public interface IAppManager
    {
        SelectResponse<InstalledApp> GetInstalledApp(SelectRequest request, long installedAppId);
        SelectResponse<InstalledApp> GetInstalledApp(SelectRequest request, string uniqueId);
    }
}
