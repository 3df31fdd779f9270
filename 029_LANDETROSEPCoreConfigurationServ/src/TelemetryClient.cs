/*
 * Collects daily usage counts for each tenant and pushes them to the telemetry service on a timer.
 * The constructor starts a timer that first fires after
 * TelemetryClientSettings.InitializationDelay and then repeats every TransmissionInterval. Each
 * tick asks provisioning for the tenant names, builds one TelemetryBlock per tenant from device,
 * policy and provisioning data, and pushes it with up to three attempts. The timer field is shared
 * state: Dispose clears it, and TransmitToTelemetry checks it before sending, so pushes stop once
 * the client is disposed.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.Telemetry.Base;
using LANDETRO.SEP.Core.Telemetry.Base.Xml;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;


namespace LANDETRO.SEP.Core.ConfigurationService.Telemetry
{
    public class TelemetryClient : IDisposable
    {
        private static string LoggingCategory = "CSTelemetryClient";

        /// <summary>
        /// Number of push attempts per tenant on each tick.
        /// </summary>
        private const int MaxRetryCount = 3;
        /// <summary>
        /// This is null after Dispose. TransmitToTelemetry treats null as "disposed" and skips the
        /// push.
        /// </summary>
        private Timer collectorTimer;

        /// <summary>
        /// CS Telemetry client constructor
        /// </summary>
        public TelemetryClient()
        {
            try
            {
                Logger.Info("Starting CS Telemetry Client timer...", LoggingCategory);
                // The callback runs on a thread-pool thread. System.Threading.Timer does not wait
                // for an earlier callback to finish, so a long retry run can overlap the next
                // tick. With the defaults, the first run is after 300000 ms (5 minutes) and the
                // period is 86400000 ms (1 day).
                collectorTimer = new Timer(UploadCsData, null, TelemetryClientSettings.InitializationDelay, TelemetryClientSettings.TransmissionInterval);
                Logger.Info("CS Telemetry Client timer started.", LoggingCategory);

                // Only the day, hour, minute and second parts are logged. With the 300000 ms
                // default this reads 0 Days 0 Hours 5 Minutes and 0 Seconds.
                var firstTransmissionInterval = TimeSpan.FromMilliseconds(TelemetryClientSettings.InitializationDelay);
                Logger.Info("First transmission will occur in {0} Days {1} Hours {2} Minutes and {3} Seconds.",
                    LoggingCategory, firstTransmissionInterval.Days, firstTransmissionInterval.Hours, 
                    firstTransmissionInterval.Minutes, firstTransmissionInterval.Seconds);

                var dailyTransmissionInterval = TimeSpan.FromMilliseconds(TelemetryClientSettings.TransmissionInterval);
                Logger.Info("The transmission interval is of {0} Days {1} Hours {2} Minutes and {3} Seconds.",
                    LoggingCategory, dailyTransmissionInterval.Days, dailyTransmissionInterval.Hours,
                    dailyTransmissionInterval.Minutes, dailyTransmissionInterval.Seconds);
            }
            catch (Exception ex)
            {
                // Errors here are logged and not rethrown, so construction still succeeds even if
                // the timer was never created.
                Logger.Error("An error has occurred when starting the Cs Telemetry Client: {0}.", LoggingCategory, ex.ToString());
            }
        }

        /// <summary>
        /// Method to gather CS telemetry data and to send it to telemetry module
        /// </summary>
        /// <param name="state">Not used.</param>
        private void UploadCsData(object state)
        {
            try
            {
                Logger.Info("CS Telemetry client timer elapsed... initializing data collection.", LoggingCategory);

                // One configuration client and one telemetry client are shared by every tenant in
                // this tick, and both are disposed at its end.
                using (var csClient = new CsClient())
                {
                    using (var telemetryClient = new SEPClient<ITelemetry, SEPFormsInspector>(Authentication.WindowsAuthentication))
                    {
                        //Get the list of tenant names.
                        var tenantNames = GetTenantNames();

                        // An exception escaping here ends the tick for the remaining tenants. The
                        // next timer tick still runs.
                        foreach (var tenant in tenantNames)
                        {
                            // The block can be partly filled if collection failed. It is pushed
                            // anyway.
                            var block = ConstructBlockForTenant(tenant, csClient);
                            TransmitToTelemetry(block, tenant, telemetryClient);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when attempting to transmit CS telemetry data: {0}.", LoggingCategory, ex.ToString());
            }
        }

        private static IEnumerable<string> GetTenantNames()
        {
            IEnumerable<string> tenantNames = Enumerable.Empty<string>();
            // This uses MetaWindowsAuthentication, while the telemetry client above uses
            // WindowsAuthentication.
            using (var provClient = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.MetaWindowsAuthentication))
            {
                tenantNames = provClient.Client.GetTenantNames();
            }
            // The provisioning client has already been disposed when the caller enumerates these
            // names.
            return tenantNames;
        }

        /// <summary>
        /// Construct CS Telemetry block
        /// </summary>
        /// <param name="tenantName">Tenant for which the telemetry block should be constructed.</param>
        /// <returns>Returns constructed block, or the block collected so far if an exception occurred.</returns>
        private static TelemetryBlock ConstructBlockForTenant(string tenantName, CsClient csClient)
        {
            // The '/' passed here is the same character used in the "Policies/..." property keys
            // added later.
            TelemetryBlock telemetryBlock = new TelemetryBlock(InfoType.Daily, '/');
            try
            {
                Logger.Info("Attempting to construct telemetry block for tenant {0}.", LoggingCategory, tenantName);

                // The steps run in order: devices, then policies, then provisioning. If an earlier
                // step throws, the later keys are missing from the returned block.
                PopulateDeviceInfo(telemetryBlock, tenantName, csClient);

                PopulatePolicyInfo(telemetryBlock, tenantName, csClient);

                using (var provConfigClient = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.MetaWindowsAuthentication))
                {
                    PopulateProvisioningInfo(telemetryBlock, tenantName, provConfigClient.Client);
                }

                Logger.Info("Telemetry block for tenant {0} constructed successfully.", LoggingCategory, tenantName);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred while collecting CS Telemetry Info for tenant {0}: {1}.", LoggingCategory, tenantName, ex.ToString());
            }

            return telemetryBlock;
        }

        /// <summary>
        /// Transmit telemetry data to telemetry module
        /// </summary>
        /// <param name="block">Telemetry block to transmit.</param>
        /// <param name="tenant">Tenant associated with the data.</param>
        private void TransmitToTelemetry(TelemetryBlock block, string tenant, SEPClient<ITelemetry, SEPFormsInspector> telemetryClient)
        {
            // Once Dispose has cleared the timer, a callback still in flight sends nothing more.
            if (collectorTimer != null)
            {
                try
                {
                    Logger.Info("Initiating CS information transmission to telemetry module for tenant {0}.", LoggingCategory, tenant);

                    //Go through retry count.
                    int retryCount;
                    // retryCount is declared outside the loop so it can be checked afterwards. A
                    // successful push breaks out with the count at 0, 1 or 2. It reaches
                    // MaxRetryCount only when every attempt failed.
                    for (retryCount = 0; retryCount < MaxRetryCount; retryCount++)
                    {
                        try
                        {
                            Logger.Info("Attempting to push telemetry data for CS. Attempt {0} of {1}.", LoggingCategory, retryCount + 1, MaxRetryCount);
                            // "CS" is the fixed module name sent with each tenant's block.
                            telemetryClient.Client.Push(tenant, "CS", block);
                            Logger.Info("CS information transmission for tenant {0} to Telemetry module completed successfully.", LoggingCategory, tenant);
                            break;
                        }
                        catch (Exception ex)
                        {
                            Logger.Warn("An error has occurred while attempting to upload CS Data. Waiting 1 minute to retry: {0}.", LoggingCategory, ex.ToString());
                            // The wait also follows the last failed attempt. With three failures,
                            // one tenant blocks this thread for about three minutes before the
                            // next tenant starts.
                            Thread.Sleep(TimeSpan.FromMinutes(1));
                        }
                    }

                    //Check to see if we exhausted the retry count.
                    if (retryCount == MaxRetryCount)
                    {
                        Logger.Error("Unable to transmit CS Data to telemetry. All retry counts ({0}) have been exhausted.", LoggingCategory, MaxRetryCount);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Error when transmitting data to Telemetry Module: {0}.", LoggingCategory, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Gets the controller count for the corresponding tenant.
        /// </summary>
        /// <param name="tenant">Tenant name.</param>
        /// <returns>Returns the controller count.</returns>
        private static int GetControllerCountForTenant(string tenant, CsClient csClient)
        {
            // This is a separate settings request per tenant. It counts the controllers in the
            // returned settings.
            return csClient.GetSettings(tenant).Settings.Controllers.Count();
        }

        /// <summary>
        /// Adds group, device, service and controller counts to the block.
        /// </summary>
        private static void PopulateDeviceInfo(TelemetryBlock telemetryBlock, string tenantName, CsClient csClient)
        {
            CSGroups csGroups = csClient.GetGroups(tenantName);
            IEnumerable<Device> devices = csClient.GetDevices(tenantName).Devices;

            //Grouping wise munching
            var discoveredDevicesGroupGuid = Group.UNCLASSIFIED_GRP_GUID;
            // A device counts as managed when its ParentGuid differs, by ordinal comparison, from
            // the unclassified group GUID. Devices in that group are the discovered ones.
            int managedDeviceCount = devices.Count(device => !device.ParentGuid.Equals(discoveredDevicesGroupGuid, StringComparison.Ordinal));

            //Patch, AV counts
            int patchedDevices = 0, devicesWithAV = 0, devicesWithAsset = 0;

            // Each enabled service status entry adds one to its own counter. For example, a device
            // with AntiVirus and PatchManagement both enabled raises devicesWithAV and
            // patchedDevices by one each. Disabled entries and other services are ignored.
            foreach (var device in devices)
            {
                foreach (var service in device.ServiceStatuses)
                {
                    if (service.Service == LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus && service.Enabled)
                    {
                        devicesWithAV++;
                    }
                    else if (service.Service == LANDETRO.SEP.Core.ConfigurationService.Base.Service.PatchManagement && service.Enabled)
                    {
                        patchedDevices++;
                    }
                    else if (service.Service == LANDETRO.SEP.Core.ConfigurationService.Base.Service.AssetTracking && service.Enabled)
                    {
                        devicesWithAsset++;
                    }
                }
            }

            telemetryBlock.PropertyBag.Add("Groups", csGroups.Groups.Count());

            // Discovered equals total minus managed. For example, 10 devices with 3 in the
            // unclassified group gives ManagedDevices 7 and DiscoveredDevices 3.
            telemetryBlock.PropertyBag.Add("DiscoveredDevices", devices.Count() - managedDeviceCount);
            telemetryBlock.PropertyBag.Add("ManagedDevices", managedDeviceCount);

            telemetryBlock.PropertyBag.Add("PatchedDevices", patchedDevices);
            telemetryBlock.PropertyBag.Add("DevicesWithAV", devicesWithAV);
            telemetryBlock.PropertyBag.Add("Controllers", GetControllerCountForTenant(tenantName, csClient));
            telemetryBlock.PropertyBag.Add("DevicesWithAsset", devicesWithAsset);
        }

        private static void PopulatePolicyInfo(TelemetryBlock telemetryBlock, string tenantName, CsClient csClient)
        {
            // GetPolicies is called once for each policy type. Each count is the number of
            // effective policies of that type for the tenant.
            int countPatchPolicy = csClient.GetPolicies(tenantName).GetEffectivePolicies<LANDETRO.SEP.Core.ConfigurationService.Base.Policies.PatchManagementPolicy>().Count;
            int countAVPolicy = csClient.GetPolicies(tenantName).GetEffectivePolicies<LANDETRO.SEP.Core.ConfigurationService.Base.Policies.AntivirusPolicy>().Count;
            int countAssetPolicy = csClient.GetPolicies(tenantName).GetEffectivePolicies<LANDETRO.SEP.Core.ConfigurationService.Base.Policies.AssetTrackingPolicy>().Count;

            telemetryBlock.PropertyBag.Add("Policies/Patch", countPatchPolicy);
            telemetryBlock.PropertyBag.Add("Policies/AV", countAVPolicy);
            telemetryBlock.PropertyBag.Add("Policies/Asset", countAssetPolicy);
        }

        private static void PopulateProvisioningInfo(TelemetryBlock telemetryBlock, string tenantName, IProvisioning provisioning)
        {
            // GetMasterTenantName takes no tenant argument. Its result alone decides IsHosted.
            string masterTenantName = provisioning.GetMasterTenantName();

            //if the tenant has a master tenant name it mean it is not a dedicated tenant
            if (string.IsNullOrEmpty(masterTenantName))
            {
                // The flag is stored as the string "False" or "True", not as a bool.
                telemetryBlock.PropertyBag.Add("IsHosted", "False");
            }
            else
            {
                telemetryBlock.PropertyBag.Add("IsHosted", "True");
            }
        }

        /// <summary>
        /// Disposes the resources used by the telemetry client. 
        /// </summary>
        /// <param name="disposing">If the resources are being freed explicitly.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The timer is disposed only when disposing is true. A second call finds the field
            // null and does nothing.
            if (disposing && collectorTimer != null)
            {
                collectorTimer.Dispose();
                collectorTimer = null;
                Logger.Info("Telemetry client disposed.", LoggingCategory);
            }
        }

        /// <summary>
        /// Frees the resources used by the telemetry client.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize is called after explicit disposal, as in the standard dispose
            // pattern.
            GC.SuppressFinalize(this);
        }
    }
}
