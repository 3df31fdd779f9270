/*
 * Runs antivirus work for one device of one tenant: installing and removing the antivirus
 * subagent, quick and full scans, definition updates, and rescan, restore and delete of detected
 * items. Apart from uninstall, each job method first passes the job to CheckJobValidity and throws
 * SEPPEUException with SEPJOBARGS_NOT_FOUND when it fails; the scan, update, rescan, restore and
 * delete methods then set the job status and run the AntivirusHelper call inside
 * job.ExecuteErrorHandlerAsync. Scans and definition updates then raise a notification built from
 * the device found in PolicyCache and stamp the time in the store, while restore and delete record
 * the item's new storage location. Each result is written to a local from inside the lambda and
 * returned once that await finishes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LANDETRO.Common.Utilities;

using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Utility;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU.Interfaces;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.PEU.Facade
{
    /// <summary>
    /// Subagent facade for antivirus jobs, layered on LicensingFacade, which supplies the policy
    /// cache, job checks and license cleanup used here.
    /// </summary>
    public class AntivirusFacade : LicensingFacade, IAntivirusFacade, ISubagentFacade
    {
        #region Members
        /// <summary>
        /// Set by every constructor: either to the facade passed in or, with no arguments, to a new
        /// AgentFacade.
        /// </summary>
        private IAgentFacade agentFacade = null;
        /// <summary>
        /// Passed as the second argument of every Logger call, so the {0}, {1}… placeholders in
        /// each message refer to the arguments that follow it, not to Category itself.
        /// </summary>
        private static string Category = "PEUAntivirusFacade";
        #endregion

        #region Constructors
        /// <summary>
        /// The first two constructors use the base class's parameterless constructor, so any policy
        /// cache comes from that base rather than from the caller.
        /// </summary>
        public AntivirusFacade(IAgentFacade agentFacade)
        {
            this.agentFacade = agentFacade;
        }

        public AntivirusFacade()
        {
            this.agentFacade = new AgentFacade();
        }

        /// <summary>
        /// Lets the caller hand the policy cache to the base class, which SendScanNotification and
        /// SendUpdateDefinitionsNotification later read through PolicyCache.
        /// </summary>
        public AntivirusFacade(IPolicyCache policyCache, IAgentFacade agentFacade) : base(policyCache)
        {
            this.agentFacade = agentFacade;
        }

        #endregion

        #region ISubagentFacade Members

        /// <summary>
        /// Installs the antivirus subagent on the device named in the job, and only for a job that
        /// passes CheckJobValidity.
        /// </summary>
        public async Task InstallSubAgentAsync(SEPJob job)
        {
            if (CheckJobValidity(job))
            {
                Logger.Info("InstallSubAgentAsync: For [{0}] >>", Category, job.JobArguments.DeviceName);
                // AgentHelper takes tenant first and device second here, and Subagents.Antivirus
                // picks the subagent.
                await AgentHelper.InstallSubAgent(job.JobArguments.TenantName, job.JobArguments.DeviceName, Subagents.Antivirus);
                Logger.Info("InstallSubAgentAsync: Completed For [{0}] <<", Category, job.JobArguments.DeviceName);
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.SEPJOBARGS_NOT_FOUND);
            }
        }

        /// <summary>
        /// Unlike install, this runs no CheckJobValidity check, so it reads job.JobArguments
        /// directly; the job and its arguments must already be non-null.
        /// </summary>
        public async Task UnInstallSubAgentAsync(SEPJob job)
        {
            Logger.Info("UnInstallSubAgentAsync: For [{0}] >>", Category, job.JobArguments.DeviceName);
            await AgentHelper.UninstallSubAgent(job.JobArguments.TenantName, job.JobArguments.DeviceName, Subagents.Antivirus);
            Logger.Info("UnInstallSubAgentAsync: Completed For [{0}] <<", Category, job.JobArguments.DeviceName);
        }

        /// <summary>
        /// Only clears the license status for the device and tenant, here in that order; nothing is
        /// sent to the device.
        /// </summary>
        public void OnServiceUninstalled(string deviceName, string tenantName)
        {
            ClearDeviceLicenseStatus(deviceName, tenantName);
        }
        #endregion

        #region IAntivirusFacade Members

        /// <summary>
        /// Quick scan with explicit success and failure handling: on success it notifies, then
        /// records the quick-scan time; on any exception it sends a failure notification and
        /// rethrows.
        /// </summary>
        public async Task<List<byte[]>> RunPolicyQuickScan(SEPJob job)
        {
            List<byte[]> result = null;

            // If this check passes but JobArguments is null, no scan runs and the method returns
            // null without an error.
            if (CheckJobValidity(job))
            {
                var avArgs = job.JobArguments;
                if (avArgs != null)
                {
                    Logger.Info("RunPolicyQuickScan: Starting Daldario quick scan for tenant {0} and Device {1}.", Category, avArgs.TenantName, avArgs.DeviceName);
                    // The status is set before the scan starts, so it shows quick-scan even if the
                    // scan then fails.
                    job.UpdateFileJobStatus(SEPJobStatus.ANTIVIRUSQUICKSCAN);
                    await job.ExecuteErrorHandlerAsync(async () =>
                    {
                        try
                        {
                            // The scan result is kept only when the call completes; if it throws,
                            // result stays null.
                            result = await AntivirusHelper.QuickScan(avArgs.TenantName, avArgs.DeviceName);

                            Logger.Info("RunPolicyQuickScan: Sending notification.....", Category);

                            // Send a notification.
                            this.SendScanNotification(true, false /*For Quick Scan*/, job.JobArguments.DeviceName, job.JobArguments.TenantName);

                            Logger.Info("RunPolicyQuickScan: Updating time for quick scan in Store.", Category);
                            // The timestamp comes after the notification, so if notification or
                            // the store update throws, the catch block runs too and a failure
                            // notification follows the success one.
                            StoreHelper.TimestampUpdate(AntivirusDateType.QuickScan, DateTime.Now, avArgs.DeviceName, avArgs.TenantName);
                            Logger.Info("RunPolicyQuickScan: Finished Daldario quick scan for tenant {0} and Device {1}.", Category, avArgs.TenantName, avArgs.DeviceName);
                        }
                        catch (Exception)
                        {
                            Logger.Info("RunPolicyQuickScan: Sending notification.....", Category);
                            // Send a notification.
                            this.SendScanNotification(false, false, job.JobArguments.DeviceName, job.JobArguments.TenantName);
                            // Rethrowing hands the error to ExecuteErrorHandlerAsync instead of
                            // ending the failure here.
                            throw;
                        }
                    });
                }
            }
            else
            { 
                // There is something fishy with the job arguments ... for the work to be done.
                throw new SEPPEUException(SEPPEUErrorType.SEPJOBARGS_NOT_FOUND);
            }
            // Still null if the job arguments were missing.
            return result;
        }

        /// <summary>
        /// Quick scan chained with ContinueWith: the continuation runs whether the scan completed
        /// or faulted, and the lambda awaits the continuation, so everything below finishes before
        /// result is returned.
        /// </summary>
        public async Task<List<byte[]>> QuickScan(SEPJob job)
        {
            List<byte[]> result = null;

            if (CheckJobValidity(job))
            {
                var avArgs = job.JobArguments;
                if (avArgs != null)
                {
                    Logger.Info("QuickScan: Starting Daldario quick scan for tenant {0} and Device {1}.", Category,
                        avArgs.TenantName, avArgs.DeviceName);
                    job.UpdateFileJobStatus(SEPJobStatus.ANTIVIRUSQUICKSCAN);

                    await job.ExecuteErrorHandlerAsync(
                        async () =>
                        {
                            await AntivirusHelper.QuickScan(avArgs.TenantName, avArgs.DeviceName)
                                .ContinueWith(task =>
                                {
                                    LANDETRO.Common.Utilities.Logger.Info("QuickScan: Sending notification.....", Category);
                                    // Send a notification.
                                    this.SendScanNotification(!task.IsFaulted, false, job.JobArguments.DeviceName,
                                        job.JobArguments.TenantName);

                                    // On a faulted task, reading Result throws an
                                    // AggregateException that wraps the scan error, so the
                                    // timestamp update below is skipped and the exception goes out
                                    // through the awaited continuation.
                                    result = task.Result;

                                    LANDETRO.Common.Utilities.Logger.Info(
                                        "QuickScan: Updating time for quick scan in Store.",
                                        Category);
                                    // Reached only after a successful scan, since task.Result
                                    // above would have thrown otherwise.
                                    StoreHelper.TimestampUpdate(AntivirusDateType.QuickScan, DateTime.Now, avArgs.DeviceName,
                                        avArgs.TenantName);
                                    LANDETRO.Common.Utilities.Logger.Info(
                                        "QuickScan: Finished Daldario quick scan for tenant {0} and Device {1}.",
                                        Category, avArgs.TenantName, avArgs.DeviceName);
                                });

                        });
                }
            }
            else
            {
                // There is something fishy with the job arguments ... for the work to be done.
                throw new SEPPEUException(SEPPEUErrorType.SEPJOBARGS_NOT_FOUND);
            }

            return result;
        }

        /// <summary>
        /// Full-scan twin of RunPolicyQuickScan, using try/catch: FullScan results, a notification
        /// with isFullScan true, and the FullScan timestamp.
        /// </summary>
        public async Task<List<byte[]>> RunPolicyFullScan(SEPJob job)
        {
            List<byte[]> result = null;

            if (CheckJobValidity(job))
            {
                var avArgs = job.JobArguments;
                if (avArgs != null)
                {
                    Logger.Info("RunPolicyFullScan: Starting Daldario full scan for tenant {0} and Device {1}.", Category, avArgs.TenantName, avArgs.DeviceName);
                    // Full-scan status is set before the scan, so it remains even when the scan
                    // fails.
                    job.UpdateFileJobStatus(SEPJobStatus.ANTIVIRUSFULLSCAN);
                    await job.ExecuteErrorHandlerAsync(async () =>
                    {
                        try
                        {
                            // If this throws, the catch below sends the failure notification;
                            // result stays null.
                            result = await AntivirusHelper.FullScan(avArgs.TenantName, avArgs.DeviceName);
                            Logger.Info("RunPolicyFullScan: Sending notification.....", Category);
                            // Send a notification.
                            this.SendScanNotification(true, true /*For Full Scan*/, job.JobArguments.DeviceName, job.JobArguments.TenantName);

                            Logger.Info("RunPolicyFullScan: Updating time for full scan in Store.", Category);
                            // Stamped only after the success notification; an exception in either
                            // call also sends a failure notification from the catch block.
                            StoreHelper.TimestampUpdate(AntivirusDateType.FullScan, DateTime.Now, avArgs.DeviceName, avArgs.TenantName);
                            Logger.Info("RunPolicyFullScan: Finished Daldario full scan for tenant {0} and Device {1}.", Category, avArgs.TenantName, avArgs.DeviceName);
                        }
                        catch (Exception)
                        {
                            Logger.Info("RunPolicyFullScan: Sending notification.....", Category);
                            // Send a notification.
                            this.SendScanNotification(false, true, job.JobArguments.DeviceName, job.JobArguments.TenantName);
                            throw;
                        }
                    });

                }
            }
            else
            {
                // There is something fishy with the job arguments ... for the work to be done.
                throw new SEPPEUException(SEPPEUErrorType.SEPJOBARGS_NOT_FOUND);
            }

            return result;
        }

        /// <summary>
        /// Full-scan twin of QuickScan: the ContinueWith continuation notifies with
        /// !task.IsFaulted, then reads Result, which throws on a fault before the timestamp update.
        /// </summary>
        public async Task<List<byte[]>> FullScan(SEPJob job)
        {
            List<byte[]> result = null;

            if (CheckJobValidity(job))
            {
                var avArgs = job.JobArguments;
                if (avArgs != null)
                {
                    Logger.Info("FullScan: Starting Daldario full scan for tenant {0} and Device {1}.", Category,
                        avArgs.TenantName, avArgs.DeviceName);
                    job.UpdateFileJobStatus(SEPJobStatus.ANTIVIRUSFULLSCAN);
                    await job.ExecuteErrorHandlerAsync(
                        async () =>
                        {
                            // Tenant comes before device in the call to AntivirusHelper.FullScan,
                            // as in the quick-scan calls.
                            await AntivirusHelper.FullScan(avArgs.TenantName, avArgs.DeviceName)
                                .ContinueWith(task =>
                                {
                                    LANDETRO.Common.Utilities.Logger.Info("FullScan: Sending notification.....", Category);
                                    // Send a notification.
                                    this.SendScanNotification(!task.IsFaulted, true, job.JobArguments.DeviceName,
                                        job.JobArguments.TenantName);

                                    // Throws here when the scan faulted, after the failure
                                    // notification has already gone out.
                                    result = task.Result;
                                    LANDETRO.Common.Utilities.Logger.Info(
                                        "FullScan: Updating time for full scan in Store.",
                                        Category);
                                    StoreHelper.TimestampUpdate(AntivirusDateType.FullScan, DateTime.Now, avArgs.DeviceName,
                                        avArgs.TenantName);
                                    LANDETRO.Common.Utilities.Logger.Info(
                                        "FullScan: Finished Daldario full scan for tenant {0} and Device {1}.", Category,
                                        avArgs.TenantName, avArgs.DeviceName);
                                });

                        });
                }
            }
            else
            {
                // There is something fishy with the job arguments ... for the work to be done.
                throw new SEPPEUException(SEPPEUErrorType.SEPJOBARGS_NOT_FOUND);
            }
            return result;
        }

        /// <summary>
        /// Updates the device's antivirus definitions and returns the list of strings from
        /// AntivirusHelper.UpdateDefinitions, sending a definitions notification rather than a scan
        /// one.
        /// </summary>
        public async Task<List<string>> UpdateDefinitions(SEPJob job)
        {
            List<string> result = null;

            if (CheckJobValidity(job))
            {
                var avArgs = job.JobArguments;
                if (avArgs != null)
                {
                    Logger.Info("UpdateDefinitions: Starting Daldario definitions update for tenant {0} and Device {1}.", Category, avArgs.TenantName, avArgs.DeviceName);
                    job.UpdateFileJobStatus(SEPJobStatus.ANTIVIRUSUPDATEDEFINITIONS);
                    await job.ExecuteErrorHandlerAsync(
                        async () =>
                        {
                            await AntivirusHelper.UpdateDefinitions(avArgs.TenantName, avArgs.DeviceName)
                                .ContinueWith(task =>
                                {
                                    LANDETRO.Common.Utilities.Logger.Info("UpdateDefinitions: Sending notification.....", Category);
                                    // Send a notification.
                                    this.SendUpdateDefinitionsNotification(!task.IsFaulted, avArgs.DeviceName, avArgs.TenantName);

                                    // On a faulted task this throws before the UpdateDefinition
                                    // timestamp is written.
                                    result = task.Result;
                                    LANDETRO.Common.Utilities.Logger.Info(
                                        "UpdateDefinitions: Updating time for definition update in Store.",
                                        Category);
                                    StoreHelper.TimestampUpdate(AntivirusDateType.UpdateDefinition, DateTime.Now, avArgs.DeviceName,
                                        avArgs.TenantName);
                                    LANDETRO.Common.Utilities.Logger.Info(
                                        "UpdateDefinitions: Finished Daldario definitions update for tenant {0} and Device {1}.",
                                        Category, avArgs.TenantName, avArgs.DeviceName);
                                    // The continuation returns the same list already held in
                                    // result; the enclosing lambda awaits it without taking the
                                    // value.
                                    return task.Result;
                                });
                        });
                }
            }
            else
            {
                // There is something fishy with the job arguments ... for the work to be done.
                throw new SEPPEUException(SEPPEUErrorType.SEPJOBARGS_NOT_FOUND);
            }

            return result;
        }

        /// <summary>
        /// Rescans a detected item named by DaldarioId and AvListType, and needs the job arguments
        /// to be SEPAVJobArgs.
        /// </summary>
        public async Task<List<AntivirusEvent>> Rescan(SEPJob job)
        {
            List<AntivirusEvent> result = null;

            if (CheckJobValidity(job))
            {
                // Repeats the outer check, so the else branch below applies only to the first.
                if (CheckJobValidity(job))
                {
                    // The as cast yields null for argument types other than SEPAVJobArgs, and then
                    // the method returns null without scanning or throwing.
                    var avArgs = job.JobArguments as SEPAVJobArgs;
                    if (avArgs != null)
                    {
                        Logger.Info("Rescanning device {0} belonging to tenant {1}.", Category, avArgs.DeviceName, avArgs.TenantName);
                        job.UpdateFileJobStatus(SEPJobStatus.ANTIVIRUSRESCAN);
                        await job.ExecuteErrorHandlerAsync(async () =>
                        {
                            // This helper takes device before tenant, the opposite order from the
                            // scan calls above.
                            await AntivirusHelper.Rescan(avArgs.DeviceName, avArgs.TenantName, avArgs.DaldarioId,
                                avArgs.AvListType).ContinueWith((task) =>
                                {
                                    // On a faulted rescan this throws, and the finish log is
                                    // skipped; no notification or store update is made for
                                    // rescans.
                                    result = task.Result;
                                    Logger.Info("Rescan: Finished rescan for tenant {0} and Device {1}.", Category,
                                        (job.JobArguments as SEPAVJobArgs).TenantName,
                                        (job.JobArguments as SEPAVJobArgs).DeviceName);
                                });
                        });
                    }
                }
            }
            else
            {
                // There is something fishy with the job arguments ... for the work to be done.
                throw new SEPPEUException(SEPPEUErrorType.SEPJOBARGS_NOT_FOUND);
            }

            return result;
        }

        /// <summary>
        /// Restores a detected item and then marks it as Restored in the store, keyed by DaldarioId
        /// and tenant.
        /// </summary>
        public async Task<List<AntivirusEvent>> Restore(SEPJob job)
        {
            List<AntivirusEvent> result = null;

            if (CheckJobValidity(job))
            {
                // Arguments that are not SEPAVJobArgs give null here, and then the method returns
                // null with no error.
                var avArgs = job.JobArguments as SEPAVJobArgs;
                if (avArgs != null)
                {
                    Logger.Info("Restoring item with Guid {0} belonging to device {1} running under tenant {2}.",
                        Category, avArgs.DaldarioId, avArgs.DeviceName, avArgs.TenantName);
                    job.UpdateFileJobStatus(SEPJobStatus.ANTIVIRUSRESTORE);
                    await job.ExecuteErrorHandlerAsync(async () =>
                    {
                        await AntivirusHelper.Restore(avArgs.DeviceName, avArgs.TenantName, avArgs.DaldarioId,
                            avArgs.AvListType).ContinueWith((task) =>
                            {
                                // Read before the store update, so a faulted restore throws here
                                // and the stored location stays unchanged.
                                result = task.Result;
                                Logger.Info("Restore: Updating threat location in store.", Category);
                                // The store is updated only after the helper call succeeds.
                                StoreHelper.StoreLocationUpdate(avArgs.DaldarioId, avArgs.TenantName, StorageLocation.Restored);
                                Logger.Info(
                                    "Restore: Finished restoring item with Guid {0} running on device {1} belonging to tenant {2}.",
                                    Category, avArgs.DaldarioId, avArgs.DeviceName, avArgs.TenantName);
                            });
                    });
                }
            }
            else
            {
                // There is something fishy with the job arguments ... for the work to be done.
                throw new SEPPEUException(SEPPEUErrorType.SEPJOBARGS_NOT_FOUND);
            }

            return result;
        }

        /// <summary>
        /// Deletes a detected item and then marks it as Deleted in the store, in the same steps as
        /// Restore.
        /// </summary>
        public async Task<List<AntivirusEvent>> Delete(SEPJob job)
        {
            List<AntivirusEvent> result = null;

            if (CheckJobValidity(job))
            {
                var avArgs = job.JobArguments as SEPAVJobArgs;
                if (avArgs != null)
                {
                    Logger.Info("Deleting item with Guid {0} belonging to device {1} running under tenant {2}.",
                        Category, avArgs.DaldarioId, avArgs.DeviceName, avArgs.TenantName);
                    job.UpdateFileJobStatus(SEPJobStatus.ANTIVIRUSDELETE);
                    await job.ExecuteErrorHandlerAsync(async () =>
                    {

                        // Device, tenant, item id and list type are passed in the same order as in
                        // Restore and Rescan.
                        await AntivirusHelper.Delete(avArgs.DeviceName, avArgs.TenantName, avArgs.DaldarioId, avArgs.AvListType)
                            .ContinueWith((task) =>
                            {
                                // A faulted delete throws here, so the location is not changed to
                                // Deleted.
                                result = task.Result;
                                Logger.Info("Delete: Updating threat location in store.", Category);
                                StoreHelper.StoreLocationUpdate(avArgs.DaldarioId, avArgs.TenantName, StorageLocation.Deleted);
                                Logger.Info(
                                    "Delete: Finished restoring item with Guid {0} running on device {1} belonging to tenant {2}.",
                                    Category, avArgs.DaldarioId, avArgs.DeviceName, avArgs.TenantName);
                            });

                    });
                }
            }
            else
            {
                // There is something fishy with the job arguments ... for the work to be done.
                throw new SEPPEUException(SEPPEUErrorType.SEPJOBARGS_NOT_FOUND);
            }
            return result;
        }

        #endregion

        #region Notification Methods

        /// <summary>
        /// Builds and sends a scan notification for a device found in PolicyCache; if the lookup
        /// returns null it logs a warning and sends nothing.
        /// </summary>
        void SendScanNotification(bool isSuccess, bool isFullScan, string deviceName, string tenantName)
        {
            Logger.Info("SendScanNotification: Sending success [{0}], full scan [{1}], device [{2}], tenant [{3}] >>", Category,
                isSuccess, isFullScan, deviceName, tenantName);

            var device = PolicyCache.GetDevice(deviceName, tenantName);

            if (device != null)
            {
                // The keys are bracketed placeholder tokens that the notification's values fill
                // in: device name, scan type text and the current local time.
                Dictionary<string, string> values = new Dictionary<string, string>();
                NotificationData nd = null;

                values.Add("[DEVICENAME]", deviceName);

                // Both branches differ only in the SCANTYPE text; success maps to NORMAL with
                // ANTIVIRUS_SCAN_PERFORMED, failure to Alert with ANTIVIRUS_SCAN_FAILED.
                if (isFullScan)
                {
                    values.Add("[SCANTYPE]", "Full Scan");
                    // DateTime.Now.ToString() uses the current culture's format for the local
                    // time, so the text depends on the host's settings.
                    values.Add("[DATE]", DateTime.Now.ToString());
                    nd = new NotificationData(
                        isSuccess ? NotificationCategory.NORMAL : NotificationCategory.Alert,
                        NotificationSource.PEU,
                        values,
                        isSuccess ? NotificationDetail.ANTIVIRUS_SCAN_PERFORMED : NotificationDetail.ANTIVIRUS_SCAN_FAILED);
                }
                else
                {
                    values.Add("[SCANTYPE]", "Quick Scan");
                    values.Add("[DATE]", DateTime.Now.ToString());

                    nd = new NotificationData(isSuccess ? NotificationCategory.NORMAL : NotificationCategory.Alert,
                        NotificationSource.PEU,
                        values,
                        isSuccess ? NotificationDetail.ANTIVIRUS_SCAN_PERFORMED : NotificationDetail.ANTIVIRUS_SCAN_FAILED);
                }

                // The device's ParentGuid becomes the notification's device group, so the
                // notification is tied to the group holding the device.
                nd.DeviceGroupGuid = device.ParentGuid;
                nd.DeviceName = deviceName;

                // Sent for the given tenant; any exception thrown here returns to the calling scan
                // method.
                NotificationServiceHelper.CreateNotification(nd, tenantName);
            }
            else
            {
                Logger.Warn("SendScanNotification: Could not retrieve device", Category);
            }

            Logger.Info("SendScanNotification: <<", Category);
        }

        /// <summary>
        /// Same pattern as SendScanNotification for definition updates: no SCANTYPE value, and a
        /// failure is Warning with ANTIVIRUS_DEFINITIONS_UPDATE_FAILED.
        /// </summary>
        void SendUpdateDefinitionsNotification(bool isSuccess, string deviceName, string tenantName)
        {
            Logger.Info("SendUpdateDefinitionsNotification: Sending success [{0}], device [{1}], tenant [{2}] >>", Category,
                isSuccess, deviceName, tenantName);

            // A device missing from the cache means only a warning is logged and no notification
            // is created.
            var device = PolicyCache.GetDevice(deviceName, tenantName);

            if (device != null)
            {
                Dictionary<string, string> values = new Dictionary<string, string>();

                values.Add("[DEVICENAME]", deviceName);
                values.Add("[DATE]", DateTime.Now.ToString());
                
                NotificationData nd = new NotificationData(isSuccess ? NotificationCategory.NORMAL : NotificationCategory.Warning,
                    NotificationSource.PEU,
                    values,
                    isSuccess ? NotificationDetail.ANTIVIRUS_DEFINITIONS_UPDATED : NotificationDetail.ANTIVIRUS_DEFINITIONS_UPDATE_FAILED);

                // ParentGuid of the cached device sets the notification's device group, as for
                // scan notifications.
                nd.DeviceGroupGuid = device.ParentGuid;
                nd.DeviceName = deviceName;
                NotificationServiceHelper.CreateNotification(nd, tenantName);
            }
            else
            {
                Logger.Warn("SendUpdateDefinitionsNotification: Could not retrieve device", Category);
            }

            Logger.Info("SendUpdateDefinitionsNotification: <<", Category);
        }

        #endregion

        /// <summary>
        /// Reports this facade as the antivirus subagent type, SEPANTIVIRUS.
        /// </summary>
        public override SEPPEUSubAgentType GetSubagentType()
        {
            return SEPPEUSubAgentType.SEPANTIVIRUS;
        }
    }
}
