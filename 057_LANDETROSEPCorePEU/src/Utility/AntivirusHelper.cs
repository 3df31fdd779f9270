/*
 * Wraps each antivirus operation for a tenant's device in one call to the controller manager
 * service, made through a new client per call. Every method follows the same path: build the
 * client with the shared callback and no authentication, await the service task through a
 * continuation, dispose the client, and return the result. The continuation either rethrows the
 * task's fault or copies its result into a local. Any failure is logged with the method name under
 * one category and then rethrown, so callers get the exception rather than a null result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.Common.WCF.Base;

namespace LANDETRO.SEP.Core.PEU.Utility
{
    public static class AntivirusHelper
    {
        /// <summary>
        /// Log category passed with every error logged by these methods.
        /// </summary>
        static string Category = "PEUAntivirusHelper";
        /// <summary>
        /// Created once, when the class is first used, and handed to every client these methods
        /// build, so concurrent calls share it.
        /// </summary>
        static ControllerCallback controllerCallback = new ControllerCallback(null, null, null);

        /// <summary>
        /// Returns the byte arrays the service sends back for a quick scan, or logs and rethrows if
        /// the call fails.
        /// </summary>
        public async static Task<List<byte[]>> QuickScan(string tenantName, string deviceName)
        {
            List<byte[]> DaldarioResponse = null;

            try
            {
                // The await sits inside the using block, so the client is disposed only after the
                // service call and its continuation have finished. Returning the task without
                // awaiting it would dispose the client before the call completes.
                using (var controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.None, ClientLifeTime.PerRequest))
                {
                    // Awaiting the continuation rather than the raw task means the local below is
                    // set, or an exception has surfaced, before the return line runs.
                    await controller.Client.DaldarioQuickScanByteArray(tenantName, deviceName).ContinueWith(task =>
                    {
                        if (task.IsFaulted)
                        {
                            // On a faulted task, GetAwaiter().GetResult() throws the first inner
                            // exception itself rather than an AggregateException. That faults the
                            // continuation, and the await rethrows the exception into the catch
                            // below.
                            task.GetAwaiter().GetResult();
                            return;
                        }

                        // Also reached for a cancelled task, where Result throws an
                        // AggregateException wrapping the cancellation, and that reaches the catch
                        // instead.
                        DaldarioResponse = task.Result;
                    });
                };
            }
            catch (Exception ex)
            {
                // ex.ToString() puts the full exception text and stack into the log, and the bare
                // throw keeps the original stack trace for the caller.
                Logger.Error("QuickScan: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            // Reached only when the call succeeded, so this is whatever the service returned,
            // which may itself be null.
            return DaldarioResponse;
        }

        /// <summary>
        /// Same flow as QuickScan, calling the full-scan operation instead.
        /// </summary>
        public async static Task<List<byte[]>> FullScan(string tenantName, string deviceName)
        {
            List<byte[]> DaldarioResponse = null;

            try
            {
                using (var controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.None, ClientLifeTime.PerRequest))
                {
                    await controller.Client.DaldarioFullScanByteArray(tenantName, deviceName).ContinueWith(task =>
                    {
                        if (task.IsFaulted)
                        {
                            task.GetAwaiter().GetResult();
                            return;
                        }

                        DaldarioResponse = task.Result;
                    });
                };
            }
            catch (Exception ex)
            {
                Logger.Error("FullScan: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            return DaldarioResponse;
        }

        /// <summary>
        /// Same flow, returning the strings the definitions update call produces.
        /// </summary>
        public async static Task<List<string>> UpdateDefinitions(string tenantName, string deviceName)
        {
            List<string> updateDefinitionsResponse = null;
            try
            {
                using (var controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.None, ClientLifeTime.PerRequest))
                {
                    await controller.Client.UpdateDaldarioDefinitions(tenantName, deviceName).ContinueWith(task =>
                    {
                        if (task.IsFaulted)
                        {
                            task.GetAwaiter().GetResult();
                            return;
                        }

                        updateDefinitionsResponse = task.Result;
                    });
                };
            }
            catch (Exception ex)
            {
                Logger.Error("UpdateDefinitions: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            return updateDefinitionsResponse;
        }

        /// <summary>
        /// There is no result to copy: the task completes when the service call does, or the method
        /// logs and rethrows if it faults.
        /// </summary>
        public async static Task DaldarioNotifyPolicyChange(string tenantName, string deviceName, string policyGuid)
        {
            try
            {
                using (var controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.None, ClientLifeTime.PerRequest))
                {
                    await controller.Client.DaldarioNotifyPolicyChange(tenantName, deviceName, policyGuid).ContinueWith(task =>
                    {
                        if (task.IsFaulted)
                        {
                            task.GetAwaiter().GetResult();
                        }
                    });
                };
            }
            catch (Exception ex)
            {
                Logger.Error("DaldarioNotifyPolicyChange: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Takes the device name before the tenant name but passes the tenant name first to the
        /// service, so callers must follow this method's order, not the service's.
        /// </summary>
        public async static Task<List<AntivirusEvent>> Rescan(string deviceName, string tenantName, string daldarioId, AVListType avListType)
        {
            List<AntivirusEvent> result = null;

            try
            {
                using (var controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.None, ClientLifeTime.PerRequest))
                {
                    await controller.Client.DaldarioRescan(tenantName, deviceName, daldarioId, avListType).ContinueWith(task =>
                    {
                        if (task.IsFaulted)
                        {
                            task.GetAwaiter().GetResult();
                            return;
                        }

                        result = task.Result;
                    });
                };
            }
            catch (Exception ex)
            {
                Logger.Error("Rescan: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            return result;
        }

        /// <summary>
        /// Same flow and argument order as Rescan, for the restore operation.
        /// </summary>
        public async static Task<List<AntivirusEvent>> Restore(string deviceName, string tenantName, string daldarioId, AVListType avListType)
        {
            List<AntivirusEvent> result = null;

            try
            {
                using (var controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.None, ClientLifeTime.PerRequest))
                {
                    await controller.Client.DaldarioRestore(tenantName, deviceName, daldarioId, avListType).ContinueWith(task =>
                    {
                        if (task.IsFaulted)
                        {
                            task.GetAwaiter().GetResult();
                            return;
                        }

                        result = task.Result;
                    });
                };
            }
            catch (Exception ex)
            {
                Logger.Error("Restore: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            return result;
        }

        /// <summary>
        /// Same flow and argument order as Rescan, for the delete operation.
        /// </summary>
        public async static Task<List<AntivirusEvent>> Delete(string deviceName, string tenantName, string daldarioId, AVListType avListType)
        {
            List<AntivirusEvent> result = null;

            try
            {
                using (var controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.None, ClientLifeTime.PerRequest))
                {
                    await controller.Client.DaldarioDelete(tenantName, deviceName, daldarioId, avListType).ContinueWith(task =>
                    {
                        if (task.IsFaulted)
                        {
                            task.GetAwaiter().GetResult();
                            return;
                        }

                        result = task.Result;
                    });
                };
            }
            catch (Exception ex)
            {
                Logger.Error("Delete: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            return result;
        }
    }
}
