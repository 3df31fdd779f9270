/*
 * Manages configuration for the service's tenants: loading and saving the tenant list from an XML
 * file, an exclusive change lock, access checks, deleting tenants, and first-time setup. Init must
 * run first, because it creates the semaphore, resolves the file paths, points the DataDirectory
 * app-domain value at the database folder and loads tenant entries into the in-memory list.
 * SetPostInstall holds the change lock around a fixed order of steps: admin group, database
 * settings, default groups and policies, roles, then tenant settings. Tenant changes are made to
 * the shared list and then written back whole by SaveXml.
 */
#region Usings

using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.PostInstall;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using LANDETRO.SEP.Core.ConfigurationService.Dal;
using LANDETRO.SEP.WCF.Base;

using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policy_Templates;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policy_Templates.Patch_Management;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using TelemetryClient = LANDETRO.SEP.Core.ConfigurationService.Telemetry.TelemetryClient;

#endregion

namespace LANDETRO.SEP.Core.ConfigurationService
{
    public partial class ConfigurationManager : SEPDuplexBase<IEventCallback>, IConfigurationManager
    {
        #region Fields

        /// <summary>
        /// Set elsewhere in this partial class; nothing in the code shown here reads or writes it.
        /// </summary>
        bool _disposed = false;

        /// <summary>
        /// Tenant entries read by LoadTenantXml; after Init it is never null, because a failed or
        /// missing file leaves an empty list.
        /// </summary>
        private List<TenantConfig> tenantConfigs;

        /// <summary>
        /// Filled by the GetPlatformSettings call at the end of Init.
        /// </summary>
        CSPlatform platformSettings;

        /// <summary>
        /// Assigned only when Init gets a non-empty configDir, as that directory plus
        /// "CsDatabases"; otherwise it stays null.
        /// </summary>
        string databasesPath;

        /// <summary>
        /// Created in Init and disposed in UnInit when not null.
        /// </summary>
        private TelemetryClient telemetryClient;

        // Policy template files
        protected VendorsTemplate pmpTemplate;

        #endregion

        #region Lock Api

        /// <summary>
        /// A single-slot semaphore created in Init, so calling Lock before Init throws
        /// NullReferenceException.
        /// </summary>
        private Semaphore changeAccessLock = null;

        /// <summary>
        /// The context of the current holder, kept only so a blocked caller can log who holds the
        /// lock.
        /// </summary>
        private string lockingContext;

        /// <summary>
        /// Takes the exclusive change lock and returns an id built from the current tick count;
        /// that id must be passed back to Unlock. A real tick value is never -1, so -1 is free to
        /// mean "not locked".
        /// </summary>
        public long Lock(string context)
        {
            // A null or empty context is logged as "N/A" and also stored as the locking context.
            string contextToLog = string.IsNullOrEmpty(context) ? "N/A" : context;
            Logger.Info("+++Lock() Context: {0}", TraceCategory, contextToLog);

            // A zero timeout tests the semaphore without blocking, so the wait is logged only when
            // another holder exists.
            bool lockWasAvailable = changeAccessLock.WaitOne(0);
            if (lockWasAvailable == false)
            {
                // Lock not available, waiting....
                Logger.Info("Lock() already locked by context {0} id {1}. WAITING. Context: {2}", TraceCategory, lockingContext, changeAccessLockId, contextToLog);
                // Blocks with no timeout until the current holder calls Unlock.
                changeAccessLock.WaitOne();
            }

            // The id and the context are written only after the semaphore is acquired, so they
            // always describe the present holder.
            changeAccessLockId = DateTime.Now.Ticks;
            lockingContext = contextToLog;

            Logger.Info("---Lock() LOCKED. Id: {0}. Context: {1}", TraceCategory, changeAccessLockId, contextToLog);
            return changeAccessLockId;
        }

        /// <summary>
        /// Releases the lock only for the caller whose id matches the one Lock returned; any other
        /// id gets an UnlockIdMismatch fault and leaves the lock held.
        /// </summary>
        public void Unlock(long id, string context)
        {
            string contextToLog = string.IsNullOrEmpty(context) ? "N/A" : context;
            Logger.Info("+++Unlock() id: {0}. Context: {1}", TraceCategory, id, contextToLog);

            // After a successful Unlock the id is -1, so a second Unlock with the old id fails
            // this check instead of releasing twice.
            if (id != changeAccessLockId)
            {
                Logger.Error("Unlock() id: {0} does not match lock id: {1}. Context: {2}", TraceCategory, id, changeAccessLockId, contextToLog);
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.UnlockIdMismatch));
            }

            // The id is reset before Release, so a caller that was blocked in Lock and wakes up
            // finds -1 until it writes its own id.
            changeAccessLockId = -1;
            try
            {
                // With a maximum count of 1, releasing a semaphore that is not held raises
                // SemaphoreFullException; it is logged and rethrown.
                changeAccessLock.Release();
            }
            catch (SemaphoreFullException sfe)
            {
                Logger.Info("changeAccessLock.Release() SFE exception: {0}. Context: {1}", TraceCategory, sfe.ToString(), contextToLog);
                throw;
            }

            Logger.Info("---Unlock() id: {0}. Context: {1}", TraceCategory, id, contextToLog);
        }

        #endregion Lock Api 

        #region Init and UnInit

        /// <summary>
        /// Resolves the file paths, prepares the database folder and loads tenants, policy
        /// templates and platform settings before calling base.Init. The semaphore is created first
        /// so that Lock works as soon as Init starts.
        /// </summary>
        public override bool Init(string configDir)
        {
            Logger.Info("+++ConfigurationManager::Init()", TraceCategory);
            // Initial count 1 and maximum 1: one holder at a time.
            changeAccessLock = new Semaphore(1, 1);

            #region Initialize config paths

            // The file-name fields are joined to configDir only when it is given. Path.Combine
            // returns the second part unchanged if that part is rooted, so an absolute file path
            // in a field stays as it is.
            if (!string.IsNullOrEmpty(configDir))
            {
                databasesPath = Path.Combine(configDir, "CsDatabases");
                dbPathsFile = Path.Combine(configDir, dbPathsFile);
                pmpFile = Path.Combine(configDir, pmpFile);
                platformSettingsFile = Path.Combine(configDir, platformSettingsFile);
            }

            #endregion

            // Must come before any database access, because it sets the DataDirectory value that
            // connection strings resolve against.
            SetDataDirectory();
            LoadTenantXml();
            LoadPolicyTemplates();
            GetPlatformSettings(); // Initializes CSPlatform object

            #region Attempt to Initialize Telemetry Client
            // The client is created after the configuration has loaded, and its result is returned
            // from base.Init only after the load has finished.
            telemetryClient = new TelemetryClient();

            #endregion

            Logger.Info("---ConfigurationManager::Init()", TraceCategory);

            // The return value is whatever the base class reports; the loading steps above signal
            // trouble by logging, not through this value.
            return base.Init(configDir);
        }

        /// <summary>
        /// Disposes the telemetry client and then uninitializes the base class. Any exception from
        /// either step is logged and not rethrown, so shutdown never fails toward the caller.
        /// </summary>
        public override void UnInit()
        {
            try
            {
           
                // A null check covers the case where Init never ran or failed before creating the
                // client.
                if (telemetryClient != null)
                    telemetryClient.Dispose();
            
                // Runs after the telemetry dispose inside the same try, so an exception from
                // Dispose skips this call.
                base.UnInit();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so UnInit always returns normally.
                Logger.Error("UnInit: Unhandled error:  {0}", TraceCategory, ex.ToString());
            }
        }

        #endregion

        #region Tenant Management

        /// <summary>
        /// Direct access to the shared list; the setter replaces it without saving, and only
        /// SaveXml writes it to disk.
        /// </summary>
        protected List<TenantConfig> TenantConfigs 
        { 
            get { return tenantConfigs; } 
            set { tenantConfigs = value; } 
        }

        /// <summary>
        /// Gets the tenant name from the identity of the calling subject
        /// </summary>
        /// <returns></returns>
        string GetTenantNameFromIdentity()
        {
            string tenant = null;
            // Returns null, with a warning, when the principal's identity is not a
            // SEPFormsIdentity, for example an anonymous or Windows identity.
            SEPFormsIdentity identity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;

            if (identity == null)
            {
                Logger.Warn("GetTenantNameFromIdentity: Could not get company name from current principal identity.", TraceCategory);
            }
            else
            {
                tenant = identity.CompanyName;
            }

            return tenant;
        }

        /// <summary>
        /// A role check on the current thread principal, so the result depends on the principal set
        /// for the calling request.
        /// </summary>
        private bool IsDomainAdministrator
        {
            get { return Thread.CurrentPrincipal.IsInRole("DomainAdministrator"); }
        }

        private bool IsSystem
        {
            get { return Thread.CurrentPrincipal.IsInRole("System"); }
        }

        private bool IsLocalAdministrator
        {
            get
            {
                SEPFormsIdentity identity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                return identity != null && identity.IsLocalAdministrator;
            }
        }

        /// <summary>
        ///  Throws an exception of type SEPConfigurationException if we have an identity without appropriate authorization for this tenant
        /// </summary>
        /// <exception cref="FaultException<SEPConfigurationException>">Thrown if the logged in user does not have perms for the tenant.</exception>
        /// <param name="tenantName">The name of the tenant</param>
        private void ThrowIfAccessDenied(string tenantName)
        {
            // System, domain administrators and local administrators pass for any tenant,
            // including an empty name. Every other caller must name a non-empty tenant that equals
            // the identity's company name exactly; the comparison is ordinal and case-sensitive,
            // so "Acme" against "acme" is denied.
            if ( !IsSystem && !IsDomainAdministrator && !IsLocalAdministrator)
            {
                // Check to ensure that the user has appropriate access for the target tenant
                if (string.IsNullOrEmpty(tenantName) || !String.Equals(GetTenantNameFromIdentity(), tenantName))
                {
                    throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.AccessDenied));
                }
            }
        }

        protected virtual void ThrowIfNotExclusiveAccess()
        {
            // Logs only and does not throw; the lock id is -1 whenever no one holds the change
            // lock.
            if( changeAccessLockId == -1)
            {
                // This API is called in a non-exclusive context
                Logger.Error("Method called in non-exclusive context.", TraceCategory);
            }
        }

        /// <summary>
        /// Deletes all tenant data for the tenant accessible through the current
        ///  logged in credentials.
        /// </summary>
        /// <returns>bool: true on success, false on failure</returns>
        public bool DeleteTenantData()
        {
            // Deletes the data of the caller's own tenant, found from the identity's company name.
            // Every exception, including the AccessDenied fault for a missing company, is caught
            // below and reaches the caller as a DeleteTenantFailure fault.
            try
            {
                string company = this.GetTenantNameFromIdentity();
                
                if (string.IsNullOrEmpty(company))
                {
                    // This fault is raised inside the try, so the catch below turns it into
                    // DeleteTenantFailure.
                    throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(LANDETRO.SEP.Core.ConfigurationService.Base.SEPConfigurationErrorType.AccessDenied));
                }

                return DeleteTenantDataForTenant(company);
            }
            catch (Exception ex)
            {
                // The full exception is logged before it is replaced by the generic fault, which
                // keeps the cause visible in the log.
                Logger.Error("DeleteTenantData: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(LANDETRO.SEP.Core.ConfigurationService.Base.SEPConfigurationErrorType.DeleteTenantFailure));
            }
        }

        /// <summary>
        /// Deletes all tenant data for the specified tenant
        /// </summary>
        /// <returns>bool: true on success, false on failure</returns>
        public bool DeleteTenantDataForTenant(string tenantName)
        {
            // Takes no lock and makes no access check, so the caller decides who may delete which
            // tenant. The return value comes from the database delete, and the configuration entry
            // is removed even when that value is false.
            Logger.Info(">> DeleteTenantDataForTenant: Deleting data for tenant {0}", TraceCategory, tenantName);
            bool retVal = false;

            try
            {
                // remove db data
                retVal = DbHelper.DeleteDatabase(tenantName);

                #region remove db config

                // remove db configu
                TenantConfigs.RemoveAll(tc => { return tc.TenantName.Equals(tenantName, StringComparison.InvariantCultureIgnoreCase); });
                // Rewrites the whole tenant file so the removal lasts across restarts. Every entry
                // whose name matches case-insensitively is removed, so duplicates disappear
                // together.
                SaveXml();
#endregion
            }
            catch (Exception ex)
            {
                Logger.Error("DeleteTenantDataForTenant: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(LANDETRO.SEP.Core.ConfigurationService.Base.SEPConfigurationErrorType.DeleteTenantFailure));
            }

            Logger.Info("<< DeleteTenantDataForTenant", TraceCategory);
            return retVal;
        }

        // Creates the data directory. If the directory path
        // is relative, then it creates the directory in the current directory.
        private void SetDataDirectory()
        {
            // Reads the DatabaseFolder app setting; if it is missing or empty, "Databases" is
            // used.
            string directoryPath = System.Configuration.ConfigurationManager.AppSettings["DatabaseFolder"];

            // A relative name is resolved against the process's current directory, which may
            // differ from the executable's folder.
            if (string.IsNullOrEmpty(directoryPath))
                directoryPath = "Databases";

            // A rooted setting is used as given; for example "Databases" becomes the Databases
            // folder under the current directory.
            string path = (Path.IsPathRooted(directoryPath) ? directoryPath : Path.Combine(Directory.GetCurrentDirectory(), directoryPath));

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // ADO.NET replaces |DataDirectory| in connection strings with this app-domain value,
            // so databases of that kind land in this folder.
            AppDomain.CurrentDomain.SetData("DataDirectory", path);
            // NOTE: this should propagate to ALL DB connection strings
        }

        void LoadTenantXml()
        {
            Logger.Info(">> LoadXml: Loading tenant configuration", TraceCategory);

            // Reset first so that any failure below leaves null, which the final check turns into
            // an empty list.
            tenantConfigs = null;
            try
            {
                // Opened read-only; a missing file is expected on first run and is handled by the
                // FileNotFoundException branch.
                using (FileStream fs = File.Open(dbPathsFile, FileMode.Open, FileAccess.Read))
                {
                    // SqlConfig is passed as an extra known type so objects of that type inside
                    // the list can be deserialized; SaveXml uses the same setup so the file
                    // round-trips.
                    XmlSerializer serializer = new XmlSerializer(typeof(List<TenantConfig>), new Type[] { typeof(SqlConfig) });
                    tenantConfigs = (List<TenantConfig>)serializer.Deserialize(fs);

                    Logger.Info("LoadXml: tenant configuration data successfully read from file.", TraceCategory);
                }
            }
            catch (FileNotFoundException) 
            {
                // A missing file is not an error: the list stays empty until a later SaveXml
                // creates the file.
                Logger.Warn(String.Format("Could not find database paths file: {0}. File will be created when a tenant's database path is requested for the first time.",
                    dbPathsFile), TraceCategory);
            }
            catch (Exception ex)
            {
                Logger.Error(String.Format("LoadXml: {0}", ex.Message), TraceCategory);

                // Ignore the error
                Logger.Warn("LoadXml: Backing up file and using a new one.", TraceCategory);
                // A file that cannot be read is renamed by swapping its extension for "bak", for
                // example tenants.xml becomes tenants.bak, so the next save starts a new file. If
                // a .bak already exists, File.Move throws, and that is logged and ignored.
                try
                {
                    if (File.Exists(dbPathsFile))
                    {
                        // Skipped when the failure came from a missing folder or similar, because
                        // then there is nothing to move.
                        File.Move(dbPathsFile, Path.ChangeExtension(dbPathsFile, "bak"));
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(String.Format("LoadXml: Could not backup file: {0}", e.Message), TraceCategory);
                }
            }

            // Guarantees a non-null list for all later callers whatever happened above.
            if (tenantConfigs == null)
                tenantConfigs = new List<TenantConfig>();

            Logger.Info("<< LoadXml", TraceCategory);
        }

        void SaveXml()
        {
            Logger.Info(">> SaveXml: Saving tenant configuration file...", TraceCategory);

            try
            {
                // FileMode.Create truncates an existing file, so the file always holds exactly the
                // current list.
                using (FileStream fs = File.Open(dbPathsFile, FileMode.Create, FileAccess.Write))
                {

                    XmlSerializer serializer = new XmlSerializer(typeof(List<TenantConfig>), new Type[] { typeof(SqlConfig) });

                    // Serializes the whole list through the property, so the file reflects every
                    // in-memory change, including ones made by other methods.
                    serializer.Serialize(fs, TenantConfigs);
                }
            }
            catch (Exception e)
            {
                Logger.Error("SaveXml: Could not save tenant configuration changes to file: {0}", TraceCategory, e.Message);
                // Rethrown after logging, so callers such as DeleteTenantDataForTenant see the
                // failure.
                throw;
            }

            Logger.Info("<< SaveXml", TraceCategory);
        }

        public string GetAdminGroup(string tenantName)
        {
            string adminGrpName = string.Empty;
            // Three outcomes: null for an empty name or a failed lookup, an empty string when no
            // tenant matches, and the stored AdminGroup otherwise.
            if (string.IsNullOrEmpty(tenantName))
            {
                Logger.Warn("GetAdminGroup: tenantName must not be null or empty", TraceCategory);
                return null;
            }
            
            TenantConfig tc;
            try
            {
                // The first case-insensitive name match wins; an entry with a null TenantName
                // throws here, and the method then returns null.
                tc = TenantConfigs.FirstOrDefault(p => p.TenantName.Equals(tenantName, StringComparison.InvariantCultureIgnoreCase));
            }
            catch (Exception ex)
            {
                Logger.Error("GetAdminGroup: {0}", TraceCategory, ex.ToString());
                return null;
            }
            
            // A matching entry with no admin group set returns that entry's AdminGroup value,
            // which may itself be null.
            if (tc != null)
            {
                adminGrpName = tc.AdminGroup;
            }
            else
            {
                Logger.Info("GetAdminGroup: No configuration found for the provided tenant [{0}]", TraceCategory, tenantName);
            }

            return adminGrpName;
        }

        /// <summary>
        /// Performs the steps pertinent to setting initial SEP settings.
        /// 1. Adds the admin group and DB locations entries for the default tenant (if not in multi tenant mode)
        /// 2. Sets the appropriate proxy settings.
        /// </summary>
        /// <param name="postInstallSettings">The settings provided by the installer</param>
        public void SetPostInstall(PostInstallSettings postInstallSettings)
        {
            // Lock to prevent external management actions
            long lockId = -1;
            // Runs all first-time setup for one company while holding the change lock. lockId
            // stays -1 if Lock throws, so the finally block then skips Unlock.
            try
            {
                // The lock is held for the whole sequence, so no other Lock caller can change
                // configuration midway.
                lockId = Lock("SetPostInstall");
                Logger.Info("SetPostInstall: locked with ID: {0}>>", TraceCategory, lockId);

                // Proceeds only for non-null settings that are embedded or carry database
                // configurations; all other input gets a PostInstallationSettingsNotFound fault,
                // and the lock is still released.
                if (postInstallSettings != null && (postInstallSettings.IsEmbedded == true || postInstallSettings.DatabaseConfigs != null))
                {
                    // Set and persist admin group info
                    SetAdminGroup(postInstallSettings.CompanyName, postInstallSettings.AdminGroupName);
                    Logger.Info("SetPostInstall: Admin group set with name [{0}]", TraceCategory, postInstallSettings.AdminGroupName);

                    // Set and persist database configurations
                    SetDatabaseConfiguration(postInstallSettings.CompanyName, postInstallSettings.IsEmbedded, postInstallSettings.DatabaseConfigs);
                    Logger.Info("SetPostInstall: Database configurations set", TraceCategory);

                    //Set and persist default/current proxy settings
                    Base.Settings.Settings config = CreateDefaultProxySettings(postInstallSettings);

                    //Create Default policies for a new tenant or if policies are empty for a tenant.
                    SetDefaultGroupsAndPoliciesForTenant(postInstallSettings.CompanyName);

                    // Create roles and assign permissions
                    CreateAndAddDefaultRoles(postInstallSettings.CompanyName, postInstallSettings.AdminGroupGuid);

                    // The proxy settings built earlier are saved only here, after groups, policies
                    // and roles exist.
                    CSSettings settings = new CSSettings(config);
                    SetSettingsForTenant(postInstallSettings.CompanyName, settings);
                    // Runs last, after the database, groups, policies, roles and settings for the
                    // company have been written.
                    InitializeTenantConfiguration(postInstallSettings.CompanyName);
                }
                else
                {
                    Logger.Error("SetPostInstall: Null settings provided", TraceCategory);
                    throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.PostInstallationSettingsNotFound));
                }
            }
            finally
            {
                // Clean up the lock
                if (lockId != -1)
                    Unlock(lockId, "SetPostInstall");
            }
        }

        /// <summary>
        /// Creates the platform and operations roles, saves them, and then assigns both to the
        /// admin group. The operations role is scoped to every tenant group except the unclassified
        /// one, so groups must exist first; SetPostInstall creates them before calling this.
        /// </summary>
        void CreateAndAddDefaultRoles(string company, string adminGroupGuid)
        {
            // Create roles required for default admin group
            Role platformRole = CreatePlatformRole(company);
            // Each call creates new Guids, so running this twice for one company adds a second
            // pair of roles.
            Role operationsRole = CreateOperationsRole(company);

            // Add created roles to tenant dat
            CSRoleBasedAccess roleBasedAccess = GetRoleBasedAccessForTenant(company);
            // The same object collects the roles and, further down, the assignments; it is saved
            // after each stage.
            roleBasedAccess.AddRole(platformRole);
            roleBasedAccess.AddRole(operationsRole);
            // The first save stores the roles before any assignment refers to their Guids.
            SetRoleBasedAccessForTenant(company, roleBasedAccess);

            // Despite its name, this list holds group Guids taken from the tenant's groups, with
            // the unclassified group left out.
            List<string> policyGuids = GetGroupsForTenant(company).Groups.Where(a => a.Guid != Base.Group.UNCLASSIFIED_GRP_GUID).Select(b => b.Guid).ToList();

            // Add role assignments to tenant data
            roleBasedAccess.AddRoleAssignment(adminGroupGuid, ADObjectType.Group, operationsRole.Guid, policyGuids.ToArray());
            // The platform role gets an empty scope array and so is not tied to any group.
            roleBasedAccess.AddRoleAssignment(adminGroupGuid, ADObjectType.Group, platformRole.Guid, new string[0]);
            // The second save stores both assignments.
            SetRoleBasedAccessForTenant(company, roleBasedAccess);
        }

        Base.Settings.Settings CreateDefaultProxySettings(PostInstallSettings postInstallSettings)
        {
            Base.Settings.Settings config = new Base.Settings.Settings();
            // Without proxy input, the returned settings keep the Settings defaults for every
            // proxy field.
            if (postInstallSettings.PostInstallProxySettings != null)
            {
                // The proxy is turned on exactly when a server address is given; port, user name
                // and password are copied whether or not it is set.
                config.UseProxy = string.IsNullOrEmpty(postInstallSettings.PostInstallProxySettings.ProxyServerAddress) ? false : true;
                config.ProxyPassword = postInstallSettings.PostInstallProxySettings.ProxyPassword;
                config.ProxyUserName = postInstallSettings.PostInstallProxySettings.ProxyUsername;
                config.ProxyServerPort = postInstallSettings.PostInstallProxySettings.ProxyPort;
                config.ProxyServerAddress = postInstallSettings.PostInstallProxySettings.ProxyServerAddress;
                config.ProxyRequiresAuth = postInstallSettings.PostInstallProxySettings.ProxyAuthenticate;
                Logger.Info("SetPostInstall: Post install settings set", TraceCategory);
            }
            else
            {
                Logger.Info("SetPostInstall: Post install settings skipped", TraceCategory);
            }
            // Notification admins are copied only when the list has at least one entry; otherwise
            // the default value stays.
            if (postInstallSettings.NotificationAdmins != null && postInstallSettings.NotificationAdmins.Any())
            {
                // Add default notification admins
                config.NotificationAdmins = postInstallSettings.NotificationAdmins;
                Logger.Info("SetPostInstall: [{0}] notification administrators added ", TraceCategory, postInstallSettings.NotificationAdmins.Count);
            }
            else
            {
                Logger.Warn("SetPostInstall: No notification admins found", TraceCategory);
            }
            return config;
        }

        /// <summary>
        ///  Creates default policies for a new tenant or if policies are empty for a tenant.
        ///  
        /// </summary>
        /// <param name="company"></param>
        void SetDefaultGroupsAndPoliciesForTenant(string company)
        {

            CSGroups grps = GetGroupsForTenant(company);
            // Runs only when the tenant has no groups at all, so an existing tenant's groups and
            // policies are never overwritten.
            if (grps == null || grps.Groups == null || !grps.Groups.Any()) //Only for new tenants creation or empty policies for a tenant
            {
                // The three group Guids are shared by all four services below, so each service's
                // default policies attach to the same groups.
                string defGroupGuid = Guid.NewGuid().ToString();
                string defSubGroupGuid = Guid.NewGuid().ToString();
                string endPointControlGroupGuid = Guid.NewGuid().ToString();

              
                    
                //Create Asset Tracking Policies
                List<GroupPolicyRelation> defaultATGroupPolicyRelations = GetDefaultGroupPolicyRelations(DefaultPolicyGenerator.DefaultAssetTrackingPolicy, defGroupGuid,
                                                                                                        defSubGroupGuid, endPointControlGroupGuid,
                                                                                                        company, svcEnabledByDefault: true);

                // Asset tracking is the only service enabled by default; the three calls that
                // follow pass false.
                AddGroupAndSetPolicySettings(defaultATGroupPolicyRelations, company);

                //Create Patch Management policies
                List<GroupPolicyRelation> defaultPMPGroupPolicyRelations = GetDefaultGroupPolicyRelations(DefaultPolicyGenerator.DefaultPatchManagementPolicy, defGroupGuid,
                                                                                                        defSubGroupGuid, endPointControlGroupGuid,
                                                                                                        company, svcEnabledByDefault: false);

                // Each service goes through its own AddGroupAndSetPolicySettings call, so the
                // tenant's policies are loaded and saved again for every service.
                AddGroupAndSetPolicySettings(defaultPMPGroupPolicyRelations, company);


                //Create Antivirus policies
                List<GroupPolicyRelation> defaultANTVRUSGroupPolicyRelations = GetDefaultGroupPolicyRelations(DefaultPolicyGenerator.DefaultAntivirusPolicy, defGroupGuid,
                                                                                                      defSubGroupGuid, endPointControlGroupGuid,
                                                                                                       company, svcEnabledByDefault: false);



                // Antivirus defaults for the same three groups, disabled by default.
                AddGroupAndSetPolicySettings(defaultANTVRUSGroupPolicyRelations, company);
                
                //Create EPC policies
                List<GroupPolicyRelation> defaultEPCGroupPolicyRelations = GetDefaultGroupPolicyRelations(DefaultPolicyGenerator.DefaultEndPointControlPolicy, defGroupGuid,
                                                                                                        defSubGroupGuid, endPointControlGroupGuid,
                                                                                                        company, svcEnabledByDefault: false);


                // Endpoint control defaults are added last, also disabled by default.
                AddGroupAndSetPolicySettings(defaultEPCGroupPolicyRelations, company);



                
            }
        }

        /// <summary>
        /// Create role with permissions as expected by the operations admin group
        /// </summary>
        /// <param name="company">Company to use while creating the framework entities</param>
        Role CreateOperationsRole(string company)
        {
            // Builds the operations role with 13 permissions, each bound to the company and given
            // its own new Guid.
            return new Role("Full Access Manager Group", "Full Access Manager Group Role", Guid.NewGuid().ToString(), RoleType.Operations,
                new List<Permission> 
                { 
                    CreateOperationsPermission(company, OperationsPermissionType.AddGroups),
                    CreateOperationsPermission(company, OperationsPermissionType.ModifyGroups),
                    CreateOperationsPermission(company, OperationsPermissionType.ViewGroups),
                    CreateOperationsPermission(company, OperationsPermissionType.MoveDevices),
                    CreateOperationsPermission(company, OperationsPermissionType.RemoveDevices),
                    CreateOperationsPermission(company, OperationsPermissionType.ModifyPolicySettings),
                    CreateOperationsPermission(company, OperationsPermissionType.DefinePolicyExceptions),
                    CreateOperationsPermission(company, OperationsPermissionType.DisablePolicies),
                    CreateOperationsPermission(company, OperationsPermissionType.ManageAntiVirus),
                    CreateOperationsPermission(company, OperationsPermissionType.ManagePatchManagement),
                    CreateOperationsPermission(company, OperationsPermissionType.ManageEndPointControl),
                    CreateOperationsPermission(company, OperationsPermissionType.ManageDeviceOperations),
                    CreateOperationsPermission(company, OperationsPermissionType.ManageJobs)
                });
        }

        /// <summary>
        /// Create role with permissions as expected by the platform admin group
        /// </summary>
        /// <param name="companyName">Company to use while creating the framework entities</param>
        Role CreatePlatformRole(string companyName)
        {
            // Builds the platform role with 7 platform permissions, each bound to the company and
            // given its own new Guid.
            return new Role("Full Access Platform", "Full Access Platform Role", Guid.NewGuid().ToString(), RoleType.Platform,
                new List<Permission> 
                { 
                    CreatePlatformPermission(companyName, PlatformPermissionType.ConfigureRolesAndPermissions),
                    CreatePlatformPermission(companyName, PlatformPermissionType.GenerateReports),
                    CreatePlatformPermission(companyName, PlatformPermissionType.ShareReports),
                    CreatePlatformPermission(companyName, PlatformPermissionType.ConfigureAuditing),
                    CreatePlatformPermission(companyName, PlatformPermissionType.GenerateAuditingReports),
                    CreatePlatformPermission(companyName, PlatformPermissionType.ConfigureSettings),
                    CreatePlatformPermission(companyName, PlatformPermissionType.ViewActivityMonitor)
                });
        }

        PlatformPermission CreatePlatformPermission(string company, PlatformPermissionType permission)
        {
            // Every permission gets a fresh Guid, so two calls for the same type create two
            // separate permissions.
            return new PlatformPermission() { TenantName = company, PermissionType = permission, Guid = Guid.NewGuid().ToString() };
        }

        OperationsPermission CreateOperationsPermission(string company, OperationsPermissionType permission)
        {
            return new OperationsPermission() { TenantName = company, PermissionType = permission, Guid = Guid.NewGuid().ToString() };
        }

        void AddGroupAndSetPolicySettings(List<GroupPolicyRelation> grpRelList, string tenantName)
        {
            try
            {
                // Fetches the tenant's policies once; both passes below change this same object.
                CSPolicies policies = this.GetPoliciesForTenant(tenantName);

                // First pass: set up each group for its service with the inherited and enabled
                // flags, then save, so the groups exist before policies refer to them.
                grpRelList.ForEach(grpRel => policies.SetupPoliciesForGroup(grpRel.Group, grpRel.Inherited, grpRel.Enabled, grpRel.ServiceType));
                SetPoliciesForTenant(tenantName, policies);
                // Second pass: only relations with exactly one policy are handled; relations with
                // zero or more than one policy get group setup only.
                grpRelList.ForEach(grpRel => 
                                                { 
                                                    if (grpRel.Policies.Count == 1)
                                                    {
                                                        // The policy is added when its Guid is not yet known
                                                        // and updated otherwise, so a repeated call with the
                                                        // same Guid does not create a duplicate.
                                                        if (policies.FindPolicyByGuid(grpRel.Policies[0].Guid) == null)
                                                            policies.AddPolicy(grpRel.Policies[0], grpRel.Group.Guid, grpRel.ServiceType);
                                                        else
                                                            policies.UpdatePolicy(grpRel.Policies[0], grpRel.Group.Guid);
                                                    }
                                                });
                // Saves the policies again; any exception in either pass is logged and rethrown.
                SetPoliciesForTenant(tenantName, policies);
            }
            catch (Exception ex)
            {
                Logger.Error("AddGroupAndSetPolicySettings: Failed with [{0}]", TraceCategory, ex.ToString());
                throw;
            }
        }

#endregion
    }

}
