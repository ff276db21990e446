/*
 * Integration tests that drive IDataApiManager end to end against the repository. They cover
 * method APIs run through Get and Set by route or by id, report and form APIs, integration APIs,
 * table deletes, failed-call logs and retries, and the API queue. The constructor registers the
 * test manager's methods once per process, so every test can look up APIs such as
 * test_exec_notes_touch through ApiId. Helpers create notes, read their bodies, build dynamic
 * payloads and save throwaway APIs under unique ids. All tests share one database, so each one
 * isolates its rows with fresh GUIDs, tags, URLs or tick-based reference ids.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text.Json;
using Ellano.Data;
using Ellano.Data.Expressions;
using Ellano.Dependency;
using Ellano.Platform.Analytics.Infos;
using Ellano.Platform.Replication.Infos;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Entities;
using Ellano.Platform.DataSources.Enums;
using Ellano.Platform.DataSources.Managers;
using Ellano.Platform.DataSources.Requests;
using Ellano.Security.Principal;
using Tests.DataApiExecution;
using Tests.DataApiManager;
using Tests.EllanoPlatform;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class DataApiExecutionTests : DataSourcesTest<IDataApiManager>
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the one-time registration must be guarded
        /// across instances that may run in parallel.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// Static, so once one instance has registered successfully, later instances skip the
        /// refresh.
        /// </summary>
        private static bool _registered;
        /// <summary>
        /// A second caller whose identity differs from _request's. A note touched as this caller
        /// reads "other", while calls that run as _request's identity read "admin" in these
        /// assertions.
        /// </summary>
        private readonly ActionRequest _other = new ActionRequest { Identity = new AppIdentity("other", 1) };

        public DataApiExecutionTests()
        {
            lock (_lock)
            {
                if (!_registered)
                {
                    // The flag is set only after this assertion passes, so a failed refresh is
                    // tried again by the next test instead of being remembered as done.
                    Assert.Equal(ResponseStatus.Success, _manager.RefreshDataApis(_request, typeof(ExecutionTestManager).AssemblyQualifiedName).Status);
                    _registered = true;
                }
            }
        }

        /// <summary>
        /// Resolves the named repository on every access rather than caching it.
        /// </summary>
        private static IRepository Repository { get { return DependencyConfig.Resolve<IRepository>("NsDbRepository"); } }

        private long ApiId(string uniqueId)
        {
            // Result is dereferenced directly, so a unique id that was never registered throws
            // instead of yielding a value.
            return _manager.GetDataApi(Select(), uniqueId).Result.DataApiId;
        }

        private string Note(string body = "")
        {
            // Saves a new note and returns the string key the repository generated for it.
            return Repository.Save(_request, new TestNote { Body = body }).Result.__Id;
        }

        private string NoteBody(string id)
        {
            // Returns null when the note does not exist, because of the null-conditional access.
            return Repository.Get<TestNote>(Select(), id)?.Body;
        }

        /// <summary>
        /// The key "body" is added only when a body is given. Data("x") yields {id:"x"}, while
        /// Data("x","hi") yields {id:"x", body:"hi"}.
        /// </summary>
        private static ExpandoObject Data(string id, string body = null)
        {
            IDictionary<string, object> data = new ExpandoObject();
            data["id"] = id;
            if (body != null) data["body"] = body;
            // The ExpandoObject was only viewed through its dictionary interface, so casting back
            // returns the same object that holds the added keys.
            return (ExpandoObject)data;
        }

        private long SaveApi(int executionTypeId, string idValue, string staticFilter = null, string mappingJson = null, int apiTypeId = 1, long methodProviderId = 0)
        {
            // The GUID suffix makes every call create a new API. In these tests execution type 2
            // takes a report id as IdValue and 3 takes a form id, while the integration test uses
            // 1 with a method provider.
            return _manager.SaveDataApi(_request, new DataApi { UniqueId = "test_exec_" + Guid.NewGuid().ToString("N"), PackageName = "test", AppName = "exec", ModuleName = "apis",
                MethodName = "run", RequestTypeId = 2, ExecutionTypeId = executionTypeId, ApiTypeId = apiTypeId, IdValue = idValue, StaticFilter = staticFilter,
                MappingJson = mappingJson, MethodProviderId = methodProviderId }).Result.DataApiId;
        }

        private SetApiOptions Touch(string id, long refId = 0)
        {
            // Builds fresh options on every call for the registered touch API with the given id in
            // Data. A non-zero refId tags the resulting log rows so a test can find only its own.
            return new SetApiOptions { DataApiId = ApiId("test_exec_notes_touch"), RequestTypeId = 3, Data = Data(id), RefId = refId };
        }

        [Fact]
        public void Get_runs_a_method_api_by_route_and_by_id_and_answers_a_cached_call_alike()
        {
            // Bodies carry a GUID so that a search by body matches exactly one note.
            string first = Note("find " + Guid.NewGuid()), second = Note("find " + Guid.NewGuid());
            // Addresses the API by its route (package, app, module, method) instead of by id, and
            // passes the note's current body as the search parameter.
            Func<string, SelectResponse> find = id => _manager.Get(Select(), new GetApiOptions { PackageName = "test", AppName = "exec", ModuleName = "notes",
                MethodName = "find", RequestTypeId = 2, Parameters = new Dictionary<string, object> { { "body", NoteBody(id) } } });

            var response = find(first);
            Assert.Contains(first, response.Result);
            // A second identical call must return exactly the first answer, whether it is served
            // from a cache or run again.
            Assert.Equal(response.Result, find(first).Result);
            Assert.Contains(second, find(second).Result);

            // Addresses the API by id and gives the note key as IdValue, optionally with extra
            // parameters.
            Func<string, IDictionary<string, object>, SelectResponse> byId = (id, parameters) => _manager.Get(Select(), new GetApiOptions { DataApiId = ApiId("test_exec_notes_get"),
                HasIdValue = true, IdValue = id, RequestTypeId = 2, Parameters = parameters });
            Assert.Contains(NoteBody(first), byId(first, null).Result);
            // Passing the id again as a parameter must not change which note is returned.
            Assert.Contains(NoteBody(second), byId(second, new Dictionary<string, object> { { "id", second } }).Result);
        }

        [Fact]
        public void The_old_refresh_records_each_property_of_a_select_method_s_request_with_its_own_type()
        {
            // The old refresh stores each request property with its type's assembly-qualified
            // name. Type.GetType turns the stored name for Body back into string.
            Assert.Equal(ResponseStatus.Success, _manager.RefreshDataApis_Old(_request, typeof(ExecutionTestManager).AssemblyQualifiedName).Status);
            var properties = JsonSerializer.Deserialize<Dictionary<string, string>>(_manager.GetMethodProvider(Select(), "test_exec_notes_list").Result.RequestJson);
            Assert.Equal(typeof(string), Type.GetType(properties["Body"]));
        }

        [Fact]
        public void Set_binds_the_id_an_aliased_body_and_a_file_and_an_api_called_next_by_id_runs_its_own_method()
        {
            string id = Guid.NewGuid().ToString("N");
            var source = Repository.Save(_request, new Source { SourceName = "source " + id }).Result;
            // One Set binds the id from Data and Parameters, the body from Data, the text of an
            // uploaded file, and a source found by its name.
            var saved = _manager.Set(_request, new SetApiOptions { DataApiId = ApiId("test_exec_notes_save"), RequestTypeId = 3, Data = Data(id, "hello"), SourceName = source.SourceName,
                Parameters = new Dictionary<string, object> { { "id", id } }, FormCollection = new List<object> { new UploadedFile("note.txt", "from a file") } });
            Assert.True(saved.Status == ResponseStatus.Success, saved.Message);
            // The method joins id, body and file text with colons. For id "abc" the body becomes
            // "abc:hello:from a file".
            Assert.Equal(id + ":hello:from a file", NoteBody(id));
            // Set writes the resolved source's id onto the caller's identity, and the assertion
            // checks that side effect on the shared _request.
            Assert.Equal(source.SourceId, _request.Identity.SourceId);

            // Without an id parameter the touch runs as the calling _other and writes "other".
            Assert.Equal(ResponseStatus.Success, _manager.Set(_other, Touch(id)).Status);
            Assert.Equal("other", NoteBody(id));
            var touch = Touch(id);
            touch.Parameters = new Dictionary<string, object> { { "id", id } };
            // With the id also given as a parameter the call is answered by the touch API's own
            // method under _request, which writes "admin".
            Assert.Equal(ResponseStatus.Success, _manager.Set(_request, touch).Status);
            Assert.Equal("admin", NoteBody(id));
        }

        /// <summary>
        /// The rows have quantities a=1, b=2, c=3 and the call passes min=1. So "quantity &gt;
        /// {min}" becomes quantity &gt; 1 and keeps b,c. A call-time static filter "name = 'a'"
        /// keeps only a, and a data source id of 0 or 2 gives the same rows.
        /// </summary>
        [Theory]
        [InlineData(false, 0, null, "quantity > {min}", "b,c")]
        [InlineData(false, 2, null, "quantity > {min}", "b,c")]
        [InlineData(false, 0, "name = 'a'", "quantity > {min}", "a")]
        [InlineData(true, 0, null, "quantity > {min}", "b,c")]
        [InlineData(false, 2, null, "name <> '{name}' and quantity > {min}", "b,c")]
        [InlineData(true, 0, null, "name <> '[id]'", "a,b,c")]
        [InlineData(true, 0, null, null, "a,b,c")]
        public void A_report_api_answers_the_rows_its_static_filter_keeps_with_the_call_values_in_its_placeholders(bool set, long dataSourceId, string staticFilter, string apiFilter, string names)
        {
            string tag = Guid.NewGuid().ToString();
            // Each run tags its three rows with a fresh GUID so that the report sees no rows left
            // by other runs.
            foreach (var (name, quantity) in new[] { ("a", 1), ("b", 2), ("c", 3) })
            {
                Repository.Save(_request, new TestItem { Tag = tag, Name = name, Quantity = quantity });
            }
            var report = Repository.Save(_request, new Report { ReportName = tag, UniqueId = tag, DataSourceId = dataSourceId,
                ReportQuery = "select name, quantity from ellanotest_items where tag = '" + tag + "' order by name" }).Result;
            // The placeholder filter is stored on the API itself, while the optional call-time
            // filter is passed only on the Get branch.
            long apiId = SaveApi(2, report.ReportId.ToString(), apiFilter);
            var parameters = new Dictionary<string, object> { { "min", 1 }, { "name", "o'neil" } };

            string rows = set
                ? (string)_manager.Set(_request, new SetApiOptions { DataApiId = apiId, RequestTypeId = 3, Parameters = parameters, Data = Data("o'neil") }).Result
                : _manager.Get(Select(), new GetApiOptions { DataApiId = apiId, RequestTypeId = 2, Parameters = parameters, StaticFilter = staticFilter }).Result;

            // Joins the name column of the returned array. Rows b and c give "b,c".
            Assert.Equal(names, string.Join(",", JArray.Parse(rows).Select(r => (string)r["name"])));
        }

        /// <summary>
        /// With the mapping {"title":"name"}, the payload field "name" is saved as the form's
        /// title. Without a mapping, the payload must already use "title".
        /// </summary>
        [Theory]
        [InlineData("{\"title\":\"name\"}", "name")]
        [InlineData(null, "title")]
        public void Set_of_a_form_api_saves_the_data_aliased_or_not_through_the_form_and_logs_the_new_key(string mappingJson, string field)
        {
            // Makes sure the form's modules exist before the form is saved.
            ModulesTestData.Ensure();
            var form = ModulesTestData.SaveForm(_request);
            long apiId = SaveApi(3, form.FormId.ToString(), mappingJson: mappingJson);
            IDictionary<string, object> data = new ExpandoObject();
            data[field] = "orm";
            data["amount"] = 5;

            var saved = _manager.Set(_request, new SetApiOptions { DataApiId = apiId, RequestTypeId = 3, Data = (ExpandoObject)data });

            // Set answers with the new record's key as a string.
            long key = long.Parse((string)saved.Result);
            var row = Repository.Get<TestFormRecord>(Select(), key);
            Assert.Equal(("orm", 5), (row.Title, row.Amount));
            // Exactly one log row must pair this API with the new key.
            Assert.Equal(1, _manager.GetDataApiLogCount(Select(Exp.Eq("PkId", key) & Exp.Eq("DataApiId", apiId))).TotalRecords);
        }

        [Fact]
        public void An_integration_api_runs_its_method_through_the_integrator_and_logs_the_call()
        {
            string note = Note("integrated " + Guid.NewGuid());
            // An integration API (type 2) with no IdValue of its own. It reuses the method
            // provider registered for test_exec_notes_get, so the note id is supplied at call
            // time.
            long apiId = SaveApi(1, null, apiTypeId: 2, methodProviderId: _manager.GetMethodProvider(Select(), "test_exec_notes_get").Result.MethodProviderId);

            var response = _manager.Get(Select(), new GetApiOptions { DataApiId = apiId, RequestTypeId = 2, HasIdValue = true, IdValue = note });

            Assert.Contains(NoteBody(note), response.Result);
            // The call must leave exactly one log row for this API.
            Assert.Equal(1, _manager.GetDataApiLogCount(Select(Exp.Eq("DataApiId", apiId))).TotalRecords);
        }

        /// <summary>
        /// Anonymous calls fail with code "417" on both Get and Set. An unknown API id fails with
        /// the manager method's name as the code. An unknown source name fails with "Source not
        /// found". A touch call that has parameters but no Data fails with the C# runtime binder's
        /// null-reference message.
        /// </summary>
        [Theory]
        [InlineData(false, true, "test_exec_notes_touch", null, "417", "User Authentication Failed")]
        [InlineData(true, true, "test_exec_notes_touch", null, "417", "User Authentication Failed")]
        [InlineData(true, false, "test_exec_notes_none", null, "DataApiManager.Get", "DataApi Not Found")]
        [InlineData(false, false, "test_exec_notes_none", null, "DataApiManager.Set", "DataApi Not Found")]
        [InlineData(false, false, "test_exec_notes_touch", "test no such source", "417", "Source not found")]
        [InlineData(false, false, "test_exec_notes_touch", null, "DataApiManager.Set", "Cannot perform runtime binding on a null reference")]
        public void Get_and_Set_refuse_a_missing_identity_an_unknown_api_or_source_and_missing_parameters(bool read, bool anonymous, string uniqueId, string source, string code, string message)
        {
            var identity = anonymous ? null : _request.Identity;
            // A unique id that is not registered yields an API id of -1.
            var apiId = _manager.GetDataApi(Select(), uniqueId).Result?.DataApiId ?? -1;
            // Casting to dynamic lets the Get and Set responses, which have different types, share
            // the same assertions.
            var response = read
                ? (dynamic)_manager.Get(new SelectRequest { Identity = identity }, new GetApiOptions { DataApiId = apiId, RequestTypeId = 2 })
                : _manager.Set(new ActionRequest { Identity = identity }, new SetApiOptions { DataApiId = apiId, RequestTypeId = 3, SourceName = source,
                    Parameters = new Dictionary<string, object> { { "x", 1 } } });

            Assert.Equal(ResponseStatus.Error, (ResponseStatus)response.Status);
            Assert.Equal(code, (string)response.Code);
            Assert.Equal(message, (string)response.Message);
        }

        [Fact]
        public void Delete_removes_the_row_of_a_named_table_by_its_key_typed_as_asked()
        {
            long item = Repository.Save(_request, new TestItem { Name = "delete" }).Result.__Id;
            string note = Note();

            // The delete names the table and key column, and DataType tells it how to type the
            // key: Int64 for the item's numeric key and string for the note's text key.
            Assert.Equal(ResponseStatus.Success, _manager.Delete(_request, new DeleteApiOptions { DataType = "Int64", Id = item, PkColumn = "itemid", TableName = "ellanotest_items" }).Status);
            Assert.Equal(ResponseStatus.Success, _manager.Delete(_request, new DeleteApiOptions { DataType = "string", Id = note, PkColumn = "noteid", TableName = "ellanotest_notes" }).Status);
            Assert.Null(Repository.Get<TestItem>(Select(), item));
            Assert.Null(Repository.Get<TestNote>(Select(), note));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void A_logged_call_leaves_a_log_and_an_item_and_ExecuteFailedApi_reruns_it_as_the_stored_identity(bool idAsParameter)
        {
            // No note with this id exists yet, so the first touch fails with "Note <id> not found"
            // and is logged.
            string id = Guid.NewGuid().ToString("N");
            // Ticks make a reference id that is practically unique per run, so Single finds only
            // this run's log.
            long refId = DateTime.UtcNow.Ticks;
            var touch = Touch(id, refId);
            // Variant that sends the id only as a parameter, with no Data at all.
            if (idAsParameter) (touch.Data, touch.Parameters) = (null, new Dictionary<string, object> { { "id", id } });
            Assert.Equal("Note " + id + " not found", _manager.Set(_request, touch).Message);
            var log = Repository.GetList<DataApiLog>(Select(Exp.Eq("RefId", refId))).Single();
            // The failed call's log records status code 2.
            Assert.Equal(2, _manager.GetDataApiLog(Select(), log.DataApiLogId).Result.StatusCode);
            Assert.Equal(1, _manager.GetDataApiLogCount(Select(Exp.Eq("RefId", refId))).TotalRecords);

            // __IsNewEntity forces an insert under the given key, so the retried touch can now
            // find its note.
            Repository.Save(_request, new TestNote { __Id = id, __IsNewEntity = true });
            // The retry is started by _other, yet the body reads "admin", which shows it ran as
            // the identity stored in the log.
            Assert.Equal(ResponseStatus.Success, _manager.ExecuteFailedApi(_other, log.DataApiLogId).Status);
            Assert.Equal("admin", NoteBody(id));

            // Page 0 with size 1. TotalRecords still counts both items (the failed call and its
            // retry), and the single row returned is taken as the newest.
            var items = _manager.GetApiLogItems(Select(), refId, 0, 1);
            Assert.Equal(2, items.TotalRecords);
            var newest = JsonDocument.Parse(items.Result).RootElement[0].GetProperty("ApiLogItemId").GetString();
            Assert.Equal(ResponseStatus.Success.ToString(), _manager.GetApiLogItem(Select(), newest).Result.Status);

            // UpdateDataApiLog overwrites the stored response object, and the next read returns
            // the new value.
            Assert.Equal(ResponseStatus.Success, _manager.UpdateDataApiLog(_request, new DataApiLog { DataApiLogId = log.DataApiLogId, ResponseObject = "retried" }).Status);
            Assert.Equal("retried", _manager.GetDataApiLog(Select(), log.DataApiLogId).Result.ResponseObject);
        }

        [Fact]
        public void The_queue_runs_each_submitted_item_as_its_stored_identity_to_Completed_or_Failed()
        {
            // good is an existing note and bad is a key with no note. The unique URL groups this
            // test's queue rows apart from all others.
            string good = Note(), bad = Guid.NewGuid().ToString("N"), url = "queue/" + Guid.NewGuid();
            // Each queue item stores the touch options serialized as JSON, together with the
            // Submitted status.
            Func<string, ActionResponse> queue = id => _manager.SaveApiQueue(_request, new ApiQueue { RequestUrl = url, MethodName = "touch",
                ApiStatusId = (int)ApiStatus.Submitted, RequestObject = JsonSerializer.Serialize(Touch(id)) });
            Func<List<ApiQueueEntity>> rows = () => Repository.GetList<ApiQueueEntity>(Select(Exp.Eq("RequestUrl", url)));
            Assert.Equal(ResponseStatus.Success, queue(good).Status);
            queue(bad);
            // The bad item must be listed among the queue items before the queue runs.
            Assert.Contains(_manager.GetApiQueueItems(Select()).Result, i => i.RequestObject.Contains(bad));

            // The queue runs as _other, but the good note reads "admin" because each item runs as
            // its stored identity.
            _manager.ExecuteApiQueue(_other);
            Assert.Equal("admin", NoteBody(good));
            Assert.Equal(ApiStatus.Completed.ToString(), rows().Single(r => r.RequestObject.Contains(good)).ApiStatus);
            var failed = rows().Single(r => r.RequestObject.Contains(bad));
            Assert.Equal((int)ApiStatus.Failed, failed.ApiStatusId);
            // The failed item keeps the method's error message in its ResponseStatus.
            Assert.Equal("Note " + bad + " not found", failed.ResponseStatus);

            // After the queue is cleared, one of this URL's two rows remains.
            _manager.DeleteApiQueue(_request);
            Assert.Equal(1, _manager.GetApiQueueCount(Select(Exp.Eq("RequestUrl", url))).TotalRecords);
            Repository.Save(_request, new TestNote { __Id = bad, __IsNewEntity = true });
            // Once the missing note exists, rerunning the failed item by its id completes it,
            // giving one Completed row for the URL.
            Assert.Equal(ResponseStatus.Success, _manager.ExecuteFailedApiQueue(_request, failed.ApiQueueId).Status);
            Assert.Equal(1, _manager.GetApiQueueCountByStatus(Select(Exp.Eq("RequestUrl", url)), (int)ApiStatus.Completed).TotalRecords);

            queue(Note());
            _manager.ExecuteApiQueueAsync(_other);
            // The asynchronous run is polled up to 50 times at 100 ms, which is about five
            // seconds, until every row of the URL is Completed.
            for (int i = 0; i < 50 && rows().Any(r => r.ApiStatusId != (int)ApiStatus.Completed); i++) System.Threading.Thread.Sleep(100);
            Assert.All(rows(), r => Assert.Equal((int)ApiStatus.Completed, r.ApiStatusId));
        }
    }
}
