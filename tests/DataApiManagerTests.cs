/*
 * Tests DataApiManager's catalogue of data APIs against a store that persists between tests. It
 * covers registering attributed methods, looking APIs up by unique id, id and route, running a
 * catalogued method through Get, and saving and deleting APIs. Most tests call Refresh first,
 * which refreshes at most once per test run through a static flag. The registration test forces
 * repeated refreshes to show that each method still ends up with one entry. Select() and _request
 * come from the DataSourcesTest base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellano.Data.Expressions;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Managers;
using Tests.DataApiManager;
using Xunit;
using Requests = Ellano.Platform.DataSources.Requests;

namespace Tests
{
    public class DataApiManagerTests : DataSourcesTest<IDataApiManager>
    {
        /// <summary>
        /// Static because xUnit creates a new instance of the class for every test; the flag lets
        /// the whole run share a single refresh.
        /// </summary>
        private static bool _refreshed;

        private void Refresh(bool again = false)
        {
            // Returns early once a refresh has succeeded, unless the caller forces another with
            // again.
            if (_refreshed && !again) return;
            var response = _manager.RefreshDataApis(_request);
            // The response message becomes the failure text, so a failed refresh shows why.
            Assert.True(response.Status == ResponseStatus.Success, response.Message);
            _refreshed = true;
        }

        [Fact]
        public void Refresh_registers_each_attributed_method_once()
        {
            Refresh(true);
            Refresh(true);
            // The older refresh, given the manager's own assembly-qualified type name, runs after
            // two new-style refreshes and must also succeed without adding entries.
            Assert.Equal(ResponseStatus.Success, _manager.RefreshDataApis_Old(_request, _manager.GetType().AssemblyQualifiedName).Status);

            var apis = _manager.GetDataApis(Select(Exp.Eq("UniqueId", "ellano_platform_dataapis_getdataapi"))).Result;
            // Assert.Single proves that the three refreshes left exactly one API with this unique
            // id.
            var api = Assert.Single(apis);
            Assert.Equal("GetDataApi", api.MethodFullName);
            // SystemName stores the manager type's assembly-qualified name, the same string handed
            // to the old refresh.
            Assert.Equal(_manager.GetType().AssemblyQualifiedName, api.SystemName);
            Assert.True(api.IsDefault && api.HasIdValue);
        }

        [Fact]
        public void Catalogue_lookups_find_an_api_its_provider_and_its_manager()
        {
            Refresh();
            // GetDataApi takes either a unique id string or a numeric id; each lookup's result
            // feeds the next.
            var byUniqueId = _manager.GetDataApi(Select(), "ellano_platform_dataapis_getmethodprovider").Result;
            var byId = _manager.GetDataApi(Select(), byUniqueId.DataApiId).Result;
            var provider = _manager.GetMethodProvider(Select(), byId.MethodProviderId).Result;

            // The API keeps the lowercase route part as MethodName, while its provider keeps the
            // C# method name.
            Assert.Equal("getmethodprovider", byId.MethodName);
            Assert.Equal("GetMethodProvider", provider.MethodName);
            Assert.Contains(provider.SystemName, _manager.GetManagers(Select()).Result);
            var options = _manager.MethodProviderAutoComplete(Select(), provider.SystemName, "GetMethodProvider", null).Result;
            // Autocomplete text is the method name followed by its parameter in parentheses.
            Assert.Contains(options, o => o.SelectText == "GetMethodProvider(MethodProviderId)");
            Assert.Contains(_manager.ManagerAutoComplete(Select(), "DataApiManager", null).Result, o => o.SelectText == "DataApiManager");
        }

        [Fact]
        public void Get_runs_a_catalogue_method_by_its_route_on_the_first_call()
        {
            Refresh();
            // The provider of the getdataapis API is fetched only for its id, which becomes the
            // parameter value below.
            var provider = _manager.GetMethodProvider(Select(), "ellano_platform_dataapis_getdataapis").Result;

            // The route is given by package, app, module and method; the parameter key is
            // lowercase and its value is a string even though the id is numeric.
            var response = _manager.Get(Select(), new Requests.GetApiOptions { PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "getmethodprovider",
                RequestTypeId = 2, Parameters = new Dictionary<string, object> { { "methodproviderid", provider.MethodProviderId.ToString() } } });

            Assert.True(response.Status == ResponseStatus.Success, response.Message);
            // The result is serialized text, so the check looks for the provider's method name in
            // quotes.
            Assert.Contains("\"GetDataApis\"", response.Result);
        }

        [Theory]
        [InlineData("ellano_platform_dataapis_getmethodproviders", "systemname")]
        [InlineData("ellano_platform_dataapis_getmethodprovidersbyrequesttypeid", "systemname", "requesttypeid")]
        [InlineData(null, "requesttypeid", "systemname")]
        [InlineData(null, "systemname", "requesttypeid", "term")]
        public void A_route_matches_only_its_parameter_names_in_their_slots(string uniqueId, params string[] names)
        {
            Refresh();
            // Every name maps to the same dummy value, so only the names, and the order they are
            // added in, vary between cases.
            var parameters = names.ToDictionary(n => n, n => (object)"x");

            // Per the inline data, one name finds getmethodproviders and two names find the
            // bytypeid API, while the same two names reversed or an extra third name find nothing.
            var api = _manager.GetDataApi(Select(), "ellano", "platform", "dataapis", "getmethodproviders", parameters, 2, false).Result;

            // The null-conditional lets the cases that expect null compare against a missing API.
            Assert.Equal(uniqueId, api?.UniqueId);
        }

        [Fact]
        public void A_saved_api_is_found_and_deleted_once_but_a_default_one_is_kept()
        {
            Refresh();
            var provider = _manager.GetMethodProvider(Select(), "ellano_platform_dataapis_getdataapis").Result;
            // A Guid in "N" form (32 hex digits, no hyphens) keeps the unique id new on every run
            // against the same store.
            var saved = _manager.SaveDataApi(_request, new Requests.DataApi
            {
                UniqueId = "test_dataapis_" + Guid.NewGuid().ToString("N"), PackageName = "test", AppName = "test", ModuleName = "dataapis",
                MethodName = "list", ApiName = "List", RequestTypeId = 2, ExecutionTypeId = 1, ApiTypeId = 1, MethodProviderId = provider.MethodProviderId
            });
            Assert.Equal(ResponseStatus.Success, saved.Status);
            // The method name comes from the provider the saved API points to through
            // MethodProviderId.
            Assert.Equal("GetDataApis", _manager.GetDataApi(Select(), saved.Result.UniqueId).Result.MethodFullName);

            Assert.Equal(ResponseStatus.Success, _manager.Delete(_request, saved.Result.DataApiId).Status);
            Assert.Null(_manager.GetDataApi(Select(), saved.Result.DataApiId).Result);
            // The row is already gone, so a second delete answers Error.
            Assert.Equal(ResponseStatus.Error, _manager.Delete(_request, saved.Result.DataApiId).Status);

            var defaultApi = _manager.GetDataApi(Select(), "ellano_platform_dataapis_getdataapis").Result;
            // Deleting a default API answers code "1", and the row stays readable afterwards.
            Assert.Equal("1", _manager.Delete(_request, defaultApi.DataApiId).Code);
            Assert.NotNull(_manager.GetDataApi(Select(), defaultApi.DataApiId).Result);
        }

        [Fact]
        public void An_invalid_api_is_refused_before_anything_is_saved()
        {
            // Lacks a package, app, module, method name and provider, and is refused with code
            // "1".
            var response = _manager.SaveDataApi(_request, new Requests.DataApi { UniqueId = "test_invalid", RequestTypeId = 2, ExecutionTypeId = 1 });

            Assert.Equal("1", response.Code);
            // A lookup by the unique id finds nothing, so the refusal came before any write.
            Assert.Null(_manager.GetDataApi(Select(), "test_invalid").Result);
        }
    }
}
