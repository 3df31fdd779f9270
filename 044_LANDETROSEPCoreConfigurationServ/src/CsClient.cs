/*
 * Keeps a per-tenant, in-memory copy of configuration read from a remote configuration manager and
 * keeps it in step with change notifications the service pushes back through the duplex callback
 * methods. Each cache is a dictionary keyed by tenant name that starts out null. The first read
 * fills it with one call that fetches every tenant, and a timer later reloads only the caches that
 * have already been filled. The Set methods send data straight to the service and leave the caches
 * alone, while the On...Changed callbacks patch the cached tenant entry in place and then raise
 * the matching public event. A newly configured tenant is fetched on a background task and merged
 * into the existing dictionaries under cacheLock, and a service-side write lock is held for the
 * lifetime of a nested disposable object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.IO;

using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;

using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.SEP.Core.ConfigurationService.Client.Utility;

namespace LANDETRO.SEP.Core.ConfigurationService.Client
{
    /// <summary>
    /// Summary description for CsClient.
    /// </summary>
    public class CsClient : IEventCallback, WCF.Base.ISEPDuplexSubscriber, IDisposable
    {
        #region fields
        /// <summary>
        /// Duplex client wrapper built with this instance as its callback target, so notifications
        /// from the service arrive at the On...Changed methods below. Dispose releases it.
        /// </summary>
        private readonly SEPClient<IConfigurationManager, SEPFormsInspector> csClient;
        /// <summary>
        /// Service proxy taken once from csClient in the constructor. Every remote fetch, write,
        /// lock and unlock in this class goes through this reference.
        /// </summary>
        private readonly IConfigurationManager cs;
        /// <summary>
        /// Chosen at construction and used only to pick the authentication mode of the client:
        /// Windows for system callers, forms for everyone else.
        /// </summary>
        private readonly bool isCallerSystem;
        /// <summary>
        /// Tenant used by the members that take no tenant argument (GetAccessibleGroupsForUser,
        /// GetEffectiveAvDeviceExclusions) and returned by TenantName(). It comes from the
        /// constructor argument or, failing that, from the current principal.
        /// </summary>
        private readonly String tenantName;

        /// <summary>
        /// Null means "never loaded". While a cache is null the change handlers skip patching it,
        /// and the timer reload skips it too. Once loaded it holds one entry per tenant name
        /// returned by the service.
        /// </summary>
        private Dictionary<String, CSDevices>       devicesCache     = null;
        /// <summary>
        /// Groups of every tenant keyed by tenant name, following the same null-means-unloaded rule
        /// as devicesCache. OnGroupsChanged patches it, and also pushes group changes into the
        /// groups held by policiesCache.
        /// </summary>
        private Dictionary<String, CSGroups>        groupsCache      = null;
        /// <summary>
        /// Policies and group-policy relations keyed by tenant name. It is patched by
        /// OnPoliciesChanged and its helpers, and also by OnGroupsChanged for the group part.
        /// </summary>
        private Dictionary<String, CSPolicies>      policiesCache    = null;
        /// <summary>
        /// Roles, permissions, role assignments and group-role relations keyed by tenant name.
        /// OnRoleBasedAccessChanged returns early without raising any event while this is null.
        /// </summary>
        private Dictionary<String, CSRoleBasedAccess> rbacCache      = null;
        /// <summary>
        /// Settings keyed by tenant name. A removal notification clears the tenant's settings as a
        /// whole rather than by id.
        /// </summary>
        private Dictionary<String, CSSettings>      settingsCache    = null;
        /// <summary>
        /// Service settings keyed by tenant name. Both the antivirus and the endpoint-control
        /// handlers patch the same CSServices entry of a tenant.
        /// </summary>
        private Dictionary<String, CSServices>      servicesCache    = null;
        /// <summary>
        /// Loaded on the first GetDatabaseConfig call and then kept. Neither the timer reload nor
        /// any notification handler replaces it.
        /// </summary>
        private CSDatabaseConfig                    _databaseConfigCache = null;
        /// <summary>
        /// A single object, not keyed by tenant. OnPlatformSettingsChanged replaces it only when it
        /// is already loaded, and the timer reload refreshes it only in that case too.
        /// </summary>
        private CSPlatform                          platformCache    = null;

        /// <summary>
        /// Guards the tenant entries of the cache dictionaries: the tenant load task adds to them
        /// while other threads look tenants up.
        /// </summary>
        private readonly object cacheLock = new object();

        /// <summary>
        /// Calls InvalidateCache(object) on a thread-pool thread every polling interval. Its first
        /// call comes after one full interval, because the due time and the period are the same
        /// value.
        /// </summary>
        private readonly System.Threading.Timer cacheInvalidationTimer;
        
        /// <summary>
        /// Every event in this class except PlatformSettingsChanged is raised with the tenant name
        /// string as the sender. This one fires only when the policy change set has at least one
        /// added, modified or removed entry.
        /// </summary>
        public event EventHandler<ConfigurationServiceEventArgs<Policy>> PoliciesChanged = null;
        /// <summary>
        /// Raised after the relation changes have been applied to policiesCache, and only when the
        /// relation change set is not empty.
        /// </summary>
        public event EventHandler<ConfigurationServiceEventArgs<GroupPolicyRelation>> PolicyRelationsChanged = null;
        /// <summary>
        /// Raised directly from OnPoliciesChangedGrouped. No cache is involved, and its emptiness
        /// test reads RemovedGrouped instead of Removed.
        /// </summary>
        public event EventHandler<ConfigurationServiceEventArgs<KeyValuePair<string, List<Policy>>>> PoliciesChangedGrouped = null;

        /// <summary>
        /// Raised after the device cache has been patched, and only when devicesCache is loaded. It
        /// is never raised when devicesCache is null.
        /// </summary>
        public event EventHandler<ConfigurationServiceEventArgs<Device>> DevicesChanged = null;

        /// <summary>
        /// Unlike the device event, this one fires even when groupsCache has never been loaded.
        /// </summary>
        public event EventHandler<ConfigurationServiceEventArgs<Group>> GroupsChanged = null;

        /// <summary>
        /// The four RBAC events fire only when rbacCache is loaded. Each fires only if its own
        /// change set holds at least one entry.
        /// </summary>
        public event EventHandler<ConfigurationServiceEventArgs<Role>>            RolesChanged = null;
        public event EventHandler<ConfigurationServiceEventArgs<Permission>>      PermissionsChanged = null;
        public event EventHandler<ConfigurationServiceEventArgs<RoleAssignment>>  RoleAssignmentsChanged = null;
        public event EventHandler<ConfigurationServiceEventArgs<GroupRoleRelation>> RoleRelationsChanged = null;

        /// <summary>
        /// Raised after settingsCache is patched, and only when settingsCache is loaded.
        /// </summary>
        public event EventHandler<ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings>> SettingsChanged = null;
        /// <summary>
        /// Raised only when servicesCache is loaded, after its antivirus part has been patched.
        /// </summary>
        public event EventHandler<ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Services.Antivirus>> AntivirusSettingsChanged = null;
        /// <summary>
        /// Raised only when servicesCache is loaded, after its endpoint-control part has been
        /// patched.
        /// </summary>
        public event EventHandler<ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Services.EndPointControl>> EndPointControlSettingsChanged = null;

        /// <summary>
        /// Carries one DeviceMove per modified device whose cached parent group differs from the
        /// incoming one. It is raised once per notification, never once per device.
        /// </summary>
        public event EventHandler<DevicesMovedEventArgs> DevicesMoved = null;
        /// <summary>
        /// Carries one entry per modified group-policy relation whose Enabled flag differs from the
        /// cached relation.
        /// </summary>
        public event EventHandler<PolicyChangedEventArgs> PoliciesEnabledChanged = null;

        /// <summary>
        /// Raised with a null sender, since platform settings do not belong to a tenant.
        /// </summary>
        public event EventHandler<CSPlatform> PlatformSettingsChanged = null;
        /// <summary>
        /// Carries the friendly names of devices whose cached agent status was None and whose
        /// incoming status is something else.
        /// </summary>
        public event EventHandler<AgentsInstalledArgs> AgentsInstalled = null;
        #endregion

        /// <summary>
        /// Logger category made of "CsClient" plus the app domain's friendly name with every "/"
        /// and "-" removed. For example, a domain named "W3SVC/1-ROOT" gives "CsClientW3SVC1ROOT".
        /// </summary>
        private readonly string CAT = "CsClient" + System.Threading.Thread.GetDomain().FriendlyName.Replace("/", "").Replace("-", "");

        /// <summary>
        /// A null tenant makes the other constructor fall back to the principal's company name, and
        /// true selects Windows authentication.
        /// </summary>
        public CsClient() : this(null, true)
        {
            
        }

        public CsClient(String tenantName, bool isSystem)
        {
            Logger.Info("+++CsClient constructor()", CAT);
            // Initialize the member
            this.tenantName = tenantName;
            // If no tenant name was passed in, try grabbing it from the principal
            SEPFormsIdentity sepIdentity = System.Threading.Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
            // An explicit tenant name always wins, and the principal is consulted only when the
            // argument is null or empty. If both are empty, the tenant stays empty and the members
            // that use this.tenantName throw TenantNameNotSpecified.
            if (String.IsNullOrEmpty(tenantName) && sepIdentity != null && !String.IsNullOrEmpty(sepIdentity.CompanyName))
            {
                this.tenantName = sepIdentity.CompanyName;
            }
            this.isCallerSystem = isSystem;

            // Passes this as the callback receiver so pushed notifications reach the On...
            // methods, and uses a per-call client lifetime.
            csClient = new SEPClient<IConfigurationManager, SEPFormsInspector>(this, isCallerSystem ? Authentication.Windows : Authentication.SEPForms, 20, 60000, ClientLifeTime.PerCall);
            cs = csClient.Client;

            // The value is in milliseconds, as Timer expects, so the default of 1800000 is 30
            // minutes.
            int csPollingInterval = 1800000;
            // TryParse writes 0 to the out variable when the setting is missing or not an integer.
            // Without the reassignment the timer would get an interval of 0.
            if (!Int32.TryParse(ConfigurationManager.AppSettings["CsPollingInterval"], out csPollingInterval))
                csPollingInterval = 1800000;
            // The interval passed twice is both the first due time and the period. For example,
            // with the default the first reload runs 30 minutes after construction and then every
            // 30 minutes.
            this.cacheInvalidationTimer = new System.Threading.Timer(InvalidateCache, null, csPollingInterval, csPollingInterval);
            Logger.Info("---CsClient constructor()", CAT);
        }

        #region private loader methods

        /// <summary>
        /// Each loader fetches the data of every tenant in one remote call and returns it without
        /// storing it. The caller decides whether to assign the result to a cache field.
        /// </summary>
        private Dictionary<String, CSDevices> LoadDevicesFromService()
        {
            Logger.Info("Retrieving devices from CS",CAT);
            return cs.GetDevices();
        }

        private Dictionary<String, CSGroups> LoadGroupsFromService()
        {
            Logger.Info("Retrieving groups from CS", CAT);
            return cs.GetGroups();
        }

        private Dictionary<String, CSPolicies> LoadPoliciesFromService()
        {
            Logger.Info("Retrieving policies from CS", CAT);
            return cs.GetPolicies();
        }

        private Dictionary<String, CSRoleBasedAccess> LoadRbacFromService()
        {
            Logger.Info("Retrieving RBAC from CS", CAT);
            return cs.GetRoleBasedAccess();
        }

        private Dictionary<String, CSSettings> LoadSettingsFromService()
        {
            Logger.Info("Retrieving settings from CS", CAT);
            return cs.GetSettings();
        }

        private Dictionary<String, CSServices> LoadServicesFromService()
        {
            Logger.Info("Retrieving services' settings from CS", CAT);
            return cs.GetServices();
        }

        /// <summary>
        /// Platform settings are one object for the whole installation, so unlike the other loaders
        /// this one returns no dictionary.
        /// </summary>
        private CSPlatform LoadPlatformSettingsFromService()
        {
            Logger.Info("Retrieving platform settings from CS", CAT);
            return cs.GetPlatformSettings();
        }

        #endregion

        #region Devices read methods
        /// <summary>
        /// Get the devices of all tenants from the configuration service
        /// </summary>
        public Dictionary<String, CSDevices> Devices
        {
            // Loads on first access without taking cacheLock. It returns the cache dictionary
            // itself, so callers see later in-place patches. After a timer reload has swapped in a
            // new dictionary, a reference kept by a caller no longer receives them.
            get 
            {
                if (devicesCache == null)
                {
                    devicesCache = LoadDevicesFromService();
                }
                return devicesCache;
            }
        }

        /// <summary>
        /// Get database config for a tenant and database type
        /// </summary>
        public DatabaseConfig GetDatabaseConfig(String pTenantName, DatabaseType pDatabaseType)
        {
            // Checked before the cache is touched, so an empty tenant name throws even when
            // nothing has been loaded yet.
            if (String.IsNullOrEmpty(pTenantName))
            {
                throw new SEPConfigurationException(SEPConfigurationErrorType.TenantNameNotSpecified);
            }
            if (_databaseConfigCache == null)
            {
                // A single remote call brings the config for all tenants, and per-tenant selection
                // happens locally below.
                _databaseConfigCache = cs.GetDatabaseConfig();
            }
            // The tenant and database type are resolved from the cached object on every call, so
            // only the first call pays the remote cost.
            return _databaseConfigCache.GetConfigForTenant(pTenantName, pDatabaseType);
        }

        /// <summary>
        /// The write lock.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>The lock object.</returns>
        public IDisposable WriteLock(string context)
        {
            // The service lock is taken inside the CsClientWriteLock constructor and released only
            // when the returned object is disposed. Wrap the call in a using block so an exception
            // still releases the lock.
            return new CsClientWriteLock(cs, context, this.CAT);
        }

        /// <summary>
        /// Get the devices of a tenant from the configuration service
        /// </summary>
        public CSDevices GetDevices(String pTenantName)
        {
            Logger.Info("+++GetDevices()", CAT);
            // Throws before any load, so an empty tenant name never triggers a remote fetch.
            if (String.IsNullOrEmpty(pTenantName))
            {
                throw new SEPConfigurationException(SEPConfigurationErrorType.TenantNameNotSpecified);
            }

            // On the first call this loads every tenant's devices, not only the requested one.
            if (devicesCache == null)
            {
                Logger.Info("CsClient::GetDevices(), cache is null", CAT);
                devicesCache = LoadDevicesFromService();
            }

            Logger.Info("---CsClient::GetDevices()", CAT);
            // The lock covers only the lookup, so it does not race with LoadAllFromService adding
            // a tenant entry. The dictionary indexer throws KeyNotFoundException when the tenant
            // is not in the cache.
            lock (cacheLock)
                return devicesCache[pTenantName];
        }
        public void SetDevices(String pTenantName, CSDevices devices)
        {
            Logger.Info("+++CSDevices::SetDevices()", CAT);
            // Writes straight to the service. The cached devices change only when a device
            // notification or a reload brings the new state back.
            cs.SetDevicesForTenant(pTenantName, devices);
            Logger.Info("---CSDevices::SetDevices()", CAT);
        }

        #endregion

        #region Groups read methods
        /// <summary>
        /// Get the groups of all tenants from the configuration service
        /// </summary>
        public Dictionary<String, CSGroups> Groups
        {
            get 
            {
                if (groupsCache == null)
                {
                    // Lazy first load of all tenants' groups. Later changes arrive through
                    // OnGroupsChanged or the timer reload.
                    groupsCache = LoadGroupsFromService();
                }
                return groupsCache; 
            }
        }


        /// <summary>
        /// Get the groups of a tenant from the configuration service
        /// </summary>
        public CSGroups GetGroups(String pTenantName)
        {
            // Rejects a null or empty tenant before any remote call is made.
            if (String.IsNullOrEmpty(pTenantName))
            {
                throw new SEPConfigurationException(SEPConfigurationErrorType.TenantNameNotSpecified);
            }
            if (groupsCache == null)
            {
                groupsCache = LoadGroupsFromService();
            }
            // Same guarded lookup as GetDevices. An unknown tenant throws KeyNotFoundException
            // from the dictionary.
            lock (cacheLock)
                return groupsCache[pTenantName];
        }
        public void SetGroups(String pTenantName, CSGroups groups)
        {
            // Does not update groupsCache. The cache follows only through notifications or
            // reloads.
            cs.SetGroupsForTenant(pTenantName, groups);
        }
        
        #endregion

        #region RoleBasedAccess methods
        
        /// <summary>
        /// Get policies from the config service
        /// </summary>
        public Dictionary<String, CSPolicies> Policies
        {
            get
            {
                if (policiesCache == null)
                {
                    // Policy data for every tenant is fetched on first use, including each
                    // tenant's relations and groups.
                    policiesCache = LoadPoliciesFromService();
                }
                return policiesCache;
            }
        }
        
        /// <summary>
        /// Get policies from the config service
        /// </summary>
        public CSPolicies GetPolicies(String pTenantName)
        {
            if (String.IsNullOrEmpty(pTenantName))
            {
                throw new SEPConfigurationException(SEPConfigurationErrorType.TenantNameNotSpecified);
            }
            if (policiesCache == null)
            {
                policiesCache = LoadPoliciesFromService();
            }
            // The lookup takes cacheLock because LoadAllFromService may be adding a tenant entry
            // at the same moment.
            lock (cacheLock)
                return policiesCache[pTenantName];
        }
        public void SetPolicies(String pTenantName, CSPolicies policies)
        {
            // Sends the whole CSPolicies object for one tenant. The local cache is left as it is.
            cs.SetPoliciesForTenant(pTenantName, policies);
        }

        /// <summary>
        /// Get role based access from the config service
        /// </summary>
        public Dictionary<String, CSRoleBasedAccess> RoleBasedAccess
        {
            get 
            {
                if (rbacCache == null)
                {
                    // The RBAC data of all tenants is loaded in one call on the first read.
                    rbacCache = LoadRbacFromService();
                }
                return rbacCache;
            }
        }
        
        /// <summary>
        /// Get role based access from the config service
        /// </summary>
        public CSRoleBasedAccess GetRoleBasedAccess(String pTenantName)
        {
            if (String.IsNullOrEmpty(pTenantName))
            {
                throw new SEPConfigurationException(SEPConfigurationErrorType.TenantNameNotSpecified);
            }
            if (rbacCache == null)
            {
                rbacCache = LoadRbacFromService();
            }
            // Returns the cached object itself, not a copy, so in-place RBAC patches show up in
            // it.
            lock (cacheLock)
                return rbacCache[pTenantName];
        }
        public void SetRoleBasedAccess(String pTenantName, CSRoleBasedAccess rbac)
        {
            // The service write does not touch rbacCache.
            cs.SetRoleBasedAccessForTenant(pTenantName, rbac);
        }
        #endregion

        #region Settings methods
        /// <summary>
        /// Get settings from the config service
        /// </summary>
        public Dictionary<String, CSSettings> Settings
        {
            get
            {
                if (settingsCache == null)
                {
                    // Lazy load of all tenants' settings, as with the other caches.
                    settingsCache = LoadSettingsFromService();
                }
                return settingsCache;
            }
        }

        /// <summary>
        /// Get settings from the config service
        /// </summary>
        public CSSettings GetSettings(String pTenantName)
        {
            if (String.IsNullOrEmpty(pTenantName))
            {
                throw new SEPConfigurationException(SEPConfigurationErrorType.TenantNameNotSpecified);
            }
            if (settingsCache == null)
            {
                settingsCache = LoadSettingsFromService();
            }
            // Guarded lookup. A tenant that has no settings entry throws KeyNotFoundException.
            lock (cacheLock)
                return settingsCache[pTenantName];
        }
        public void SetSettings(String pTenantName, CSSettings settings)
        {
            // The service write leaves settingsCache unchanged.
            cs.SetSettingsForTenant(pTenantName, settings);
        }
        #endregion

        #region Services methods
        /// <summary>
        /// Get services settings from the config service
        /// </summary>
        public Dictionary<String, CSServices> Services
        {
            get
            {
                if (servicesCache == null)
                {
                    // Lazy load of all tenants' service settings.
                    servicesCache = LoadServicesFromService();
                }
                return servicesCache;
            }
        }

        /// <summary>
        /// Get services settings from the config service
        /// </summary>
        public CSServices GetServices(String pTenantName)
        {
            if (String.IsNullOrEmpty(pTenantName))
            {
                throw new SEPConfigurationException(SEPConfigurationErrorType.TenantNameNotSpecified);
            }
            if (servicesCache == null)
            {
                servicesCache = LoadServicesFromService();
            }
            // Guarded lookup into the services cache. GetEffectiveAvDeviceExclusions depends on
            // this call too.
            lock (cacheLock)
                return servicesCache[pTenantName];
        }
        public void SetServices(String pTenantName, CSServices settings)
        {
            // Sends the tenant's service settings. The cache changes only through the antivirus
            // and endpoint-control handlers or a reload.
            cs.SetServicesForTenant(pTenantName, settings);
        }

        #endregion

        #region Licensing methods

        /// <summary>
        /// Licensing is never cached, so every call here and in GetLicensingInfoForTenant is a
        /// remote call.
        /// </summary>
        public CSLicensing GetGlobalLicensingInfo()
        {
            return cs.GetLicensing();
        }

        public CSLicensing GetLicensingInfoForTenant(String pTenantName)
        {
            // The tenant name is passed through without the empty check the cached getters make.
            return cs.GetLicensingForTenant(pTenantName);
        }

        #endregion

        #region Platform Settings Methods

        /// <summary>
        /// Get the platform settings
        /// </summary>
        /// <returns>Platform settings object</returns>
        public CSPlatform GetPlatformSettings()
        {
            // Shares platformCache with the PlatformSettings property, so whichever of the two
            // reads first loads it for both.
            if (platformCache == null)
            {
                platformCache = LoadPlatformSettingsFromService();
            }
            return platformCache;
        }

        /// <summary>
        /// Change platform parameters.
        /// </summary>
        public void SetPlatformSettings(CSPlatform settings)
        {
            // Does not refresh platformCache. The cached value changes only through
            // OnPlatformSettingsChanged or the timer reload.
            cs.SetPlatformSettings(settings);
        }

        /// <summary>
        /// The getter and setter behave exactly like GetPlatformSettings and SetPlatformSettings.
        /// Assigning the property writes to the service only.
        /// </summary>
        public CSPlatform PlatformSettings
        {
            get
            {
                if (platformCache == null)
                {
                    platformCache = LoadPlatformSettingsFromService();
                }
                return platformCache;
            }

            set
            {
                // Reading the property straight after this assignment can still return the old
                // cached object.
                cs.SetPlatformSettings(value);
            }
        }
        #endregion
        #region handlers for notifications from CS

        /// <summary>
        /// Callback for pushed device changes. It applies additions, then modifications, then
        /// removals to the tenant's cached devices, and only then raises the events. Nothing is
        /// patched and no event is raised while devicesCache is null. Exceptions are logged and
        /// swallowed, so patches made before a failure remain.
        /// </summary>
        public void OnDevicesChanged(ConfigurationServiceEventArgs<Device> changes, String pTenantName)
        {
            Logger.Info("+++CsClient::OnDevicesChanged()", CAT);
            try
            {
                if (devicesCache != null)
                {
                    // A notification for a tenant that is missing from the cache is ignored here,
                    // and in the modified and removed branches as well.
                    if (changes.Changes.Added != null && changes.Changes.Added.Count > 0 && devicesCache.ContainsKey(pTenantName))
                    {
                        devicesCache[pTenantName].AddMany(changes.Changes.Added);
                    }
                    if (changes.Changes.Modified != null && changes.Changes.Modified.Count > 0 && devicesCache.ContainsKey(pTenantName))
                    {
                        // Collected across all modified devices and raised once after the loop.
                        // Both lists must be filled before UpdateDevice overwrites the cached
                        // state they are compared against.
                        List<DeviceMove> devicesMoved = new List<DeviceMove>();
                        List<String> newlyInstalled = new List<String>();
                        foreach (Device modifiedDevice in changes.Changes.Modified)
                        {
                            // Logs the licence state of each service on the incoming device.
                            modifiedDevice.ServiceStatuses.ForEach(ss =>
                            {
                                Logger.Info("CsClient::OnDevicesChanged(). modified device: {0}, service: {1}, isLicensed: {2}", CAT, modifiedDevice.FriendlyName, ss.Service.ToString(), ss.IsLicensed);
                            });
                            // The cached copy is read before UpdateDevice below replaces it,
                            // because the move and install checks compare old values with new
                            // ones.
                            Device origDevice = devicesCache[pTenantName].FindDeviceByGuid(modifiedDevice.Guid);
                            if (origDevice != null)
                            {
                                // Parent group guids are compared ignoring case. For example,
                                // "AB12" against "ab12" is not a move, while "AB12" against "CD34"
                                // is.
                                if (!origDevice.ParentGuid.Equals(modifiedDevice.ParentGuid, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    devicesMoved.Add(new DeviceMove() { DeviceName = origDevice.FriendlyName, DeviceGuid = origDevice.Guid, NewGroup = modifiedDevice.ParentGuid, PreviousGroup = origDevice.ParentGuid });
                                }

                                // A name is collected when the cached AgentStatus is None and the
                                // incoming one is anything but None. A device not already in the
                                // cache is never collected, because origDevice is null for it.
                                if (origDevice.AgentStatus == AgentStatus.None && modifiedDevice.AgentStatus != AgentStatus.None)
                                {
                                    newlyInstalled.Add(origDevice.FriendlyName);
                                }
                            }
                            // Called for every modified device, including one that has no cached
                            // counterpart, for which no move or install is reported.
                            devicesCache[pTenantName].UpdateDevice(modifiedDevice);
                        }

                        // DevicesMoved fires before AgentsInstalled, and both fire before
                        // DevicesChanged, so listeners of the later events see the patched cache.
                        if (DevicesMoved != null && devicesMoved.Count > 0)
                        {
                            DevicesMoved(pTenantName, new DevicesMovedEventArgs() { DevicesMoved = devicesMoved });
                        }

                        if (AgentsInstalled != null && newlyInstalled.Count > 0)
                        {
                            AgentsInstalled(pTenantName, new AgentsInstalledArgs() { NewlyInstalled = newlyInstalled });
                        }
                    }

                    if (changes.Changes.Removed != null && changes.Changes.Removed.Count > 0 && devicesCache.ContainsKey(pTenantName))
                    {
                        foreach (String removedId in changes.Changes.Removed)
                        {
                            // Removal works by id string, one call per id.
                            devicesCache[pTenantName].RemoveDevice(removedId);
                        }
                    }

                    // NOTIFY LISTENERS
                    if (DevicesChanged != null)
                    {
                        // Raised only after all three kinds of change have been applied.
                        DevicesChanged(pTenantName, changes);
                    }
                }
                Logger.Info("---CsClient::OnDevicesChanged()", CAT);
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the caller of the callback never sees them.
                Logger.Error("OnDevicesChanged: {0}", CAT, ex.ToString());
            }
        }

        /// <summary>
        /// Callback for pushed group changes. Each addition, modification or removal goes to
        /// groupsCache and is repeated through a CSGroups built over the tenant's group collection
        /// in policiesCache, when that tenant is cached there. The GroupsChanged event fires
        /// whether or not groupsCache is loaded.
        /// </summary>
        public void OnGroupsChanged(ConfigurationServiceEventArgs<Group> changes, String pTenantName)
        {
            Logger.Info("Groups changed in CS", CAT);
            try
            {
                if (groupsCache != null)
                {
                    if (changes.Changes.Added != null && changes.Changes.Added.Count > 0 && groupsCache.ContainsKey(pTenantName))
                    {
                        groupsCache[pTenantName].AddMany(changes.Changes.Added);
                        // The policies side is patched only when policiesCache is loaded and holds
                        // the tenant. Otherwise only groupsCache changes.
                        if (policiesCache != null && policiesCache.ContainsKey(pTenantName))
                        {
                            (new CSGroups(policiesCache[pTenantName].Groups)).AddMany(changes.Changes.Added);
                        }
                    }

                    if (changes.Changes.Modified != null && changes.Changes.Modified.Count > 0 && groupsCache.ContainsKey(pTenantName))
                    {
                        foreach (Group modifiedGroup in changes.Changes.Modified)
                        {
                            groupsCache[pTenantName].UpdateGroup(modifiedGroup);
                        }
                        
                        if (policiesCache != null && policiesCache.ContainsKey(pTenantName))
                        {
                            // One wrapper serves every modified group, and each modified group is
                            // then applied through it.
                            CSGroups groupsWrapper = new CSGroups(policiesCache[pTenantName].Groups);
                            changes.Changes.Modified.ForEach(g => groupsWrapper.UpdateGroup(g));
                        }
                    }

                    if (changes.Changes.Removed != null && changes.Changes.Removed.Count > 0 && groupsCache.ContainsKey(pTenantName))
                    {
                        // Left null when policiesCache is absent or lacks the tenant, in which
                        // case the loop below updates only groupsCache.
                        CSGroups csGroups = null;
                        if (policiesCache != null && policiesCache.ContainsKey(pTenantName))
                        {
                            csGroups = new CSGroups(policiesCache[pTenantName].Groups);
                        }
                        foreach (string removedId in changes.Changes.Removed)
                        {
                            groupsCache[pTenantName].RemoveGroup(removedId);
                            if (csGroups != null)
                            {
                                csGroups.RemoveGroup(removedId);
                            }
                        }
                    }
                }
                // Sits outside the groupsCache check, so listeners hear about group changes even
                // when nothing is cached.
                if (GroupsChanged != null)
                {
                    GroupsChanged(pTenantName, changes);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("OnGroupsChanged: {0}", CAT, ex.ToString());
            }
        }

        /// <summary>
        /// Callback for policy and relation changes. The null checks sit before the try, so these
        /// ArgumentNullExceptions reach the caller instead of being logged. With policiesCache
        /// loaded, it swaps modified policies into every cached relation, applies relation
        /// additions, modifications and removals in that order, and then notifies. With
        /// policiesCache null, nothing happens and no event fires.
        /// </summary>
        public void OnPoliciesChanged(ConfigurationServiceEventArgs<Policy> policyChanges, ConfigurationServiceEventArgs<GroupPolicyRelation> relationChanges, String curTenantName)
        {
            if (policyChanges == null)
            {
                throw new ArgumentNullException("policyChanges");
            }
            if (relationChanges == null)
            {
                throw new ArgumentNullException("relationChanges");
            }

            Logger.Info("Policies changed in CS", CAT);
            try
            {
                if (policiesCache != null)
                {
                    // Only modified policies are handled here. Added and removed policies reach
                    // the cache through the relation changes that follow.
                    if (policyChanges.Changes.Modified != null && policyChanges.Changes.Modified.Count > 0 && policiesCache.ContainsKey(curTenantName))
                    {
                        foreach (Policy modifiedPolicy in policyChanges.Changes.Modified)
                        {
                            // Every relation of the tenant is scanned, because the same policy
                            // guid can appear under several group-policy relations.
                            foreach (GroupPolicyRelation gpr in policiesCache[curTenantName].Relations)
                            {
                                // Guids match ignoring case, and only the first matching policy in
                                // each relation is replaced.
                                Policy oldPolicy = gpr.Policies.FirstOrDefault(p => p.Guid.Equals(modifiedPolicy.Guid, StringComparison.InvariantCultureIgnoreCase));
                                if (oldPolicy != null)
                                {
                                    // Removal and re-adding moves the replaced policy to the end
                                    // of the relation's list. Code that depends on list position,
                                    // such as reading Policies[0], sees the new order.
                                    gpr.Policies.Remove(oldPolicy);
                                    gpr.Policies.Add(modifiedPolicy);
                                }
                            }
                        }
                    }

                    // Additions run before modifications and removals, so a relation added and
                    // modified in the same notification exists by the time it is modified.
                    OnPoliciesChangedAdded(relationChanges, curTenantName);
                    OnPoliciesChangedModified(relationChanges, curTenantName);
                    OnPoliciesChangedRemoved(relationChanges, curTenantName);
                    
                    // Notification comes last, so listeners see the fully patched cache.
                    OnPoliciesChangedNotify(policyChanges, relationChanges, curTenantName);
                }
            }
            catch (Exception ex)
            {
                // Failures after the argument checks are logged and swallowed, and partial patches
                // remain.
                Logger.Error("OnPoliciesChanged: {0}", CAT, ex.ToString());
            }
        }
        private void OnPoliciesChangedRemoved(ConfigurationServiceEventArgs<GroupPolicyRelation> relationChanges, String curTenantName)
        {
            // Relations are removed by id, and a tenant missing from the cache makes this a no-op.
            if (relationChanges.Changes.Removed != null && relationChanges.Changes.Removed.Count > 0 && policiesCache.ContainsKey(curTenantName))
            {
                foreach (string removedId in relationChanges.Changes.Removed)
                {
                    policiesCache[curTenantName].RemoveRelation(removedId);
                }
            }
        }
        /// <summary>
        /// Each event fires only if its change set has at least one added, modified or removed
        /// entry. A notification with empty lists raises nothing.
        /// </summary>
        private void OnPoliciesChangedNotify(ConfigurationServiceEventArgs<Policy> policyChanges, ConfigurationServiceEventArgs<GroupPolicyRelation> relationChanges, String curTenantName)
        {
            if (PoliciesChanged != null)
            {
                if (policyChanges.Changes.Added.Count > 0 || policyChanges.Changes.Modified.Count > 0 || policyChanges.Changes.Removed.Count > 0)
                {
                    PoliciesChanged(curTenantName, policyChanges);
                }
            }
            if (PolicyRelationsChanged != null)
            {
                if (relationChanges.Changes.Added.Count > 0 || relationChanges.Changes.Modified.Count > 0 || relationChanges.Changes.Removed.Count > 0)
                {
                    PolicyRelationsChanged(curTenantName, relationChanges);
                }
            }
        }
        /// <summary>
        /// Relations arriving with no policies get a default setup for their group, inherited and
        /// enabled flags and service type. Relations arriving with policies have those policies
        /// added under the group and service type. Either way the cached relation is then found by
        /// group guid (ignoring case) and service type, takes the server's guid, and has
        /// EntityChanged cleared so it is not flagged as locally changed.
        /// </summary>
        private void OnPoliciesChangedAdded(ConfigurationServiceEventArgs<GroupPolicyRelation> relationChanges, String pTenantName)
        {
            if (relationChanges.Changes.Added != null && relationChanges.Changes.Added.Count > 0 && policiesCache.ContainsKey(pTenantName))
            {
                foreach (GroupPolicyRelation relation in relationChanges.Changes.Added)
                {
                    // AntiVirusPolicies are now added explicitly for each group.
                    // While this is happening, the server still sends empty relations too.
                    // Therefore, this needs to be handled differently...
                    if (relation.Policies.Count == 0)
                    {
                        // Creates the cached relation for this group and service from the flags
                        // alone, because no policies came with it.
                        policiesCache[pTenantName].SetupPoliciesForGroup(relation.Group, relation.Inherited, relation.Enabled, relation.ServiceType);
                        var rel = policiesCache[pTenantName].Relations.FirstOrDefault(grr => grr.Group.Guid.Equals(relation.Group.Guid, StringComparison.InvariantCultureIgnoreCase) && grr.ServiceType == relation.ServiceType);
                        if (rel != null)
                        {
                            rel.Guid = relation.Guid;// Assign the PoG guid
                            rel.EntityChanged = false;
                        }
                    }
                    else
                    {
                        // Adds all incoming policies at once under the relation's group and
                        // service type, which creates or fills the cached relation.
                        policiesCache[pTenantName].AddManyPolicies(relation.Policies, relation.Group.Guid, relation.ServiceType);

                        // Update the PoG guid
                        var rel = policiesCache[pTenantName].Relations.FirstOrDefault(grr => grr.Group.Guid.Equals(relation.Group.Guid, StringComparison.InvariantCultureIgnoreCase) && grr.ServiceType == relation.ServiceType);
                        if (rel != null)
                        {
                            rel.Guid = relation.Guid;// Assign the PoG guid
                            rel.EntityChanged = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs in two passes. The first compares each incoming Enabled flag with the cached
        /// relation and must finish before the second pass, whose UpdateRelation overwrites the
        /// cached flag. For example, cached Enabled=true and incoming Enabled=false gives one
        /// PolicyEnableChange with NewStatus=false.
        /// </summary>
        private void OnPoliciesChangedModified(ConfigurationServiceEventArgs<GroupPolicyRelation> relationChanges, String modifiedTenantName)
        {
            if (relationChanges.Changes.Modified != null && relationChanges.Changes.Modified.Count > 0 && policiesCache.ContainsKey(modifiedTenantName))
            {
                List<PolicyEnableChange> enableChanges = new List<PolicyEnableChange>();
                // handle the "Enabled" property changes
                foreach (GroupPolicyRelation modifiedRelation in relationChanges.Changes.Modified)
                {
                    // Relations are looked up by group guid and service type, not by relation
                    // guid.
                    GroupPolicyRelation oldRelation = policiesCache[modifiedTenantName].FindGroupPolicyRelation(modifiedRelation.Group.Guid, modifiedRelation.ServiceType);
                    if (oldRelation != null && oldRelation.Enabled != modifiedRelation.Enabled)
                    {
                        enableChanges.Add(new PolicyEnableChange() { GroupGuid = modifiedRelation.Group.Guid, NewStatus = modifiedRelation.Enabled, ServiceType = modifiedRelation.ServiceType });
                    }
                }

                // handle the policies
                foreach (GroupPolicyRelation modifiedRelation in relationChanges.Changes.Modified)
                {
                    foreach (Policy policy in modifiedRelation.Policies)
                    {
                        // A policy whose guid is unknown anywhere in the tenant's cache is added
                        // under this relation's group and service. A known one is updated in
                        // place.
                        if (policiesCache[modifiedTenantName].FindPolicyByGuid(policy.Guid) == null)
                        {
                            policiesCache[modifiedTenantName].AddPolicy(policy, modifiedRelation.Group.Guid, modifiedRelation.ServiceType);
                        }
                        else
                        {
                            policiesCache[modifiedTenantName].UpdatePolicy(policy, modifiedRelation.Group.Guid);
                        }
                    }
                    // Applied after the relation's policies have been processed, so the cached
                    // relation ends up matching the incoming one.
                    policiesCache[modifiedTenantName].UpdateRelation(modifiedRelation);
                }

                if (PoliciesEnabledChanged != null && enableChanges.Count > 0)
                {
                    // Raised once per notification with every Enabled change collected in the
                    // first pass.
                    PoliciesEnabledChanged(modifiedTenantName, new PolicyChangedEventArgs() { PoliciesEnabledChanged = enableChanges });
                }
            }
        }

        /// <summary>
        /// Forwards grouped policy changes to listeners without touching any cache. Empty change
        /// sets are not forwarded.
        /// </summary>
        public void OnPoliciesChangedGrouped(ConfigurationServiceEventArgs<KeyValuePair<String, List<Policy>>> policyChanges, String pTenantName)
        {
            // NOTIFY LISTENERS
            if (PoliciesChangedGrouped != null)
            {
                if (policyChanges.Changes.Added.Count > 0 || policyChanges.Changes.Modified.Count > 0 || policyChanges.Changes.RemovedGrouped.Count > 0)
                {
                    PoliciesChangedGrouped(pTenantName, policyChanges);
                }
            }
        }

        /// <summary>
        /// Callback for RBAC changes. All four arguments are checked before the try, so a null
        /// throws to the caller. When rbacCache is loaded it applies roles, permissions,
        /// assignments and relations in that order and then raises the per-kind events. Any later
        /// failure is logged and swallowed.
        /// </summary>
        public void OnRoleBasedAccessChanged(ConfigurationServiceEventArgs<Role> roleChanges, 
                                             ConfigurationServiceEventArgs<Permission> permissionChanges, 
                                             ConfigurationServiceEventArgs<RoleAssignment> roleAssignmentChanges, 
                                             ConfigurationServiceEventArgs<GroupRoleRelation> relationChanges, 
                                             String pTenantName)
        {
            if (roleChanges == null)
            {
                throw new ArgumentNullException("roleChanges");
            }
            if (permissionChanges == null)
            {
                throw new ArgumentNullException("permissionChanges");
            }
            if (roleAssignmentChanges == null)
            {
                throw new ArgumentNullException("roleAssignmentChanges");
            }
            if (relationChanges == null)
            {
                throw new ArgumentNullException("relationChanges");
            }


            Logger.Info("Roles and permissions changed in CS", CAT);
            try
            {
                // Returning here also skips NotifyChanges, so no RBAC event fires while the cache
                // is unloaded.
                if (rbacCache == null)
                    return;

                OnRoleBasedAccessChangedRoleChanges(roleChanges, pTenantName);
                OnRoleBasedAccessChangedPermissions(permissionChanges, pTenantName);
                OnRoleBasedAccessChangedAssigment(roleAssignmentChanges, pTenantName);
                OnRoleBasedAccessChangedRelational(relationChanges, pTenantName);

                // NOTIFY LISTENERS
                NotifyChanges(roleChanges, permissionChanges, roleAssignmentChanges, relationChanges, pTenantName);
            }
            catch (Exception ex)
            {
                Logger.Error("OnRoleBasedAccessChanged: {0}", CAT, ex.ToString());
            }
        }

        #region RBAC Role
        /// <summary>
        /// Adds, updates and removes roles one at a time. Each block is skipped when its list is
        /// null or empty, or when the tenant is not cached.
        /// </summary>
        private void OnRoleBasedAccessChangedRoleChanges(ConfigurationServiceEventArgs<Role> roleChanges, String changesTenantName)
        {
            if (roleChanges.Changes.Added != null && roleChanges.Changes.Added.Count > 0 && rbacCache.ContainsKey(changesTenantName))
            {
                foreach (Role role in roleChanges.Changes.Added)
                {
                    rbacCache[changesTenantName].AddRole(role);
                }
            }
            if (roleChanges.Changes.Modified != null && roleChanges.Changes.Modified.Count > 0 && rbacCache.ContainsKey(changesTenantName))
            {
                foreach (Role role in roleChanges.Changes.Modified)
                {
                    rbacCache[changesTenantName].UpdateRole(role);
                }
            }
            if (roleChanges.Changes.Removed != null && roleChanges.Changes.Removed.Count > 0 && rbacCache.ContainsKey(changesTenantName))
            {
                foreach (string removedId in roleChanges.Changes.Removed)
                {
                    rbacCache[changesTenantName].RemoveRole(removedId);
                }
            }
        }
        #endregion

        #region RBAC Permissions
        /// <summary>
        /// Same three-step pattern for permissions: added, then modified, then removed by id.
        /// </summary>
        private void OnRoleBasedAccessChangedPermissions(ConfigurationServiceEventArgs<Permission> permissionChanges, String permissionTenantName)
        {
            if (permissionChanges.Changes.Added != null && permissionChanges.Changes.Added.Count > 0 && rbacCache.ContainsKey(permissionTenantName))
            {
                foreach (Permission permission in permissionChanges.Changes.Added)
                {
                    rbacCache[permissionTenantName].AddPermission(permission);
                }
            }
            if (permissionChanges.Changes.Modified != null && permissionChanges.Changes.Modified.Count > 0 && rbacCache.ContainsKey(permissionTenantName))
            {
                foreach (Permission permission in permissionChanges.Changes.Modified)
                {
                    rbacCache[permissionTenantName].UpdatePermission(permission);
                }
            }
            if (permissionChanges.Changes.Removed != null && permissionChanges.Changes.Removed.Count > 0 && rbacCache.ContainsKey(permissionTenantName))
            {
                foreach (string removedId in permissionChanges.Changes.Removed)
                {
                    rbacCache[permissionTenantName].RemovePermission(removedId);
                }
            }
        }
        #endregion

        #region RBAC RoleAssignment
        /// <summary>
        /// Additions are delegated to the helper first, then modifications, then removals, so an
        /// assignment added and removed in one notification ends up absent.
        /// </summary>
        private void OnRoleBasedAccessChangedAssigment(ConfigurationServiceEventArgs<RoleAssignment> roleAssignmentChanges, String roleTenantName)
        {
            OnRoleBasedAccessChangedAssigmentAdded(roleAssignmentChanges, roleTenantName);
            if (roleAssignmentChanges.Changes.Modified != null && roleAssignmentChanges.Changes.Modified.Count > 0 && rbacCache.ContainsKey(roleTenantName))
            {
                foreach (RoleAssignment assignment in roleAssignmentChanges.Changes.Modified)
                {
                    rbacCache[roleTenantName].UpdateRoleAssignment(assignment);
                }
            }
            if (roleAssignmentChanges.Changes.Removed != null && roleAssignmentChanges.Changes.Removed.Count > 0 && rbacCache.ContainsKey(roleTenantName))
            {
                foreach (string assignmentGuid in roleAssignmentChanges.Changes.Removed)
                {
                    // Looked up by assignment guid ignoring case, because its group-role relations
                    // must be read before the assignment itself is removed.
                    RoleAssignment assignmentToRemove = rbacCache[roleTenantName].RoleAssignments.FirstOrDefault(ra => ra.Guid.Equals(assignmentGuid, StringComparison.InvariantCultureIgnoreCase));
                    if (assignmentToRemove != null)
                    {
                        // Each relation of the assignment is taken out of the tenant's flat
                        // GroupRoleRelations list as well, so that list keeps no relations whose
                        // assignment is gone.
                        foreach (GroupRoleRelation relationToRemove in assignmentToRemove.GroupRoleRelations)
                        {
                            rbacCache[roleTenantName].GroupRoleRelations.Remove(relationToRemove);
                        }
                    }
                    // Called for every removed guid, including one whose assignment was not found
                    // in the cache.
                    rbacCache[roleTenantName].RemoveRoleAssignment(assignmentGuid);
                }
            }
        }
        /// <summary>
        /// Only assignments with at least one group-role relation are applied, and the others are
        /// skipped. The first relation creates the cached assignment through AddRoleAssignment. The
        /// rest are appended to the cached assignment found by ObjectGuid. The server's guids are
        /// then copied onto the assignment and onto each relation, matched by group guid and role
        /// guid. For example, an assignment with three relations uses index 0 for creation and 1
        /// and 2 for AddRelation.
        /// </summary>
        private void OnRoleBasedAccessChangedAssigmentAdded(ConfigurationServiceEventArgs<RoleAssignment> roleAssignmentChanges, String roleTenantName)
        {
            if (roleAssignmentChanges.Changes.Added != null && roleAssignmentChanges.Changes.Added.Count > 0 && rbacCache.ContainsKey(roleTenantName))
            {
                foreach (RoleAssignment assignment in roleAssignmentChanges.Changes.Added)
                {
                    if (assignment.GroupRoleRelations != null && assignment.GroupRoleRelations.Count > 0)
                    {
                        // Add the first relation
                        rbacCache[roleTenantName].AddRoleAssignment(assignment.ObjectGuid, assignment.AdObjectType, assignment.GroupRoleRelations[0].Role.Guid, new GroupRef[] { assignment.GroupRoleRelations[0].Group });

                        // The lookup is by ObjectGuid ignoring case and takes the first cached
                        // assignment for that object.
                        RoleAssignment newRoleAssignment = rbacCache[roleTenantName].RoleAssignments.FirstOrDefault(ra => ra.ObjectGuid.Equals(assignment.ObjectGuid, StringComparison.InvariantCultureIgnoreCase));
                        // Add any remaining ones
                        for (int i = 1; i < assignment.GroupRoleRelations.Count; i++)
                            newRoleAssignment.AddRelation(assignment.GroupRoleRelations[i]);

                        // Update the Guids to match the server
                        if (newRoleAssignment != null)
                        {
                            // The locally created assignment gets the server's guid, so later
                            // modify and remove notifications, which identify it by guid, find it.
                            newRoleAssignment.Guid = assignment.Guid;
                            // Called with the tenant name carried by the incoming assignment, not
                            // the roleTenantName argument.
                            newRoleAssignment.PrepareForConsumption(assignment.TenantName);

                            assignment.GroupRoleRelations.ForEach(grr =>
                            {
                                // Relations match on both group guid and role guid ignoring case,
                                // and only matched relations receive the server guid.
                                GroupRoleRelation newRelation = newRoleAssignment.GroupRoleRelations.FirstOrDefault(grr2 => grr2.Group.GroupGuid.Equals(grr.Group.GroupGuid, StringComparison.InvariantCultureIgnoreCase) && grr2.Role.Guid.Equals(grr.Role.Guid, StringComparison.InvariantCultureIgnoreCase));
                                if (newRelation != null)
                                {
                                    newRelation.Guid = grr.Guid;
                                }
                            });
                        }
                    }
                }
            }
        }
        #endregion

        #region RBAC Relation
        /// <summary>
        /// Flat group-role relations are applied in the same add, update, remove order, each block
        /// guarded by a non-empty list and a cached tenant.
        /// </summary>
        private void OnRoleBasedAccessChangedRelational(ConfigurationServiceEventArgs<GroupRoleRelation> relationChanges, String pTenantName)
        {
            if (relationChanges.Changes.Added != null && relationChanges.Changes.Added.Count > 0 && rbacCache.ContainsKey(pTenantName))
            {
                foreach (GroupRoleRelation relation in relationChanges.Changes.Added)
                {
                    rbacCache[pTenantName].AddRelation(relation);
                }
            }
            if (relationChanges.Changes.Modified != null && relationChanges.Changes.Modified.Count > 0 && rbacCache.ContainsKey(pTenantName))
            {
                foreach (GroupRoleRelation relation in relationChanges.Changes.Modified)
                {
                    rbacCache[pTenantName].UpdateRelation(relation);
                }
            }
            if (relationChanges.Changes.Removed != null && relationChanges.Changes.Removed.Count > 0 && rbacCache.ContainsKey(pTenantName))
            {
                foreach (string removedId in relationChanges.Changes.Removed)
                {
                    rbacCache[pTenantName].RemoveRelation(removedId);
                }
            }
        }
        #endregion

        #region RBAC notify
        /// <summary>
        /// Each RBAC event fires only when it has listeners and its own change set is non-empty.
        /// All four are checked independently, in the order roles, permissions, assignments,
        /// relations.
        /// </summary>
        private void NotifyChanges(ConfigurationServiceEventArgs<Role> roleChanges, ConfigurationServiceEventArgs<Permission> permissionChanges, ConfigurationServiceEventArgs<RoleAssignment> roleAssignmentChanges, ConfigurationServiceEventArgs<GroupRoleRelation> relationChanges, String changesTenantName)
        {
            if (RolesChanged != null)
            {
                if (roleChanges.Changes.Added.Count > 0 || roleChanges.Changes.Modified.Count > 0 || roleChanges.Changes.Removed.Count > 0)
                {
                    RolesChanged(changesTenantName, roleChanges);
                }
            }
            if (PermissionsChanged != null)
            {
                if (permissionChanges.Changes.Added.Count > 0 || permissionChanges.Changes.Modified.Count > 0 || permissionChanges.Changes.Removed.Count > 0)
                {
                    PermissionsChanged(changesTenantName, permissionChanges);
                }
            }
            if (RoleAssignmentsChanged != null)
            {
                if (roleAssignmentChanges.Changes.Added.Count > 0 || roleAssignmentChanges.Changes.Modified.Count > 0 || roleAssignmentChanges.Changes.Removed.Count > 0)
                {
                    RoleAssignmentsChanged(changesTenantName, roleAssignmentChanges);
                }
            }
            if (RoleRelationsChanged != null)
            {
                if (relationChanges.Changes.Added.Count > 0 || relationChanges.Changes.Modified.Count > 0 || relationChanges.Changes.Removed.Count > 0)
                {
                    RoleRelationsChanged(changesTenantName, relationChanges);
                }
            }
        }
        #endregion

        /// <summary>
        /// A tenant holds a single settings object, so only the first added or modified entry is
        /// applied and any others in the list are ignored. A removal clears the tenant's settings
        /// whatever ids it lists. SettingsChanged fires only when settingsCache is loaded.
        /// </summary>
        public void OnSettingsChanged(ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings> settingsChanges, String pTenantName)
        {
            Logger.Info("Settings changed in CS", CAT);
            try
            {
                if (settingsCache != null)
                {
                    if (settingsChanges.Changes.Added != null && settingsChanges.Changes.Added.Count > 0 && settingsCache.ContainsKey(pTenantName))
                    {
                        // Only index 0 is used. For example, two added settings objects apply only
                        // the first.
                        settingsCache[pTenantName].AddSettings(settingsChanges.Changes.Added[0]);
                    }
                    if (settingsChanges.Changes.Modified != null && settingsChanges.Changes.Modified.Count > 0 && settingsCache.ContainsKey(pTenantName))
                    {
                        settingsCache[pTenantName].UpdateSettings(settingsChanges.Changes.Modified[0]);
                    }
                    if (settingsChanges.Changes.Removed != null && settingsChanges.Changes.Removed.Count > 0 && settingsCache.ContainsKey(pTenantName))
                    {
                        // Clears the tenant's settings regardless of how many ids were removed.
                        settingsCache[pTenantName].RemoveSettings();
                    }
                    if (SettingsChanged != null)
                    {
                        SettingsChanged(pTenantName, settingsChanges);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("OnSettingsChanged: {0}", CAT, ex.ToString());
            }
        }

        /// <summary>
        /// Same single-object handling as settings, but for the antivirus part of the tenant's
        /// CSServices. Only the first added or modified entry is applied.
        /// </summary>
        public void OnAntivirusSettingsChanged(ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Services.Antivirus> settingsChanges, String pTenantName)
        {
            Logger.Info("Antivirus settings changed in CS", CAT);
            try
            {
                if (servicesCache != null)
                {
                    if (settingsChanges.Changes.Added != null && settingsChanges.Changes.Added.Count > 0 && servicesCache.ContainsKey(pTenantName))
                    {
                        servicesCache[pTenantName].AddAntivirusSettings(settingsChanges.Changes.Added[0]);
                    }
                    if (settingsChanges.Changes.Modified != null && settingsChanges.Changes.Modified.Count > 0 && servicesCache.ContainsKey(pTenantName))
                    {
                        servicesCache[pTenantName].UpdateAntivirusSettings(settingsChanges.Changes.Modified[0]);
                    }
                    if (settingsChanges.Changes.Removed != null && settingsChanges.Changes.Removed.Count > 0 && servicesCache.ContainsKey(pTenantName))
                    {
                        // Clears the antivirus settings only. The endpoint-control part of the
                        // same CSServices entry stays.
                        servicesCache[pTenantName].RemoveAntivirusSettings();
                    }
                    if (AntivirusSettingsChanged != null)
                    {
                        AntivirusSettingsChanged(pTenantName, settingsChanges);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("OnAntivirusSettingsChanged: {0}", CAT, ex.ToString());
            }
        }

        /// <summary>
        /// Mirrors the antivirus handler for the endpoint-control part of CSServices.
        /// </summary>
        public void OnEndPointControlSettingsChanged(ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Services.EndPointControl> settingsChanges, String pTenantName)
        {
            Logger.Info("EndPoint Control settings changed in CS", CAT);
            try
            {
                if (servicesCache != null)
                {
                    if (settingsChanges.Changes.Added != null && settingsChanges.Changes.Added.Count > 0 && servicesCache.ContainsKey(pTenantName))
                    {
                        servicesCache[pTenantName].AddEndPointControlSettings(settingsChanges.Changes.Added[0]);
                    }
                    if (settingsChanges.Changes.Modified != null && settingsChanges.Changes.Modified.Count > 0 && servicesCache.ContainsKey(pTenantName))
                    {
                        servicesCache[pTenantName].UpdateEndPointControlSettings(settingsChanges.Changes.Modified[0]);
                    }
                    if (settingsChanges.Changes.Removed != null && settingsChanges.Changes.Removed.Count > 0 && servicesCache.ContainsKey(pTenantName))
                    {
                        servicesCache[pTenantName].RemoveEndPointControlSettings();
                    }
                    // The null-conditional invoke has the same effect as the explicit null checks
                    // used by the other handlers.
                    EndPointControlSettingsChanged?.Invoke(pTenantName, settingsChanges);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("OnEndPointControlSettingsChanged: {0}", CAT, ex.ToString());
            }
        }

        public void OnPlatformSettingsChanged(CSPlatform newSettings)
        {
            // An unloaded cache stays null, so the next read fetches from the service instead of
            // adopting pushed settings.
            if (platformCache != null)
            {
                platformCache = newSettings;
            }
            if (PlatformSettingsChanged != null)
            {
                // The event fires whether or not the cache was loaded.
                PlatformSettingsChanged(null, newSettings);
            }	
        }

        #endregion

        #region Event Query

        #region Ext's events
        /// <summary>
        /// Returns at once, and the tenant's data is fetched on a thread-pool task. Until that task
        /// finishes, lookups for the new tenant in the tenant-keyed getters can throw
        /// KeyNotFoundException.
        /// </summary>
        public void OnTenantConfigurationInitialized(String pTenantName)
        {
            Logger.Info(">> OnTenantConfigurationInitialized: Loading data for newly configured tenant: {0}", CAT, pTenantName);
            System.Threading.Tasks.Task.Factory.StartNew(() => {
                LoadAllFromService(pTenantName);
            });
            Logger.Info("<< OnTenantConfigurationInitialized", CAT);
        }

        /// <summary>
        /// Fetches the six per-tenant data sets one after another and merges each into its cache
        /// dictionary. The lock is taken only for the merge, never across the remote call, so
        /// lookups are not held up by network latency. Platform settings and database config are
        /// not fetched here. If one fetch throws, the later ones are skipped, earlier merges
        /// remain, and the error is only logged.
        /// </summary>
        private void LoadAllFromService(String pTenantName)
        {
            try
            {
                // Per-tenant variant of the service call, so only the new tenant's data crosses
                // the wire.
                CSDevices devices = cs.GetDevicesForTenant(pTenantName);
                lock (cacheLock)
                    this.devicesCache.AddOrUpdateCsObject(devices, pTenantName);

                CSGroups groups = cs.GetGroupsForTenant(pTenantName);
                lock (cacheLock)
                    this.groupsCache.AddOrUpdateCsObject(groups, pTenantName);

                CSPolicies policies = cs.GetPoliciesForTenant(pTenantName);
                lock (cacheLock)
                    this.policiesCache.AddOrUpdateCsObject(policies, pTenantName);

                CSRoleBasedAccess rbac = cs.GetRoleBasedAccessForTenant(pTenantName);
                lock (cacheLock)
                    this.rbacCache.AddOrUpdateCsObject(rbac, pTenantName);

                CSSettings settings = cs.GetSettingsForTenant(pTenantName);
                lock (cacheLock)
                    this.settingsCache.AddOrUpdateCsObject(settings, pTenantName);

                CSServices services = cs.GetServicesForTenant(pTenantName);
                lock (cacheLock)
                    this.servicesCache.AddOrUpdateCsObject(services, pTenantName);
            }
            catch (Exception ex)
            {
                Logger.Error("LoadAllFromService: Failed with [{0}]", CAT, ex.ToString());
            }
        }
        #endregion

        #endregion

        #region Cache invalidation
        
        /// <summary>
        /// Clear the cache and therefore forcing the CS client to pull all the entities from the SEP CS again
        /// </summary>
        public void InvalidateCache()
        {
            // The public entry point reuses the timer callback, and the state argument is unused.
            InvalidateCache(null);
        }
        
        /// <summary>
        /// Clear the cache and therefore forcing the CS client to pull all the entities from the SEP CS again
        /// </summary>
        private void InvalidateCache(object state)
        {
            Logger.Info("InvalidateCache: Refreshing CS cache...", CAT);
            try
            {
                if (devicesCache != null)
                {
                    // Fetches all tenants again and swaps the reference. In-place patches from
                    // notifications that arrive during the fetch land in the old dictionary.
                    devicesCache = LoadDevicesFromService();
                }

                if (groupsCache != null)
                {
                    groupsCache = LoadGroupsFromService();
                }
                
                if (policiesCache != null)
                {
                    policiesCache = LoadPoliciesFromService();
                }

                if (rbacCache != null)
                {
                    rbacCache = LoadRbacFromService();
                }

                if (settingsCache != null)
                {
                    settingsCache = LoadSettingsFromService();
                }

                if (servicesCache != null)
                {
                    servicesCache = LoadServicesFromService();
                }

                if (platformCache != null)
                {
                    // Refreshed only when loaded. An unloaded platform cache stays null until the
                    // next read.
                    platformCache = LoadPlatformSettingsFromService();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("InvalidateCache: {0}", CAT, ex.ToString());
            }
        }

        #endregion

        #region General/misc methods

        public String TenantName()
        {
            // Returns the tenant resolved in the constructor, which can be null when neither the
            // argument nor the principal supplied one.
            return tenantName;
        }

        public List<String> GetUserDevicesForPermission(String userGuid, IEnumerable<String> userGroupsGuid, OperationsPermissionType permission, String pTenantName)
        {
            // Both lookups go through the guarded getters, so an empty or uncached tenant throws
            // before any permission check runs.
            return GetRoleBasedAccess(pTenantName).GetUserDevicesForPermission(userGuid, userGroupsGuid, permission, GetDevices(pTenantName));
        }

        /// <summary>
        /// Gets all the groups accessible to a user (as identified via his AD id -- aka user guid or object guid)
        /// </summary>
        /// <param name="objectGuid">The AD object guid of the user</param>
        public List<Group> GetAccessibleGroupsForUser(String objectGuid)
        {
            // Uses the client's own tenant. If the constructor resolved no tenant,
            // GetRoleBasedAccess throws TenantNameNotSpecified.
            return GetRoleBasedAccess(this.tenantName).GetAccessibleGroupsForUser(objectGuid, GetGroups(this.tenantName));
        }
        
        /// <summary>
        /// Builds the antivirus exclusions that apply to one host, as path and comment pairs. It
        /// finds the device by name, takes the effective antivirus relation of its parent group,
        /// reads only the first policy of that relation, and appends the device's own entries last.
        /// An unknown host or a relation without policies gives an empty list.
        /// </summary>
        public List<Tuple<String, String>> GetEffectiveAvDeviceExclusions(String hostName)
        {
            List<Tuple<String, String>> effectiveExclusions = new List<Tuple<String, String>>();
            // The lookup goes through the client's own tenant. A host that is not among its
            // devices gives an empty result.
            Device device = GetDevices(this.tenantName).FindDeviceByName(hostName);
            if (device != null)
            {
                // The effective relation is the one that applies to the device's parent group for
                // the antivirus service.
                GroupPolicyRelation gpr = GetPolicies(this.tenantName).FindEffectiveGroupPolicyRelation(device.ParentGuid, Service.AntiVirus);
                
                // With no policy on the relation, not even the device's own exclusions are added.
                if (gpr.Policies.Count > 0)
                {
                    AntivirusPolicy previousPolicy = gpr.Policies[0] as AntivirusPolicy;
                    // Global takes the tenant-wide antivirus exclusion list. Any other mode
                    // uses the policy's custom entries. A missing global settings object adds
                    // nothing.
                    if (previousPolicy.ExclusionListMode == ExclusionListMode.Global)
                    {
                        // Tenant-wide antivirus settings come from the services cache.
                        Antivirus gavs = GetServices(this.tenantName).AntivirusSettings;
                        if (gavs != null)
                        {
                            gavs.GlobalExclusionList.ForEach(gee =>
                            {
                                effectiveExclusions.Add(new Tuple<String, String>(gee.Path, gee.Comment));
                            });
                        }
                    }
                    else
                    {
                        previousPolicy.CustomExclusionEntries.ForEach(cee =>
                        {
                            effectiveExclusions.Add(new Tuple<String, String>(cee.Path, cee.Comment));
                        });
                    }

                    // Device entries come after the policy or global entries. For example, two
                    // global entries and one device entry give a list of three with the device
                    // entry last.
                    device.AvExclusionEntries.ForEach(av =>
                    {
                        effectiveExclusions.Add(new Tuple<String, String>(av.Path, av.Comment));
                    });
                }
            }

            return effectiveExclusions;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Releases the client and the timer. The caches are left as they are, and no finalizer is
        /// shown, so the disposing=false path does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (csClient != null)
                {
                    csClient.Dispose();
                }
                if (cacheInvalidationTimer != null)
                {
                    cacheInvalidationTimer.Dispose();
                }
            }
        }

        /// <summary>
        /// Releases underlying resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppresses finalization so a derived finalizer is not called after an explicit
            // Dispose.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// The configuration server lock.
        /// </summary>
        public class CsClientWriteLock : IDisposable
        {
            #region Fields
            /// <summary>
            /// The proxy the lock was taken on. Unlock must go to the same proxy.
            /// </summary>
            private IConfigurationManager configurationManager_;

            /// <summary>
            /// Passed both to Lock and to Unlock, so the release names the same context as the
            /// acquisition.
            /// </summary>
            private string context_;
            private string cat_;

            /// <summary>
            /// Id returned by the service's Lock call and handed back unchanged to Unlock.
            /// </summary>
            private long lockId_;

            /// <summary>
            /// Ensures Unlock is sent at most once however many times Dispose is called.
            /// </summary>
            private bool disposed = false;
            #endregion

            #region Constructor
            /// <summary>
            /// Initializes a new instance of the <see cref="CsClientWriteLock"/> class.
            /// </summary>
            /// <param name="configurationManager">The configuration manager</param>
            /// <param name="context">The context.</param>
            /// <param name="cat">The category</param>
            public CsClientWriteLock(IConfigurationManager configurationManager, string context, string cat)
            {
                // The lock is acquired at the end of construction. If Lock throws, no object is
                // returned and there is nothing to release.
                this.configurationManager_ = configurationManager;

                this.context_ = context;
                this.cat_ = cat;

                Logger.Info("+++Lock()", cat_);
                // Holds the lock from this point until Dispose, so callers should dispose promptly
                // to release it for other writers.
                this.lockId_ = configurationManager_.Lock(context_);
                Logger.Info("+++Lock() LOCKED id {0}", cat_, this.lockId_);
            }
            #endregion

            #region IDisposable Members

            /// <summary>
            /// Disposes the specified resource.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Disposes the specified resource.
            /// </summary>
            /// <param name="disposing">True if manual</param>
            protected virtual void Dispose(bool disposing)
            {
                // A second Dispose call skips everything, so the service never sees a double
                // unlock for the same id.
                if (!disposed)
                {
                    // The unlock is sent only on the explicit disposing path. With disposing false
                    // the object is just marked disposed and the service lock is not released.
                    if (disposing)
                    {
                        Logger.Info("+++Unlock() id {0}", cat_, this.lockId_);
                        // Releases the lock identified by the id returned from Lock together with
                        // the original context.
                        configurationManager_.Unlock(lockId_, context_);
                        Logger.Info("---Unlock() UNLOCKED", cat_);
                    }
                }

                // Set even on the disposing=false path, so a later explicit Dispose will not
                // unlock either.
                disposed = true;
            }

            #endregion
        }
    }
}
