/*
 * Supplies test classes with user identities and helpers that save form data and check permissions
 * against local PostgreSQL databases. Building the admin or general identity first runs a one-time
 * setup that fills the dependency container and registers a common and a tenant database, guarded
 * by a static flag shared by every derived test. The identity is then looked up by session id for
 * tenant 1. Set resolves the form manager from that container to save dynamic form data, and
 * CheckPermission hands the request to a concrete manager.
 */
using System.Dynamic;
using Ellano.Platform.Data;
using Ellano.Platform.Membership;
using Ellano.Data;
using Ellano.Data.DbProviders.PgSqlDbProvider;
using Ellano.Data.Sql;
using Ellano.Dependency;
using Ellano.Platform.Data.Enums;
using Ellano.Platform.Forms.Managers;
using Ellano.Security.Principal;
using Ellano.Core.Helpers;

namespace UnitTests.Core
{
    public abstract class BaseUnitTest
    {
        /// <summary>
        /// Static, so cached identities are shared by all derived test instances in the process.
        /// </summary>
        private static AppIdentity _salesPersonIdentity;
        private static AppIdentity _adminIdentity;
        private static AppIdentity _hrIdentity;
        private static AppIdentity _Identity;
        /// <summary>
        /// Static, so setup runs once per process rather than once per test instance.
        /// </summary>
        private static bool _initialized;

        /// <summary>
        /// Returns the cached admin identity if one is set, otherwise looks one up by session.
        /// </summary>
        public AppIdentity GetAdminIdentity(string sessionid)
        {
            return _adminIdentity == null ? BuildAdminIdentity(sessionid) : _adminIdentity;
        }

        /// <summary>
        /// Returns the cached general identity if one is set, otherwise looks one up by session.
        /// </summary>
        public AppIdentity GetIdentity(string sessionid)
        {
            return (_Identity == null) ? BuildIdentity(sessionid) : _Identity;
        }

        public AppIdentity GetSalesPersonIdentity(string sessionid)
        {
            return _adminIdentity == null ? BuildSalesPersonIdentity(sessionid) : _adminIdentity;
        }
        public AppIdentity GetHrExecutiveIdentity()
        {
            return _adminIdentity == null ? BuildHrExecutiveIdentity() : _hrIdentity;
        }

        private AppIdentity BuildAdminIdentity(string sessionid)
        {
            // Setup must precede the lookup, since the registry reads from the databases
            // registered there.
            if (!_initialized)
            {
                Initialize();
            }

            var emptyIdentity = new AppIdentity("",0);
           
            var selectrequest = new SelectRequest()
            {
                Identity = emptyIdentity
            };


            // A null session id falls back to a fixed static session id.
            if (sessionid == null)
            {
                sessionid = "<static-session-id>";
            }

            // Looks up the identity for this session within tenant 1.
            return IdentityRegistry.GetIdentityByStaticSessionandTenantid(sessionid, 1);
        }

        private AppIdentity BuildIdentity(string sessionid)
        {
            if (!_initialized)
            {
                Initialize();
            }
            var emptyIdentity = new AppIdentity("", 0);
            var selectrequest = new SelectRequest()
            {
                Identity = emptyIdentity
            };
            if (sessionid == null)
            {
              sessionid = "<static-session-id>";
            }
            return IdentityRegistry.GetIdentityByStaticSessionandTenantid(sessionid, 1);
        }

        private AppIdentity BuildSalesPersonIdentity(string sessionid)
        {
            // Creates a fresh default identity on every call and stores it in the static sales
            // field.
            _salesPersonIdentity = new AppIdentity();
            return _salesPersonIdentity;
        }
        private AppIdentity BuildHrExecutiveIdentity()
        {
            _salesPersonIdentity = new AppIdentity();
            return _salesPersonIdentity;
        }


        /// <summary>
        /// Registers container types, sets the default SQL dialect and registers both databases,
        /// then marks setup done.
        /// </summary>
        private bool Initialize()
        {
            var commonDb = "0";
            var tenantDb = "1";
            var commondbConnString = "server=localhost;port=5432;Database=common_410;User id=postgres;Password=<password>";
            var tenantdbConnString = "server=localhost;port=5432;Database=tenant_410;User id=postgres;Password=<password>";
            var container = DependencyConfig.GetContainer();
            DependencyConfig.Register();


            container.RegisterType<IReflectionHelper, ReflectionHelper>();
            container.RegisterType<IRepository, NsDbRepository>("NsDbRepository");
            container.RegisterType<IRepository, Ellano.Platform.Data.Repository>();

            var dialect = new DbContext().Dialect;
            // The dialect is read from a directly constructed DbContext and set as the
            // process-wide SQL default.
            SqlDialect.Default(dialect);

            container.RegisterType<IDbContext, DbContext>();

            // Key "0" names the common database and key "1" the tenant database.
            DbRegistry.RegisterDatabase(commonDb, commondbConnString);
           DbRegistry.RegisterDatabase(tenantDb, tenantdbConnString);

            var dbContext = DependencyConfig.Resolve<IDbContext>();

            _initialized = true;

            return _initialized;
        }
        /// <summary>
        /// Saves options as dynamic form data for the form with this unique id. An empty id or an
        /// unknown form still returns success, and an error comes back only when the save reports
        /// one.
        /// </summary>
        public ActionResponse Set(ActionRequest request, string formuniqueid,ExpandoObject options)
        {
            var selectrequest = SelectRequest.FromRequest(request);
            // Turns off event logging so test writes leave no event entries.
            request.DisableEventLog = true;

            //call the method to insert into tenant database.
            var formManager = DependencyConfig.Resolve<IFormManager>();
            if (!string.IsNullOrEmpty(formuniqueid))
            {
                var formresponse = formManager.GetForm(selectrequest,formuniqueid);
                var form = formresponse.Result;

                if (form != null)
                {
                    var res = formManager.SaveDynForm(request, form.FormId, options);
            
                    if (res.Status == ResponseStatus.Error)
                    {
                        // Passes the manager's message through in a new error response.
                        return ActionResponse.CreateErrorResponse("error", res.Message);
                    }
                }
            }

            return ActionResponse.CreateSuccessResponse("UnitTest Success");
        }

        /// <summary>
        /// Builds a select request from the action request and gets its permission level from
        /// BaseUnitTestManager.
        /// </summary>
        public PermissionLevel CheckPermission(ActionRequest request)
        {
            var selectrequest = SelectRequest.FromRequest(request);
            var manager = new BaseUnitTestManager();
            return manager.CheckPermission(selectrequest);
        }
    }


}
