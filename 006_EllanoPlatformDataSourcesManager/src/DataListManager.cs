/*
 * Manages data lists (saved queries over a data source), data sources, data source providers and
 * provider setting options, and exposes them as select and action endpoints through the method
 * attributes. All reads and writes go through the shared base repository. Saving a data list
 * splits its query at the first "select" and "from ", stores the column text and a query template
 * with a {{columns}} placeholder, then runs the query with "limit 0" to record one column row per
 * result column. Designer-type lists also store tables, columns, joins and condition groups as
 * separate rows, and BuildQuery turns them back into SQL text. Each write method begins a
 * RequestTransaction and commits only when that transaction started locally, so nested saves join
 * their caller's transaction and leave the commit to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using Ellano.Core.Helpers;
using Ellano.Core.Helpers.AutoComplete;
using Ellano.Data.Expressions;
using Ellano.Data.Sql;
using Ellano.Dependency;
using Ellano.Platform.Analytics.Managers;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Attributes;
using Ellano.Platform.DataSources.Entities;
using Ellano.Platform.DataSources.Enums;
using Ellano.Platform.DataSources.Infos;
using Ellano.Platform.DataSources.Managers;
using Ellano.Platform.DataSources.Providers;
using Ellano.Platform.Forms.Managers;
using Ellano.Platform.Keys;
using Ellano.Platform.Managers;
using Ellano.Security.Principal;
using DataList = Ellano.Platform.DataSources.Infos.DataList;
using DataSourceProvider = Ellano.Platform.DataSources.Infos.DataSourceProvider;
using Query = Ellano.Platform.DataSources.Infos.Query;

namespace Ellano.Platform.DataSources.Managers
{
	/// <summary>
	/// Stateless apart from the reflection helper, so one instance can serve many requests; every
	/// method receives its request context as a parameter.
	/// </summary>
	internal class DataListManager : BaseManager, IDataListManager
	{
		/// <summary>
		/// Used only by the refresh methods, to find every class implementing the data list or data
		/// source provider interfaces.
		/// </summary>
		private IReflectionHelper _reflectionhelper = new ReflectionHelper();

		public DataListManager()
		{
		}

		/// <summary>
		/// Returns the data lists matching the request's filter and paging. Any exception becomes
		/// an error response with code "417" and the full exception text instead of being thrown.
		/// </summary>
		[SelectMethod(ApiName = "get datalists", AppName = "platform", Description = "Get the list of all datalists", UniqueName = "ellano_datasources_datalists_get", MethodName = "getall", ModuleName = "datalists", PackageName = "ellano")]
		public SelectResponse<List<DataList>> GetDataLists(SelectRequest request)
		{
			try
			{
				return base.GetList<DataList>(request);
			}
			catch (Exception exception)
			{
				return SelectResponse<List<DataList>>.CreateErrorResponse("417", exception.ToString());
			}
		}

		/// <summary>
		/// Turns a provider-shaped data list into a save request and hands it to SaveDataList. A
		/// null argument gives error code "1". The record is upserted by unique id: an existing
		/// list with the same UniqueId string supplies its DataListId, so the save updates that row
		/// instead of inserting a second one.
		/// </summary>
		public ActionResponse<DataList> ImportDataList(ActionRequest actionRequest, Providers.DataList dataList)
		{
			ActionResponse<DataList> result;
			if (dataList == null)
			{
				result = ActionResponse<DataList>.CreateErrorResponse("1", "Data list cannot be null");
			}
			else
			{
				// The save request gets its own column list. A null DataListColumns on the input
				// leaves it empty rather than null.
				DataSources.Requests.DataList dataListRequest = new DataSources.Requests.DataList();
				List<DataSources.Requests.DataListColumn> dataListColumns = new List<DataSources.Requests.DataListColumn>();
				if (dataList.DataListColumns != null)
				{
					foreach (DataSources.Requests.DataListColumn dataListColumn in dataList.DataListColumns)
					{
						dataListColumns.Add(dataListColumn);
					}
				}
				dataListRequest.ContactColumns = dataList.ContactColumns;
				dataListRequest.DataListName = dataList.DataListName;
				dataListRequest.DataListTypeId = dataList.DataListType;
				// The UniqueKey is stored in its string form, the same form
				// GetDataList(SelectRequest, string) matches on just below.
				dataListRequest.UniqueId = dataList.UniqueId.ToString();
				SelectRequest selectRequest = SelectRequest.FromRequest(actionRequest);
				dataListRequest.DataSourceId = dataList.DataSourceId;
				dataListRequest.QueryString = dataList.QueryString;
				dataListRequest.StartingDate = dataList.StartingDate;
				dataListRequest.TenureType = dataList.TenureType;
				dataListRequest.TenureValue = Convert.ToInt32(dataList.TenureValue);
				dataListRequest.TenureTypeId = dataList.TenureTypeId;
				dataListRequest.StoredProcedureName = dataList.StoredProcedureName;
				dataListRequest.NextRunDate = dataList.NextRunDate;
				dataListRequest.Scheduler = dataList.Scheduler;
				dataListRequest.DataListColumns = dataListColumns;
				// This lookup must come before the save, because it decides whether DataListId is
				// left at its default or set to the stored id.
				SelectResponse<DataList> existingDataList = GetDataList(selectRequest, dataListRequest.UniqueId);
				if (existingDataList.Result != null)
				{
					dataListRequest.DataListId = existingDataList.Result.DataListId;
				}
				dataListRequest.FlatTableName = dataList.FlatTableName;
				// The QueryType enum is stored as its integer value.
				dataListRequest.QueryTypeId = (int)dataList.QueryType;
				// SaveDataList rethrows its exceptions, so a failed save leaves this method as an
				// exception, not as an error response.
				result = SaveDataList(actionRequest, dataListRequest);
			}
			return result;
		}

		/// <summary>
		/// Builds an exportable, provider-shaped copy of a stored data list and its column rows,
		/// the reverse of ImportDataList. DataListId must name an existing list, because every
		/// field is read straight from the lookup result.
		/// </summary>
		public Ellano.Platform.DataSources.Providers.DataList ExportDataList(SelectRequest srequest, long DataListId)
		{
			SelectResponse<DataList> dataList = GetDataList(srequest, DataListId);
			Ellano.Platform.DataSources.Providers.DataList exportedDataList = new Ellano.Platform.DataSources.Providers.DataList()
			{
				DataListName = dataList.Result.DataListName,
				DataListType = dataList.Result.DataListTypeId,
				UniqueId = new UniqueKey(dataList.Result.UniqueId),
				QueryString = dataList.Result.QueryString,
				QueryType = dataList.Result.QueryTypeId,
				SearchColumns = dataList.Result.SearchColumns,
				ContactColumns = dataList.Result.ContactColumns,
				Parameters = dataList.Result.Parameters,
				StartingDate = dataList.Result.StartingDate,
				TenureType = dataList.Result.TenureType,
				TenureTypeId = dataList.Result.TenureTypeId,
				TenureValue = dataList.Result.TenureValue,
				NextRunDate = dataList.Result.NextRunDate,
				StoredProcedureName = dataList.Result.StoredProcedureName,
				FlatTableName = dataList.Result.FlatTableName,
				IsFlatTable = dataList.Result.IsFlatTable,
				Scheduler = dataList.Result.Scheduler,
				OnEvent = dataList.Result.OnEvent,
				SortBy = dataList.Result.SortBy,
				IsStoredProcedure = dataList.Result.IsStoredProcedure,
				ProviderClass = dataList.Result.ProviderClass
			};
			// Built with SelectRequest.FromRequest instead of reusing srequest, whose filter
			// GetDataList has just set to the list id.
			SelectResponse<List<DataListColumn>> dataListColumns = _GetDataListColumns(SelectRequest.FromRequest(srequest), DataListId);
			List<DataSources.Requests.DataListColumn> exportedColumns = new List<DataSources.Requests.DataListColumn>();
			// Columns are attached only when at least one exists; otherwise DataListColumns keeps
			// whatever the new object holds.
			if (dataListColumns.Result.Count > 0)
			{
				foreach (DataListColumn column in dataListColumns.Result)
				{
					// Only name, alias, data type and list id are exported for each column.
					exportedColumns.Add(new DataSources.Requests.DataListColumn()
					{
						ColumnName = column.ColumnName,
						AliasName = column.AliasName,
						DataTypeId = column.DataTypeId,
						DataListId = column.DataListId
					});
				}
				exportedDataList.DataListColumns = exportedColumns;
			}
			return exportedDataList;
		}

		/// <summary>
		/// Sets the request filter to the id condition alone. Unlike the overloads that read
		/// request.Filter() first, any filter already on the request is not combined here. The
		/// caller's request keeps this filter afterwards.
		/// </summary>
		[SelectMethod(ApiName = "get datalist by id", AppName = "platform", Description = "Get the datalist info by id", UniqueName = "ellano_datasources_datalists_getbyid", MethodName = "get", ModuleName = "datalists", PackageName = "ellano", HasIdValue = true)]
		public SelectResponse<Ellano.Platform.DataSources.Infos.DataList> GetDataList(SelectRequest request, long Id)
		{
			Exp exp = Exp.Eq(Ellano.Platform.DataSources.Infos.DataList.Property.__Id.ToString(), Id);
			request.Filter(exp);
			return base.GetSingle<Ellano.Platform.DataSources.Infos.DataList>(request);
		}

		/// <summary>
		/// ANDs the unique id condition onto the request's existing filter and leaves the combined
		/// filter on the request. This is the lookup that ImportDataList and RefreshDataLists use
		/// to tell an update from an insert.
		/// </summary>
		[SelectMethod(ApiName = "get datalist by uniqueid", AppName = "platform", Description = "uniqueid(string) is required", UniqueName = "ellano_datasources_datalists_getbyuniqueid", MethodName = "get", ModuleName = "datalists", PackageName = "ellano", ParamName1 = "uniqueid")]
		public SelectResponse<Ellano.Platform.DataSources.Infos.DataList> GetDataList(SelectRequest request, string UniqueId)
		{
			Exp exp = request.Filter();
			exp = exp & Exp.Eq(Ellano.Platform.DataSources.Infos.DataList.Property.UniqueId.ToString(), UniqueId);
			request.Filter(exp);
			return base.GetSingle<Ellano.Platform.DataSources.Infos.DataList>(request);
		}

		/// <summary>
		/// Feeds an autocomplete box with data list names.
		/// </summary>
		[SelectMethod(ApiName = "Get DataLists", AppName = "platform", Description = "To Get DataLists", UniqueName = "ellano_datasources_datalists_getDataLists", MethodName = "getall_autocomplete", ModuleName = "datalists", PackageName = "ellano", ParamName1 = "term", ParamName2 = "authtoken")]
		public SelectResponse<List<Option>> DataListAutoComplete(SelectRequest srequest, string term, string authtoken)
		{
			SelectResponse<List<Option>> selectResponse;
			try
			{
				// An empty term, or the literal text "undefined", adds no name filter, so the
				// first page of all lists comes back.
				if (!string.IsNullOrEmpty(term) && term != "undefined")
				{
					Exp exp = srequest.Filter();
					exp = exp & Exp.Like(Ellano.Platform.DataSources.Infos.DataList.Property.DataListName.ToString(), term);
					srequest.Filter(exp);
				}
				// SetPaging(0, 10) caps the reply at ten options.
				srequest.SetPaging(0, 10);
				SelectResponse<List<DataList>> dataLists = GetDataLists(srequest);
				List<Option> options = new List<Option>();
				// With no matches the reply holds a single placeholder option, "No Data found"
				// with value "0", so TotalRecords is 1, not 0. Otherwise each option pairs a list
				// name with its id as text.
				if (dataLists.Result.Count > 0)
				{
					options = dataLists.Result.Select<DataList, Option>(list => new Option(list.DataListName, list.DataListId.ToString())).ToList<Option>();
				}
				else
				{
					options.Add(new Option("No Data found", "0"));
				}
				selectResponse = new SelectResponse<List<Option>>()
				{
					Result = options,
					TotalRecords = options.Count
				};
			}
			catch (Exception exception)
			{
				// Any exception yields a null response, not an error response.
				selectResponse = null;
			}
			return selectResponse;
		}

		/// <summary>
		/// ANDs the unique id onto the existing filter. RefreshDataSourceProviders uses this lookup
		/// to decide whether a discovered provider class is new. Exceptions come back as code "417"
		/// with the full exception text.
		/// </summary>
		[SelectMethod(ApiName = "get datasourceprovider by uniqueid", AppName = "platform", Description = "uniqueid(string) is required", UniqueName = "ellano_datasources_datasourceproviders_getbyuniqueid", MethodName = "providers", ModuleName = "datasources", PackageName = "ellano", ParamName1 = "uniqueId")]
		public SelectResponse<DataSourceProvider> GetDataSourceProvider(SelectRequest request, string UniqueId)
		{
			SelectResponse<DataSourceProvider> selectResponse;
			try
			{
				Exp exp = request.Filter();
				exp = exp & Exp.Eq(Ellano.Platform.DataSources.Infos.DataSourceProvider.Property.UniqueId.ToString(), UniqueId);
				request.Filter(exp);
				selectResponse = base.GetSingle<Ellano.Platform.DataSources.Infos.DataSourceProvider>(request);
			}
			catch (Exception exception)
			{
				selectResponse = SelectResponse<DataSourceProvider>.CreateErrorResponse("417", exception.ToString());
			}
			return selectResponse;
		}

		/// <summary>
		/// Same as the unique-id overload, but matches on the provider's primary id;
		/// RefreshDataSourceProviders calls it at the end to return the provider it saved last.
		/// </summary>
		[SelectMethod(ApiName = "get datasource provider by id", AppName = "platform", Description = "Get the datasourceprovider by id", UniqueName = "ellano_datasources_datasourceproviders_getbyid", MethodName = "providers", ModuleName = "datasources", PackageName = "ellano")]
		public SelectResponse<DataSourceProvider> GetDataSourceProvider(SelectRequest request, long DataSourceProviderId)
		{
			SelectResponse<DataSourceProvider> selectResponse;
			try
			{
				Exp exp = request.Filter();
				exp = exp & Exp.Eq(Ellano.Platform.DataSources.Infos.DataSourceProvider.Property.__Id.ToString(), DataSourceProviderId);
				request.Filter(exp);
				selectResponse = base.GetSingle<Ellano.Platform.DataSources.Infos.DataSourceProvider>(request);
			}
			catch (Exception exception)
			{
				selectResponse = SelectResponse<DataSourceProvider>.CreateErrorResponse("417", exception.ToString());
			}
			return selectResponse;
		}

		/// <summary>
		/// Matches a setting option on its unique id and provider id. The caller's filter, if any,
		/// is ANDed on afterwards; a null filter is handled explicitly here.
		/// RefreshDataSourceProviders puts a Value condition on the request first, so together the
		/// three conditions pick out at most one option row per option, provider and value.
		/// </summary>
		[SelectMethod(ApiName = "get setting option by uniqueid and providerid", AppName = "platform", Description = "uniqueid(string) and providerid is required", UniqueName = "ellano_datasources_settingoptions_getbyuniqueidandProviderId", MethodName = "settingoptions", ModuleName = "datasources", PackageName = "ellano", ParamName1 = "uniqueid", ParamName2 = "providerid")]
		public SelectResponse<SourceSettingOption> GetSourceSettingOptions(SelectRequest request, string UniqueId, long DataSourceProviderId)
		{
			Exp exp = Exp.Eq(Ellano.Platform.DataSources.Infos.SourceSettingOption.Property.UniqueId.ToString(), UniqueId) & Exp.Eq(Ellano.Platform.DataSources.Infos.SourceSettingOption.Property.DataSourceProviderId.ToString(), DataSourceProviderId);
			Exp filter = request.Filter();
			exp = (filter == null ? exp : exp & filter);
			request.Filter(exp);
			return base.GetSingle<SourceSettingOption>(request);
		}

		/// <summary>
		/// Looks up a data source by unique id, ANDed onto the existing filter; exceptions come
		/// back as code "417" responses.
		/// </summary>
		[SelectMethod(ApiName = "get datasource by uniqueid", AppName = "platform", Description = "Get the datasource by uniqueid", UniqueName = "ellano_datasources_getbyuniqueid", MethodName = "get", ModuleName = "datasources", PackageName = "ellano", ParamName1 = "uniqueid")]
		public SelectResponse<Ellano.Platform.DataSources.Infos.DataSource> GetDataSource(SelectRequest request, string UniqueId)
		{
			SelectResponse<Ellano.Platform.DataSources.Infos.DataSource> selectResponse;
			try
			{
				Exp exp = request.Filter();
				exp = exp & Exp.Eq(Ellano.Platform.DataSources.Infos.DataSource.Property.UniqueId.ToString(), UniqueId);
				request.Filter(exp);
				selectResponse = base.GetSingle<Ellano.Platform.DataSources.Infos.DataSource>(request);
			}
			catch (Exception exception)
			{
				selectResponse = SelectResponse<Ellano.Platform.DataSources.Infos.DataSource>.CreateErrorResponse("417", exception.ToString());
			}
			return selectResponse;
		}

		/// <summary>
		/// Has no try block, so unlike the unique-id overload, exceptions from the repository
		/// propagate to the caller.
		/// </summary>
		[SelectMethod(ApiName = "get datasource by id", AppName = "platform", Description = "Get the datasource by id", UniqueName = "ellano_datasources_getbyid", MethodName = "get", ModuleName = "datasources", PackageName = "ellano")]
		public SelectResponse<Ellano.Platform.DataSources.Infos.DataSource> GetDataSource(SelectRequest request, long DataSourceId)
		{
			Exp exp = request.Filter();
			exp = exp & Exp.Eq(Ellano.Platform.DataSources.Infos.DataSource.Property.__Id.ToString(), DataSourceId);
			request.Filter(exp);
			return base.GetSingle<Ellano.Platform.DataSources.Infos.DataSource>(request);
		}

		[SelectMethod(ApiName = "get datasource provider", AppName = "platform", Description = "Get the datasourceproviders", UniqueName = "ellano_datasources_datasourceproviders_getall", MethodName = "providers", ModuleName = "datasources", PackageName = "ellano")]
		public SelectResponse<List<DataSourceProvider>> GetDataSourceProviders(SelectRequest request)
		{
			return base.GetList<Ellano.Platform.DataSources.Infos.DataSourceProvider>(request);
		}

		/// <summary>
		/// ANDs the provider id onto the existing filter and returns every data source of that
		/// provider.
		/// </summary>
		[SelectMethod(ApiName = "get datasources by providerid", AppName = "platform", Description = "providerid is required", UniqueName = "ellano_datasources_datasources_getbyproviderid", MethodName = "get", ModuleName = "datasources", PackageName = "ellano", ParamName1 = "providerid")]
		public SelectResponse<List<Ellano.Platform.DataSources.Infos.DataSource>> GetDataSourcesByProviderId(SelectRequest request, long dataSourceProviderId)
		{
			Exp exp = request.Filter();
			exp = exp & Exp.Eq(Ellano.Platform.DataSources.Infos.DataSource.Property.DataSourceProviderId.ToString(), dataSourceProviderId);
			request.Filter(exp);
			return base.GetList<Ellano.Platform.DataSources.Infos.DataSource>(request);
		}

		/// <summary>
		/// Discovers every IDataListProvider class and upserts one data list per provider through
		/// SaveDataList. Each class is created with Activator.CreateInstance(type, true), which
		/// allows a non-public parameterless constructor; a class without one throws, and because
		/// nothing catches it the loop stops there. Providers handled earlier keep their commits,
		/// since each provider gets its own transaction.
		/// </summary>
		[ActionMethod(ApiName = "refresh datalists", AppName = "platform", Description = "Refresh DataList Providers", UniqueName = "ellano_datasources_datalists_refresh", MethodName = "refreshdatalists", ModuleName = "datasources", PackageName = "ellano")]
		public ActionResponse RefreshDataLists(ActionRequest request)
		{
			IEnumerable<Type> providerTypes = _reflectionhelper.FindClassesOfType<IDataListProvider>(true);
			foreach (Type providerType in providerTypes)
			{
				// One transaction per provider, committed only if it began here; inside an outer
				// transaction the commit is left to the caller.
				using (RequestTransaction requestTransaction = request.BeginTransaction())
				{
					SelectRequest selectRequest = SelectRequest.FromRequest(request);
					IDataListProvider instance = (IDataListProvider)Activator.CreateInstance(providerType, true);
					SelectResponse<DataList> dataList = GetDataList(selectRequest, instance.UniqueKey.ToString());
					// Zero tells SaveDataList to insert; an existing list with the provider's
					// UniqueKey supplies its id, so a repeated refresh updates rows instead of
					// duplicating them.
					long dataListId = 0;
					if (dataList.Result != null)
					{
						dataListId = dataList.Result.DataListId;
					}
					// Both dates are set to DateTime.MinValue. The provider's DataSource enum
					// value is cast to the data source id.
					DataSources.Requests.DataList dataListRequest = new DataSources.Requests.DataList()
					{
						DataListId = dataListId,
						UniqueId = instance.UniqueKey.ToString(),
						DataListName = instance.DataListName,
						DataListTypeId = (int)instance.DataListType,
						QueryTypeId = (int)instance.QueryType,
						SearchColumns = instance.SearchColumns,
						ContactColumns = instance.ContactColumns,
						Parameters = instance.Parameters,
						QueryString = instance.QueryString,
						SortBy = instance.SortBy,
						IsStoredProcedure = instance.IsStoredProcedure,
						ProviderClass = instance.ClassPackage.ToString(),
						NextRunDate = new DateTime(),
						StartingDate = new DateTime(),
						DataSourceId = (long)instance.DataSource
					};
					// The returned response is not checked. A query without "from " makes
					// SaveDataList return an error response, and the loop goes on to the next
					// provider.
					SaveDataList(request, dataListRequest);
					if (requestTransaction.StartedLocal)
					{
						request.CommitTransaction(false);
					}
				}
			}
			return ActionResponse.CreateSuccessResponse("DataLists Refreshed Successfully", null);
		}

		/// <summary>
		/// Same discovery loop as RefreshDataLists, but it writes DataListEntity through the
		/// repository directly instead of calling SaveDataList. So no column string or query
		/// template is derived, no column rows or report are written, and the audit fields
		/// (createdby, createddate in UTC, statusid 1) are set here for new rows.
		/// </summary>
		public ActionResponse RefreshDataLists_old(ActionRequest request)
		{
			IEnumerable<Type> providerTypes = _reflectionhelper.FindClassesOfType<IDataListProvider>(true);
			foreach (Type providerType in providerTypes)
			{
				using (RequestTransaction requestTransaction = request.BeginTransaction())
				{
					SelectRequest selectRequest = SelectRequest.FromRequest(request);
					IDataListProvider instance = (IDataListProvider)Activator.CreateInstance(providerType, true);
					SelectResponse<DataList> dataList = GetDataList(selectRequest, instance.UniqueKey.ToString());
					DataListEntity dataListEntity = null;
					if (dataList.Result == null)
					{
						AppIdentity identity = request.Identity;
						dataListEntity = new DataListEntity()
						{
							__IsNewEntity = true,
							UniqueId = instance.UniqueKey.ToString(),
							createdby = identity.UserId,
							createddate = DateTime.UtcNow,
							statusid = 1
						};
					}
					else
					{
						// An existing row is loaded first, so fields not assigned below keep their
						// stored values.
						dataListEntity = BaseManager._repository.Get<DataListEntity>(selectRequest, dataList.Result.DataListId);
					}
					dataListEntity.UniqueId = instance.UniqueKey.ToString();
					dataListEntity.DataListName = instance.DataListName;
					dataListEntity.DataListTypeId = (int)instance.DataListType;
					dataListEntity.QueryTypeId = (int)instance.QueryType;
					dataListEntity.SearchColumns = instance.SearchColumns;
					dataListEntity.ContactColumns = instance.ContactColumns;
					dataListEntity.Parameters = instance.Parameters;
					dataListEntity.QueryString = instance.QueryString;
					dataListEntity.SortBy = instance.SortBy;
					dataListEntity.IsStoredProcedure = instance.IsStoredProcedure;
					dataListEntity.ProviderClass = instance.ClassPackage.ToString();
					dataListEntity.NextRunDate = default(DateTime);
					dataListEntity.StartingDate = default(DateTime);
					// The DataSource enum is cast to int here, while RefreshDataLists casts it to
					// long.
					dataListEntity.DataSourceId = (int)instance.DataSource;
					BaseManager._repository.Save<DataListEntity>(request, dataListEntity);
					if (requestTransaction.StartedLocal)
					{
						request.CommitTransaction(false);
					}
				}
			}
			return ActionResponse.CreateSuccessResponse("DataLists Refreshed successfully", null);
		}

		/// <summary>
		/// Discovers every IDataSourceProvider class and, in one shared transaction, upserts a
		/// provider row for each. It then upserts one setting option row for each value of each
		/// option the provider declares. Success or failure is judged only by the last provider's
		/// save, and the provider returned is the last one saved. Any exception becomes a "417"
		/// error response carrying only the exception message.
		/// </summary>
		[SelectMethod(ApiName = "refresh datasourceproviders", AppName = "platform", Description = "Refresh Datasource Providers", UniqueName = "ellano_datasources_datasourceproviders_refresh", MethodName = "refreshdatasourceprovider", ModuleName = "datasourceproviders", PackageName = "ellano")]
		public ActionResponse<DataSourceProvider> RefreshDataSourceProviders(ActionRequest request)
		{
			ActionResponse<DataSourceProvider> actionResponse;
			try
			{
				IEnumerable<Type> providerTypes = _reflectionhelper.FindClassesOfType<IDataSourceProvider>(true);
				// Declared outside the loop because the code after the loop reads them; by then
				// they hold the last provider's entity and save response.
				DataSourceProviderEntity sourceProviderEntity = new DataSourceProviderEntity();
				ActionResponse<DataSourceProviderEntity> providerResponse = new ActionResponse<DataSourceProviderEntity>();
				using (RequestTransaction requestTransaction = request.BeginTransaction())
				{
					SelectRequest selectRequest = SelectRequest.FromRequest(request);
					foreach (Type providerType in providerTypes)
					{
						IDataSourceProvider instance = (IDataSourceProvider)Activator.CreateInstance(providerType, true);
						// A fresh request per lookup, because GetDataSourceProvider adds its
						// unique id condition to the request it is given.
						SelectResponse<DataSourceProvider> dataSourceProvider = GetDataSourceProvider(SelectRequest.FromRequest(selectRequest), instance.UniqueId.ToString());
						if (dataSourceProvider.Result == null)
						{
							// A new provider row gets its audit fields from the caller's identity,
							// with statusid 1 and a UTC creation time.
							AppIdentity identity = selectRequest.Identity;
							sourceProviderEntity = new DataSourceProviderEntity()
							{
								UniqueId = instance.UniqueId.ToString(),
								createdby = identity.UserId,
								createddate = DateTime.UtcNow,
								statusid = 1
							};
							sourceProviderEntity.__IsNewEntity = true;
						}
						else
						{
							// An existing row is loaded so that columns not set below keep their
							// stored values.
							sourceProviderEntity = BaseManager._repository.Get<DataSourceProviderEntity>(selectRequest, dataSourceProvider.Result.DataSourceProviderId);
							sourceProviderEntity.__IsNewEntity = false;
						}
						sourceProviderEntity.UniqueId = instance.UniqueId.ToString();
						sourceProviderEntity.ProviderClass = instance.ClassPackage.ToString();
						sourceProviderEntity.ProviderType = instance.ProviderType.ToString();
						sourceProviderEntity.DataSourceProviderName = instance.DataSourceProviderName;
						// The saved entity's __Id is used as the provider id for the options
						// below; it serves equally for a row just inserted and one just updated.
						providerResponse = BaseManager._repository.Save<DataSourceProviderEntity>(request, sourceProviderEntity);
						if (instance.Options != null)
						{
							SourceSettingOptionsEntity sourceSettingOptionsEntity = new SourceSettingOptionsEntity();
							foreach (SettingOption option in instance.Options)
							{
								foreach (SettingValue value in option.Values)
								{
									SelectRequest optionRequest = SelectRequest.FromRequest(selectRequest);
									// The Value condition goes onto a fresh request and
									// GetSourceSettingOptions ANDs the unique id and provider id
									// to it. For example, an option with values A and B yields two
									// rows that share UniqueId and provider id but differ in
									// Value.
									optionRequest.Filter(Exp.Eq(SourceSettingOption.Property.Value.ToString(), value.ToString()));
									SelectResponse<SourceSettingOption> selectResponse = GetSourceSettingOptions(optionRequest, option.UniqueId.ToString(), providerResponse.Result.__Id);
									// No match means a new option row; a match is loaded by its id
									// and updated in place.
									if (selectResponse.Result == null)
									{
										AppIdentity appIdentity = selectRequest.Identity;
										sourceSettingOptionsEntity = new SourceSettingOptionsEntity()
										{
											__IsNewEntity = true,
											UniqueId = option.UniqueId.ToString(),
											createdby = appIdentity.UserId,
											createddate = DateTime.UtcNow,
											statusid = 1
										};
									}
									else
									{
										sourceSettingOptionsEntity = BaseManager._repository.Get<SourceSettingOptionsEntity>(selectRequest, selectResponse.Result.SourceSettingOptionId);
										sourceSettingOptionsEntity.__IsNewEntity = false;
									}
									sourceSettingOptionsEntity.UniqueId = option.UniqueId.ToString();
									sourceSettingOptionsEntity.Value = value.ToString();
									sourceSettingOptionsEntity.SettingName = option.SettingName;
									sourceSettingOptionsEntity.DataSourceProviderId = providerResponse.Result.__Id;
									BaseManager._repository.Save<SourceSettingOptionsEntity>(request, sourceSettingOptionsEntity);
								}
							}
						}
					}
					// Only the final provider save is checked; earlier providers' results have
					// already been overwritten in providerResponse.
					if (providerResponse.Status == ResponseStatus.Success)
					{
						sourceProviderEntity = providerResponse.Result;
						// The saved provider is re-read before the commit, inside the same
						// transaction.
						SelectResponse<DataSourceProvider> savedProvider = GetDataSourceProvider(selectRequest, sourceProviderEntity.__Id);
						if (requestTransaction.StartedLocal)
						{
							request.CommitTransaction();
						}
						actionResponse = ActionResponse<DataSourceProvider>.CreateSuccessResponse("DataSourceProviders Refreshed Successfuly", savedProvider.Result);
					}
					else
					{
						// Rolls back only a transaction started here; inside an outer transaction
						// the rollback is left to the caller.
						if (requestTransaction.StartedLocal)
						{
							request.RollbackTransaction();
						}
						actionResponse = ActionResponse<DataSourceProvider>.CreateErrorResponse("417", "DataSourceProviders Refresh failed");
					}
				}
			}
			catch (Exception exception)
			{
				actionResponse = ActionResponse<DataSourceProvider>.CreateErrorResponse("417", exception.Message.ToString());
			}
			return actionResponse;
		}

		/// <summary>
		/// Inserts or updates a data list and everything derived from it. The steps, in order:
		/// optional flat table, query split, list row, column rows from the query's result schema,
		/// designer parts, and for report-type lists a matching analytics report. All of it runs in
		/// one transaction that is committed only if it started here, then the saved list is read
		/// back.
		/// </summary>
		[ActionMethod(ApiName = "save datalist", AppName = "platform", Description = "Save DataList", UniqueName = "ellano_datasources_datalist_save", MethodName = "savedatalist", ModuleName = "datalists", PackageName = "ellano")]
		public ActionResponse<DataList> SaveDataList(ActionRequest actionRequest, DataSources.Requests.DataList dataList)
		{
			ActionResponse<DataList> actionResponse;
			try
			{
				// Resolved up front because designer columns need each property's table and name.
				IDocTypeManager docTypeManager = DependencyConfig.Resolve<IDocTypeManager>();
				SelectResponse<DataList> savedDataList = new SelectResponse<DataList>();
				using (RequestTransaction requestTransaction = actionRequest.BeginTransaction())
				{
					DataListEntity dataListEntity = new DataListEntity();
					SelectRequest selectRequest = SelectRequest.FromRequest(actionRequest);
					// The flat table is created or refreshed through a stored procedure before the
					// list row is saved, and in the same transaction.
					if (dataList.IsFlatTable)
					{
						_SaveFlatTable(actionRequest, dataList.DataListName, dataList.QueryString);
					}
					// DataListId 0 means insert. Any other id loads the stored row, so fields not
					// assigned below keep their values.
					if (dataList.DataListId == 0)
					{
						dataListEntity.__IsNewEntity = true;
					}
					else
					{
						dataListEntity = BaseManager._repository.Get<DataListEntity>(selectRequest, dataList.DataListId);
						dataListEntity.__IsNewEntity = false;
					}
					string columnString = "";
					string replaceQueryString = "";
					// The split works on a lowercase copy, so the stored ColumnString and
					// ReplaceQueryString are lowercase while QueryString keeps its original case.
					string lowerQuery = dataList.QueryString?.ToLower();
					if (!string.IsNullOrEmpty(lowerQuery))
					{
						string selectKeyword = "select";
						string fromKeyword = "from ";
						// Columns run from just after the first "select" to the first "from ",
						// wherever they occur. Example: "select a.id, b.name as n from t" gives
						// start 6 and fromIndex 25, so columnString is " a.id, b.name as n ",
						// afterFrom is "t" and the template is "select {{columns}} from t". With
						// no "select", IndexOf returns -1 and the start becomes 5.
						int columnsStart = lowerQuery.IndexOf(selectKeyword) + selectKeyword.Length;
						int fromIndex = lowerQuery.IndexOf(fromKeyword);
						if (fromIndex <= -1)
						{
							// Returns before the list row is written, and the transaction is
							// disposed without a commit; the flat table step above has already run
							// by then.
							return ActionResponse<DataList>.CreateErrorResponse("417", "'From' doesn't exist in your datalist");
						}
						string afterFrom = lowerQuery.Substring(fromIndex + fromKeyword.Length);
						columnString = lowerQuery.Substring(columnsStart, fromIndex - columnsStart);
						replaceQueryString = string.Concat(selectKeyword, " {{columns}} ", fromKeyword, afterFrom);
					}
					// With no unique id given, a fixed prefix plus the list name is used, so two
					// unnamed lists with the same name get the same unique id.
					dataList.UniqueId = string.IsNullOrEmpty(dataList.UniqueId) ? string.Concat("ellano_", dataList.DataListName) : dataList.UniqueId;
					dataListEntity.DataListName = dataList.DataListName;
					dataListEntity.DataListTypeId = dataList.DataListTypeId;
					dataListEntity.UniqueId = dataList.UniqueId;
					dataListEntity.DataSourceId = dataList.DataSourceId;
					dataListEntity.QueryString = dataList.QueryString;
					dataListEntity.ColumnString = columnString;
					dataListEntity.ReplaceQueryString = replaceQueryString;
					dataListEntity.QueryTypeId = dataList.QueryTypeId;
					dataListEntity.SearchColumns = dataList.SearchColumns;
					dataListEntity.Parameters = dataList.Parameters;
					dataListEntity.SortBy = dataList.SortBy;
					dataListEntity.IsStoredProcedure = dataList.IsStoredProcedure;
					dataListEntity.ProviderClass = dataList.ProviderClass;
					if (dataList.ContactColumns != null)
					{
						// Commas become pipes, so "email,phone" is stored as "email|phone". A null
						// value leaves an existing row's contact columns unchanged.
						dataListEntity.ContactColumns = dataList.ContactColumns.Replace(",", "|");
					}
					// A missing starting date is stored as DateTime.MinValue, and a missing next
					// run date likewise as DateTime.MinValue rather than null.
					dataListEntity.StartingDate = dataList.StartingDate.GetValueOrDefault();
					dataListEntity.TenureTypeId = dataList.TenureTypeId;
					dataListEntity.TenureValue = dataList.TenureValue;
					dataListEntity.TenureType = dataList.TenureType;
					dataListEntity.NextRunDate = (!dataList.NextRunDate.HasValue ? new DateTime?(default(DateTime)) : dataList.NextRunDate);
					dataListEntity.FlatTableName = dataList.FlatTableName;
					dataListEntity.IsFlatTable = dataList.IsFlatTable;
					// The saved entity's __Id is the list id written into every child row below,
					// which covers both a fresh insert and an update.
					ActionResponse<DataListEntity> entityResponse = BaseManager._repository.Save<DataListEntity>(actionRequest, dataListEntity);
					// Column rows are derived only when a column list was split out, that is for a
					// non-empty query containing "from ".
					if (!string.IsNullOrEmpty(columnString))
					{
						UpdateDataListColumns(actionRequest, entityResponse.Result.__Id, dataList.QueryString, columnString);
					}
					// Designer parts are saved only for designer queries that come with a
					// QueryRequest, and its four collections must be non-null, since Count is read
					// on each.
					if (dataList.QueryTypeId == (int)QueryType.Designer && dataList.QueryRequest != null)
					{
						if (dataList.QueryRequest.DocTables.Count > 0)
						{
							foreach (DataListTable docTable in dataList.QueryRequest.DocTables)
							{
								DataSources.Requests.DataListTable dataListTable = new DataSources.Requests.DataListTable()
								{
									DocTypeId = docTable.DocTypeId,
									AliasName = docTable.AliasName,
									DataListId = entityResponse.Result.__Id
								};
								_SaveDataListTable(actionRequest, dataListTable);
							}
						}
						if (dataList.QueryRequest.DocProperties.Count > 0)
						{
							foreach (DataListColumn docProperty in dataList.QueryRequest.DocProperties)
							{
								// Each designer column is rebuilt from stored property metadata.
								// For example, table "t_order" and property "amount" give
								// ColumnName "t_order.amount" and AliasName "amount".
								// _SaveDataListColumns matches on list id and column name, so
								// saving again updates the row instead of adding one.
								SelectResponse<Ellano.Platform.Forms.Infos.DocProperty> property = docTypeManager.GetProperty(selectRequest, docProperty.DocPropertyId);
								DataSources.Requests.DataListColumn dataListColumn = new DataSources.Requests.DataListColumn()
								{
									DocPropertyId = property.Result.DocPropertyId,
									DocTypeId = property.Result.DocTypeId,
									ColumnName = property.Result.PropTableName + "." + property.Result.DocPropertyName,
									AliasName = property.Result.DocPropertyName,
									DataListId = entityResponse.Result.__Id
								};
								_SaveDataListColumns(actionRequest, entityResponse.Result.__Id, dataListColumn);
							}
						}
						if (dataList.QueryRequest.DataListJoins.Count > 0)
						{
							foreach (DataListJoin dataListJoin in dataList.QueryRequest.DataListJoins)
							{
								// The incoming join id is kept, so a join that already has an id
								// is updated in place.
								DataSources.Requests.DataListJoin joinRequest = new DataSources.Requests.DataListJoin()
								{
									DataListJoinId = dataListJoin.DataListJoinId,
									LeftDocPropertyId = dataListJoin.LeftDocPropertyId,
									RightDocPropertyId = dataListJoin.RightDocPropertyId,
									JoinTypeId = dataListJoin.JoinTypeId,
									DataListId = entityResponse.Result.__Id
								};
								_SaveDataListJoins(actionRequest, joinRequest);
							}
						}
						if (dataList.QueryRequest.ConditionGroups.Count > 0)
						{
							// Each group's conditions are copied with the list id set.
							// _SaveDataListConditionGroups then saves the group first and stamps
							// its id onto every condition.
							foreach (DataListConditionGroup conditionGroup in dataList.QueryRequest.ConditionGroups)
							{
								List<Ellano.Platform.DataSources.Infos.DataListCondition> dataListConditions = new List<Ellano.Platform.DataSources.Infos.DataListCondition>();
								foreach (Ellano.Platform.DataSources.Infos.DataListCondition condition in conditionGroup.Conditions)
								{
									Ellano.Platform.DataSources.Infos.DataListCondition dataListCondition = new Ellano.Platform.DataSources.Infos.DataListCondition()
									{
										DataListConditionId = condition.DataListConditionId,
										DocPropertyId = condition.DocPropertyId,
										ConditionType = condition.ConditionType,
										ConditionValue = condition.ConditionValue,
										RelationalOperatorType = condition.RelationalOperatorType,
										DataListId = entityResponse.Result.__Id
									};
									dataListConditions.Add(dataListCondition);
								}
								DataSources.Requests.DataListsConditionGroup dataListsConditionGroup = new DataSources.Requests.DataListsConditionGroup()
								{
									DataListConditionGroupId = conditionGroup.DataListConditionGroupId,
									LogicalOperatorType = conditionGroup.LogicalOperatorType,
									GroupId = conditionGroup.GroupId,
									DataListId = entityResponse.Result.__Id,
									Conditions = dataListConditions
								};
								_SaveDataListConditionGroups(actionRequest, dataListsConditionGroup);
							}
						}
					}
					// A report-type list also upserts an analytics report of the same name. An
					// existing report found by that name supplies its ReportId, otherwise 0 makes
					// a new one.
					if (dataList.DataListTypeId == (int)DataListType.Report)
					{
						IReportManager reportManager = DependencyConfig.Resolve<IReportManager>();
						SelectRequest reportRequest = SelectRequest.FromRequest(actionRequest);
						long reportId = 0;
						SelectResponse<Ellano.Platform.Analytics.Infos.Report> reportsByReportName = reportManager.GetReportsByReportName(reportRequest, dataList.DataListName);
						if (reportsByReportName.Result != null)
						{
							reportId = reportsByReportName.Result.ReportId;
						}
						Ellano.Platform.Analytics.Requests.Report report = new Ellano.Platform.Analytics.Requests.Report()
						{
							ReportId = reportId,
							ReportName = dataList.DataListName,
							ReportTypeId = 1,
							DataListId = dataListEntity.__Id,
							ReportGroupId = 0,
							ReportColumns = null,
							ChartColumns = null,
							ReportQuery = dataList.QueryString,
							UniqueId = string.Concat("Galmelio_Platform_Analytics_Reports_", dataList.DataListName.Replace(' ', '_')),
							SortColumns = "[{\"Name\":\"1\",\"Order\":\"Asc\"}]"
						};
						reportManager.SaveReport(actionRequest, report);
					}
					if (requestTransaction.StartedLocal)
					{
						actionRequest.CommitTransaction();
					}
					// Read back through GetDataList(long), which replaces selectRequest's filter
					// with the id condition.
					savedDataList = GetDataList(selectRequest, entityResponse.Result.__Id);
				}
				actionResponse = ActionResponse<DataList>.CreateSuccessResponse("DataList Saved Successfully", savedDataList.Result);
			}
			catch (Exception exception)
			{
				// Errors are not turned into error responses; callers such as ImportDataList and
				// RefreshDataLists receive the exception.
				throw exception;
			}
			return actionResponse;
		}

		/// <summary>
		/// Inserts when DataSourceId is 0, otherwise loads and updates the stored row. A new
		/// source's unique id is a fixed prefix plus its name and is not changed by a later rename.
		/// The success response carries no result object.
		/// </summary>
		[ActionMethod(ApiName = "save datasource", AppName = "platform", Description = "Save DataSource", UniqueName = "ellano_datasources_datasource_save", MethodName = "savedatasource", ModuleName = "datasources", PackageName = "ellano")]
		public ActionResponse<Ellano.Platform.DataSources.Infos.DataSource> SaveDataSource(ActionRequest actionRequest, Ellano.Platform.DataSources.Requests.DataSource dataSource)
		{
			ActionResponse<Ellano.Platform.DataSources.Infos.DataSource> actionEmptyResponse;
			try
			{
				using (RequestTransaction requestTransaction = actionRequest.BeginTransaction())
				{
					DataSourceEntity dataSourceEntity = new DataSourceEntity();
					SelectRequest selectRequest = SelectRequest.FromRequest(actionRequest);
					if (dataSource.DataSourceId == 0)
					{
						dataSourceEntity.__IsNewEntity = true;
						dataSourceEntity.UniqueId = string.Concat("EllanoDataSources_", dataSource.DataSourceName);
					}
					else
					{
						dataSourceEntity = BaseManager._repository.Get<DataSourceEntity>(selectRequest, dataSource.DataSourceId);
					}
					dataSourceEntity.DataSourceName = dataSource.DataSourceName;
					dataSourceEntity.DataSourceProviderId = dataSource.DataSourceProviderId;
					dataSourceEntity.UserId = dataSource.UserId;
					dataSourceEntity.Password = dataSource.Password;
					dataSourceEntity.UserDeviceId = dataSource.UserDeviceId;
					BaseManager._repository.Save<DataSourceEntity>(actionRequest, dataSourceEntity);
					if (requestTransaction.StartedLocal)
					{
						actionRequest.CommitTransaction();
					}
					actionEmptyResponse = ActionResponse<Ellano.Platform.DataSources.Infos.DataSource>.CreateSuccessResponse("DataSource Saved Successfully", null);
				}
			}
			catch (Exception exception)
			{
				throw exception;
			}
			return actionEmptyResponse;
		}

		/// <summary>
		/// Upserts a provider setting by SettingId, 0 meaning insert, and commits only a
		/// transaction started here; the response carries no result object.
		/// </summary>
		[ActionMethod(ApiName = "save datasource setting", AppName = "platform", Description = "Save DataSource Setting", UniqueName = "ellano_datasources_datasourcesetting_save", MethodName = "savedatasourcesetting", ModuleName = "datasources", PackageName = "ellano")]
		public ActionResponse<DataSourceSetting> SaveDataSourceSetting(ActionRequest actionRequest, DataSources.Requests.DataSourceSetting dataSourceSetting)
		{
			ActionResponse<DataSourceSetting> actionEmptyResponse;
			try
			{
				using (RequestTransaction requestTransaction = actionRequest.BeginTransaction())
				{
					DataSourceSettingEntity dataSourceSettingEntity = new DataSourceSettingEntity();
					SelectRequest selectRequest = SelectRequest.FromRequest(actionRequest);
					if (dataSourceSetting.SettingId == 0)
					{
						dataSourceSettingEntity.__IsNewEntity = true;
					}
					else
					{
						dataSourceSettingEntity = BaseManager._repository.Get<DataSourceSettingEntity>(selectRequest, dataSourceSetting.SettingId);
					}
					dataSourceSettingEntity.SettingName = dataSourceSetting.SettingName;
					dataSourceSettingEntity.SettingValue = dataSourceSetting.SettingValue;
					dataSourceSettingEntity.DataSourceProviderId = dataSourceSetting.DataSourceProviderId;
					BaseManager._repository.Save<DataSourceSettingEntity>(actionRequest, dataSourceSettingEntity);
					if (requestTransaction.StartedLocal)
					{
						actionRequest.CommitTransaction();
					}
					actionEmptyResponse = ActionResponse<DataSourceSetting>.CreateSuccessResponse("DataSourceSetting Saved Successfully", null);
				}
			}
			catch (Exception exception)
			{
				throw exception;
			}
			return actionEmptyResponse;
		}

		/// <summary>
		/// Upserts one column row, keyed on list id and column name. A stored row with that name
		/// overrides whatever DataListColumnId the caller set, so matching by name wins over the
		/// caller's id. The lookup uses the DataListId parameter while the saved row takes
		/// column.DataListId; every caller in this class passes the same value for both.
		/// </summary>
		public ActionResponse<DataListColumn> _SaveDataListColumns(ActionRequest actionRequest, long DataListId, DataSources.Requests.DataListColumn column)
		{
			try
			{
				using (RequestTransaction requestTransaction = actionRequest.BeginTransaction())
				{
					DataListColumnEntity dataListColumnEntity = new DataListColumnEntity();
					SelectRequest selectRequest = SelectRequest.FromRequest(actionRequest);
					SelectResponse<DataListColumn> existingColumn = _GetDataListColumn(selectRequest, DataListId, column.ColumnName);
					if (existingColumn.Result != null)
					{
						if (existingColumn.Result.DataListColumnId != 0)
						{
							dataListColumnEntity = BaseManager._repository.Get<DataListColumnEntity>(selectRequest, existingColumn.Result.DataListColumnId);
						}
						column.DataListColumnId = existingColumn.Result.DataListColumnId;
					}
					// At this point the id is either the matched row's id or the caller's own id;
					// zero means insert.
					if (column.DataListColumnId == 0)
					{
						dataListColumnEntity.__IsNewEntity = true;
					}
					else
					{
						dataListColumnEntity = BaseManager._repository.Get<DataListColumnEntity>(selectRequest, column.DataListColumnId);
					}
					dataListColumnEntity.DataListId = column.DataListId;
					dataListColumnEntity.DocPropertyId = column.DocPropertyId;
					dataListColumnEntity.DocTypeId = column.DocTypeId;
					dataListColumnEntity.ColumnName = column.ColumnName;
					dataListColumnEntity.AliasName = column.AliasName;
					dataListColumnEntity.DataTypeId = column.DataTypeId;
					BaseManager._repository.Save<DataListColumnEntity>(actionRequest, dataListColumnEntity);
					if (requestTransaction.StartedLocal)
					{
						actionRequest.CommitTransaction();
					}
				}
				return ActionResponse<DataListColumn>.CreateSuccessResponse("DataList Column Saved Successfully", null);
			}
			catch (Exception exception)
			{
				throw exception;
			}
		}

		/// <summary>
		/// Upserts a designer table row by DataListTableId. Unlike the other child savers it
		/// catches every exception and returns a "417" error response, and SaveDataList does not
		/// check that response.
		/// </summary>
		public ActionResponse<DataListColumn> _SaveDataListTable(ActionRequest actionRequest, DataSources.Requests.DataListTable dataListTable)
		{
			try
			{
				using (RequestTransaction requestTransaction = actionRequest.BeginTransaction())
				{
					DataListTableEntity dataListTableEntity = new DataListTableEntity();
					SelectRequest selectRequest = SelectRequest.FromRequest(actionRequest);
					if (dataListTable.DataListTableId == 0)
					{
						dataListTableEntity.__IsNewEntity = true;
					}
					else
					{
						dataListTableEntity = BaseManager._repository.Get<DataListTableEntity>(selectRequest, dataListTable.DataListTableId);
					}
					dataListTableEntity.DataListId = dataListTable.DataListId;
					dataListTableEntity.AliasName = dataListTable.AliasName;
					dataListTableEntity.DocTypeId = dataListTable.DocTypeId;
					BaseManager._repository.Save<DataListTableEntity>(actionRequest, dataListTableEntity);
					if (requestTransaction.StartedLocal)
					{
						actionRequest.CommitTransaction();
					}
				}
				return ActionResponse<DataListColumn>.CreateSuccessResponse("DataList Table Saved Successfully", null);
			}
			catch (Exception)
			{
				return ActionResponse<DataListColumn>.CreateErrorResponse("417", "Error in Saving DataList Table");
			}
		}

		/// <summary>
		/// Upserts a join row by DataListJoinId, including both side aliases, and commits only a
		/// transaction started here.
		/// </summary>
		public ActionResponse<DataListJoin> _SaveDataListJoins(ActionRequest actionRequest, DataSources.Requests.DataListJoin join)
		{
			try
			{
				using (RequestTransaction requestTransaction = actionRequest.BeginTransaction())
				{
					DataListJoinEntity dataListJoinEntity = new DataListJoinEntity();
					SelectRequest selectRequest = SelectRequest.FromRequest(actionRequest);
					if (join.DataListJoinId == 0)
					{
						dataListJoinEntity.__IsNewEntity = true;
					}
					else
					{
						dataListJoinEntity = BaseManager._repository.Get<DataListJoinEntity>(selectRequest, join.DataListJoinId);
					}
					dataListJoinEntity.DataListId = join.DataListId;
					dataListJoinEntity.LeftDocPropertyId = join.LeftDocPropertyId;
					dataListJoinEntity.RightDocPropertyId = join.RightDocPropertyId;
					dataListJoinEntity.JoinTypeId = join.JoinTypeId;
					dataListJoinEntity.LeftDocTableAliasName = join.LeftDocTableAliasName;
					dataListJoinEntity.RightDocTableAliasName = join.RightDocTableAliasName;
					BaseManager._repository.Save<DataListJoinEntity>(actionRequest, dataListJoinEntity);
					if (requestTransaction.StartedLocal)
					{
						actionRequest.CommitTransaction();
					}
				}
				return ActionResponse<DataListJoin>.CreateSuccessResponse("DataList Joins Saved Successfully", null);
			}
			catch (Exception exception)
			{
				throw exception;
			}
		}

		/// <summary>
		/// Upserts one condition row by DataListConditionId. The integer condition and operator
		/// codes come from _SaveDataListConditionGroups, which parses them from names.
		/// </summary>
		public ActionResponse<DataListCondition> _SaveDataListConditions(ActionRequest actionRequest, DataSources.Requests.DataListsCondition condition)
		{
			try
			{
				using (RequestTransaction requestTransaction = actionRequest.BeginTransaction())
				{
					DataListConditionsEntity dataListConditionsEntity = new DataListConditionsEntity();
					SelectRequest selectRequest = SelectRequest.FromRequest(actionRequest);
					if (condition.DataListConditionId == 0)
					{
						dataListConditionsEntity.__IsNewEntity = true;
					}
					else
					{
						dataListConditionsEntity = BaseManager._repository.Get<DataListConditionsEntity>(selectRequest, condition.DataListConditionId);
					}
					dataListConditionsEntity.DataListId = condition.DataListId;
					dataListConditionsEntity.DocPropertyId = condition.DocPropertyId;
					dataListConditionsEntity.DataListConditionGroupId = condition.DataListConditionGroupId;
					dataListConditionsEntity.ConditionType = condition.ConditionType;
					dataListConditionsEntity.ConditionValue = condition.ConditionValue;
					dataListConditionsEntity.RelationalOperatorType = condition.RelationalOperatorType;
					BaseManager._repository.Save<DataListConditionsEntity>(actionRequest, dataListConditionsEntity);
					if (requestTransaction.StartedLocal)
					{
						actionRequest.CommitTransaction();
					}
				}
				return ActionResponse<DataListCondition>.CreateSuccessResponse("DataList Conditions Saved Successfully", null);
			}
			catch (Exception exception)
			{
				throw exception;
			}
		}

		/// <summary>
		/// Saves a condition group and then its conditions. The group is saved first so that its
		/// generated __Id can be written into each condition's DataListConditionGroupId.
		/// </summary>
		public ActionResponse<DataListConditionGroup> _SaveDataListConditionGroups(ActionRequest actionRequest, DataSources.Requests.DataListsConditionGroup conditiongroups)
		{
			try
			{
				using (RequestTransaction requestTransaction = actionRequest.BeginTransaction())
				{
					DataListConditionGroupEntity dataListConditionGroupEntity = new DataListConditionGroupEntity();
					SelectRequest selectRequest = SelectRequest.FromRequest(actionRequest);
					if (conditiongroups.DataListConditionGroupId == 0)
					{
						dataListConditionGroupEntity.__IsNewEntity = true;
					}
					else
					{
						dataListConditionGroupEntity = BaseManager._repository.Get<DataListConditionGroupEntity>(selectRequest, conditiongroups.DataListConditionGroupId);
					}
					dataListConditionGroupEntity.GroupId = conditiongroups.GroupId;
					dataListConditionGroupEntity.DataListId = conditiongroups.DataListId;
					// The operator name is parsed case-insensitively into ConditionType and stored
					// as its integer value; an unknown name makes Enum.Parse throw, which
					// propagates to the caller.
					dataListConditionGroupEntity.LogicalOperatorType = (int)(ConditionType)Enum.Parse(typeof(ConditionType), conditiongroups.LogicalOperatorType, true);
					ActionResponse<DataListConditionGroupEntity> actionResponse = BaseManager._repository.Save<DataListConditionGroupEntity>(actionRequest, dataListConditionGroupEntity);
					if (conditiongroups.Conditions != null)
					{
						foreach (DataListCondition condition in conditiongroups.Conditions)
						{
							DataSources.Requests.DataListsCondition dataListsCondition = new DataSources.Requests.DataListsCondition();
							dataListsCondition.DataListConditionId = condition.DataListConditionId;
							dataListsCondition.DataListId = condition.DataListId;
							dataListsCondition.DocPropertyId = condition.DocPropertyId;
							dataListsCondition.DataListConditionGroupId = actionResponse.Result.__Id;
							// The condition type and relational operator names are parsed the same
							// case-insensitive way, and the child saves join this method's
							// transaction.
							dataListsCondition.ConditionType = (int)(ConditionType)Enum.Parse(typeof(ConditionType), condition.ConditionType, true);
							dataListsCondition.ConditionValue = condition.ConditionValue;
							dataListsCondition.RelationalOperatorType = (int)(RelationalOperatorType)Enum.Parse(typeof(RelationalOperatorType), condition.RelationalOperatorType, true);
							_SaveDataListConditions(actionRequest, dataListsCondition);
						}
					}
					if (requestTransaction.StartedLocal)
					{
						actionRequest.CommitTransaction();
					}
				}
				return ActionResponse<DataListConditionGroup>.CreateSuccessResponse("DataList Condition Groups Saved Successfully", null);
			}
			catch (Exception exception)
			{
				throw exception;
			}
		}

		/// <summary>
		/// Creates or refreshes a flat table by running a stored procedure with the table name and
		/// query text as parameters. Nothing happens when either argument is null, and the return
		/// value is always null when no exception occurs.
		/// </summary>
		public ActionResponse _SaveFlatTable(ActionRequest actionRequest, string datalistName, string queryString)
		{
			try
			{
				if (queryString != null && datalistName != null)
				{
					List<Ellano.Data.Parameter> parameters = new List<Ellano.Data.Parameter>();
					parameters.Add(new Ellano.Data.Parameter("p_TableName", datalistName));
					parameters.Add(new Ellano.Data.Parameter("p_QueryString", queryString));
					BaseManager._repository.ExecuteProcedure(actionRequest, "sp_Create_Refresh_FlatTable", parameters);
				}
				return null;
			}
			catch (Exception exception)
			{
				throw exception;
			}
		}

		/// <summary>
		/// Assembles SQL text from designer parts and runs it once, returning the text together
		/// with the resulting rows. Names are quoted with the current SQL dialect. Any exception,
		/// including an empty DocTables or a null join or condition collection, comes back as a
		/// "417" error response with the full exception text.
		/// </summary>
		[ActionMethod(ApiName = "build query", AppName = "platform", Description = "build datalist query", UniqueName = "ellano_datasources_datalist_buildquery", MethodName = "buildquery", ModuleName = "datalist", PackageName = "ellano")]
		public ActionResponse<Query> BuildQuery(ActionRequest request, DataSources.Requests.Query obj)
		{
			try
			{
				IDocTypeManager docTypeManager = DependencyConfig.Resolve<IDocTypeManager>();
				SelectRequest selectRequest = SelectRequest.FromRequest(request);
				string selectString = "select ";
				string fromString = " from ";
				string whereString = " where ";
				string joinString = " ";
				string queryString;
				if (obj.DocProperties != null)
				{
					foreach (DataListColumn docProperty in obj.DocProperties)
					{
						// Each column is added as QuoteName("table.property") followed by a comma;
						// the trailing comma is removed further down.
						selectString = selectString + SqlDialect.Current.QuoteName(docProperty.DocTypeTableName + "." + docProperty.DocPropertyName) + ",";
					}
				}
				if (obj.DocTables != null)
				{
					// Tables are listed comma-separated only when there are more than one table
					// and more than one join. Otherwise only the first table is used, with an "as"
					// alias. For example, two tables and one join put only the first table in
					// FROM; the second enters through the join clause.
					if (obj.DocTables.Count > 1 && obj.DataListJoins.Count > 1)
					{
						foreach (DataListTable docTable in obj.DocTables)
						{
							fromString += SqlDialect.Current.QuoteName(docTable.DocTypeTableName);
							if (docTable.AliasName != null)
							{
								fromString += " " + SqlDialect.Current.QuoteName(docTable.AliasName);
							}
							fromString += ",";
						}
						// Removes the comma left after the last table.
						fromString = fromString.Remove(fromString.Length - 1, 1);
					}
					else
					{
						fromString += SqlDialect.Current.QuoteName(obj.DocTables[0].DocTypeTableName);
						if (obj.DocTables[0].AliasName != null)
						{
							fromString = fromString + " as " + SqlDialect.Current.QuoteName(obj.DocTables[0].AliasName);
						}
					}
				}
				// Each group with conditions becomes a parenthesised list. From the second
				// condition on, each one is preceded by its own ConditionType name. Groups are
				// joined by the current group's LogicalOperatorType name, except after the last
				// group.
				if (obj.ConditionGroups.Count != 0)
				{
					foreach (DataListConditionGroup conditionGroup in obj.ConditionGroups)
					{
						if (conditionGroup.Conditions != null)
						{
							int conditionCount = 0;
							whereString += "(";
							foreach (DataListCondition condition in conditionGroup.Conditions)
							{
								string conditionType = "";
								string relationalOperator = "";
								conditionCount++;
								if ((RelationalOperatorType)Enum.Parse(typeof(RelationalOperatorType), condition.RelationalOperatorType, true) == RelationalOperatorType.equal)
								{
									relationalOperator = " = ";
								}
								// The column text comes from the stored property, so the condition
								// supplies only the property id and the value.
								SelectResponse<Ellano.Platform.Forms.Infos.DocProperty> docProperty = docTypeManager.GetDocPropertybyId(selectRequest, condition.DocPropertyId);
								if (conditionCount > 1)
								{
									conditionType = " " + (ConditionType)Enum.Parse(typeof(ConditionType), condition.ConditionType, true) + " ";
								}
								// The value is always written as a quoted string with single
								// quotes doubled, so O'Neil becomes 'O''Neil'.
								whereString = whereString + conditionType + SqlDialect.Current.QuoteName(docProperty.Result.PropTableName + "." + docProperty.Result.DocPropertyName) + relationalOperator + "'" + condition.ConditionValue.Replace("'", "''") + "'";
							}
							whereString += ")";
						}
						if (obj.ConditionGroups.IndexOf(conditionGroup) != obj.ConditionGroups.Count - 1)
						{
							whereString = whereString + " " + (ConditionType)Enum.Parse(typeof(ConditionType), conditionGroup.LogicalOperatorType, true) + " ";
						}
					}
				}
				// A join type id that is defined in JoinType contributes its enum name, for
				// example giving " <name> join "; an undefined id gives a plain " join ". Each
				// join links the left table's property to the right table's property by equality.
				if (obj.DataListJoins.Count != 0)
				{
					foreach (DataListJoin dataListJoin in obj.DataListJoins)
					{
						string joinType = " join ";
						if (Enum.IsDefined(typeof(JoinType), dataListJoin.JoinTypeId))
						{
							joinType = " " + Enum.GetName(typeof(JoinType), dataListJoin.JoinTypeId) + " join ";
						}
						joinString = joinString + joinType + SqlDialect.Current.QuoteName(dataListJoin.RightDocTableName) + " on " + SqlDialect.Current.QuoteName(dataListJoin.LeftDocTableName + "." + dataListJoin.LeftDocPropertyName) + " = " + SqlDialect.Current.QuoteName(dataListJoin.RightDocTableName + "." + dataListJoin.RightDocPropertyName);
					}
				}
				// Strips the trailing comma. With no columns this removes the space instead,
				// leaving just "select".
				selectString = selectString.Remove(selectString.Length - 1, 1);
				// The order is always select, from, joins, where; the four branches only leave out
				// the parts that are absent.
				if (obj.DataListJoins.Count != 0 && obj.ConditionGroups.Count != 0)
				{
					queryString = selectString + fromString + joinString + whereString;
				}
				else if (obj.DataListJoins.Count != 0 && obj.ConditionGroups.Count == 0)
				{
					queryString = selectString + fromString + joinString;
				}
				else if (obj.DataListJoins.Count == 0 && obj.ConditionGroups.Count != 0)
				{
					queryString = selectString + fromString + whereString;
				}
				else
				{
					queryString = selectString + fromString;
				}
				SelectRequest dataRequest = SelectRequest.FromRequest(request);
				// The generated SQL is executed here, so building a query also runs it against the
				// data source.
				SelectResponse<ExpandoObject> data = GetData(dataRequest, queryString);
				Query query = new Query()
				{
					QueryString = queryString,
					QueryData = data.Result
				};
				if (data == null)
				{
					return ActionResponse<Query>.CreateErrorResponse("417", "No data found");
				}
				return new ActionResponse<Query>()
				{
					Result = query,
					Status = ResponseStatus.Success
				};
			}
			catch (Exception exception)
			{
				return ActionResponse<Query>.CreateErrorResponse("417", exception.ToString());
			}
		}

		/// <summary>
		/// Runs a query with no parameters and turns the table into an expando object with
		/// "columns" (column names), "rows" (one string array per row) and "error" set to null.
		/// Values are converted with ToString, so database nulls appear as empty strings. A null
		/// table gives error code "1".
		/// </summary>
		[SelectMethod(ApiName = "get data", AppName = "platform", Description = "get data", UniqueName = "ellano_datasources_datalist_getdata", MethodName = "getdata", ModuleName = "datalist", PackageName = "ellano", ParamName1 = "querystring")]
		private SelectResponse<ExpandoObject> GetData(SelectRequest request, string querystring)
		{
			List<Ellano.Data.Parameter> parameters = new List<Ellano.Data.Parameter>();
			dynamic data = new ExpandoObject();
			DataTable dataTable = base.GetDataTable(request, querystring, parameters);
			if (dataTable != null)
			{
				List<string[]> rows = new List<string[]>();
				foreach (DataRow dataRow in dataTable.Rows)
				{
					int index = 0;
					// Each row array is sized to the column count, so values keep their column
					// positions.
					string[] values = new string[dataTable.Columns.Count];
					foreach (object item in dataRow.ItemArray)
					{
						values[index] = item.ToString();
						index++;
					}
					rows.Add(values);
				}
				List<string> columns = new List<string>();
				foreach (DataColumn dataColumn in dataTable.Columns)
				{
					columns.Add(dataColumn.ColumnName);
				}
				data.columns = columns;
				data.rows = rows;
				data.error = null;
				return SelectResponse<ExpandoObject>.CreateSuccessResponse("Success", data, dataTable.Rows.Count);
			}
			return SelectResponse<ExpandoObject>.CreateErrorResponse("1", "No data found");
		}

		/// <summary>
		/// Loads a data list and, for designer lists, rebuilds QueryString from the stored tables,
		/// columns, joins and condition groups through BuildQuery. The rebuilt text is only put on
		/// the returned object, not saved. When BuildQuery returns no result, QueryString becomes
		/// an empty string.
		/// </summary>
		[SelectMethod(ApiName = "get datalist by id", AppName = "", Description = "get datalist by id", UniqueName = "ellano_datasources_datalist_getbyid", MethodName = "getdatalist", ModuleName = "datasources", PackageName = "ellano", ParamName1 = "datalistid")]
		public SelectResponse<DataList> GetDataListById(SelectRequest selectRequest, long dataListId)
		{
			string queryString = "";
			SelectResponse<DataList> dataList = GetDataList(selectRequest, dataListId);
			if (dataList.Result != null)
			{
				if (dataList.Result.QueryTypeId == (int)QueryType.Designer)
				{
					DataSources.Requests.Query query = new DataSources.Requests.Query();
					List<long> docTypeIds = new List<long>();
					// Each part is read through its own fresh request, because every reader adds
					// its own condition to the request's filter.
					SelectResponse<List<DataListColumn>> dataListColumns = _GetDataListColumns(SelectRequest.FromRequest(selectRequest), dataListId);
					SelectResponse<List<DataListConditionGroup>> conditionGroups = _GetDataListConditionGroups(SelectRequest.FromRequest(selectRequest), dataListId);
					SelectResponse<List<DataListJoin>> dataListJoins = _GetDataListJoins(SelectRequest.FromRequest(selectRequest), dataListId);
					SelectResponse<List<DataListTable>> dataListTables = _GetDataListTables(SelectRequest.FromRequest(selectRequest), dataListId);
					query.DocProperties = dataListColumns.Result;
					query.DocTables = dataListTables.Result;
					query.DocTypeIds = docTypeIds;
					query.ConditionGroups = conditionGroups.Result;
					query.DataListJoins = dataListJoins.Result;
					ActionRequest actionRequest = ActionRequest.FromRequest(selectRequest);
					ActionResponse<Query> queryResponse = BuildQuery(actionRequest, query);
					if (queryResponse.Result != null)
					{
						queryString = queryResponse.Result.QueryString;
					}
					dataList.Result.QueryString = queryString;
				}
			}
			return dataList;
		}

		/// <summary>
		/// Returns all column rows of a list, ANDing the list id onto the existing filter.
		/// </summary>
		public SelectResponse<List<DataListColumn>> _GetDataListColumns(SelectRequest selectRequest, long dataListId)
		{
			Exp exp = selectRequest.Filter();
			exp = exp & Exp.Eq(DataListColumn.Property.DataListId.ToString(), dataListId);
			selectRequest.Filter(exp);
			return base.GetList<DataListColumn>(selectRequest);
		}

		/// <summary>
		/// Finds the single column row with this list id and exact column name;
		/// _SaveDataListColumns uses it to avoid duplicate columns.
		/// </summary>
		public SelectResponse<DataListColumn> _GetDataListColumn(SelectRequest selectRequest, long dataListId, string ColumnName)
		{
			Exp exp = selectRequest.Filter();
			exp = exp & Exp.Eq(DataListColumn.Property.DataListId.ToString(), dataListId);
			exp = exp & Exp.Eq(DataListColumn.Property.ColumnName.ToString(), ColumnName);
			selectRequest.Filter(exp);
			return base.GetSingle<DataListColumn>(selectRequest);
		}

		/// <summary>
		/// Loads a list's condition groups and then the conditions of each group, one extra query
		/// per group. Each of those queries uses a fresh request, because selectRequest now carries
		/// the list id condition.
		/// </summary>
		public SelectResponse<List<DataListConditionGroup>> _GetDataListConditionGroups(SelectRequest selectRequest, long dataListId)
		{
			Exp exp = selectRequest.Filter();
			exp = exp & Exp.Eq(DataListConditionGroup.Property.DataListId.ToString(), dataListId);
			selectRequest.Filter(exp);
			SelectResponse<List<DataListConditionGroup>> conditionGroups = base.GetList<DataListConditionGroup>(selectRequest);
			foreach (DataListConditionGroup conditionGroup in conditionGroups.Result)
			{
				conditionGroup.Conditions = _GetDataListConditions(SelectRequest.FromRequest(selectRequest), conditionGroup.DataListConditionGroupId).Result;
			}
			return conditionGroups;
		}

		/// <summary>
		/// Returns the conditions of one group, ANDing the group id onto the existing filter.
		/// </summary>
		public SelectResponse<List<DataListCondition>> _GetDataListConditions(SelectRequest selectRequest, long conditionGroupId)
		{
			Exp exp = selectRequest.Filter();
			exp = exp & Exp.Eq(DataListCondition.Property.DataListConditionGroupId.ToString(), conditionGroupId);
			selectRequest.Filter(exp);
			return base.GetList<DataListCondition>(selectRequest);
		}

		/// <summary>
		/// Returns the join rows stored for a data list, ANDing the list id onto the existing
		/// filter.
		/// </summary>
		public SelectResponse<List<DataListJoin>> _GetDataListJoins(SelectRequest selectRequest, long dataListId)
		{
			Exp exp = selectRequest.Filter();
			exp = exp & Exp.Eq(DataListJoin.Property.DataListId.ToString(), dataListId);
			selectRequest.Filter(exp);
			return base.GetList<DataListJoin>(selectRequest);
		}

		/// <summary>
		/// Returns the designer table rows stored for a data list, ANDing the list id onto the
		/// existing filter.
		/// </summary>
		public SelectResponse<List<DataListTable>> _GetDataListTables(SelectRequest selectRequest, long dataListId)
		{
			Exp exp = selectRequest.Filter();
			exp = exp & Exp.Eq(DataListTable.Property.DataListId.ToString(), dataListId);
			selectRequest.Filter(exp);
			return base.GetList<DataListTable>(selectRequest);
		}

		/// <summary>
		/// Maps a type name, as given by DataColumn.DataType.Name, to a data type id from 1 to 10;
		/// any other name gives 0. For example "Int64" gives 4, while "Guid" or "Byte[]" give 0.
		/// </summary>
		public int GetDataTypeId(string DataType)
		{
			int dataTypeId = 0;
			switch (DataType)
			{
				case "String":
					dataTypeId = 1;
					break;
				case "Text":
					dataTypeId = 2;
					break;
				case "Int32":
					dataTypeId = 3;
					break;
				case "Int64":
					dataTypeId = 4;
					break;
				case "Decimal":
					dataTypeId = 5;
					break;
				case "Date":
					dataTypeId = 6;
					break;
				case "DateTime":
					dataTypeId = 7;
					break;
				case "Byte":
					dataTypeId = 8;
					break;
				case "Boolean":
					dataTypeId = 9;
					break;
				case "Object":
					dataTypeId = 10;
					break;
			}
			return dataTypeId;
		}

		/// <summary>
		/// Finds the select-list entry that produces result column ReportColumnName and returns it
		/// in full, or an empty string when none matches. An entry with an alias matches when the
		/// alias contains the name, so with "a.id as order_id" listed first, a lookup for "id"
		/// returns that entry. An entry without an alias matches when its trimmed text, or the part
		/// after its first dot, equals the name exactly. All comparisons are case-sensitive, and
		/// the caller passes a lowercased column string.
		/// </summary>
		public string GetColumnName(string ColumnString, string ReportColumnName)
		{
			List<string> columns = Parse(ColumnString);
			bool isMatch = false;
			string columnName = "";
			for (int i = 0; i < columns.Count; i++)
			{
				string aliasKeyword = "as ";
				// The alias is whatever follows the last "as " in the entry, including any
				// trailing spaces.
				int aliasIndex = columns[i].LastIndexOf(aliasKeyword);
				string alias = "";
				if (aliasIndex > -1)
				{
					alias = columns[i].Substring(aliasIndex + aliasKeyword.Length);
				}
				if (!string.IsNullOrEmpty(alias))
				{
					isMatch = alias.Contains(ReportColumnName);
					if (isMatch)
					{
						columnName = columns[i];
						break;
					}
				}
				else
				{
					bool hasTable = columns[i].Contains(".");
					if (hasTable)
					{
						// Splits on every dot and compares only the second segment, so "s.t.c" is
						// compared as "t".
						string[] parts = columns[i].Split(".", StringSplitOptions.None);
						string name = parts[1].Trim();
						isMatch = name.Equals(ReportColumnName);
						if (isMatch)
						{
							columnName = columns[i];
							break;
						}
					}
					else
					{
						isMatch = columns[i].Trim().Equals(ReportColumnName);
						if (isMatch)
						{
							columnName = columns[i];
							break;
						}
					}
				}
			}
			return columnName;
		}

		/// <summary>
		/// Splits a select list on commas, then rejoins the pieces of a function call whose
		/// parentheses were split apart. Example: "coalesce(a, b) as x, c.y" first splits into
		/// "coalesce(a", " b) as x" and " c.y"; the first piece is unbalanced, so MakeItPerfect
		/// joins it with the second and moves index on. The result has two entries. Pieces without
		/// a listed function name are never rejoined.
		/// </summary>
		public List<string> Parse(string columnString)
		{
			List<string> columns = new List<string>();
			string[] parts = columnString.Split(',', StringSplitOptions.None);
			for (int index = 0; index < parts.Length; index++)
			{
				string column = parts[index];
				if (IsPredefinedFunction(column))
				{
					if (!IsPerfectPredefinedFunction(column))
					{
						// MakeItPerfect advances index by reference, so the loop skips the pieces
						// already merged into this entry.
						column = MakeItPerfect(ref index, parts, parts[index]);
					}
					columns.Add(column);
				}
				else
				{
					columns.Add(column);
				}
			}
			return columns;
		}

		/// <summary>
		/// Matches case-insensitively anywhere in the text, so a plain column such as "forecast"
		/// counts because it contains "cast". Since its parentheses are balanced, Parse does not
		/// merge it.
		/// </summary>
		private bool IsPredefinedFunction(string name)
		{
			string lowerName = name.ToLower();
			bool isFunction = false;
			foreach (string function in PredefinedFunctions())
			{
				if (lowerName.Contains(function.ToLower()))
				{
					isFunction = true;
					break;
				}
			}
			return isFunction;
		}

		/// <summary>
		/// Function names whose arguments may contain commas; Parse considers merging only pieces
		/// that contain one of them.
		/// </summary>
		private string[] PredefinedFunctions()
		{
			return new string[] { "coalesce", "concat", "select", "string_agg", "string_to_array", "replace", "substring", "split_part", "cast", "encode", "replace", "dateadd_hour", "to_char", "getdatediff" };
		}

		/// <summary>
		/// Compares counts only, not order, so ")(" also counts as balanced.
		/// </summary>
		private bool IsPerfectPredefinedFunction(string name)
		{
			int openCount = name.Count(c => c == '(');
			int closeCount = name.Count(c => c == ')');
			return openCount == closeCount;
		}

		/// <summary>
		/// Appends the next piece, restoring the comma, and recurses until the parentheses balance
		/// or the array runs out. If they never balance, every remaining piece is absorbed into
		/// this one entry.
		/// </summary>
		private string MakeItPerfect(ref int index, string[] colArray, string columnName)
		{
			string column = columnName;
			if (index < colArray.Length - 1)
			{
				index = index + 1;
				column = columnName + "," + colArray[index];
				if (!IsPerfectPredefinedFunction(column))
				{
					column = MakeItPerfect(ref index, colArray, column);
				}
			}
			return column;
		}

		/// <summary>
		/// Returns every non-report data list of a data source, ANDed onto the existing filter.
		/// </summary>
		public SelectResponse<List<DataList>> GetDataListByDataSources(SelectRequest request, long Id)
		{
			Exp exp = request.Filter();
			exp = exp & Exp.Eq(DataList.Property.DataSourceId.ToString(), Id);
			exp = exp & !Exp.Eq(DataList.Property.DataListTypeId.ToString(), (int)DataListType.Report);
			request.Filter(exp);
			return base.GetList<DataList>(request);
		}

		/// <summary>
		/// Same as GetDataListByDataSources, narrowed to one list id, so the list has at most the
		/// matching entries.
		/// </summary>
		public SelectResponse<List<DataList>> GetDataListByDataSource(SelectRequest request, long Id, long DataListId)
		{
			Exp exp = request.Filter();
			exp = exp & Exp.Eq(DataList.Property.DataSourceId.ToString(), Id);
			exp = exp & Exp.Eq(DataList.Property.__Id.ToString(), DataListId);
			exp = exp & !Exp.Eq(DataList.Property.DataListTypeId.ToString(), (int)DataListType.Report);
			request.Filter(exp);
			return base.GetList<DataList>(request);
		}

		/// <summary>
		/// Overwrites only the stored column string and query template of one list. A missing list
		/// still reports success. On any exception a transaction started here is rolled back, and
		/// error code "1" is returned with the message.
		/// </summary>
		public ActionResponse UpdateDatalistString(ActionRequest request, long DatalistId, string ColumnString, string ReplaceQueryString)
		{
			ActionResponse actionResponse;
			using (RequestTransaction requestTransaction = request.BeginTransaction())
			{
				try
				{
					// The read request is built on the action request's transaction and identity,
					// so the read shares the open transaction.
					SelectRequest selectRequest = new SelectRequest(request.Transaction)
					{
						Identity = request.Identity
					};
					DataListEntity dataListEntity = BaseManager._repository.Get<DataListEntity>(selectRequest, DatalistId);
					if (dataListEntity != null)
					{
						dataListEntity.ColumnString = ColumnString;
						dataListEntity.ReplaceQueryString = ReplaceQueryString;
						BaseManager._repository.Save<DataListEntity>(request, dataListEntity);
					}
					if (requestTransaction.StartedLocal)
					{
						request.CommitTransaction();
					}
					actionResponse = ActionResponse.CreateSuccessResponse("Updated successfully");
				}
				catch (Exception exception)
				{
					if (requestTransaction.StartedLocal)
					{
						request.RollbackTransaction();
					}
					actionResponse = ActionResponse.CreateErrorResponse("1", string.Concat("Error in update.", exception.Message));
				}
			}
			return actionResponse;
		}

		/// <summary>
		/// Records one column row per result column of a query. The query is run with " limit 0"
		/// appended so that only the schema comes back; "select a.id from t" becomes "select a.id
		/// from t limit 0". Each row takes the select-list text as ColumnName, the result name as
		/// AliasName and a type id from GetDataTypeId. Result columns with no matching select entry
		/// are skipped. The return value is always null.
		/// </summary>
		public ActionResponse UpdateDataListColumns(ActionRequest areuqest, long DataListId, string Querystring, string ColumnString)
		{
			SelectRequest selectRequest = new SelectRequest(areuqest.Transaction)
			{
				Identity = areuqest.Identity
			};
			string schemaQuery = string.Concat(Querystring, " limit 0");
			DataTable dataTable = GetDataTable(selectRequest, schemaQuery, null);
			if (dataTable != null)
			{
				DataColumnCollection columns = dataTable.Columns;
				for (int i = 0; i < columns.Count; i++)
				{
					string sourceColumn = "";
					string aliasKeyword = "as ";
					// With "*" anywhere in the column string, each result column name is used as
					// its own source column and no matching is done.
					if (ColumnString.Contains("*"))
					{
						sourceColumn = columns[i].ColumnName;
					}
					else
					{
						// Example: with " a.id, b.name as n ", result column "id" matches " a.id"
						// on the part after the dot and gives "a.id". Result column "n" matches
						// the alias of " b.name as n " and, after the "as " part is cut off, gives
						// "b.name".
						string columnName = GetColumnName(ColumnString.ToLower(), columns[i].ColumnName);
						if (columnName.LastIndexOf(aliasKeyword) <= -1)
						{
							sourceColumn = columnName;
						}
						else
						{
							sourceColumn = columnName.Substring(0, columnName.LastIndexOf(aliasKeyword)).Trim();
						}
					}
					if (!string.IsNullOrEmpty(sourceColumn))
					{
						int dataTypeId = GetDataTypeId(columns[i].DataType.Name.ToString());
						DataSources.Requests.DataListColumn dataListColumn = new DataSources.Requests.DataListColumn()
						{
							DataListId = DataListId,
							ColumnName = sourceColumn.Trim(),
							AliasName = columns[i].ColumnName,
							DataTypeId = dataTypeId
						};
						// Saved through _SaveDataListColumns, which matches on list id and column
						// name, so running this again updates the same rows.
						_SaveDataListColumns(areuqest, DataListId, dataListColumn);
					}
				}
			}
			return null;
		}
	}
}
