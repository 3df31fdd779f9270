namespace LANDETRO.SEP.Store.Telemetry
{
    #region Namespace refs

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Common.Utilities;
    using Core.NotificationServices.Base;
    using Core.Telemetry.Base;
    using Core.Telemetry.Base.Xml;
    using Store.API;
    using Store.Base;
    using Store.Base.Data;
    using WCF.Client;

    #endregion Namespace refs

    /// <summary>
    /// Contains methods used to transmit, to the Telemetry module, information from Store that will help us troubleshoot
    /// and improve our products.
    /// </summary>
    public class TelemetryClient : IDisposable
    {
        /// <summary>
        /// Each failed push sleeps one minute before the next try, so a tenant whose pushes all
        /// fail holds the timer callback for at least three minutes.
        /// </summary>
        private const int MaxRetryCount = 3;
        private static string LoggingCategory = "StoreTelemetryClient";
        private Timer collectorTimer;

        /// <summary>
        /// Initializes a new instance of the <see cref="TelemetryClient" /> class.
        /// </summary>
        public TelemetryClient()
        {
            Logger.Info("Starting Store Telemetry Client timer...", LoggingCategory);
            // The timer starts counting at construction, so the first callback fires
            // InitializationDelay milliseconds after the constructor runs and then every
            // TransmissionInterval milliseconds; System.Threading.Timer does not wait for a slow
            // callback, so overlapping runs are possible if one collection outlasts the interval.
            this.collectorTimer = new Timer(UploadCsData, null, TelemetryClientSettings.InitializationDelay,
                TelemetryClientSettings.TransmissionInterval);
            Logger.Info("Store Telemetry Client timer started.", LoggingCategory);

            // With the default delay of 300000 ms this logs 0 days 0 hours 5 minutes 0 seconds.
            var firstTimeTelemetryData = TimeSpan.FromMilliseconds(TelemetryClientSettings.InitializationDelay);
            Logger.Info("First transmission will occur in {0} Days {1} Hours {2} Minutes and {3} Seconds.", LoggingCategory,
                firstTimeTelemetryData.Days, firstTimeTelemetryData.Hours, firstTimeTelemetryData.Minutes, firstTimeTelemetryData.Seconds);

            // With the default interval of 86400000 ms this logs 1 day 0 hours 0 minutes 0
            // seconds.
            var transmissionInterval = TimeSpan.FromMilliseconds(TelemetryClientSettings.TransmissionInterval);
            Logger.Info("The transmission interval is of {0} Days {1} Hours {2} Minutes and {3} Seconds.", LoggingCategory,
                transmissionInterval.Days, transmissionInterval.Hours, transmissionInterval.Minutes, transmissionInterval.Seconds);
        }

        /// <summary>
        /// Collects, in Xml data format, information retrieved from installed Store applications.
        /// </summary>
        /// <param name="state">The state object.</param>
        private void UploadCsData(object state)
        {
            // Any exception escaping a System.Threading.Timer callback would tear down the
            // process, so everything here is caught and only logged.
            try
            {
                Logger.Info("Store Telemetry client timer elapsed... initializing data collection.", LoggingCategory);

                // All five clients are opened once per run and shared across every tenant, so each
                // tenant does not pay for a new connection.
                using (SEPClient<IAgentSystemInfo, SEPFormsInspector> agentSystemInfoClient =
                    new SEPClient<IAgentSystemInfo, SEPFormsInspector>(Common.WCF.Base.Authentication.Certificate))
                using (SEPClient<IPatchReporting, SEPFormsInspector> patchReportingClient =
                    new SEPClient<IPatchReporting, SEPFormsInspector>(Common.WCF.Base.Authentication.Certificate))
                using (var telemetryClient = new SEPClient<global::LANDETRO.SEP.Core.Telemetry.Base.ITelemetry, SEPFormsInspector>(Common.WCF.Base.Authentication.Certificate))
                using (SEPClient<INotificationStore, SEPFormsInspector> notificationStoreClient =
                    new SEPClient<INotificationStore, SEPFormsInspector>(Common.WCF.Base.Authentication.Certificate))
                using (SEPClient<IAntivirusStore, SEPFormsInspector> antivirusStoreClient =
                    new SEPClient<IAntivirusStore, SEPFormsInspector>(Common.WCF.Base.Authentication.Certificate))
                {
                    // A failure fetching tenant names aborts the whole run; a failure for one
                    // tenant does not, because the per-tenant methods catch their own exceptions.
                    foreach (var tenantName in GetTenantNames())
                    {
                        TransmitToTelemetry(ConstructBlockForTenant(tenantName, agentSystemInfoClient.Client,
                            patchReportingClient.Client, notificationStoreClient.Client, antivirusStoreClient.Client),
                            tenantName, telemetryClient.Client);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when attempting to transmit Store telemetry data: {0}.", LoggingCategory, ex.ToString());
            }
        }

        /// <summary>
        /// Collects the names of available tenants.
        /// </summary>
        /// <returns>A collection of available Tenant Names</returns>
        private static IEnumerable<string> GetTenantNames()
        {
            // The initial empty sequence is always replaced by the service result.
            IEnumerable<string> tenants = Enumerable.Empty<string>();

            using (var provisioningClient = new SEPClient<global::LANDETRO.SEP.Provisioning.Base.IProvisioning, SEPFormsInspector>(Common.WCF.Base.Authentication.Certificate))
            {
                // The result is returned after the provisioning client is disposed, so it must not
                // depend on an open channel when enumerated.
                tenants = provisioningClient.Client.GetTenantNames();
            }

            return tenants;
        }

        /// <summary>
        /// Constructs the telemetry block.
        /// </summary>
        /// <param name="tenantName">Name of the tenant to construct the block for.</param>
        /// <param name="agentSystemInfoClient">Agent system information client.</param>
        /// <param name="patchReporting">The patch reporting client.</param>
        /// <param name="notificationStore">The notification store client.</param>
        /// <param name="antivirusStore">The antivirus store client.</param>
        /// <returns>
        /// The telemetry block for the specified tenant.
        /// </returns>
        private static TelemetryBlock ConstructBlockForTenant(string tenantName, IAgentSystemInfo agentSystemInfoClient,
            IPatchReporting patchReporting, INotificationStore notificationStore, IAntivirusStore antivirusStore)
        {
            // The block is created before the try so that a partial block, holding whatever
            // sections were added before a failure, is still returned and transmitted.
            var tenantTelemetryBlock = new TelemetryBlock(InfoType.Daily, '/');
            try
            {
                Logger.Info("Attempting to construct telemetry block for tenant {0}.", LoggingCategory, tenantName);
                // The sections are filled in order; an exception in one skips all later sections
                // for this tenant.
                PopulateOsInfo(tenantTelemetryBlock, tenantName, agentSystemInfoClient);
                PopulatePatchInfo(tenantTelemetryBlock, tenantName, patchReporting);
                PopulateNotificationInfo(tenantTelemetryBlock, tenantName, notificationStore);
                PopulateAVInfo(tenantTelemetryBlock, tenantName, antivirusStore);
                Logger.Info("Telemetry block for tenant {0} constructed successfully.", LoggingCategory, tenantName);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred while collecting Store Telemetry Info for tenant {0}: {1}.", LoggingCategory,
                    tenantName, ex.ToString());
            }

            return tenantTelemetryBlock;
        }

        /// <summary>
        /// Metodo mediante el cual enviamos el bloque de información generado anteriormente
        /// para que sea envido hacia el telemetry en su Xml block correspondiente mediante
        /// un query cliente tipo bloque que conecta con el servicio wcf.
        /// </summary>
        /// <param name="block">The block to transmit.</param>
        /// <param name="tenant">The tenant to transmit information for.</param>
        /// <param name="telemetryClient">The telemetry client to transmit with.</param>
        private void TransmitToTelemetry(TelemetryBlock block, string tenant, global::LANDETRO.SEP.Core.Telemetry.Base.ITelemetry telemetryClient)
        {
            // Once the timer field is cleared nothing is sent.
            if (this.collectorTimer != null)
            {
                try
                {
                    Logger.Info("Initiating Store information transmission to telemetry module for tenant {0}.", LoggingCategory, tenant);
                    var attemptCount = 0;
                    // At most MaxRetryCount pushes are made; success leaves by break with
                    // attemptCount below the limit.
                    while (attemptCount < MaxRetryCount)
                    {
                        try
                        {
                            Logger.Info("Attempting to push telemetry data for Store. Attempt {0} of {1}.", LoggingCategory, attemptCount + 1, MaxRetryCount);
                            telemetryClient.Push(tenant, "Store", block);
                            Logger.Info("Store information transmission for tenant {0} to Telemetry module completed successfully.", LoggingCategory, tenant);
                            break;
                        }
                        catch (Exception ex)
                        {
                            Logger.Warn("An error has occurred while attempting to upload Store Data. Waiting 1 minute to retry: {0}.", LoggingCategory, ex.ToString());
                            // The wait also follows the last failed attempt, before the exhaustion
                            // check.
                            Thread.Sleep(TimeSpan.FromMinutes(1));
                            attemptCount++;
                        }
                    }

                    // Equality with the limit means every attempt failed, since a success breaks
                    // out early.
                    if (attemptCount == MaxRetryCount)
                    {
                        Logger.Error("Unable to transmit Store Data to telemetry. All retry counts ({0}) have been exhausted.", LoggingCategory,
                            MaxRetryCount);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Error when transmitting data to Telemetry Module: {0}.", LoggingCategory, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Populates the telemetry block with information relevant to devices 
        /// based on the operating system as well as the platform being x64 or x86.
        /// </summary>
        /// <param name="tenantBlock">The tenant block.</param>
        /// <param name="tenantName">The tenant to populate the telemetry block for.</param>
        /// <param name="agentSystemInfoClient">The agent system information client.</param>
        private static void PopulateOsInfo(TelemetryBlock tenantBlock, string tenantName, IAgentSystemInfo agentSystemInfoClient)
        {
            // Sorted and case-insensitive, so keys are emitted in a stable order and captions
            // differing only by case share one count.
            var operatingSystemCount = new SortedDictionary<string, int>(System.StringComparer.OrdinalIgnoreCase);

            IEnumerable<AgentSystemInfo> devices =
                agentSystemInfoClient.GetAllAgentSystemInfoForTenant(tenantName);
            var deviceOsCategories = TelemetryClientSettings.DeviceOsTypeCategories;

            int windows32Bit = 0;
            int windows64Bit = 0;

            foreach (AgentSystemInfo deviceInfo in devices)
            {
                //it's better to determine the operation system based on the OperatingSystem.Caption instead of Version
                //the Platform returned in web services is different for each Windows OS (see comment bellow) and at this point
                //will cause issues trowing some devices as "Unknown"
                //ex:Windows 2008 R2 = win32NT
                //   Windows 2016 = Windows
                //   Windows 2012 = Windows NT
                //   Windows 2003 R2 = Windows Server 2003
                //   Windows 2003 = WindowsXP 
                //   so it's better to filter the Os based on Caption instead of Version
                string osCategory = deviceOsCategories.FirstOrDefault(os =>
                                                                       deviceInfo.OperatingSystem.Caption.Contains(os) && os.Contains("R2") == deviceInfo.OperatingSystem.Caption.Contains("R2"));
                // Devices matching no category are counted under "Other", so every device is
                // counted exactly once.
                if (!string.IsNullOrEmpty(osCategory))
                {
                    if (operatingSystemCount.ContainsKey(osCategory))
                    {
                        operatingSystemCount[osCategory]++;
                    }
                    else
                    {
                        operatingSystemCount.Add(osCategory, 1);
                    }
                }
                else
                {
                    if (operatingSystemCount.ContainsKey("Other"))
                    {
                        operatingSystemCount["Other"]++;
                    }
                    else
                    {
                        operatingSystemCount.Add("Other", 1);
                    }
                }

                // Only the exact ordinal string "64-bit" counts as x64; any other value, including
                // differing case, is counted as x86.
                if (deviceInfo.OperatingSystem.OSArchitecture.Equals("64-bit", StringComparison.Ordinal))
                {
                    windows64Bit++;
                }
                else
                {
                    windows32Bit++;
                }
            }

            // Now add the values to the property bag
            foreach (string osCategory in operatingSystemCount.Keys)
            {
                // Spaces become underscores, e.g. "Windows Server 2012 R2" becomes
                // DeviceOS/Windows_Server_2012_R2.
                tenantBlock.PropertyBag.Add("DeviceOS/" + osCategory.Replace(' ', '_'), operatingSystemCount[osCategory]);
            }

            tenantBlock.PropertyBag.Add("DeviceArchitectureBitness/x86", windows32Bit);
            tenantBlock.PropertyBag.Add("DeviceArchitectureBitness/x64", windows64Bit);
        }

        /// <summary>
        /// Populates the telemetry block with information relevant to the patch count based
        /// on the patch status (Missing, Installed, Failed) for a tenant.
        /// </summary>
        /// <param name="telemetryBlock">The telemetry block.</param>
        /// <param name="tenantName">Name of the tenant to populate the telemetry block for.</param>
        /// <param name="patchReporting">The patch reporting client.</param>
        private static void PopulatePatchInfo(TelemetryBlock telemetryBlock, string tenantName, IPatchReporting patchReporting)
        {
            // The range is today's local day, from 00:00:00.000 to 23:59:59.999, so only patch
            // results of the current day are reported.
            var from = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, 0, DateTimeKind.Local);
            var to = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59, 999, DateTimeKind.Local);

            var missingPatches = patchReporting.GetPatchCountBytStatus(from, to, PatchStatus.Missing, tenantName);
            var installedPatches = patchReporting.GetPatchCountBytStatus(from, to, PatchStatus.Installed, tenantName);
            var failedPatch = patchReporting.GetPatchCountBytStatus(from, to, PatchStatus.Failed, tenantName);

            //store the values in telemetry
            telemetryBlock.PropertyBag.Add("Patches/MissingPatches", missingPatches);
            telemetryBlock.PropertyBag.Add("Patches/InstalledPatches", installedPatches);
            telemetryBlock.PropertyBag.Add("Patches/FailedPatches", failedPatch);
        }

        /// <summary>
        /// Populates the telemetry block with notification information for a notification store matching the given tenant name.
        /// </summary>
        /// <param name="telemetryBlock">The telemetry block to populate.</param>
        /// <param name="tenantName">The tenant to collect information for.</param>
        /// <param name="notificationStore">The notification store containing the relevant information.</param>
        private static void PopulateNotificationInfo(TelemetryBlock telemetryBlock, string tenantName, INotificationStore notificationStore)
        {
            var deletedFilter = new NotificationFilter
            {
                DeletedStatusFilter = new DeletedStatusFilter()
                {
                    Status = NotificationDeletedStatus.Deleted
                }
            };
            var readFilter = new NotificationFilter
            {
                ReadStatusFilter = new ReadStatusFilter()
                {
                    Status = NotificationReadStatus.Read
                }
            };
            var unreadFilter = new NotificationFilter
            {
                ReadStatusFilter = new ReadStatusFilter()
                {
                    Status = NotificationReadStatus.Unread
                }
            };

            // The owners sequence is enumerated twice, once in the loop and once by Count().
            IEnumerable<string> owners = notificationStore.GetAllNotificationOwners(tenantName);
            var deletedCount = 0;
            var readCount = 0;
            var unReadCount = 0;
            // Each owner costs three service calls, one per filter; totals are summed across
            // owners.
            foreach (var owner in owners)
            {
                deletedCount += notificationStore.GetNotificationCount(tenantName, deletedFilter, owner);
                readCount += notificationStore.GetNotificationCount(tenantName, readFilter, owner);
                unReadCount += notificationStore.GetNotificationCount(tenantName, unreadFilter, owner);
            }

            // Unique notifications are fetched per tenant rather than per owner.
            var uniqueCount = notificationStore.GetUniqueNotificationsCreated(tenantName);
            telemetryBlock.PropertyBag.Add("Notifications/Owners", owners.Count());
            telemetryBlock.PropertyBag.Add("Notifications/TotalDeleted", deletedCount);
            telemetryBlock.PropertyBag.Add("Notifications/TotalRead", readCount);
            telemetryBlock.PropertyBag.Add("Notifications/TotalUnRead", unReadCount);
            telemetryBlock.PropertyBag.Add("Notifications/TotalUnique", uniqueCount);
        }

        /// <summary>
        /// Populates the telemetry block with information relevant to the threat counts based
        /// on the virus location (Quarantine, Blocked, Active Threat, Restored, Wiped) for a tenant.
        /// </summary>
        /// <param name="telemetryBlock">The telemetry block.</param>
        /// <param name="tenantName">Name of the tenant to populate the telemetry block for.</param>
        /// <param name="antivirusStore">The antivirus store client.</param>
        private static void PopulateAVInfo(TelemetryBlock telemetryBlock, string tenantName, IAntivirusStore antivirusStore)
        {
            var threatDictionary = antivirusStore.GetThreatStatus(tenantName);

            // States absent from the returned dictionary are reported as 0, so every AV key is
            // always present in the block.
            int quarantinedCount = threatDictionary.ContainsKey(StorageLocation.Quarantine)
                                       ? threatDictionary[StorageLocation.Quarantine]
                                       : 0;

            int blockedCount = threatDictionary.ContainsKey(StorageLocation.Backup)
                                   ? threatDictionary[StorageLocation.Backup]
                                   : 0;

            int threatenedCount = threatDictionary.ContainsKey(StorageLocation.UnprocessedFiles)
                                      ? threatDictionary[StorageLocation.UnprocessedFiles]
                                      : 0;

            int restoredCount = threatDictionary.ContainsKey(StorageLocation.Restored)
                                    ? threatDictionary[StorageLocation.Restored]
                                    : 0;

            int wipedCount = threatDictionary.ContainsKey(StorageLocation.Deleted)
                                 ? threatDictionary[StorageLocation.Deleted]
                                 : 0;

            telemetryBlock.PropertyBag.Add("AV/Quarantine", quarantinedCount);
            telemetryBlock.PropertyBag.Add("AV/Blocked", blockedCount);
            telemetryBlock.PropertyBag.Add("AV/ActiveThreats", threatenedCount);
            telemetryBlock.PropertyBag.Add("AV/Restored", restoredCount);
            telemetryBlock.PropertyBag.Add("AV/Wiped", wipedCount);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        ///   <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the timer is released; clients are per-run and already disposed by their using
            // blocks.
            if (disposing)
            {
                if (this.collectorTimer != null)
                {
                    this.collectorTimer.Dispose();
                    this.collectorTimer = null;
                    Logger.Info("Telemetry client disposed.", LoggingCategory);
                }
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Suppresses finalization in case a derived type adds a finalizer.
            GC.SuppressFinalize(this);
        }
    }
}
