/*
 * Round-trip tests for exporting and importing data APIs: method, report and form APIs, and
 * importing an API that already exists. Provider registers a method provider that points at the
 * manager's own GetProperties, and SaveApi stores a throwaway API under a unique id.
 * ExportAndImport writes the export to a temporary file, deletes the API and optionally the report
 * or form it runs, imports the file, and resets static state before reading the result back. Each
 * test then compares the imported API's answers or stored fields with the ones taken before the
 * round trip.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using Ellano.Data;
using Ellano.Data.Expressions;
using Ellano.Dependency;
using Ellano.Platform.Analytics.Infos;
using Ellano.Platform.Analytics.Managers;
using Ellano.Platform.Apps.Infos;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Managers;
using Ellano.Platform.DataSources.Requests;
using Ellano.Platform.Forms.Infos;
using Ellano.Platform.Forms.Managers;
using Tests.DataApiManager;
using Tests.EllanoPlatform;
using Xunit;
using Infos = Ellano.Platform.DataSources.Infos;
using Requests = Ellano.Platform.DataSources.Requests;

namespace Tests
{
    public class DataApiExportTests : DataSourcesTest<IDataApiManager>
    {
        /// <summary>
        /// Resolves the default repository on every access.
        /// </summary>
        private static IRepository Repository { get { return DependencyConfig.Resolve<IRepository>(); } }

        /// <summary>
        /// A method provider of the manager's GetProperties (a type's properties as JSON).
        /// </summary>
        private Infos.MethodProvider Provider()
        {
            // Saved under a fixed unique id on every call. ParamTypes declares one string
            // parameter, paramType, which is the type name whose properties GetProperties returns.
            return _manager.SaveMethodProvider(_request, new Requests.MethodProvider
            {
                UniqueId = "test_export_getproperties", MethodName = "GetProperties", RequestTypeId = 2, SystemName = _manager.GetType().AssemblyQualifiedName,
                ParamTypes = "{\"paramType\":\"" + typeof(string).AssemblyQualifiedName + "\"}"
            }).Result;
        }

        /// <summary>
        /// Request type 3 is used only for form APIs (execution type 3), and every other type uses
        /// 2. ParamName1 "paramtype" is set only for method APIs (type 1), so the call's paramtype
        /// value reaches the method.
        /// </summary>
        private Infos.DataApi SaveApi(int executionTypeId, string idValue, long methodProviderId = 0, long installedAppId = 0, string mappingJson = null)
        {
            var key = Guid.NewGuid().ToString("N");
            var saved = _manager.SaveDataApi(_request, new Requests.DataApi
            {
                UniqueId = "test_export_" + key, PackageName = "test", AppName = "test", ModuleName = "export", MethodName = key, ApiName = "Export test",
                RequestTypeId = executionTypeId == 3 ? 3 : 2, ExecutionTypeId = executionTypeId, ApiTypeId = 1, MethodProviderId = methodProviderId, IdValue = idValue,
                ParamName1 = executionTypeId == 1 ? "paramtype" : "", InstalledAppId = installedAppId, MappingJson = mappingJson
            });
            Assert.Equal(ResponseStatus.Success, saved.Status);
            return saved.Result;
        }

        /// <summary>
        /// Exports the API to an XML file, removes it (and with removeRunner the report or form it runs)
        /// from the catalogue, imports the file and returns the API found by its unique id.
        /// </summary>
        private Infos.DataApi ExportAndImport(Infos.DataApi api, Action removeRunner = null)
        {
            var file = Path.GetTempFileName();
            // The export text is written to a file so that Import reads it back from disk.
            File.WriteAllText(file, _manager.Export(Select(), api.DataApiId).Result);
            Assert.Equal(ResponseStatus.Success, _manager.Delete(_request, api.DataApiId).Status);
            // Removing the runner before the import means the import must recreate the report or
            // form itself.
            removeRunner?.Invoke();

            _manager.Import(_request, new FileInfo(file));
            File.Delete(file);
            // Resets the manager's static state after the import, so that the lookup below sees
            // the imported API.
            _manager.ResetStaticVariable(_request);

            var imported = _manager.GetDataApi(Select(), api.UniqueId).Result;
            Assert.NotNull(imported);
            // A new DataApiId shows the API was created again, not merely found.
            Assert.NotEqual(api.DataApiId, imported.DataApiId);
            return imported;
        }

        private SelectResponse Get(Infos.DataApi api, IDictionary<string, object> parameters = null)
        {
            return _manager.Get(Select(), new GetApiOptions { DataApiId = api.DataApiId, RequestTypeId = 2, Parameters = parameters });
        }

        [Fact]
        public void A_method_api_imported_from_its_export_runs_the_same_method_of_the_same_app()
        {
            var provider = Provider();
            var app = Repository.Save(_request, new InstalledApp { UniqueId = "test_app_" + Guid.NewGuid().ToString("N") }).Result;
            var api = SaveApi(1, null, provider.MethodProviderId, app.InstalledAppId);
            // Asks GetProperties for the properties of UniqueKey, and the answer is recorded
            // before export for comparison.
            var parameters = new Dictionary<string, object> { { "paramtype", typeof(Ellano.Platform.Keys.UniqueKey).AssemblyQualifiedName } };
            var expected = Get(api, parameters);
            Assert.True(expected.Status == ResponseStatus.Success, expected.Message);

            var imported = ExportAndImport(api);

            // The imported API must still point at the same installed app.
            Assert.Equal(app.InstalledAppId, imported.InstalledAppId);
            Assert.Equal(expected.Result, Get(imported, parameters).Result);
        }

        [Fact]
        public void A_report_api_imported_with_its_report_into_a_catalogue_without_them_gets_the_same_rows()
        {
            var key = Guid.NewGuid().ToString("N");
            // The report query returns the run's key as its only row, so the answer identifies
            // this report.
            var report = DependencyConfig.Resolve<IReportManager>().SaveReport(_request, new Ellano.Platform.Analytics.Requests.Report
            {
                ReportName = "Export test", UniqueId = "test_report_" + key, ReportQuery = "select '" + key + "' as name"
            }).Result;
            var api = SaveApi(2, report.ReportId.ToString());
            var expected = Get(api);
            Assert.Contains(key, expected.Result);

            var imported = ExportAndImport(api, () => Repository.Delete<Report>(_request, report.ReportId));

            // IdValue now points at the recreated report, whose id differs from the deleted one.
            Assert.NotEqual(report.ReportId.ToString(), imported.IdValue);
            Assert.Equal(expected.Result, Get(imported).Result);
        }

        [Fact]
        public void A_form_api_imported_with_its_form_into_a_catalogue_without_them_saves_through_the_form()
        {
            var key = Guid.NewGuid().ToString("N");
            ModulesTestData.Ensure();
            var exported = ModulesTestData.SaveForm(_request);
            var api = SaveApi(3, exported.FormId.ToString(), mappingJson: "{\"title\":\"name\"}");

            var imported = ExportAndImport(api, () => Repository.Delete<Form>(_request, exported.FormId));

            // The recreated form is found by the exported form's unique id, and the imported API's
            // IdValue must be its new id.
            var form = DependencyConfig.Resolve<IFormManager>().GetForm(Select(), exported.FormUniqueId).Result;
            Assert.Equal(form.FormId.ToString(), imported.IdValue);
            IDictionary<string, object> data = new ExpandoObject();
            data["name"] = key;
            // The mapping saves the payload field "name" as the form's title, so exactly one
            // record with the key as its title must appear.
            var saved = _manager.Set(_request, new SetApiOptions { DataApiId = imported.DataApiId, RequestTypeId = 3, Data = (ExpandoObject)data });
            Assert.True(saved.Status == ResponseStatus.Success, saved.Message);
            Assert.Single(Repository.GetList<TestFormRecord>(Select(Exp.EqString("Title", key))));
        }

        [Fact]
        public void An_import_of_an_api_that_exists_updates_it_instead_of_adding_a_second()
        {
            var provider = Provider();
            var api = SaveApi(1, null, provider.MethodProviderId);
            // Exports to an object in memory and changes its description to detect an update.
            var export = _manager.ExportDataApi(Select(), api.DataApiId);
            export.Description = "imported again";

            // With false, the import updates the existing API with the same unique id and keeps
            // its DataApiId.
            var imported = _manager.Import(_request, false, export);

            Assert.Equal(ResponseStatus.Success, imported.Status);
            var stored = Assert.Single(_manager.GetDataApis(Select(Exp.Eq("UniqueId", api.UniqueId))).Result);
            Assert.Equal(api.DataApiId, stored.DataApiId);
            Assert.Equal("imported again", stored.Description);

            // With true, the original stays as it is and one copy is added under the unique id
            // with "_duplicate" appended.
            Assert.Equal(ResponseStatus.Success, _manager.Import(_request, true, export).Status);
            Assert.Equal(api.DataApiId, Assert.Single(_manager.GetDataApis(Select(Exp.Eq("UniqueId", api.UniqueId))).Result).DataApiId);
            Assert.Single(_manager.GetDataApis(Select(Exp.Eq("UniqueId", api.UniqueId + "_duplicate"))).Result);
        }
    }
}
