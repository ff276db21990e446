using System;
using System.Linq;
using System.Reflection;
using Ellano.Dependency;
using Ellano.Platform.Data;
using Ellano.Platform.Integrations.Requests;
using Ellano.Platform.Managers;
using Unity;

namespace Ellano.Platform.Integrations.Managers
{
    /// <summary>
    /// Runs the data API of an integration call through the data sources part's IDataApiManager
    /// (found by name among the loaded assemblies: this part does not reference it), with
    /// IsIntegration set so that the data API runs itself rather than coming back here.
    /// </summary>
    internal class IntegratorManager : BaseManager, IIntegratorManager
    {
        private const string DataApiManagerType = "Ellano.Platform.DataSources.Managers.IDataApiManager";

        public ActionResponse ExecuteIntegratorService(ActionRequest request, ExecuteService service)
        {
            var contract = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(DataApiManagerType)).FirstOrDefault(t => t != null);
            if (contract == null)
            {
                return ActionResponse.CreateErrorResponse(GetErrorCode(GetType().Name, MethodBase.GetCurrentMethod().Name, ""), DataApiManagerType + " is not loaded.");
            }
            var manager = DependencyConfig.GetContainer().Resolve(contract);
            dynamic options = service.SetOptions ?? service.GetOptions;
            options.IsIntegration = true;
            options.DataApiId = service.DataApiInfo.DataApiId;
            if (service.SetOptions != null)
            {
                return (ActionResponse)Run(contract, manager, "Set", request, (object)options);
            }
            var response = (SelectResponse)Run(contract, manager, "Get", SelectRequest.FromRequest(request), (object)options);
            return new ActionResponse { Code = response.Code, Message = response.Message, Result = response.Result, Errors = response.Errors, Status = response.Status, TotalRecords = response.TotalRecords };
        }

        private static object Run(Type contract, object manager, string method, object request, object options)
        {
            return contract.GetMethod(method, new[] { request.GetType(), options.GetType() }).Invoke(manager, new[] { request, options });
        }
    }
}
