using Ellano.Platform.Data;
using Ellano.Platform.Integrations.Requests;

namespace Ellano.Platform.Integrations.Managers
{
    /// <summary>
    /// Runs a data API of the integration type (a call to an outside service).
    /// </summary>
    public interface IIntegratorManager
    {
        ActionResponse ExecuteIntegratorService(ActionRequest request, ExecuteService service);
    }
}
