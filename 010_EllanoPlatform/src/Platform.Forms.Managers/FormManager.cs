using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Text.Json;
using Ellano.Data.Expressions;
using Ellano.Data.ORM;
using Ellano.Dependency;
using Ellano.Platform.Apps.Managers;
using Ellano.Platform.Data;
using Ellano.Platform.Forms.Infos;
using Ellano.Platform.Forms.Providers;
using Ellano.Platform.Managers;

namespace Ellano.Platform.Forms.Managers
{
    /// <summary>
    /// Dynamic forms (table ellanoforms_forms). A form's values are saved as a record of the
    /// form's table.
    /// </summary>
    internal class FormManager : BaseManager, IFormManager
    {
        public SelectResponse<Form> GetForm(SelectRequest request, long formId)
        {
            request.Filter(Exp.Eq("FormId", formId));
            return GetSingle<Form>(request);
        }

        public SelectResponse<Form> GetForm(SelectRequest request, string formUniqueId)
        {
            request.Filter(Exp.Eq("FormUniqueId", formUniqueId));
            return GetSingle<Form>(request);
        }

        /// <summary>
        /// Inserts the values as a record of the form's table, or updates the record whose key the
        /// values carry (a key of 0 or empty inserts). Values whose name is no column of the table
        /// are not written. Result: the record's key.
        /// </summary>
        public ActionResponse SaveDynForm(ActionRequest request, long formId, ExpandoObject values)
        {
            var form = GetForm(SelectRequest.FromRequest(request), formId).Result;
            if (form == null)
            {
                return ActionResponse.CreateErrorResponse("417", "Form Not Found !");
            }
            var connection = request.GetConnectionInfo();
            var table = TableMap.GetTable(_nsdbContext, connection, form.TableName);
            var keyColumn = string.IsNullOrEmpty(form.PrimaryKeyColumn) ? table.KeyColumn : form.PrimaryKeyColumn.ToLowerInvariant();
            var row = new Dictionary<string, object>();
            foreach (var value in (IDictionary<string, object>)values ?? new Dictionary<string, object>())
            {
                var column = value.Key.ToLowerInvariant();
                if (table.Columns.ContainsKey(column))
                {
                    row[column] = ToColumn(value.Value, table.Columns[column]);
                }
            }
            object key;
            row.TryGetValue(keyColumn, out key);
            row.Remove(keyColumn);
            if (key == null || key == DBNull.Value || Convert.ToString(key, CultureInfo.InvariantCulture) is "" or "0")
            {
                key = Repository.Insert(_nsdbContext, connection, table.Name, keyColumn, row);
            }
            else if (row.Count > 0 && Repository.Update(_nsdbContext, connection, table.Name, keyColumn, row, key) == 0)
            {
                return ActionResponse.CreateErrorResponse("417", "No record of " + form.FormName + " has the key " + key + ".");
            }
            return ActionResponse.CreateSuccessResponse("Saved Successfully", key);
        }

        public FormExport ExportForm(SelectRequest request, int exportType, string installedAppUniqueId, long formId)
        {
            var form = GetForm(request, formId).Result;
            if (form == null)
            {
                return null;
            }
            return new FormExport
            {
                FormName = form.FormName,
                FormUniqueId = form.FormUniqueId,
                TableName = form.TableName,
                PrimaryKeyColumn = form.PrimaryKeyColumn,
                InstalledAppUniqueId = installedAppUniqueId
            };
        }

        /// <summary>
        /// Stores an exported form; as a duplicate its unique id gets "_duplicate". A form of the
        /// same unique id is replaced only with overwrite.
        /// </summary>
        public ActionResponse<Form> ImportForm(ActionRequest request, FormExport form, bool isDuplicate, bool overwrite)
        {
            var srequest = SelectRequest.FromRequest(request);
            var uniqueId = isDuplicate ? form.FormUniqueId + "_duplicate" : form.FormUniqueId;
            var entity = GetForm(srequest, uniqueId).Result;
            if (entity != null && !overwrite)
            {
                return ActionResponse<Form>.CreateErrorResponse("417", "Form " + uniqueId + " already exists.");
            }
            entity = entity ?? new Form();
            entity.FormName = form.FormName;
            entity.FormUniqueId = uniqueId;
            entity.TableName = form.TableName;
            entity.PrimaryKeyColumn = form.PrimaryKeyColumn;
            if (!string.IsNullOrEmpty(form.InstalledAppUniqueId))
            {
                var app = DependencyConfig.Resolve<IAppManager>().GetInstalledApp(srequest, form.InstalledAppUniqueId).Result;
                entity.InstalledAppId = app == null ? 0 : app.InstalledAppId;
            }
            return _repository.Save(request, entity);
        }

        /// <summary>
        /// A value as a column value: values read from JSON (System.Text.Json) are taken as the
        /// text, number or boolean they hold; text goes into a timestamp column as a date.
        /// </summary>
        private static object ToColumn(object value, string dataType)
        {
            if (value is JsonElement element)
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String: value = element.GetString(); break;
                    case JsonValueKind.Number: value = element.TryGetInt64(out var number) ? number : element.GetDecimal(); break;
                    case JsonValueKind.True:
                    case JsonValueKind.False: value = element.GetBoolean(); break;
                    case JsonValueKind.Null:
                    case JsonValueKind.Undefined: value = null; break;
                    default: value = element.GetRawText(); break;
                }
            }
            if (value is string text && dataType.StartsWith("timestamp"))
            {
                value = DateTime.Parse(text, CultureInfo.InvariantCulture);
            }
            return TableMap.ToColumn(value, dataType);
        }
    }
}
