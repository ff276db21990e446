/*
 * Runs a stored SQL script across PostgreSQL databases when a change moves to a stage whose status
 * is 3. OnChanged looks up the script by version guid and copies its Query and ProcedureAppId onto
 * the instance. ExecuteOnDatabases then picks the targets: for execution type 2, every database
 * listed in pg_database whose name contains "common"; for type 3, a value taken from each
 * connected tenant returned by the common manager. ListDatabases reads the connection-string
 * template from appsettings.json and so must run before ExecuteNonqueryquery. ExecuteNonqueryquery
 * puts each target into the {{DB}} placeholder, runs the script and records each failure through
 * SaveQueryExecuterError.
 */
using Microsoft.Extensions.Configuration;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using Ellano.Data.Expressions;
using Ellano.Platform.Apps.Infos;
using Ellano.Platform.Apps.Managers;
using Ellano.Platform.Common.Infos;
using Ellano.Platform.Common.Managers;
using Ellano.Platform.Data;
using Ellano.Platform.Forms.Infos;
using Ellano.Platform.Forms.Managers;
using Ellano.Platform.Forms.Providers;
using Ellano.Platform.Managers;
using Ellano.QueryExecuter.Infos;
using static Npgsql.PostgresTypes.PostgresCompositeType;

namespace Ellano.QueryExecuter.ActionProviders
{
    internal class TenantProcedureExcution : BaseManager_Ext, IDocPropertyActionProvider
    {
        #region Properties
        public string ControllerClass
        {
            get
            {
                return typeof(TenantProcedureExcution).FullName;
            }
        }
        public string FormActionName
        {
            get
            {
                return "TenantProcedureExcution";
            }
        }

        public string Description
        {
            get
            {
                return "TenantProcedureExcution";
            }
        }

        public int ActionType
        {
            get
            {
                return 2; // action type
            }
        }

        public Platform.Keys.UniqueKey UniqueId
        {
            get
            {
                return Actions.TenantProcedureExcution;
            }
        }
        /// <summary>
        /// Filled by ListDatabases; ExecuteNonqueryquery relies on it, so it must run first.
        /// </summary>
        public string Connectionstring { get; set; }
        public string defaultquery
        {
            get
            {
                // Lists every database on the server; ExecuteOnDatabases runs it while connected
                // to the postgres database and filters the names itself.
                return "select datname from pg_database";
            }
        }
        public string Query { get; set; }
        public long ProcedureAppId { get; set; }
        #endregion

    

        /// <summary>
        /// Always returns success, even when the script fails on some or all databases; errors are
        /// only stored as form records. Nothing runs if no procedure matches the guid or if stage
        /// NewId is not status 3.
        /// </summary>
        public ActionResponse OnChanged(ActionRequest request, string Versionguid, long OldId, long NewId)
        {
            SelectRequest srequest = SelectRequest.FromRequest(request);
            IStageManager stagemanager = Dependency.DependencyConfig.Resolve<IStageManager>();
            // GetProcedureByGuid adds its guid filter to srequest, and that same srequest is then
            // passed to GetStage.
            SelectResponse<TenantProcedure> response = GetProcedureByGuid(srequest, Versionguid);
            if (response.Result != null)
            {
                SelectResponse<Stage> stageresponse = stagemanager.GetStage(srequest, NewId);
                if (stageresponse.Result.StageStatusId == 3)
                {
                    // These are set on the instance first because ExecuteNonqueryquery reads Query
                    // and SaveQueryExecuterError reads ProcedureAppId.
                    Query = response.Result.Query;
                    ProcedureAppId = response.Result.ProcedureAppId;
                    // Any execution type other than 2 or 3 runs nothing.
                    if (response.Result.ExecutionType == 2) // common
                    {
                        ExecuteOnDatabases(request, true,null);
                    }
                    else if (response.Result.ExecutionType == 3) // tenant
                    {
                        ExecuteOnDatabases(request, false, response.Result);

                    }
                }
            }
            return ActionResponse.CreateSuccessResponse("");
        }

        /// <summary>
        /// Nothing is checked before the change, so it always goes ahead.
        /// </summary>
        public ActionResponse OnChanging(ActionRequest request, string Versionguid, long OldId, long NewId)
        {
            return ActionResponse.CreateSuccessResponse("");
        }

        #region Methods

        private SelectResponse<TenantProcedure> GetProcedureByGuid(SelectRequest srequest, string VersionGuid)
        {
            // The column name is the enum member's name, so renaming the member changes the
            // filtered column.
            srequest.Filter(Exp.Eq(TenantProcedure.Property.VersionGuid.ToString(), VersionGuid));
            return GetSingle<TenantProcedure>(srequest);
        }
        /// <summary>
        /// Replaces {{DB}} with db and fills one datname row per database; the adapter opens and
        /// closes the connection itself.
        /// </summary>
        public DataTable ListDatabases(string db)
        {
            var builder = new ConfigurationBuilder().AddJsonFile(@"appsettings.json");
            var config = builder.Build();
            // Kept with the {{DB}} placeholder still in it, so that each later call can substitute
            // its own database.
            Connectionstring = config.GetSection("ConnectionString").Get<string>();
            string dbconnectionstring = Connectionstring.Replace("{{DB}}", db);
            NpgsqlConnection conn = new NpgsqlConnection(dbconnectionstring);
            NpgsqlCommand command = new NpgsqlCommand(defaultquery, conn);
            DataTable data = new DataTable();
            NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command);
            dataAdapter.Fill(data);
            return data;
        }
        /// <summary>
        /// Runs Query once per entry in dbs, in order, each on its own connection, and a failure on
        /// one does not stop the rest. The "completeddbs" entry is a List&lt;string&gt;, and the
        /// "faileddbs" entry maps a database name to its exception message. An empty dbs gives both
        /// entries empty.
        /// </summary>
        public Dictionary<string, object> ExecuteNonqueryquery(ActionRequest request, List<string> dbs, DateTime StartDate)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            Dictionary<string, object> dbandmessage = new Dictionary<string, object>();
            DateTime endTime = new DateTime();
            List<string> completeddbs = new List<string>();
            foreach (string db in dbs)
            {
                // For example, a template containing Database={{DB}} with db "tenant_a" connects
                // to tenant_a.
                string dbconnectionstring = Connectionstring.Replace("{{DB}}", db);
                NpgsqlConnection conn = new NpgsqlConnection(dbconnectionstring);
                try
                {
                    conn.Open();
                    NpgsqlCommand command = new NpgsqlCommand(Query, conn);
                    command.ExecuteNonQuery();
                    endTime = DateTime.Now;
                    conn.Close();
                    completeddbs.Add(db);
                }
                catch (Exception e)
                {
                    string message = e.Message;
                    conn.Close();
                    dbandmessage.Add(db, message);
                    // The failure is also saved as a record through the query execution form,
                    // tagged with the current ProcedureAppId.
                    SaveQueryExecuterError(request, db, message);
                }
            }
            result.Add("completeddbs", completeddbs);
            result.Add("faileddbs", dbandmessage);
            return result;
        }
        /// <summary>
        /// Finds the targets and hands them to ExecuteNonqueryquery; if the server lists no
        /// databases, it returns an empty dictionary without running anything. TenantInfo is only
        /// read on the tenant path.
        /// </summary>
        public Dictionary<string, object> ExecuteOnDatabases(ActionRequest request,bool iscommon,TenantProcedure TenantInfo)
        {
            string postgres = "postgres";
            Dictionary<string, object> result = new Dictionary<string, object>();
            List<string> tenantdbs = new List<string>();
            List<string> commondbs = new List<string>();
            if(postgres != null)
            {
                // Listing the databases also sets Connectionstring, which ExecuteNonqueryquery
                // needs later.
                DataTable dbs = ListDatabases(postgres);
                if(dbs.Rows.Count>0)
                {
                    List<string> dbstoexute;
                    if (iscommon)
                    {
                        for(int dbindex=0;dbindex<dbs.Rows.Count;dbindex++)
                        {
                            string db = dbs.Rows[dbindex].ItemArray[0].ToString();
                            // Skips empty names and postgres itself; Contains is case-sensitive,
                            // so "tenant_common" matches but "Common_x" does not.
                            if(!string.IsNullOrEmpty(db) && db != postgres)
                            {
                                if(db.Contains("common"))
                                {
                                    commondbs.Add(db);
                                }
                            }
                        }
                    }
                    else
                    {
                        ICommonManager commonManager = Dependency.DependencyConfig.Resolve<ICommonManager>();
                        // A new request carrying only the caller's identity, so nothing else from
                        // the incoming request reaches the tenant query.
                        ActionRequest identityRequest = new ActionRequest { Identity = request.Identity };
                        SelectRequest srequest = SelectRequest.FromRequest(identityRequest);
                        srequest.IsCommonRequest = true;
                        Exp filter = srequest.Filter();

                        // One id ("4") or several separated by '|' ("4|9") filter the connected
                        // tenants; only an empty value adds no tenant filter.
                        if(TenantInfo.ChildTenantIds.Length > 0)
                        {
                            string[] strIds = TenantInfo.ChildTenantIds.Split('|');
                            // A trailing or doubled '|' leaves an empty part, and long.Parse
                            // throws an exception on it.
                            long[] Ids = strIds.Select(long.Parse).ToArray();
                            filter = filter & Exp.In(ConnectedTenant.Property.ConnectedTenantId.ToString(), Ids);

                        }  
                        srequest.Filter(filter);
                        SelectResponse<List<ConnectedTenant>> response = commonManager.GetConnectedTenants(srequest, 3);
                        if (response.Result != null && response.Result.Count > 0)
                        {
                            foreach(ConnectedTenant tenant in response.Result)
                            {
                                // Each NsdbConstr value is later put into the {{DB}} placeholder,
                                // as a database name would be.
                                tenantdbs.Add(tenant.NsdbConstr);
                            }

                        }
                    }

                    dbstoexute = iscommon ? commondbs : tenantdbs;

                    result = ExecuteNonqueryquery(request, dbstoexute, DateTime.Now);
                }
            }


            return result;
        }



        /// <summary>
        /// Looks up the form by name and, if it is found with a nonzero FormId, saves a row with id
        /// 0, the error, the database name and ProcedureAppId. Returns error code 417 only when the
        /// save reports Failed; a missing form still returns success.
        /// </summary>
        public ActionResponse SaveQueryExecuterError(ActionRequest request, string Db,string Error)
        {
            SelectRequest srequest = SelectRequest.FromRequest(request);
            IFormManager formManager = Dependency.DependencyConfig.Resolve<IFormManager>();

            SelectResponse<Form> formResponse = formManager.GetForm(srequest, "Ellano_Platform_Apps_TenantProcedure_App_TenantProcedure_CreateQueryExecutionForm");
            dynamic saveResponse = null;
            dynamic vals = new ExpandoObject();
            if (formResponse.Result != null)
            {
                vals.queryexecutionid = 0;
                vals.errormessage = Error;
                vals.dbname = Db;
                vals.procedureappid = ProcedureAppId;
            }
            if (formResponse.Result != null && formResponse.Result.FormId != 0)
            {
                ActionRequest actionRequest = new ActionRequest { Identity = request.Identity };
                saveResponse = formManager.SaveDynForm(actionRequest, formResponse.Result.FormId,vals);
                
                
            }
            if (saveResponse != null && saveResponse.Status == ResponseStatus.Failed)
            {
                return ActionResponse.CreateErrorResponse("417", saveResponse.Message.ToString());
            }

            return ActionResponse.CreateSuccessResponse("Saved Successfully.");
            
        }
        #endregion
    }
}
