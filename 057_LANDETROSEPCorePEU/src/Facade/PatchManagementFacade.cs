/*
 * Runs patch work for one device in a tenant: scanning, policy-driven remediation, single-patch
 * install or uninstall, and subagent install and removal, most of it driven by a SEPJob.
 * RunPolicyAsync calls ScanAsync, reads the device's missing patches from the store, and picks the
 * approved ones through manual approvals or the policy's auto-approval rules. It then installs
 * those patches one at a time, records the results in the store, sends notifications and may
 * reboot the device. Each patch outcome is carried as a ProcessedPatchStatus, and
 * HandleFailedInstallPatch turns installer faults into those entries. Most operations first call
 * CheckJobValidity and throw a not-licensed SEPPEUException when it fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Base.PatchManagement;
using LANDETRO.SEP.Core.PEU.Interfaces;
using LANDETRO.SEP.Core.PEU.JobQueue;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.PEU.Facade
{
    public class PatchManagementFacade : LicensingFacade, IPatchManagementFacade, ISubagentFacade
    {
        #region "Constructors and Members"

        /// <summary>
        /// Agent facade set by every constructor; the parameterless constructor creates its own
        /// AgentFacade.
        /// </summary>
        private IAgentFacade agentFacade;

        /// <summary>
        /// Logger category passed as the second argument of every log call in this class, so all
        /// entries from this facade can be filtered together.
        /// </summary>
        private string Category = "PEUPatchManagementFacade";

        /// <summary>
        /// Uses the base class's parameterless constructor, so the policy cache comes from
        /// LicensingFacade's own setup rather than being injected.
        /// </summary>
        public PatchManagementFacade()
        {
            agentFacade = new AgentFacade();
        }

        /// <summary>
        /// Constructor to inject Agent Facade
        /// </summary>
        /// <param name="agentFacade"></param>
        public PatchManagementFacade(IAgentFacade agentFacade)
        {
            this.agentFacade = agentFacade;
        }

        /// <summary>
        /// Constructor use by test to inject PolicyCache and AgentFacade
        /// </summary>
        /// <param name="policyCache"></param>
        /// <param name="agentFacade"></param>
        public PatchManagementFacade(IPolicyCache policyCache, IAgentFacade agentFacade) : base(policyCache)
        {
            this.agentFacade = agentFacade;
        }

        #endregion "Constructors and Members"

        #region "Scan"

        /// <summary>
        /// Scans the job's device and stores the parsed results for the tenant. The result is null
        /// when the continuation never assigns it, and RunPolicyAsync treats that as no data.
        /// </summary>
        public async Task<List<Base.PatchManagement.Data>> ScanAsync(SEPJob job)
        {
            // Assigned only inside the continuation below, and read after the outer await
            // completes, so the returned value reflects the stored scan.
            List<Base.PatchManagement.Data> scanResultsParsed = null;
            if (CheckJobValidity(job))
            {
                var deviceName = string.Empty;
                var tenantName = string.Empty;
                deviceName = job.JobArguments.DeviceName;
                tenantName = job.JobArguments.TenantName;

                Logger.Info("Scan: Performing Scan for [{0}]....", Category, deviceName);
                // The scan and the store write run inside the job's error handler, so how a
                // failure surfaces depends on ExecuteErrorHandlerAsync.
                await job.ExecuteErrorHandlerAsync(async () =>
                {
                    var scanPatchManagementAsync = PatchManagementHelper.ScanAsync(job);
                    // The continuation runs even if the scan faulted; reading scan.Result then
                    // rethrows the scan's exception wrapped in an AggregateException, and no
                    // results are stored.
                    await scanPatchManagementAsync.ContinueWith(scan =>
                    {
                        var scanResults = scan.Result;
                        Logger.Info("Scan: Adding results to Store for [{0}]....", Category, deviceName);
                        job.UpdateFileJobStatus(SEPJobStatus.Scanning);
                        // The parsed list returned by the store is what RunPolicyAsync inspects;
                        // it uses only its first element.
                        scanResultsParsed = StoreHelper.StorePatchManagementScanResults(tenantName, scanResults);
                    });
                });
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.PEUServiceNotLicensedErrorCode);
            }

            // Null when the continuation did not run to completion; the unlicensed case throws
            // instead of returning.
            return scanResultsParsed;
        }

        #endregion "Scan"

        #region "RunPolicy"

        /// <summary>
        /// Takes currently scanned missing updates and compares with policy to figure out if they have to be remediated/deployed
        /// </summary>
        /// <param name="job">RunPolicy Job</param>
        public async Task RunPolicyAsync(SEPJob job)
        {
            // No licence check here; ScanAsync below performs it and throws the not-licensed
            // exception before any remediation starts.
            var deviceName = job.JobArguments.DeviceName;
            var tenantName = job.JobArguments.TenantName;
            await job.ExecuteErrorHandlerAsync(async () =>
            {
                // A null or empty result ends the run with NoDataScannedForRunPolicy, so a device
                // is never remediated without fresh scan data.
                var scanResultsParsed = await ScanAsync(job);
                if (scanResultsParsed != null && scanResultsParsed.Count != 0)
                {
                    // Only the first parsed scan entry is used to look up the device's missing
                    // patches in the store.
                    var scanResultData = scanResultsParsed[0];
                    Logger.Info("RunPolicy: Retrieving missing patches from Store for [{0}]....", Category, deviceName);
                    var storeMissingPatches = StoreHelper.GetMissingPatchesForDevice(deviceName, scanResultData, tenantName);
                    if (storeMissingPatches != null && storeMissingPatches.Count > 0)
                    {
                        Logger.Info("RunPolicy: Found [{0}] missing patches for [{1}]....", Category, storeMissingPatches.Count.ToString(), deviceName);
                        Logger.Info("RunPolicy: Remediating patches for [{0}]....", Category, deviceName);
                        // Returns true when any processed patch asked for a reboot. For example,
                        // with three patches where one hit the reboot-required fault, this is
                        // true.
                        var rebootRequired = await RemediatePatchesAsync(job, storeMissingPatches);
                        if (rebootRequired)
                        {
                            Logger.Info("RunPolicy: Remediated patches, reboot required....", Category, true, deviceName);
                            // The reboot mode comes from the policy of the device's parent group,
                            // looked up separately from the policy Guid used during remediation.
                            var device = PolicyCache.GetDevice(deviceName, tenantName);
                            var policy = PolicyCache.GetPolicyForGroup(device.ParentGuid, Service.PatchManagement, tenantName);
                            // First throws InvalidOperationException when the group's policy holds
                            // no PatchManagementPolicy.
                            var patchPolicy = policy.Policies.OfType<PatchManagementPolicy>().First();
                            // AutoReboot selects the forced variant (true) of the reboot call;
                            // both branches pass the same value 15, and each blocks on the call
                            // with Wait.
                            if (patchPolicy.AutoReboot)
                            {
                                Logger.Info("RunPolicy: Forcefully rebooting device <<", Category, true, deviceName);
                                AgentHelper.RebootDevice(tenantName, deviceName, true, 15).Wait();
                            }
                            else
                            {
                                Logger.Info("RunPolicy: Rebooting device <<", Category, true, deviceName);
                                AgentHelper.RebootDevice(tenantName, deviceName, false, 15).Wait();
                            }
                        }
                        else
                        {
                            Logger.Info("RunPolicy: Remediated patches <<", Category, false, deviceName);
                        }
                    }
                    else
                    {
                        Logger.Info("RunPolicy: Device [{0}] fully patched....", Category, deviceName);
                    }
                }
                else
                {
                    throw new SEPPEUException(SEPPEUErrorType.NoDataScannedForRunPolicy);
                }

                // Reached for both the remediated and the fully patched device, so a run without
                // faults always ends in Remediated status.
                job.UpdateFileJobStatus(SEPJobStatus.Remediated);
            });
        }

        /// <summary>
        /// Remediates storeMissingPatches
        /// </summary>
        /// <param name="job">RunPolicy Job</param>
        /// <param name="storeMissingPatches">List of patches missing from the destination system</param>
        private async Task<bool> RemediatePatchesAsync(SEPJob job, List<Patch> storeMissingPatches)
        {
            List<ProcessedPatchStatus> failedAndInstalledPatches = null;
            var rebootRequired = false;
            // Expects job arguments of type SEPJobPolicyArgs, whose Guid selects the policy used
            // for auto-approvals.
            if (CheckJobValidity(job))
            {
                var policyArgs = job.JobArguments as SEPJobPolicyArgs;
                var deviceName = policyArgs.DeviceName;
                var tenantName = policyArgs.TenantName;
                Logger.Info("RemediatePatches: For [{0}] >>", Category, deviceName);
                // The as-cast yields null when the policy is not a PatchManagementPolicy;
                // auto-approval then only logs a warning and installs nothing without a manual
                // approval.
                var policy = PolicyCache.GetPolicy(policyArgs.Guid, tenantName) as PatchManagementPolicy;

                var device = PolicyCache.GetDevice(deviceName, tenantName);
                // The parent group is passed on so manual approvals can be resolved for this
                // device within its group.
                var group = PolicyCache.GetGroup(device.ParentGuid, tenantName);

                // The continuation below runs after the error-handler task ends. On success it
                // writes results to the store and sets rebootRequired; on fault it rethrows, which
                // faults the awaited continuation.
                await job.ExecuteErrorHandlerAsync(async () =>
                {
                    failedAndInstalledPatches = await RemediateMissingPatches(job, storeMissingPatches, policy, device, group);
                }).ContinueWith(task =>
                {
                    // failedAndInstalledPatches stays null when RemediateMissingPatches threw
                    // before returning, and then no store updates or notifications happen.
                    if (!task.IsFaulted)
                    {
                        if (failedAndInstalledPatches != null)
                        {
                            // Patches are matched back to the store by title and date, not by
                            // digest, so store updates key on those two fields.
                            var failedPatches = failedAndInstalledPatches.Where(a => a.Success == false).Select(b => new PatchSearch(b.PatchTitle, b.PatchDate)).ToList();
                            var installedPatches = failedAndInstalledPatches.Where(a => a.Success).Select(b => new PatchSearch(b.PatchTitle, b.PatchDate)).ToList();

                            // Failed patches get Failed status and one error notification listing
                            // every failed title on separate lines, with the device's parent group
                            // attached.
                            if (failedPatches != null && failedPatches.Count > 0)
                            {
                                Logger.Info("RemediatePatches: Failed [{0}] patches for [{1}]....updating status ", Category, failedPatches.Count.ToString(), deviceName);

                                StoreHelper.UpdatePatchesStatus(deviceName, failedPatches, PatchStatus.Failed, tenantName);

                            Logger.Info("RemediatePatches: Sending notification for failed patches.... ", Category);
                            Dictionary<string, string> tokens = new Dictionary<string, string>();
                            tokens.Add("[PATCHLIST]", String.Join(Environment.NewLine, failedPatches.Select(a => a.PatchTitle)));
                            tokens.Add("[DEVICENAME]", job.JobArguments.DeviceName);
                            task = LANDETRO.SEP.Core.PEU.Utility.NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.Error, NotificationSource.PatchManagement, tokens, NotificationDetail.ServicePatchInstallationFailed) { DeviceGroupGuid = device.ParentGuid, DeviceName = job.JobArguments.DeviceName }, job.JobArguments.TenantName);
                        }

                            // Installed patches get Installed status and one service notification
                            // built the same way as the failure one.
                            if (installedPatches != null && installedPatches.Count > 0)
                            {
                                Logger.Info("RemediatePatches: Installed [{0}] patches for [{1}]....updating status", Category, installedPatches.Count.ToString(), deviceName);

                                StoreHelper.UpdatePatchesStatus(deviceName, installedPatches, PatchStatus.Installed, tenantName);

                            Logger.Info("RemediatePatches: Sending notification for installed patches.... ", Category);
                            Dictionary<string, string> tokens = new Dictionary<string, string>();
                            tokens.Add("[PATCHLIST]", String.Join(Environment.NewLine, installedPatches.Select(a => a.PatchTitle)));
                            tokens.Add("[DEVICENAME]", job.JobArguments.DeviceName);
                            task = LANDETRO.SEP.Core.PEU.Utility.NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.Service, NotificationSource.PatchManagement, tokens, NotificationDetail.ServicePatchInstalled) { DeviceGroupGuid = device.ParentGuid, DeviceName = job.JobArguments.DeviceName }, job.JobArguments.TenantName);
                        }
                            // An entry built from the reboot-required fault is one way this
                            // becomes true, even though that entry counts as installed.
                            rebootRequired = failedAndInstalledPatches.Any(a => a.RebootRequired);
                            Logger.Info("RemediatePatches: Reboot required [{0}]", Category, rebootRequired);
                        }
                        Logger.Info("RemediatePatches: Finished for [{0}] <<", Category, deviceName);

                    }
                    else
                    {
                        // Rethrows the original exception of the faulted task inside the
                        // continuation, so the await above it fails with that exception rather
                        // than returning false.
                        task.GetAwaiter().GetResult();
                    }
                });
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.PEUServiceNotLicensedErrorCode);
            }

            // Captured by the continuation closure and read only after that continuation has
            // finished.
            return rebootRequired;
        }

        /// <summary>
        /// Builds a digest-to-patch map of approved patches, installs them and returns failed
        /// entries followed by installed ones. The approval and install work runs on a thread-pool
        /// task, and each install is awaited there with Wait.
        /// </summary>
        private async Task<List<ProcessedPatchStatus>> RemediateMissingPatches(SEPJob job, List<Patch> storeMissingPatches, PatchManagementPolicy policy, Device device, Group currentGroup)
        {
            List<ProcessedPatchStatus> failedAndInstalledPatches = new List<ProcessedPatchStatus>();
            var failedPatches = new List<ProcessedPatchStatus>();
            // Keyed by patch digest; adding the same digest twice throws ArgumentException, which
            // the catch below logs and rethrows.
            var fileDigestToInstall = new Dictionary<string, PatchSearch>();
            await Task.Factory.StartNew(() =>
             {
                 try
                 {
                     // Status moves to DeployingUpdates before approval checks, so it is set even
                     // when no patch ends up approved.
                     job.UpdateFileJobStatus(SEPJobStatus.DeployingUpdates);
                     storeMissingPatches.ForEach(item =>
                     {
                         // A non-null result means an explicit approval decision exists for this
                         // title and date, and it takes priority over the policy's auto-approval
                         // rules.
                         var manualPatchApproval = device.GetEffectiveActionForPatch(item.Title, item.Date, currentGroup);
                         Logger.Info("RemediateMissingPatches: Checking if Vendor => [{0}], Application => [{1}] is allowed manual install", Category, item.Vendor, item.Application);
                         if (manualPatchApproval != null)
                         {
                             RemediateMissingPatchesManualApproval(manualPatchApproval, item, fileDigestToInstall);
                         }
                         else
                         {
                             RemediateMissingPatchesNoManualApproval(policy, item, fileDigestToInstall);
                         }
                     });

                     // Install failures are collected in failedPatches and do not stop the loop;
                     // only exceptions from the approval phase reach the catch below.
                     RemediateMissingPatchesApply(job, fileDigestToInstall, failedPatches);
                 }
                 catch (Exception exception)
                 {
                     Logger.Error("RemediateMissingPatches: Failed patch remediation with count [{0}]", Category, exception.ToString());
                     // Rethrowing faults the task, so the await propagates the exception and the
                     // result list below is never built.
                     throw;
                 }
            });

            // Runs only after every approved patch has been attempted. Anything in the map that
            // did not fail is counted as installed.
            RemediateMissingPatchesAdd(fileDigestToInstall, failedPatches, failedAndInstalledPatches);

            return failedAndInstalledPatches;
        }

        /// <summary>
        /// Only ApprovalAction.Approve adds the patch; any other action, or a null value, is logged
        /// and the patch is skipped.
        /// </summary>
        private void RemediateMissingPatchesManualApproval(ApprovalAction? manualPatchApproval, Patch item, IDictionary<string, PatchSearch> fileDigestToInstall)
        {
            if (manualPatchApproval == ApprovalAction.Approve)
            {
                Logger.Info("RemediateMissingPatches: Patch found manually approved, adding to file digest list with digest [{0}]", Category, item.PatchDigest);
                fileDigestToInstall.Add(item.PatchDigest, new PatchSearch(item.Title, item.Date));
            }
            else
            {
                Logger.Info("RemediateMissingPatches: Patch not approved, current action [{0}]", Category, manualPatchApproval.ToString());
            }
        }

        /// <summary>
        /// Auto-approval requires a policy with EnableAutoApprovals, a vendor entry whose Name
        /// equals the patch's Vendor and, within it, an application entry with the same Application
        /// name.
        /// </summary>
        private void RemediateMissingPatchesNoManualApproval(PatchManagementPolicy policy, Patch item, IDictionary<string, PatchSearch> fileDigestToInstall)
        {
            Logger.Info("RemediateMissingPatches: No manual approval details found for patch....attempting auto approvals", Category);
            if (policy != null)
            {
                if (policy.EnableAutoApprovals)
                {
                    // Names are compared with ==, so matching is exact and case-sensitive.
                    var vendor = policy.VendorApprovals.Find(policyVendor => policyVendor.Name == item.Vendor);

                    if (vendor != null)
                    {
                        Logger.Info("RemediateMissingPatches: Vendor found", Category);

                        var application = vendor.Applications.Find(vendorApplication => vendorApplication.Name == item.Application);

                        // The promotion changes the Patch object itself and happens before the
                        // application check, so it persists even when no application matches.
                        if (item.IsMajorVersionUpgrade)
                        {
                            Logger.Info("RemediateMissingPatches: Patch found to be a major version upgrade....promoting update type to service pack", Category);
                            item.UpdateType = PatchUpdateType.ServicePack;
                        }

                        // A major upgrade is then judged by the application's service-pack action
                        // rather than its security or non-security action.
                        if (application != null)
                        {
                            RemediateMissingPatchesProcessApplication(item, fileDigestToInstall, application);
                        }
                        else
                        {
                            Logger.Info("RemediateMissingPatches: Application not found", Category);
                        }
                    }
                    else
                    {
                        Logger.Info("RemediateMissingPatches: Vendor not found", Category);
                    }
                }
                else
                {
                    Logger.Info("RemediateMissingPatches: Auto Approvals found disabled for policy with guid [{0}]", Category, policy.Guid.ToString());
                }
            }
            else
            {
                Logger.Warn("RemediateMissingPatches: Could not find policy", Category);
            }
        }

        /// <summary>
        /// Picks the application's action for the patch's update type, and adds the patch to the
        /// map only when that action is Approve.
        /// </summary>
        private void RemediateMissingPatchesProcessApplication(Patch item, IDictionary<string, PatchSearch> fileDigestToInstall, Application application)
        {
            switch (item.UpdateType)
            {
                case PatchUpdateType.NonSecurityUpdate:
                    if (application.NonSecurityUpdatesAction == ApprovalAction.Approve)
                    {
                        Logger.Info("RemediateMissingPatches: Application found with non-security update approval, adding to file digest list with digest [{0}]", Category, item.PatchDigest);
                        fileDigestToInstall.Add(item.PatchDigest, new PatchSearch(item.Title, item.Date));
                    }
                    break;

                case PatchUpdateType.SecurityUpdate:
                    if (application.SecurityUpdatesAction == ApprovalAction.Approve)
                    {
                        Logger.Info("RemediateMissingPatches: Application found with security update approval, adding to file digest list with digest [{0}]", Category, item.PatchDigest);
                        fileDigestToInstall.Add(item.PatchDigest, new PatchSearch(item.Title, item.Date));
                    }
                    break;

                case PatchUpdateType.ServicePack:
                    if (application.ServicePacksAction == ApprovalAction.Approve)
                    {
                        Logger.Info("RemediateMissingPatches: Application found with service pack approval, adding to file digest list with digest [{0}]", Category, item.PatchDigest);
                        fileDigestToInstall.Add(item.PatchDigest, new PatchSearch(item.Title, item.Date));
                    }
                    break;

                // NotSet only logs a warning; update types with no case here are ignored without a
                // log entry.
                case PatchUpdateType.NotSet:
                    Logger.Warn("RemediateMissingPatches: Application found but patch type not set", Category);
                    break;
            }
        }

        private void RemediateMissingPatchesApply(SEPJob job, Dictionary<string, PatchSearch> fileDigestToInstall, List<ProcessedPatchStatus> failedPatches)
        {
            // Installs run one at a time in map order, each blocking until its remote call
            // finishes, and a failure moves on to the next patch.
            Logger.Info("RemediateMissingPatches: Remediating [{0}] patches", Category, fileDigestToInstall.Count.ToString());

            // remediating one by one the approved patches
            foreach (var patchSearch in fileDigestToInstall)
            {
                try
                {
                    Logger.Info("RemediateMissingPatches: Performing remediation of [{0}] with digest [{1}]", Category, patchSearch.Value.PatchTitle, patchSearch.Key);
                    // Wait wraps a task fault in AggregateException, so installer faults usually
                    // arrive through the first catch rather than the FaultException catch.
                    PatchManagementHelper.Remediate(job.JobArguments.DeviceName, patchSearch.Key, job.JobArguments.TenantName).Wait();
                    Logger.Info("RemediateMissingPatches: Patch Installed", Category);
                }
                catch (AggregateException aex)
                {
                    // HandleFailedInstallPatch always returns true, so Handle marks every inner
                    // exception handled and does not rethrow. Each inner exception adds its own
                    // entry.
                    aex.Handle(ex =>
                    {
                        return HandleFailedInstallPatch(ex, failedPatches, patchSearch.Value);
                    });
                }
                catch (System.ServiceModel.FaultException<WrapperLanguardException> fex)
                {
                    // Covers a fault thrown by Remediate itself before it returns a task.
                    HandleFailedInstallPatch(fex, failedPatches, patchSearch.Value);
                }
                catch (Exception exception)
                {
                    Logger.Error("RemediateMissingPatches: Remediation failed with [{0}]", Category, exception.ToString());
                    // Any other exception records the patch with both status flags false, the same
                    // as an unrecognised fault.
                    failedPatches.Add(new ProcessedPatchStatus(patchSearch.Value.PatchTitle, patchSearch.Value.PatchDate, false, false));
                }
            }
            Logger.Info("RemediateMissingPatches: Remediated missing patches", Category);
        }

        /// <summary>
        /// Adds failed entries first, then one entry with both flags as passed here for each mapped
        /// patch that is not in failedPatches.
        /// </summary>
        private void RemediateMissingPatchesAdd(Dictionary<string, PatchSearch> fileDigestToInstall, List<ProcessedPatchStatus> failedPatches, List<ProcessedPatchStatus> failedAndInstalledPatches)
        {
            List<ProcessedPatchStatus> installedPatches = new List<ProcessedPatchStatus>();
            foreach (var item in fileDigestToInstall)
            {
                // Failure is matched on date and title. Two mapped patches sharing both, where one
                // failed, are both left out of the installed list.
                if (!failedPatches.Exists(a => a.PatchDate == item.Value.PatchDate && a.PatchTitle == item.Value.PatchTitle))
                {
                    installedPatches.Add(new ProcessedPatchStatus(item.Value.PatchTitle, item.Value.PatchDate, true, false));
                }
            }

            if (failedPatches.Count > 0)
            {
                failedAndInstalledPatches.AddRange(failedPatches);
            }
            else
            {
                Logger.Info("RemediateMissingPatches: No failed patches have been found", Category);
            }

            if (installedPatches.Count > 0)
            {
                failedAndInstalledPatches.AddRange(installedPatches);
            }
            else
            {
                Logger.Info("RemediateMissingPatches: No installed patches have been found", Category);
            }
        }

        /// <summary>
        /// Turns an install or uninstall exception into a ProcessedPatchStatus added to
        /// failedPatches, which may be null. Only a WrapperLanguardException fault with event log
        /// ID 9307 yields an entry with both flags true; every other exception yields both flags
        /// false.
        /// </summary>
        private bool HandleFailedInstallPatch(Exception exception, List<ProcessedPatchStatus> failedPatches, PatchSearch patchSearch)
        {
            if (exception is System.ServiceModel.FaultException<WrapperLanguardException>)
            {
                var ex = ((System.ServiceModel.FaultException<WrapperLanguardException>)exception).Detail;
                // For example, a fault whose detail reports 9307 is logged at Info level and adds
                // an entry with both flags true.
                if (ex.GetMessageEventLogID() == 9307)
                {
                    Logger.Info("HandleFailedInstallPatch: Remediation failed with [{0}]", Category, ex.ToString());
                    failedPatches?.Add(new ProcessedPatchStatus(patchSearch.PatchTitle, patchSearch.PatchDate, true, true));
                }
                else
                {
                    Logger.Error("HandleFailedInstallPatch: Remediation failed with [{0}]", Category, ex.ToString());
                    failedPatches?.Add(new ProcessedPatchStatus(patchSearch.PatchTitle, patchSearch.PatchDate, false, false));
                }
            }
            else
            {
                Logger.Error("HandleFailedInstallPatch: Remediation failed with [{0}]", Category, exception.Message.ToString());
                failedPatches?.Add(new ProcessedPatchStatus(patchSearch.PatchTitle, patchSearch.PatchDate, false, false));
            }
            // Always true, so when this is used as an AggregateException.Handle predicate, every
            // inner exception counts as handled.
            return true;
        }

        #endregion "RunPolicy"

        #region "Change and Remediate Patch"

        /// <summary>
        /// Installs one patch given by digest and records the outcome in the store. It then sends a
        /// notification, and either reboots or rethrows the captured exception. Arguments that are
        /// not SEPJobChangePatchArgs make the method do nothing.
        /// </summary>
        public async Task RemediatePatchAsync(SEPJob job)
        {
            if (CheckJobValidity(job))
            {
                var patchArgs = job.JobArguments as SEPJobChangePatchArgs;
                if (patchArgs != null)
                {
                    var deviceName = patchArgs.DeviceName;
                    var patchDigest = patchArgs.PatchDigest;
                    var tenantName = patchArgs.TenantName;
                    // The install exception is held here so the store update and notification
                    // still run before it is rethrown inside the job's error handler.
                    Exception failedEx = null;
                    Logger.Info("RemediatePatch: For [{0}] >>", Category, deviceName);
                    job.UpdateFileJobStatus(SEPJobStatus.DeployingUpdates);

                    List<ProcessedPatchStatus> failedPatches = new List<ProcessedPatchStatus>();
                    // The remote install is awaited directly, so a task fault usually arrives
                    // unwrapped at the FaultException or general catch rather than as an
                    // AggregateException.
                    try
                    {
                        await PatchManagementHelper.Remediate(deviceName, patchDigest, tenantName);
                        Logger.Info("RemediatePatch: Remediated patch [{0}] for device [{1}]", Category, patchDigest, deviceName);
                    }
                    catch (AggregateException e)
                    {
                        Logger.Error("RemediatePatch: Remediation ae failed with [{0}]", Category, e.ToString());
                        // Adds one entry per inner exception; the aggregate is kept and rethrown
                        // later, unless a reboot-required entry exists.
                        e.Handle(ex =>
                        {
                            return HandleFailedInstallPatch(ex, failedPatches, new PatchSearch(patchArgs.PatchTitle, patchArgs.PatchDate));
                        });
                        failedEx = e;
                    }
                    catch (System.ServiceModel.FaultException<WrapperLanguardException> exception)
                    {
                        Logger.Error("RemediatePatch: Remediation wle failed with [{0}]", Category, exception.ToString());
                        HandleFailedInstallPatch(exception, failedPatches, new PatchSearch(patchArgs.PatchTitle, patchArgs.PatchDate));
                        failedEx = exception;
                    }
                    catch (Exception exception)
                    {
                        Logger.Error("RemediatePatch: Remediation failed with [{0}]", Category, exception.ToString());
                        failedPatches.Add(new ProcessedPatchStatus(patchArgs.PatchTitle, patchArgs.PatchDate, false, false));
                        failedEx = exception;
                    }

                    // Store status, notification and reboot run inside the job's error handler, so
                    // a rethrown failedEx is handled there.
                    await job.ExecuteErrorHandlerAsync(async () =>
                    {
                        var device = PolicyCache.GetDevice(deviceName, patchArgs.TenantName);
                        // An entry from the reboot-required fault is not a failure here. For
                        // example, a 9307 fault leaves no entry with Success false, so the patch
                        // is stored as Installed and the installed notification is sent.
                        if (failedPatches.Any(a => a.Success == false))
                        {
                            Logger.Info("RemediatePatch: Failed patch....updating store status for [{0}] ", Category, deviceName);
                            StoreHelper.UpdatePatchStatus(deviceName, patchArgs.TenantName, patchArgs.PatchTitle, patchArgs.PatchDate, PatchStatus.Failed);
                            Logger.Info("RemediatePatch: Sending notification for failed patches.... ", Category);
                            Dictionary<string, string> tokens = new Dictionary<string, string>();
                            tokens.Add("[PATCHLIST]", patchArgs.PatchTitle);
                            tokens.Add("[DEVICENAME]", job.JobArguments.DeviceName);
                            Core.PEU.Utility.NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.Error, NotificationSource.PatchManagement, tokens, NotificationDetail.ServicePatchInstallationFailed) { DeviceGroupGuid = device.ParentGuid, DeviceName = job.JobArguments.DeviceName }, job.JobArguments.TenantName);
                        }
                        else
                        {
                            Logger.Info("RemediatePatch: Updating patch store status to installed for [{0}] ", Category, deviceName);
                            StoreHelper.UpdatePatchStatus(deviceName, patchArgs.TenantName, patchArgs.PatchTitle, patchArgs.PatchDate, PatchStatus.Installed);

                            Logger.Info("RemediatePatch: Sending notification for installed patches.... ", Category);
                            Dictionary<string, string> tokens = new Dictionary<string, string>();
                            tokens.Add("[PATCHLIST]", patchArgs.PatchTitle);
                            tokens.Add("[DEVICENAME]", job.JobArguments.DeviceName);
                            Core.PEU.Utility.NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.Service, NotificationSource.PatchManagement, tokens, NotificationDetail.ServicePatchInstalled) { DeviceGroupGuid = device.ParentGuid, DeviceName = job.JobArguments.DeviceName }, job.JobArguments.TenantName);
                        }

                        // A reboot-required entry triggers a non-forced reboot and suppresses the
                        // rethrow, so that fault ends the job normally.
                        if (failedPatches.Any(a => a.RebootRequired))
                        {
                            Logger.Info("RemediatePatch: Patch installed but requires reboot....rebooting device ", Category);
                            await AgentHelper.RebootDevice(tenantName, deviceName, false, 15);
                        }
                        else
                        {
                            // Without a reboot, any captured install exception is rethrown after
                            // the Failed status and notification are recorded.
                            if (failedEx != null)
                            {
                                Logger.Error("RemediatePatch: Exception found, rethrowing [{0}]", Category, failedEx.ToString());
                                throw failedEx;
                            }
                        }
                    });
                }
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.PEUServiceNotLicensedErrorCode);
            }

            Logger.Info("RemediatePatch: << ", Category);
        }

        /// <summary>
        /// Routes the job on its Install flag: true installs the patch, false uninstalls it.
        /// Arguments that are not SEPJobChangeArgs make it do nothing.
        /// </summary>
        public async Task ChangePatch(SEPJob job)
        {
            if (CheckJobValidity(job))
            {
                var changePatchArgs = job.JobArguments as SEPJobChangeArgs;
                if (changePatchArgs != null)
                {
                    if (changePatchArgs.Install)
                    {
                        // RemediatePatchAsync repeats the licence check and casts the arguments
                        // again, this time to SEPJobChangePatchArgs.
                        await RemediatePatchAsync(job);
                    }
                    else
                    {
                        await UninstallPatchAsync(job);
                    }
                }
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.PEUServiceNotLicensedErrorCode);
            }
        }

        #endregion "Change and Remediate Patch"

        #region "UninstallPatch"

        /// <summary>
        /// Uninstalls one patch by digest and follows the same capture, store update, and
        /// reboot-or-rethrow flow as RemediatePatchAsync, but sends no notification.
        /// </summary>
        public async Task UninstallPatchAsync(SEPJob job)
        {
            if (CheckJobValidity(job))
            {
                var patchArgs = job.JobArguments as SEPJobChangePatchArgs;
                if (patchArgs != null)
                {
                    var deviceName = patchArgs.DeviceName;
                    var tenantName = patchArgs.TenantName;
                    var patchDigest = patchArgs.PatchDigest;
                    Exception failedEx = null;
                    Logger.Info("UninstallPatchAsync: For [{0}] >>", Category, deviceName);
                    // Status moves to UninstallingUpdates before the remote call, so it is set
                    // even when the uninstall fails at once.
                    job.UpdateFileJobStatus(SEPJobStatus.UninstallingUpdates);

                    List<ProcessedPatchStatus> failedPatches = new List<ProcessedPatchStatus>();
                    try
                    {
                        await PatchManagementHelper.UninstallPatch(deviceName, patchDigest, tenantName);
                        Logger.Info("UninstallPatchAsync: Uninstalled patch [{0}] for device [{1}]", Category, patchDigest, deviceName);
                    }
                    catch (AggregateException e)
                    {
                        Logger.Error("UninstallPatchAsync: Uninstall ae failed with [{0}]", Category, e.ToString());
                        e.Handle(ex =>
                        {
                            return HandleFailedInstallPatch(ex, failedPatches, new PatchSearch(patchArgs.PatchTitle, patchArgs.PatchDate));
                        });
                        failedEx = e;
                    }
                    catch (System.ServiceModel.FaultException<WrapperLanguardException> exception)
                    {
                        Logger.Error("UninstallPatchAsync: Uninstall wle failed with [{0}]", Category, exception.ToString());
                        HandleFailedInstallPatch(exception, failedPatches, new PatchSearch(patchArgs.PatchTitle, patchArgs.PatchDate));
                        failedEx = exception;
                    }
                    catch (Exception exception)
                    {
                        Logger.Error("UninstallPatchAsync: Uninstall failed with [{0}]", Category, exception.ToString());
                        failedPatches.Add(new ProcessedPatchStatus(patchArgs.PatchTitle, patchArgs.PatchDate, false, false));
                        failedEx = exception;
                    }

                    await job.ExecuteErrorHandlerAsync(async () =>
                    {
                        // Install fault handling is reused, so a reboot-required fault counts as
                        // success here too.
                        if (failedPatches.Any(a => a.Success == false))
                        {
                            Logger.Info("UninstallPatchAsync: Failed patch....updating store status for [{0}] ", Category, deviceName);
                            StoreHelper.UpdatePatchStatus(deviceName, patchArgs.TenantName, patchArgs.PatchTitle, patchArgs.PatchDate, PatchStatus.Failed);
                        }
                        else
                        {
                            Logger.Info("UninstallPatchAsync: Updating patch store status to missing for [{0}] ", Category, deviceName);
                            // A successful uninstall marks the patch Missing again, so a later
                            // RunPolicy can find it and may reinstall it if it is approved.
                            StoreHelper.UpdatePatchStatus(deviceName, patchArgs.TenantName, patchArgs.PatchTitle, patchArgs.PatchDate, PatchStatus.Missing);
                        }

                        // The reboot is not forced; when one is triggered, the captured exception
                        // is dropped instead of being rethrown.
                        if (failedPatches.Any(a => a.RebootRequired))
                        {
                            Logger.Info("UninstallPatchAsync: Patch uninstalled but requires reboot....rebooting device ", Category);
                            await AgentHelper.RebootDevice(tenantName, deviceName, false, 15);
                        }
                        else
                        {
                            if (failedEx != null)
                            {
                                Logger.Error("UninstallPatchAsync: Exception found, rethrowing [{0}]", Category, failedEx.ToString());
                                throw failedEx;
                            }
                        }
                    });
                    Logger.Info("UninstallPatchAsync: << ", Category);
                }
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.PEUServiceNotLicensedErrorCode);
            }
        }

        #endregion "UninstallPatch"

        #region "Subagent"

        /// <summary>
        /// Get Subagent type
        /// </summary>
        public override SEPPEUSubAgentType GetSubagentType()
        {
            // Identifies this facade as the patch management subagent type.
            return SEPPEUSubAgentType.PatchManagementAgent;
        }

        /// <summary>
        /// Install latest version of subagent
        /// </summary>
        public async Task InstallSubAgentAsync(SEPJob job)
        {
            // Installs the patch subagent on the job's device through AgentHelper, only after the
            // licence check passes.
            if (CheckJobValidity(job))
            {
                Logger.Info("InstallSubAgentAsync: For [{0}] >>", Category, job.JobArguments.DeviceName);
                await AgentHelper.InstallSubAgent(job.JobArguments.TenantName, job.JobArguments.DeviceName, Subagents.Languard);
                Logger.Info("InstallSubAgentAsync: Completed For [{0}] <<", Category, job.JobArguments.DeviceName);
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.PEUServiceNotLicensedErrorCode);
            }
        }

        /// <summary>
        /// UnInstallSubAgentAsync
        /// </summary>
        public async Task UnInstallSubAgentAsync(SEPJob job)
        {
            // No licence check here, so removal proceeds whatever the job's licence state.
            Logger.Info("UnInstallSubAgentAsync: For [{0}] >>", Category, job.JobArguments.DeviceName);
            await AgentHelper.UninstallSubAgent(job.JobArguments.TenantName, job.JobArguments.DeviceName, Subagents.Languard);
            Logger.Info("UnInstallSubAgentAsync: Completed For [{0}] <<", Category, job.JobArguments.DeviceName);
        }

        #endregion "Subagent"

        #region "Event Handling"

        /// <summary>
        /// Handle Uninstalled Service event
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="tenantName"></param>
        public void OnServiceUninstalled(string deviceName, string tenantName)
        {
            // Delegates to the base class to clear this device's stored licence state once the
            // service is removed from it.
            ClearDeviceLicenseStatus(deviceName, tenantName);
        }

        #endregion "Event Handling"
    }
}
