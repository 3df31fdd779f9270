/*
 * Saves each tenant's antivirus and endpoint-control settings and tells that tenant's authorized
 * subscribers which entries were added, modified or removed. It also loads the platform settings
 * from an XML file once and caches them, and it writes changed platform settings back to that
 * file. While the settings are serialized the controller endpoint password is encrypted, and it is
 * decrypted again for the cache and for subscribers. Connection-string reads and writes go to a
 * DatabaseConnectionStringsManager built over TenantConfigs, and the configuration XML is saved
 * only when that manager reports a change. Device service statuses are migrated at most once per
 * tenant for each instance.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using LANDETRO.SEP.Core.ConfigurationService.Business;
using LANDETRO.SEP.Core.ConfigurationService.Dal;
using LANDETRO.SEP.Core.ConfigurationService.Telemetry;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Base;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService
{
    public partial class ConfigurationManager : SEPDuplexBase<IEventCallback>, IConfigurationManager
    {
        #region Public Interface implementation

        /// <summary>
        /// Saves the service settings for a specific Tenant and notifies its subscribers
        /// </summary>
        /// <param name="tenantName">The name of the Tenant (from licensing) for which the settings will be applied</param>
        /// <param name="services">The service settings to save</param>
        public void SetServicesForTenant(string tenantName, CSServices services)
        {
            // The access check runs before the try block, so a denial reaches the caller as is and
            // is not turned into SaveServicesFailure.
            ThrowIfAccessDenied(tenantName);
            Logger.Info(">> SetServicesForTenant: Saving service settings for tenant {0}", TraceCategory, tenantName);
            try
            {
                using (Services sBusiness = GetNewConnection<Services>(tenantName))
                {
                    // A null section in the input means the tenant's stored section is deleted.
                    // The stored settings are read before RemoveSettings so that their guid can
                    // still be published after removal.
                    if (services.AntivirusSettings == null)
                    {
                        var avSettings = sBusiness.AntivirusSettings;
                        sBusiness.RemoveSettings();
                        // Subscribers hear of a removal only when something was stored. Passing
                        // null for a tenant with no antivirus settings removes nothing and sends
                        // no event.
                        if (avSettings != null)
                        {
                            // The lck lock serializes notifications across concurrent calls, so
                            // each subscriber gets the callbacks of one save before those of the
                            // next.
                            lock (lck)
                            {
                                GetAuthorizedSubscribersForTenant(tenantName).ForEach(
                                    s => s.OnAntivirusSettingsChanged
                                        (new ConfigurationServiceEventArgs<Antivirus>()
                                        {
                                            Changes = new Changes<Antivirus>()
                                            {
                                                Removed = new List<string>() { avSettings.Guid }
                                            }
                                        }, tenantName));
                            }
                        }
                    }
                    if (services.EndPointControlSettings == null)
                    {
                        var endPointControlSettings = sBusiness.EndPointControlSettings;
                        sBusiness.RemoveEndPointControlSettings();
                        if (endPointControlSettings != null)
                        {
                            lock (lck)
                            {
                                GetAuthorizedSubscribersForTenant(tenantName).ForEach(
                                    s => s.OnEndPointControlSettingsChanged
                                        (new ConfigurationServiceEventArgs<EndPointControl>()
                                        {
                                            Changes = new Changes<EndPointControl>()
                                            {
                                                Removed = new List<string>() { endPointControlSettings.Guid }
                                            }
                                        }, tenantName));
                            }
                        }
                    }
                    // At this point any null section has already been handled above. This block
                    // deals only with sections that are present.
                    if (services.AntivirusSettings != null || services.EndPointControlSettings != null)
                    {


                        //AntivirusScanner
                        if (services.AntivirusSettings != null && services.AntivirusSettings.EntityChanged)
                        {
                            // The kind of change follows the store, not the input. If no settings
                            // are stored they are added and published as Added, otherwise they are
                            // updated and published as Modified.
                            if (sBusiness.AntivirusSettings == null)
                            {
                                sBusiness.AddAntivirusSettings(services.AntivirusSettings);
                                // Preparation runs after the write and before the event, so
                                // subscribers receive the tenant-prepared object.
                                services.AntivirusSettings.PrepareForConsumption(tenantName);
                                lock (lck)
                                {
                                    GetAuthorizedSubscribersForTenant(tenantName).ForEach(
                                        s => s.OnAntivirusSettingsChanged
                                            (new ConfigurationServiceEventArgs<Antivirus>()
                                            {
                                                Changes = new Changes<Antivirus>()
                                                {
                                                    Added = new List<Antivirus>() { services.AntivirusSettings }
                                                }
                                            }, tenantName));
                                }
                            }
                            else
                            {
                                sBusiness.UpdateAntivirusSettings(services.AntivirusSettings);
                                services.AntivirusSettings.PrepareForConsumption(tenantName);
                                lock (lck)
                                {
                                    GetAuthorizedSubscribersForTenant(tenantName).ForEach(
                                        s => s.OnAntivirusSettingsChanged
                                            (new ConfigurationServiceEventArgs<Antivirus>()
                                            {
                                                Changes = new Changes<Antivirus>()
                                                {
                                                    Modified = new List<Antivirus>() { services.AntivirusSettings }
                                                }
                                            }, tenantName));
                                }
                            }

                            //Clear change flags
                            services.AntivirusSettings.EntityChanged = false;
                        }

                        //EndPointControl
                        if (services.EndPointControlSettings != null && services.EndPointControlSettings.EntityChanged)
                        {
                            // Endpoint control follows the same add-or-update choice as the
                            // antivirus section, based on whether the store already holds
                            // settings.
                            if (sBusiness.EndPointControlSettings == null)
                            {
                                sBusiness.AddEndPointControlSettings(services.EndPointControlSettings);
                                services.EndPointControlSettings.PrepareForConsumption(tenantName);
                                lock (lck)
                                {
                                    GetAuthorizedSubscribersForTenant(tenantName).ForEach(
                                        s => s.OnEndPointControlSettingsChanged
                                            (new ConfigurationServiceEventArgs<EndPointControl>()
                                            {
                                                Changes = new Changes<EndPointControl>()
                                                {
                                                    Added = new List<EndPointControl>() { services.EndPointControlSettings }
                                                }
                                            }, tenantName));
                                }
                            }
                            else
                            {
                                sBusiness.UpdateEndPointControlSettings(services.EndPointControlSettings);
                                services.EndPointControlSettings.PrepareForConsumption(tenantName);
                                lock (lck)
                                {
                                    GetAuthorizedSubscribersForTenant(tenantName).ForEach(
                                        s => s.OnEndPointControlSettingsChanged
                                            (new ConfigurationServiceEventArgs<EndPointControl>()
                                            {
                                                Changes = new Changes<EndPointControl>()
                                                {
                                                    Modified = new List<EndPointControl>() { services.EndPointControlSettings }

                                                }

                                            }, tenantName));
                                }
                            }

                            //Clear change flags
                            services.EndPointControlSettings.EntityChanged = false;
                        }
                    }
                }
                // Reached only when every step succeeded. Any exception, including one thrown by a
                // subscriber callback, is logged and rethrown as SaveServicesFailure.
                Logger.Info("<< SetServicesForTenant", TraceCategory);

            }
            catch (Exception ex)
            {
                Logger.Error("SetServicesForTenant: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.SaveServicesFailure));
            }
        }


        /// <summary>
        /// Returns the platform settings, loading them from file on first use
        /// </summary>
        public CSPlatform GetPlatformSettings()
        {
            // XmlResolver is null, so Load resolves no external entities or DTDs that the file
            // refers to.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                // Double-checked locking means only the first caller pays for the file read. Later
                // calls return the cached instance without taking the lock.
                if (platformSettings == null)
                {

                    lock (platformSettingsLock)
                    {
                        if (platformSettings == null)
                        {
                            CSPlatform loadedSettings;
                            // When the file is missing, a default CSPlatform is used in its place,
                            // and it is cached like a loaded one.
                            if (File.Exists(platformSettingsFile))
                            {
                                xmlDoc.Load(platformSettingsFile);
                                using (var stringReader = new StringReader(xmlDoc.OuterXml))
                                {
                                    using (var xmlReader = new XmlNodeReader(xmlDoc))
                                    {
                                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(CSPlatform));
                                        loadedSettings = (CSPlatform)xmlSerializer.Deserialize(xmlReader);
                                    }
                                }
                            }
                            else
                            {
                                loadedSettings = new CSPlatform();
                            }

                            //decrypt the WCF password
                            loadedSettings.ControllerEndpoint.Password = Crypto.DecryptPassword(loadedSettings.ControllerEndpoint.Password);
                            // The cache is assigned only after loading and decryption succeed. If
                            // either throws, platformSettings stays null and the next call tries
                            // again. The cached copy holds the decrypted password.
                            platformSettings = loadedSettings;
                        }
                    }
                }
                return platformSettings;
            }
            catch (Exception ex)
            {
                // Every load failure, including a parse or decryption error, reaches the caller as
                // LoadPlatformFailure.
                Logger.Error("GetPlatformSettings: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.LoadPlatformFailure));
            }
        }

        /// <summary>
        /// Saves the platform settings to file and notifies the subscribers
        /// </summary>
        /// <param name="settings">The platform settings to apply</param>
        public void SetPlatformSettings(CSPlatform settings)
        {
            try
            {
                using (StringWriter sw = new StringWriter())
                {
                    // platformSettingsLock serializes this write with the first load in
                    // GetPlatformSettings. The cache and the file therefore change together.
                    lock (platformSettingsLock)
                    {
                        // The cache is replaced with a new copy of the endpoint fields, which
                        // keeps the plain password. Later changes to the caller's object do not
                        // reach the cache.
                        platformSettings = new CSPlatform()
                        {
                            ControllerEndpoint = new ControllerEndpoint()
                            {
                                CredentialsRequired = settings.ControllerEndpoint.CredentialsRequired,
                                Enabled = settings.ControllerEndpoint.Enabled,
                                Port = settings.ControllerEndpoint.Port,
                                Protocol = settings.ControllerEndpoint.Protocol,
                                UserName = settings.ControllerEndpoint.UserName,
                                Password = settings.ControllerEndpoint.Password
                            }
                        };


                        XmlDocument xmlDocument = new XmlDocument();
                        XmlSerializer serializer = new XmlSerializer(typeof(CSPlatform));

                        //encrypt the WCF password
                        if (settings.ControllerEndpoint != null)
                        {
                            // The caller's own object is encrypted in place so that only the
                            // encrypted password is serialized to disk. It is decrypted back after
                            // the save. If anything between these two steps throws, the caller's
                            // object keeps the encrypted value.
                            settings.ControllerEndpoint.Password = Crypto.EncryptPassword(settings.ControllerEndpoint.Password);
                        }

                        // The object is serialized to a string and then parsed into an
                        // XmlDocument, which Save writes out.
                        serializer.Serialize(sw, settings);
                        xmlDocument.LoadXml(sw.ToString());
                        sw.Flush();

                        // Passing false to StreamWriter overwrites the file instead of appending
                        // to it, and the text is written as UTF-8.
                        using (StreamWriter writer = new StreamWriter(platformSettingsFile, false, Encoding.UTF8))
                        {
                            xmlDocument.Save(writer);

                            //decrypt the WCF password
                            if (settings.ControllerEndpoint != null)
                            {
                                settings.ControllerEndpoint.Password = Crypto.DecryptPassword(settings.ControllerEndpoint.Password);
                            }


                            // Platform settings are not tenant-specific, so every active
                            // subscriber is notified, not just those of one tenant. The callback
                            // runs while the lock and the file are still held, and it receives the
                            // decrypted password.
                            ActiveSubscribers.ForEach(s => s.OnPlatformSettingsChanged(settings));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("SetPlatformSettings: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.SavePlatformFailure));
            }
        }

        /// <summary>
        /// Each connection-string call builds a new manager over the shared TenantConfigs, so the
        /// result reflects whatever those configurations hold at that moment.
        /// </summary>
        public Dictionary<string, string> GetConnectionStrings(DatabaseType databaseType)
        {
            DatabaseConnectionStringsManager databaseConnectionStringsHandler = new DatabaseConnectionStringsManager(TenantConfigs);
            return databaseConnectionStringsHandler.GetConnectionStrings(databaseType);
        }

        public Dictionary<string, List<string>> GetAllConnectionStrings()
        {
            DatabaseConnectionStringsManager databaseConnectionStringsHandler = new DatabaseConnectionStringsManager(TenantConfigs);
            return databaseConnectionStringsHandler.GetAllConnectionStrings();
        }

        public string GetConnectionString(string tenantName, DatabaseType databaseType)
        {
            DatabaseConnectionStringsManager databaseConnectionStringsHandler = new DatabaseConnectionStringsManager(TenantConfigs);
            return databaseConnectionStringsHandler.GetConnectionString(tenantName, databaseType);
        }

        public void SetConnectionString(string tenantName, DatabaseType databaseType, string connectionString)
        {
            DatabaseConnectionStringsManager databaseConnectionStringsHandler = new DatabaseConnectionStringsManager(TenantConfigs);
            // SaveXml runs only when the manager reports that it changed something. An unchanged
            // value causes no file write.
            if (databaseConnectionStringsHandler.SetConnectionString(tenantName, databaseType, connectionString))
            {
                SaveXml();
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Returns the manager's result unchanged, and persists the tenant configurations only when
        /// that result is true.
        /// </summary>
        public bool UpdateTenantConfigurationsIfEmbedded()
        {
            DatabaseConnectionStringsManager databaseConnectionStringsHandler = new DatabaseConnectionStringsManager(TenantConfigs);
            bool result = databaseConnectionStringsHandler.UpdateTenantConfigurationsIfEmbedded();
            if (result)
            {
                SaveXml();
            }

            return result;
        }
        #endregion

        #region Migratiom

        /// <summary>
        /// Fills in a status for each Service enum value the device lacks, and returns true if any
        /// status was added. The scan runs only when the count differs from the number of enum
        /// values. With five values and three statuses, the two missing services get the default
        /// status built here. A device holding five statuses that contain a duplicate but miss one
        /// service is left as it is.
        /// </summary>
        private bool MigrateDeviceServiceStatuses(Device device)
        {
            bool exit = false;
            if (device.ServiceStatuses.Count != Enum.GetValues(typeof(Service)).Length)
            {
                foreach (Service service in Enum.GetValues(typeof(Service)))
                {
                    Logger.Info("MigrateServiceStatuses(). Checking service: {0}", TraceCategory, service.ToString());
                    if (!device.ServiceStatuses.Exists(ss => ss.Service == service))
                    {

                        Logger.Info("MigrateServiceStatuses() Service status not found. Device: {0}, service: {1}. Applying defaults.", TraceCategory, device.FriendlyName, service.ToString());
                        device.ServiceStatuses.Add(new ServiceStatus(service, true, AgentStatus.NotYetInstalled));
                        exit = true;
                    }



                }
            }
            return exit;
        }

        /// <summary>
        /// Holds the names of tenants already processed by MigrateTenantDevices. The list is also
        /// the lock object, and Contains compares names by case, so names that differ only in case
        /// are migrated separately.
        /// </summary>
        private List<string> migratedTenants = new List<string>();

        private void MigrateTenantDevices(string tenantName)
        {
            lock (migratedTenants)
            {
                // A tenant is recorded only after migration finishes. If loading or saving throws,
                // the name is not added and the next call tries again.
                if (migratedTenants.Contains(tenantName))
                {
                    // Skip if tenant has already been migrated. This prevents multiple trips to the database.
                    return;
                }

                Logger.Info("+++MigrateTenantDevices(). tenant: {0}", TraceCategory, tenantName);
                CSDevices devicesOfTenant;
                // The connection is closed before migration, so the save below works on the
                // detached CSDevices copy.
                using (Devices db = GetNewConnection<Devices>(tenantName))
                {
                    devicesOfTenant = new CSDevices(db.DeviceList) { TenantName = tenantName };
                }

                bool migrationDone = false;
                devicesOfTenant.Devices.ForEach(d =>
                {
                    // The non-short-circuit or-assignment keeps calling the migration for every
                    // device, even after one has already returned true.
                    migrationDone |= MigrateDeviceServiceStatuses(d);
                }
                );

                // Devices are written back only when at least one status was added. Tenants whose
                // devices are complete cost only the read.
                if (migrationDone)
                {
                    //save migrated devices.
                    setDevicesForTenant(tenantName, devicesOfTenant);
                    Logger.Info("MigrateTenantDevices(). Migration done for tenant: {0}. Saving devices.", TraceCategory, tenantName);
                }

                // Tenants whose devices were already complete are still recorded, so later calls
                // skip the database read.
                migratedTenants.Add(tenantName);

                Logger.Info("---MigrateTenantDevices(). tenant: {0}", TraceCategory, tenantName);
            }
        }


        #endregion

        #region private variables

        /// <summary>
        /// These file names are relative paths, which the file APIs resolve against the process's
        /// current directory.
        /// </summary>
        private string dbPathsFile = "CsConfig.xml";
        private string pmpFile = "VendorsTemplate.xml";
        private string platformSettingsFile = "PlatformSettings.xml";
        private object lockObject = new object();
        private object platformSettingsLock = new object();
        /// <summary>
        /// lck serializes subscriber notifications in SetServicesForTenant.
        /// </summary>
        private object lck = new object();

        #endregion // private variables

        #region RBAC settings Read / Write

        private long changeAccessLockId = -1;

        protected virtual void Dispose(bool disposing)
        {
            // The _disposed flag makes repeated Dispose calls do nothing. The change access lock
            // is disposed only on the explicit path, where disposing is true.
            if (!_disposed)
            {
                if (disposing)
                {
                    changeAccessLock?.Dispose();
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
