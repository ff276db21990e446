/*
 * Looks up one installed app either by its numeric id or by its unique id. Each time it puts a
 * single equality condition on the request and reads the row through BaseManager's GetSingle;
 * ImportReport uses the unique-id form.
 */
using Ellano.Data.Expressions;
using Ellano.Platform.Apps.Infos;
using Ellano.Platform.Data;
using Ellano.Platform.Managers;

namespace Ellano.Platform.Apps.Managers
{
    /// <summary>
    /// Installed apps (table ellanoapps_installedapps).
    /// </summary>
    internal class AppManager : BaseManager, IAppManager
    {
        public SelectResponse<InstalledApp> GetInstalledApp(SelectRequest request, long installedAppId)
        {
            request.Filter(Exp.Eq("InstalledAppId", installedAppId));
            return GetSingle<InstalledApp>(request);
        }

        public SelectResponse<InstalledApp> GetInstalledApp(SelectRequest request, string uniqueId)
        {
            request.Filter(Exp.Eq("UniqueId", uniqueId));
            return GetSingle<InstalledApp>(request);
        }
    }
}
