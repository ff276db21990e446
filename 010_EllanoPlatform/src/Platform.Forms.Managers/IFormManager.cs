using System.Dynamic;
using Ellano.Platform.Data;
using Ellano.Platform.Forms.Infos;
using Ellano.Platform.Forms.Providers;

namespace Ellano.Platform.Forms.Managers
{
    /// <summary>
    /// Dynamic forms: look up, save a form's data, export and import a form.
    /// </summary>
    public interface IFormManager
    {
        SelectResponse<Form> GetForm(SelectRequest request, long formId);
        SelectResponse<Form> GetForm(SelectRequest request, string formUniqueId);
        /// <summary>
        /// Saves values through the form; Result is the new primary key.
        /// </summary>
        ActionResponse SaveDynForm(ActionRequest request, long formId, ExpandoObject values);
        FormExport ExportForm(SelectRequest request, int exportType, string installedAppUniqueId, long formId);
        ActionResponse<Form> ImportForm(ActionRequest request, FormExport form, bool isDuplicate, bool overwrite);
    }
}
