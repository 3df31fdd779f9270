/*
 * Wraps a remote configuration service for one tenant. Each property getter fetches one
 * configuration section on first use and caches it in a field. Each setter clears that field and
 * sends the new value to the service, so the next read loads it again. Every remote step opens a
 * new SEPClient inside a lambda, disposes it when the lambda ends, and runs through
 * SingletonManagement with the stored authentication callback. Singleton keeps one instance per
 * web session under two session keys and replaces it once its timestamp is older than a configured
 * number of minutes. A static mock object, set by SetupMocksForUnitTests, routes many members to
 * in-memory data instead of the service.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base.Proxy;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class RemoteConfiguration : IDisposable
    {
        private const string Instance = "Instance_CS";
        private const string RemoteObj = "CSRemote";

        /// <summary>
        /// Per-instance caches, one for each configuration section. Null means the section has not
        /// been loaded yet or a setter has cleared it, and the matching getter then fills it from
        /// the service.
        /// </summary>
        private CSDevices _csDevices;
        private CSGroups _csGroups;
        private CSPlatform _csPlatform;
        private CSPolicies _csPolicies;
        private CSRoleBasedAccess _csRoleAccess;
        private CSServices _csServices;
        private CSSettings _csSettings;
        /// <summary>
        /// Passed with the remote lambda to every SingletonManagement call this instance makes. It
        /// comes from the constructor.
        /// </summary>
        Func<bool> AuthenticateCallback;
        /// <summary>
        /// Built from the constructor's tenant name and passed to each SEPClient for
        /// IConfigurationManager that this instance creates.
        /// </summary>
        CSTenantCallback CSEventHandler;
        /// <summary>
        /// This field is static, so one mock applies to every instance in the process until it is
        /// replaced. While it is null, every member takes its remote path.
        /// </summary>
        private static MockRemoteConfiguration _mockObj;

        public RemoteConfiguration(string tenantName, Func<bool> authenticateCallback)
        {
            CSEventHandler = new CSTenantCallback(tenantName);
            AuthenticateCallback = authenticateCallback;
        }
        /// <summary>
        /// Installs the shared mock. Passing null sends all instances back to remote calls.
        /// </summary>
        internal static void SetupMocksForUnitTests(MockRemoteConfiguration mockObj)
        {
            _mockObj = mockObj;
        }


        public long Lock(string context)
        {
            // With any mock installed, the method returns 0 and makes no remote call.
            if (_mockObj != null) return 0;

            // The using block disposes the client as soon as the lambda returns, so each operation
            // gets a client of its own.
            return SingletonManagement.RemoteFuncCall(() =>
                {
                    using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                    {
                        return csServer.Client.Lock(context);
                    }
                }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);

        }


        /// <summary>
        /// Takes a long id and a context string, matching the return type and argument of Lock.
        /// With any mock installed, it does nothing.
        /// </summary>
        public void Unlock(long id, string context)
        {
            if (_mockObj != null) return;

            SingletonManagement.RemoteActionCall(() =>
                {
                    using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                    {
                        csServer.Client.Unlock(id, context);
                    }
                }, AuthenticateCallback);
        }


        #region Properties

        #region CSGroups
        public CSGroups CSGroups
        {
            get
            {
                // The mock branch applies only when the mock holds a groups object. A mock whose
                // groups section is null falls through to the remote path.
                if (_mockObj != null && _mockObj.MockCsGroups != null) return _mockObj.MockCsGroups;

                // On a cache miss, the lambda stores the fetched value in _csGroups as a side
                // effect. Later reads on this instance then return the field without a remote
                // call.
                if (_csGroups == null)
                {
                    return SingletonManagement.RemoteFuncCall(() =>
                    {
                        using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                        {
                            // Only the first pair the enumeration yields is kept, and any other
                            // entries are ignored. If the result is empty, the field stays null,
                            // this read returns null, and the next read calls the service again.
                            foreach (KeyValuePair<string, CSGroups> grp in csServer.Client.GetGroups())
                            {
                                _csGroups = grp.Value;
                                break;
                            }
                            return _csGroups;
                        }
                    }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);
                }

                return _csGroups;
            }
            set
            {
                // In mock mode, the value replaces the mock's section and nothing is sent.
                if (_mockObj != null && _mockObj.MockCsGroups != null)
                {
                    _mockObj.MockCsGroups = value;
                    return;
                }

                // The cache is cleared before sending so that the next read reloads from the
                // service rather than returning the old object. The cache is not filled with the
                // new value itself.
                _csGroups = null;
                SingletonManagement.RemoteActionCall(() =>
                {
                    using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                    {
                        csServer.Client.SetGroups(value);
                    }
                }, AuthenticateCallback);
            }

        }
        #endregion

        #region CSPolicies

        public CSPolicies CSPolicies
        {
            get
            {
                if (_mockObj != null && _mockObj.MockCsPolicies != null) return _mockObj.MockCsPolicies;

                // Same lazy-load pattern as CSGroups, using the policies cache.
                if (_csPolicies == null)
                {
                    return SingletonManagement.RemoteFuncCall(() =>
                    {
                        using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                        {
                            // Takes the first policies entry only. An empty result leaves the
                            // cache null, so the next read fetches again.
                            foreach (KeyValuePair<string, CSPolicies> grp in csServer.Client.GetPolicies())
                            {
                                _csPolicies = grp.Value;
                                break;
                            }
                            return _csPolicies;
                        }
                    }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);
                }

                return _csPolicies;
            }
            set
            {
                if (_mockObj != null && _mockObj.MockCsPolicies != null)
                {
                    _mockObj.MockCsPolicies = value;
                    return;
                }

                // Clearing the policies cache makes the next read reload what the service now
                // holds.
                _csPolicies = null;
                SingletonManagement.RemoteActionCall(() =>
                {
                    using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                    {
                        csServer.Client.SetPolicies(value);
                    }

                }, AuthenticateCallback);
            }
        }

        #endregion

        #region CSServices
        public CSServices CSServices
        {
            get
            {
                if (_mockObj != null && _mockObj.MockCsServices != null) return _mockObj.MockCsServices;

                // Lazy load of the services section, following the groups pattern.
                if (_csServices == null)
                {
                    return SingletonManagement.RemoteFuncCall(() =>
                    {
                        using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                        {
                            // Takes the first entry only. An empty result keeps the cache null.
                            foreach (KeyValuePair<string, CSServices> svc in csServer.Client.GetServices())
                            {
                                _csServices = svc.Value;
                                break;
                            }
                            return _csServices;
                        }
                    }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);
                }


                return _csServices;
            }
            set
            {
                if (_mockObj != null && _mockObj.MockCsServices != null)
                {
                    _mockObj.MockCsServices = value;
                    return;
                }

                // Clears the cache so that the next read returns the service's copy.
                _csServices = null;
                SingletonManagement.RemoteActionCall(() =>
                {
                    using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                    {
                        csServer.Client.SetServices(value);
                    }
                }, AuthenticateCallback);
            }
        }

        #endregion

        #region CSPlatform

        public CSPlatform CSPlatform
        {
            get
            {
                if (_mockObj != null && _mockObj.MockCsPlatform != null) return _mockObj.MockCsPlatform;

                // Platform settings come back as a single object rather than keyed pairs, so no
                // first-entry selection is needed. A null result leaves the cache empty, and the
                // next read calls the service again.
                if (_csPlatform == null)
                {
                    return SingletonManagement.RemoteFuncCall(() =>
                    {
                        using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                        {
                            _csPlatform = csServer.Client.GetPlatformSettings();
                            return _csPlatform;
                        }
                    }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);
                }

                return _csPlatform;
            }
            set
            {
                if (_mockObj != null && _mockObj.MockCsPlatform != null)
                {
                    _mockObj.MockCsPlatform = value;
                    return;
                }

                // Clears the platform cache before sending, as the other setters do.
                _csPlatform = null;
                SingletonManagement.RemoteActionCall(() =>
                {
                    using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                    {
                        csServer.Client.SetPlatformSettings(value);
                    }
                }, AuthenticateCallback);
            }
        }

        #endregion

        #region CSDevices

        public CSDevices CSDevices
        {
            get
            {
                if (_mockObj != null && _mockObj.MockCsDevices != null) return _mockObj.MockCsDevices;

                // Lazy load of the devices section.
                if (_csDevices == null)
                {
                    return SingletonManagement.RemoteFuncCall(() =>
                    {
                        // Sets the static DisallowChannelFactoryCache flag on this closed
                        // WCFClient type before the client is created. This code never sets it
                        // back, so it stays true for later uses of that type, including by members
                        // that do not set it.
                        WCFClient<IConfigurationManager, SEPReauthFormsInspector>.DisallowChannelFactoryCache = true;
                        using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                        {
                            // Keeps the first devices entry and ignores the rest. An empty result
                            // leaves the cache null.
                            foreach (KeyValuePair<string, CSDevices> device in csServer.Client.GetDevices())
                            {
                                _csDevices = device.Value;
                                break;
                            }
                            return _csDevices;
                        }
                    }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);
                }

                return _csDevices;
            }
            set
            {
                if (_mockObj != null && _mockObj.MockCsDevices != null)
                {
                    _mockObj.MockCsDevices = value;
                    return;
                }

                // Clears the devices cache so that the next read fetches the updated set.
                _csDevices = null;
                SingletonManagement.RemoteActionCall(() =>
                {
                    using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                    {
                        csServer.Client.SetDevices(value);
                    }
                }, AuthenticateCallback);
            }
        }


        #endregion

        #region CSRoleAccess

        public CSRoleBasedAccess CSRoleAccess
        {
            get
            {
                if (_mockObj != null && _mockObj.MockCsRoleAccess != null) return _mockObj.MockCsRoleAccess;

                // Lazy load of role-based access, with the same first-entry rule as the other
                // keyed sections.
                if (_csRoleAccess == null)
                {
                    return SingletonManagement.RemoteFuncCall(() =>
                        {
                            // Same static flag as in the CSDevices getter.
                            WCFClient<IConfigurationManager, SEPReauthFormsInspector>.DisallowChannelFactoryCache = true;
                            using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                            {
                                foreach (KeyValuePair<string, CSRoleBasedAccess> svc in csServer.Client.GetRoleBasedAccess())
                                {
                                    _csRoleAccess = svc.Value;
                                    break;
                                }
                                return _csRoleAccess;
                            }
                        }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);
                }



                return _csRoleAccess;
            }
            set
            {
                if (_mockObj != null && _mockObj.MockCsRoleAccess != null)
                {
                    _mockObj.MockCsRoleAccess = value;
                    return;
                }

                // Clears the role-access cache before sending.
                _csRoleAccess = null;
                SingletonManagement.RemoteActionCall(() =>
                {
                    using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                    {
                        csServer.Client.SetRoleBasedAccess(value);
                    }
                }, AuthenticateCallback);
            }
        }

        #endregion

        #region CSSettings

        public CSSettings CSSettings
        {
            get
            {
                if (_mockObj != null && _mockObj.MockCsSettings != null) return _mockObj.MockCsSettings;

                // Lazy load of the settings section. An empty result keeps the cache null and
                // causes a fetch on every read.
                if (_csSettings == null)
                {
                    return SingletonManagement.RemoteFuncCall(() =>
                    {
                        using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                        {
                            foreach (KeyValuePair<string, CSSettings> settings in csServer.Client.GetSettings())
                            {
                                _csSettings = settings.Value;
                                break;
                            }
                            return _csSettings;
                        }
                    }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);
                }


                return _csSettings;
            }
            set
            {
                if (_mockObj != null && _mockObj.MockCsSettings != null)
                {
                    _mockObj.MockCsSettings = value;
                    return;
                }

                // Clears the settings cache so that the next read reloads it.
                _csSettings = null;
                SingletonManagement.RemoteActionCall(() =>
                {
                    using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                    {
                        csServer.Client.SetSettings(value);
                    }
                }, AuthenticateCallback);
            }
        }

        #endregion

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }

        #endregion

        #region Singleton
        /// <summary>
        /// Returns the session's cached instance while it is fresh. Otherwise it builds a new
        /// instance for the current identity's tenant, stores it with the current time, and returns
        /// it.
        /// </summary>
        public static RemoteConfiguration Singleton(Func<bool> authenticateCallback)
        {
            bool ret = true;
            // Reuse requires an HTTP context whose session holds both the instance and its
            // timestamp. Anything else falls through to building a new instance.
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                if (HttpContext.Current.Session["RemoteConfiguration"] == null || HttpContext.Current.Session["RemoteConfiguration_Stamp"] == null)
                {
                    ret = false;
                }
                else
                {
                    DateTime stampat = (DateTime)HttpContext.Current.Session["RemoteConfiguration_Stamp"];
                    // Example: a stamp of 10:00 and a current time of 10:02 give 2.0 total
                    // minutes.
                    TimeSpan sTime = DateTime.Now.Subtract(stampat);
                    // The default of 1 survives only if the conversion throws, for example on a
                    // non-numeric value. A missing setting reads as null, and Convert.ToInt32
                    // turns null into 0, so any positive elapsed time then forces a rebuild.
                    int SessionCacheInMins = 1;
                    try
                    {
                        SessionCacheInMins = Convert.ToInt32(
                            ConfigurationManager.AppSettings["RemoteConfigurationRefreshRateMins"]);
                    }
                    catch (Exception) { }
                    // The test is strictly greater than. With a limit of 1, an age of exactly 1.0
                    // minute still reuses the instance, while 2.0 minutes rebuilds it.
                    if (sTime.TotalMinutes > SessionCacheInMins)
                    {
                        ret = false;
                    }
                }
            }
            else
            {
                // Outside a request, or without session state, nothing is reused. Every call
                // returns a new instance with empty caches.
                ret = false;
            }
            if (ret)
            {
                // The as cast yields null if the session key holds anything other than a
                // RemoteConfiguration.
                return HttpContext.Current.Session["RemoteConfiguration"] as RemoteConfiguration;
            }

            #region Client Setup
            // Runs only when a new instance is about to be built. It points the client settings
            // path at the Settings folder under the application's physical path.
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                // WCFEnvironment is config path
                WCFEnvironment.ClientSettingsPath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
            }
            #endregion

            // The tenant is the CompanyName of the current thread principal, if its identity is a
            // SEPFormsIdentity. Otherwise an empty tenant name is passed on.
            var instance = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
            var tenant = "";
            if (instance != null)
            {
                tenant = instance.CompanyName;
            }

            // A rebuilt instance starts with all caches null, so after each refresh the first read
            // of every section goes to the service.
            RemoteConfiguration theInstance = new RemoteConfiguration(tenant, authenticateCallback);
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                // Both keys are written together, because a later Singleton call treats a missing
                // key as "no cached instance".
                HttpContext.Current.Session["RemoteConfiguration"] = theInstance;
                HttpContext.Current.Session["RemoteConfiguration_Stamp"] = DateTime.Now;
            }
            return theInstance;
        }

        #endregion


        /// <summary>
        /// Nulling both keys makes the next Singleton call build and store a new instance.
        /// Instances that callers already hold keep their own caches.
        /// </summary>
        public static void ClearCSCache()
        {
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                HttpContext.Current.Session["RemoteConfiguration"] = null;
                HttpContext.Current.Session["RemoteConfiguration_Stamp"] = null;
            }
        }

        private void Event_csServer_ServiceFaulted(object sender, EventArgs e)
        {
        }

        public void MoveDevicesFromGroupToGroup(
            string[] devicesGuid,
            string destinationGroupGuid)
        {
            // Mock path: edits the mock devices in place instead of calling the service.
            if (_mockObj != null && _mockObj.MockCsDevices != null)
            {
                foreach (var deviceGuid in devicesGuid)
                {
                    // Each guid is matched case-insensitively with SingleOrDefault. No match gives
                    // null, and the assignment then throws NullReferenceException. Two matches
                    // throw InvalidOperationException. Guids processed before the failure stay
                    // moved.
                    _mockObj.MockCsDevices.Devices.SingleOrDefault(x => x.Guid.Equals(deviceGuid, StringComparison.InvariantCultureIgnoreCase)).ParentGuid = destinationGroupGuid;
                }
                return;
            }
            // The value returned by the bulk call is discarded, and the method returns nothing.
            // The cached devices field is not cleared, so an earlier CSDevices read on this
            // instance can still return parent links from before the move.
            SingletonManagement.RemoteFuncCall(() =>
                {
                    WCFClient<IConfigurationManager, SEPReauthFormsInspector>.DisallowChannelFactoryCache = true;
                    using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                    {
                        return csServer.Client.MoveDevicesFromGroupToGroupBulk(devicesGuid, destinationGroupGuid);
                    }
                }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);
        }


        public List<string> GetDevicesGuidByGroup(string groupGuid)
        {
            if (_mockObj != null && _mockObj.MockCsDevices != null)
            {
                // Filters mock devices by a case-insensitive ParentGuid match and returns their
                // guids in device order. A device whose ParentGuid is null would throw here.
                return _mockObj.MockCsDevices.Devices.Where(x => x.ParentGuid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase)).Select(x => x.Guid).ToList();
            }
            return SingletonManagement.RemoteFuncCall(() =>
                {
                    WCFClient<IConfigurationManager, SEPReauthFormsInspector>.DisallowChannelFactoryCache = true;
                    using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                    {
                        return csServer.Client.GetDevicesGuidByGroup(groupGuid);
                    }
                }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);
        }

        /// <summary>
        /// Remote only, even when a mock is installed. The client carries this instance's tenant
        /// callback, while the tenant queried is the tenantName argument.
        /// </summary>
        public CSLicensing GetLicensingInfoForTenant(string tenantName)
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                {
                    return csServer.Client.GetLicensingForTenant(tenantName);
                }
            }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);

        }

        /// <summary>
        /// Get the logged in tenant's licensing
        /// </summary>
        public CSLicensing GetLicensing()
        {
            // Remote only, with no mock branch. The service works out which tenant applies.
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                {
                    return csServer.Client.GetLicensing();
                }
            }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);

        }

        public SEPProxyTestResult TestProxySettings(string tenantName)
        {
            // The mock supplies a delegate, which is invoked in place of the remote proxy test.
            if (_mockObj != null && _mockObj.MockTestProxySettings != null)
            {
                return _mockObj.MockTestProxySettings();
            }
            return SingletonManagement.RemoteFuncCall(() =>
            {
                // Unlike the other calls, this client targets IProxy and is created without the
                // tenant callback. The tenant reaches the service only as the TestProxy argument.
                using (var client = new SEPClient<IProxy, SEPReauthFormsInspector>())
                {
                    return client.Client.TestProxy(tenantName);
                }
            }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);
        }

        

        public GroupPolicyRelation FindGroupPolicyRelation(string tenantName, string groupGuid, Service forService)
        {
            // Remote only. Returns whatever relation the service finds for one group and one
            // service, with no caching.
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                {
                    return csServer.Client.FindGroupPolicyRelation(tenantName, groupGuid, forService);
                }
            }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);

        }

        /// <summary>
        /// Gets the connnection strings dictionary for the logged in user's tenant.
        /// </summary>
        public Dictionary<string, string> GetConnectionStrings(DatabaseType dbType)
        {
            // Remote only. The dictionary comes straight from the service and is not cached.
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                {
                    return csServer.Client.GetConnectionStrings(dbType);
                }
            }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);
        }

        /// <summary>
        /// Sets the connection string for the specified tenant and db type.
        /// </summary>
        public void SetConnectionString(string tenantName, DatabaseType databaseType, string connectionString)
        {
            // Like the other void operations, this uses RemoteActionCall, which takes no
            // RemoteObjects argument.
            SingletonManagement.RemoteActionCall(() =>
            {
                using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                {
                    csServer.Client.SetConnectionString(tenantName, databaseType, connectionString);
                }
            }, AuthenticateCallback);
        }

        /// <summary>
        /// Asks the configuration service to update tenant configurations related to embedded services.
        /// </summary>
        public bool UpdateTenantConfigurationsIfEmbedded()
        {
            // Remote only. Returns the service's boolean result unchanged.
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                {
                    return csServer.Client.UpdateTenantConfigurationsIfEmbedded();
                }
            }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);
        }

        /// <summary>
        /// Checks to see if there are non-inherited policies defined for the group with the given guid across all services.
        /// </summary>
        public bool AnyPolicyDefinedForGroup(string tenantName, string groupGuid)
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var csServer = new SEPClient<IConfigurationManager, SEPReauthFormsInspector>(CSEventHandler))
                {
                    bool ret = false;
                    // Checks every Service value on one client. There is no early exit, so the
                    // method makes one remote call per value even after a match. Example: with
                    // three values where the second returns a non-inherited relation, all three
                    // calls still run and the result is true.
                    foreach (Service service in Enum.GetValues(typeof(Service)))
                    {
                        var policies = csServer.Client.FindGroupPolicyRelation(
                            tenantName,
                            groupGuid,
                            service);
                        // A null relation, or one marked as inherited, leaves ret unchanged. Only
                        // a non-inherited relation turns it true.
                        if (policies != null && !policies.Inherited)
                        {
                            ret = true;
                        }
                    }
                    return ret;
                }
            }, AuthenticateCallback, (int)RemoteObjects.ConfigurationService);
        }
    }
}
