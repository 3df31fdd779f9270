namespace LANDETRO.SEP.Core.PEU
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Base;
    using ControllerManager.Base;
    using LANDETRO.SEP.WCF.Client;
    using LANDETRO.Common.Utilities;

    /// <summary>
    /// Patch management helper
    /// </summary>
    public class PatchManagementHelper
    {
        /// <summary>
        /// Category for the log messages
        /// </summary>
        private static string Category = "PEUPatchManagementHelper";

        /// <summary>
        /// Controller callback
        /// </summary>
        private static ControllerCallback controllerCallback = new ControllerCallback(null, null, null);

        /// <summary>
        /// Performs a security scan for the device in context
        /// </summary>
        /// <param name="job"> The patch and vuln scan executable job</param>
        /// <returns> Scan result as a list of byte array</returns>
        public static async Task<List<byte[]>> ScanAsync(SEPJob job)
        {
            List<byte[]> scanResults = null;
            string deviceName = job.JobArguments.DeviceName;
            string tenantName = job.JobArguments.TenantName;

            // The client calls block with Wait and Result, so they run on a pool thread rather
            // than the caller's thread.
            await Task.Factory.StartNew(() =>
            {
                // A new client is opened for each call and disposed when the work ends, so no
                // channel is shared between jobs.
                using (var controller = new SEPClient<IControllerManager, SEPFormsInspector>(callback: controllerCallback, authentication: LANDETRO.Common.WCF.Base.Authentication.Credentials))
                {
                    // Scanning is not working after downgrading patch scan agent from 2020.10 to 2020.0
                    // (The server is busy handling other tasks - please try again in a few minutes)
                    Logger.Info("Scan: Updating LANGuard Definitions for [{0}]....", Category, deviceName);
                    // The status is set before the blocking call so the job reports the definition
                    // update while it runs.
                    job.UpdateFileJobStatus(SEPJobStatus.UpdatingDefinitions);
                    // The definition update must finish before the scan starts; Wait blocks this
                    // worker thread until it completes and wraps any failure in an
                    // AggregateException.
                    controller.Client.UpdateLanguardDefinitions(tenantName, deviceName).Wait();

                    Logger.Info("Scan: Performing Missing Patches Scan for [{0}]....", Category, deviceName);
                    job.UpdateFileJobStatus(SEPJobStatus.Scanning);
                    // Result blocks until the scan returns; a fault surfaces as an
                    // AggregateException from the awaited task.
                    List<byte[]> list = controller.Client.LanguardScanByteArray("ApplicationInternalMissingPatches", tenantName, deviceName).Result;
                    // The list is created only after the scan succeeds, so a failed scan throws
                    // rather than returning an empty list.
                    scanResults = new List<byte[]>();
                    // A null reply from the controller gives an empty list, never null.
                    if (list != null)
                    {
                        list.ForEach(item => scanResults.Add(item));
                    }
                }
            });

            // This is null only if the task threw, in which case the await has already rethrown.
            return scanResults;
        }

        /// <summary>
        /// Performs a Audit scan for the device in context
        /// </summary>
        /// <param name="job"> The patch and vuln scan executable job</param>
        /// <returns> Scan result as a list of byte array</returns>
        public static async Task<List<byte[]>> AuditAsync(SEPJob job, string username, string password)
        {
            List<byte[]> scanResults = null;
            string deviceName = job.JobArguments.DeviceName;
            string tenantName = job.JobArguments.TenantName;

            await Task.Factory.StartNew(() =>
            {
                using (var controller = new SEPClient<IControllerManager, SEPFormsInspector>(callback: controllerCallback, authentication: LANDETRO.Common.WCF.Base.Authentication.Credentials))
                {
                    Logger.Info("Scan: Performing Asset Tracking Audit for [{0}]....", Category, deviceName);
                    job.UpdateFileJobStatus(SEPJobStatus.Scanning);
                    // The audit uses the same byte array scan call as the patch scan, but with the
                    // "System Information" profile and no definition update first.
                    List<byte[]> list = controller.Client.LanguardScanByteArray("System Information", tenantName, deviceName).Result;
                    scanResults = new List<byte[]>();
                    if (list != null)
                    {
                        list.ForEach(item => scanResults.Add(item));
                    }
                }
            });

            return scanResults;
        }

        /// <summary>
        /// Remediate a particular machine with pacthes.
        /// </summary>
        /// <param name="deviceName">Name of the device to remediate</param>
        /// <param name="patchDigest">Digest of the patch to install</param>
        /// <param name="tenantName">Name of the tenant</param>
        public static async Task Remediate(string deviceName, string patchDigest, string tenantName)
        {
            Logger.Info("Remediate: Remediating patches for [{0}] with patch digest [{1}] >>", Category, deviceName, patchDigest);

            using (var controller = new SEPClient<IControllerManager, SEPFormsInspector>(callback: controllerCallback, authentication: LANDETRO.Common.WCF.Base.Authentication.Credentials))
            {
                // The controller takes a list of digests; only the one given patch is sent.
                await controller.Client.LanguardPatchRemediation(tenantName, deviceName, new List<string>() { patchDigest })
                    .ContinueWith(task =>
                    {
                        if (task.IsFaulted)
                        {
                            // GetResult rethrows the first inner exception instead of an
                            // AggregateException, so the fault propagates through the outer await;
                            // without this check the continuation would finish normally and the
                            // failure would be lost.
                            task.GetAwaiter().GetResult(); // This will throw the aggregated exception.
                        }
                    });
            }
            // This exit line is logged only when the call has not thrown.
            Logger.Info($"Remediate: <<", Category);
        }

        /// <summary>
        /// Performs un-installation of a particular patch
        /// </summary>
        /// <param name="deviceName">Name of the device from which the patch is uninstalled</param>
        /// <param name="patchDigest">Digest of the patch to uninstall</param>
        /// <param name="tenantName">Name of the tenant</param>
        public static async Task UninstallPatch(string deviceName, string patchDigest, string tenantName)
        {
            Logger.Info("UninstallPatch: Uninstalling patch with patch digest [{0}] for device [{1}] >>", Category, patchDigest, deviceName);

            using (var controller = new SEPClient<IControllerManager, SEPFormsInspector>(callback: controllerCallback, authentication: LANDETRO.Common.WCF.Base.Authentication.Credentials))
            {
                // Faults are rethrown in the continuation the same way as in Remediate.
                await controller.Client.LanguardPatchUninstallation(tenantName, deviceName, new List<string>() { patchDigest })
                    .ContinueWith(task =>
                    {
                        if (task.IsFaulted)
                        {
                            task.GetAwaiter().GetResult(); // This will throw the aggregated exception.
                        }
                    });
            }
            Logger.Info($"UninstallPatch: <<", Category);
        }
    }
}
