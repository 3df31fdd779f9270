/*
 * Runs agent jobs against one device. Each public operation validates the job (tenant license
 * first, then base validation), sets the job's file status and runs the remote call through the
 * job's error handler. It then records the outcome in the policy cache's device list and raises a
 * notification. Service installs and uninstalls are handed to per-service subagent facades built
 * in the constructor, and two service types share one subagent. CheckAgent installs the main agent
 * when no valid version answers, then probes each recorded service, reinstalls stale ones and
 * reports health. The rebootRequested field is shared by InstallServicesAsync and the reboot
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Interfaces;
using LANDETRO.SEP.Core.PEU.JobQueue;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU.Utility;
using LANDETRO.SEP.Core.PEU.API;


namespace LANDETRO.SEP.Core.PEU.Facade
{
    /// <summary>
    /// Device data is read and written through the PolicyCache inherited from BaseFacade. Calls
    /// that reach the device go through AgentHelper, and notifications go through
    /// NotificationServiceHelper. Agent-level status is stored on the device entry itself.
    /// Per-service status is stored in the device's ServiceStatuses list, keyed by the
    /// configuration Service value rather than by SEPPEUServiceType.
    /// </summary>
    public class AgentFacade : BaseFacade, IAgentFacade
    {
        /// <summary>
        /// Passed as the second argument of every Logger call in this class, so all entries written
        /// here carry the same category tag.
        /// </summary>
        private string Category = "PEUAgentFacade";

        /// <summary>
        /// Both constructors fill this map with the same four service types. InstallServicesAsync
        /// and UninstallServiceAsync index it directly, so a type missing from the map raises
        /// KeyNotFoundException there. Other callers go through GetSubagentFacade, which returns
        /// null and lets them skip with ?. instead.
        /// </summary>
        private Dictionary<SEPPEUServiceType, ISubagentFacade> subagentsFacades = new Dictionary<SEPPEUServiceType, ISubagentFacade>();
        /// <summary>
        /// Reset to false at the start of each InstallServicesAsync run and set to true by
        /// OnSubagentRequireReboot. While it is true, a failed service install is rethrown at once
        /// and the remaining services in that run are not attempted.
        /// </summary>
        private bool rebootRequested;

        /// <summary>
        /// Each subagent facade receives this instance as a back reference, so the subagents and
        /// the agent facade work as a group.
        /// </summary>
        public AgentFacade() 
        {
            subagentsFacades.Add(SEPPEUServiceType.Antivirus, new AntivirusFacade(this));
            subagentsFacades.Add(SEPPEUServiceType.AssetTracking, new AssetTrackingFacade(this));
            subagentsFacades.Add(SEPPEUServiceType.EndpointControl, new EndPointControlFacade(this));
            subagentsFacades.Add(SEPPEUServiceType.PatchManagement, new PatchManagementFacade(this));
        }

        /// <summary>
        /// The same policyCache is given to the base class and to all four subagent facades, so
        /// status writes made here and in the subagents go to one cache.
        /// </summary>
        public AgentFacade(IPolicyCache policyCache) : base(policyCache)
        {
            subagentsFacades.Add(SEPPEUServiceType.Antivirus, new AntivirusFacade(policyCache, this));
            subagentsFacades.Add(SEPPEUServiceType.AssetTracking, new AssetTrackingFacade(policyCache, this));
            subagentsFacades.Add(SEPPEUServiceType.EndpointControl, new EndPointControlFacade(policyCache, this));
            subagentsFacades.Add(SEPPEUServiceType.PatchManagement, new PatchManagementFacade(policyCache, this));
        }

        /// <summary>
        /// A LicensingFacade whose reported subagent type comes from its constructor argument; the
        /// field initializer is always overwritten. IsServiceValid uses it to run the licensing
        /// validity check for PatchManagement as a light agent, without going through a registered
        /// subagent facade.
        /// </summary>
        private class LightLicensingFacade : LicensingFacade
        {
            private SEPPEUSubAgentType subagentType = SEPPEUSubAgentType.LightAgent;

            public LightLicensingFacade(SEPPEUSubAgentType subagentType)
            {
                this.subagentType = subagentType;
            }

            public override SEPPEUSubAgentType GetSubagentType()
            {
                return subagentType;
            }
        }

        /// <summary>
        /// Returns null for a service type that has no registered facade, so callers can write
        /// GetSubagentFacade(type)?.Method(...) and skip that type quietly instead of failing.
        /// </summary>
        private ISubagentFacade GetSubagentFacade(SEPPEUServiceType serviceType)
        {
            if (!subagentsFacades.ContainsKey(serviceType))
            {
                return null;
            }
            return subagentsFacades[serviceType];
        }

        /// <summary>
        /// A null job returns false and its state is left untouched. For a non-null job the tenant
        /// license is checked first, and base validation runs only when the license passes. On a
        /// license failure the job is given a FailedLicenseCheck failure and a Failed status before
        /// false is returned, so callers that then throw AgentFacadeInvalidArgument leave the job
        /// already marked as failed.
        /// </summary>
        public override bool CheckJobValidity(SEPJob job)
        {
            bool result = false;
            if (job != null)
            {
                // Reads the tenant from the job arguments, so a non-null job is expected to carry
                // non-null JobArguments.
                string tenantName = job.JobArguments.TenantName;
                result = CheckForValidLicense(tenantName);
                
                if (result) 
                {
                    result = base.CheckJobValidity(job);
                } 
                else 
                {
                    // Only the license failure is logged and recorded here; a false result from
                    // base.CheckJobValidity passes through with no extra logging or job changes
                    // from this method.
                    Logger.Warn("CheckJobValidity: Failed (license check) for job type [{0}]", Category, job.JobType.ToString());
                    job.JobFailure = new SEPJobFailure(SEPJobFailureType.FailedLicenseCheck, SEPJobFailureSource.PEUAdapter, "AlraDex product license is not valid");
                    job.UpdateFileJobStatus(SEPJobStatus.Failed);
                }
            }
            return result;
        }

        /// <summary>
        /// An invalid job throws SEPPEUException. A valid job is moved to
        /// QueuedForShuttingDownDevice first. If the arguments are not SEPJobRebootArgs, nothing
        /// more happens and the method returns normally, with the status left at queued.
        /// </summary>
        public async Task Shutdown(SEPJob job)
        {
            if (this.CheckJobValidity(job))
            {
                job.UpdateFileJobStatus(SEPJobStatus.QueuedForShuttingDownDevice);
                SEPJobRebootArgs args = job.JobArguments as SEPJobRebootArgs;
                if (args != null)
                {
                    // Everything from the log entry to the notification runs inside the job's
                    // error handler, in sequence, so the notification is created only after
                    // AgentHelper.Shutdown has completed without throwing.
                    await job.ExecuteErrorHandlerAsync(
                        async () =>
                        {
                            Logger.Info("Shutdown: For [{0}] >>", Category, args.DeviceName);
                            await AgentHelper.Shutdown(args.TenantName, args.DeviceName, args.Forced, args.Minutes, args.HeaderText, args.MessageText);
                            
                            SEPJobRebootArgs jobArgs = job.JobArguments as SEPJobRebootArgs;
                            if (jobArgs == null)
                            {
                                Logger.Warn("Shutdown: Send failure notification failed as object could not be cast", Category);
                            }
                            else
                            {
                                // These placeholders are filled into the notification text:
                                // [SHUTDOWNTYPE] becomes "Force" when Forced is true and
                                // "Non-Forced" otherwise, and [DEVICENAME] becomes the target
                                // device.
                                Dictionary<string, string> attributes = new Dictionary<string, string> { 
                                                                { "[SHUTDOWNTYPE]", jobArgs.Forced ? "Force" : "Non-Forced" }, 
                                                                { "[DEVICENAME]", args.DeviceName } };
                                // Use NotificationDetail End Point	Protect	Device Shutdown. The Device has been shutdown.    
                                NotificationData data = new NotificationData(NotificationCategory.OperationalStatus, NotificationSource.System, attributes, NotificationDetail.DeviceShutdown);
                                // The device is looked up so that the notification carries its
                                // parent group guid and is attributed to the device's group.
                                var device = PolicyCache.GetDevice(job.JobArguments.DeviceName, job.JobArguments.TenantName);
                                data.DeviceGroupGuid = device.ParentGuid;
                                data.DeviceName = job.JobArguments.DeviceName;
                                // The notification is awaited inside the handler and is not
                                // wrapped in a try, so a failure to create it propagates out of
                                // the handler. SendMessage handles this case differently.
                                await NotificationServiceHelper.CreateNotification(data, args.TenantName);
                            }
                            
                            Logger.Info("Shutdown: <<", Category);
                        }
                    );
                }
            } 
            else 
            {
                throw new SEPPEUException(SEPPEUErrorType.AgentFacadeInvalidArgument);
            }
        }
        
        /// <summary>
        /// Follows the same steps as Shutdown, with the QueuedForRebootingDevice status, the
        /// AgentHelper.RebootDevice call, the [REBOOTTYPE] placeholder and the DeviceReboot
        /// notification. Non-reboot arguments again leave the job queued and return normally.
        /// </summary>
        public async Task RebootDevice(SEPJob job)
        {
            if (this.CheckJobValidity(job))
            {
                job.UpdateFileJobStatus(SEPJobStatus.QueuedForRebootingDevice);
                
                SEPJobRebootArgs args = job.JobArguments as SEPJobRebootArgs;
                if (args != null)
                {
                    await job.ExecuteErrorHandlerAsync(
                        async () =>
                        {
                            // Reached only for a valid job whose arguments are SEPJobRebootArgs.
                            // Forced, Minutes and the header and message texts are passed to the
                            // device unchanged.
                            Logger.Info("Reboot: For [{0}] >>", Category, args.DeviceName);
                            await AgentHelper.RebootDevice(args.TenantName, args.DeviceName, args.Forced, args.Minutes, args.HeaderText, args.MessageText);
                            
                            SEPJobRebootArgs jobArgs = job.JobArguments as SEPJobRebootArgs;
                            if (jobArgs == null)
                            {
                                Logger.Warn("RebootDevice: Send failure notification failed as object could not be cast", Category);
                            }
                            else
                            {
                                Dictionary<string, string> attributes = new Dictionary<string, string> { 
                                                                { "[REBOOTTYPE]", jobArgs.Forced ? "Force" : "Non-Forced" }, 
                                                                { "[DEVICENAME]", args.DeviceName } };
                                // Use NotificationDetail Detail = End Point	Protect	Device Reboot. The Device has been rebooted.    
                                NotificationData data = new NotificationData(NotificationCategory.OperationalStatus, NotificationSource.System, attributes, NotificationDetail.DeviceReboot);
                                var device = PolicyCache.GetDevice(job.JobArguments.DeviceName, job.JobArguments.TenantName);
                                data.DeviceGroupGuid = device.ParentGuid;
                                data.DeviceName = job.JobArguments.DeviceName;
                                await NotificationServiceHelper.CreateNotification(data, args.TenantName);
                            }
                            
                            Logger.Info("Reboot: <<", Category);
                        }
                    );
                }
            } 
            else 
            {
                throw new SEPPEUException(SEPPEUErrorType.AgentFacadeInvalidArgument);
            }
        }

        /// <summary>
        /// Requires SEPJobMessageArgs; any other argument type leaves the job at
        /// QueuedForMessageToDevice and returns. Unlike Shutdown and RebootDevice, a failed
        /// notification does not fail the job here.
        /// </summary>
        public async Task SendMessage(SEPJob job)
        {
            if (this.CheckJobValidity(job))
            {
                job.UpdateFileJobStatus(SEPJobStatus.QueuedForMessageToDevice);
                
                SEPJobMessageArgs args = job.JobArguments as SEPJobMessageArgs;
                if (args != null)
                {
                    await job.ExecuteErrorHandlerAsync(
                        async () =>
                        {
                            Logger.Info("SendMessage: For [{0}] >>", Category, args.DeviceName);
                            
                            // The message send itself is outside the try below, so a failure to
                            // deliver the message still propagates through the job's error
                            // handler.
                            await AgentHelper.SendMessage(args.TenantName, args.DeviceName, args.Message);       
                            // Only the notification step is guarded. Any exception from the device
                            // lookup or from CreateNotification is logged and swallowed, so the
                            // job outcome reflects only the delivery of the message.
                            try
                            {
                                Dictionary<string, string> attributes = new Dictionary<string, string> { { "[DEVICENAME]", args.DeviceName } };
                                // Use NotificationDetail Detail = End Point	Protect	Device Message.  A message was sent to the Device.
                                NotificationData data = new NotificationData(NotificationCategory.OperationalStatus, NotificationSource.System, attributes, NotificationDetail.DeviceMessage);
                                var device = PolicyCache.GetDevice(job.JobArguments.DeviceName, job.JobArguments.TenantName);
                                data.DeviceGroupGuid = device.ParentGuid;
                                data.DeviceName = job.JobArguments.DeviceName;
                                await NotificationServiceHelper.CreateNotification(data, args.TenantName);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("SendMessage: Failed to send notification with [{0}]", Category, ex.ToString());
                            }

                            Logger.Info("SendMessage: <<", Category);
                        }
                    );
                }
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.AgentFacadeInvalidArgument);
            }
        }

        /// <summary>
        /// Validates the job, fetches admin credentials, then installs the agent inside the job's
        /// error handler. A continuation on the install task records the result: agent status in
        /// the cache, a notification and, on failure, a rethrow of the original exception. An
        /// invalid job throws AgentFacadeInvalidArgument before anything reaches the device.
        /// </summary>
        public async Task InstallAgentAsync(SEPJob job)
        {
            if (this.CheckJobValidity(job))
            {
                Logger.Info("InstallAgentAsync: For [{0}] >>", Category, job.JobArguments.DeviceName);
                job.UpdateFileJobStatus(SEPJobStatus.InstallingController);
                
                // The credentials are fetched before the error handler starts, so a failure while
                // getting them is not handled by the job's error handler.
                Tuple<string, string> usernameAndPassword = this.GetAdminUsernameAndPassword(job);
                
                await job.ExecuteErrorHandlerAsync(
                    async () =>
                    {
                        // The continuation runs whether the install task succeeds or faults.
                        // Awaiting it means a throw inside the continuation becomes the failure
                        // that the error handler sees.
                        await AgentHelper.InstallAgent(job.JobArguments.TenantName, job.JobArguments.DeviceName, usernameAndPassword.Item1, usernameAndPassword.Item2)
                            .ContinueWith(installTask =>
                        {
                            // On success the task's boolean result decides only the notification:
                            // false is logged as a fresh install and notified, while true is
                            // logged as already installed and nothing is notified. Both cases then
                            // set the cached agent status to Installed.
                            if (!installTask.IsFaulted)
                            {
                                if (!installTask.Result)
                                {
                                    Logger.Info("InstallAgentAsync: Agent was installed successfully, sending notification", this.Category);
                                    this.SendNotificationOnAgentInstallation(job.JobArguments.TenantName,
                                                                            job.JobArguments.DeviceName,
                                                                            true,
                                                                            null,
                                                                            AgentStatus.Installed);
                                }
                                else 
                                {
                                    Logger.Info("InstallAgentAsync: Agent found already installed. Notification will not be sent", this.Category);
                                }

                                Logger.Info("InstallAgentAsync: Updating CS agent status", this.Category);
                                this.UpdateCSDeviceAgentStatus(job.JobArguments.TenantName, 
                                                               job.JobArguments.DeviceName, 
                                                               true, 
                                                               null, 
                                                               AgentStatus.Installed);
                            }
                            else
                            {
                                // Reuses job.JobFailure when it is already set. Otherwise a
                                // JobException failure with source Controller is built from the
                                // task's exception, using the first inner exception's message when
                                // there is one. Example: an AggregateException wrapping a fault
                                // with message "M" yields a failure described as "M".
                                Logger.Info("InstallAgentAsync: Agent failed to install. Updating CS agent status and sending notification", this.Category);
                                SEPJobFailure jobFailure = new SEPJobFailure();
                                if (job.JobFailure == null)
                                {
                                    Logger.Warn("InstallAgentAsync: Agent failed to install. JobFailure is null!", this.Category);
                                    if (installTask.Exception != null)
                                    {
                                        string fullException = installTask.Exception.Message;
                                        if (installTask.Exception.InnerException != null)
                                        {
                                            fullException = installTask.Exception.InnerException.Message;
                                        }
                                        jobFailure = new SEPJobFailure(SEPJobFailureType.JobException, SEPJobFailureSource.Controller, fullException);
                                    }
                                }
                                else
                                {
                                    jobFailure = job.JobFailure;
                                }
                                this.UpdateCSDeviceAgentStatus(job.JobArguments.TenantName, 
                                                               job.JobArguments.DeviceName,
                                                               true,
                                                               jobFailure,
                                                               ((jobFailure.JobFailureType == SEPJobFailureType.OSNotSupported)?
                                                                    AgentStatus.InstallationFailed_OSNotSupported : 
                                                                    AgentStatus.InstallFailed));
                                // An OSNotSupported failure type selects
                                // InstallationFailed_OSNotSupported for both the cache and the
                                // notification, and any other failure selects InstallFailed. The
                                // GetResult call that follows rethrows the install task's first
                                // inner exception, unwrapped, so the continuation faults and the
                                // error handler sees the original error.
                                this.SendNotificationOnAgentInstallation(job.JobArguments.TenantName,
                                                                        job.JobArguments.DeviceName,
                                                                        true,
                                                                        jobFailure,
                                                                        ((jobFailure.JobFailureType == SEPJobFailureType.OSNotSupported) ? 
                                                                            AgentStatus.InstallationFailed_OSNotSupported : 
                                                                            AgentStatus.InstallFailed));
                                // give a chance to the caller to go first
                                installTask.GetAwaiter().GetResult();
                            }});
                    });

                // Reached only if the job's error handler returns instead of rethrowing the
                // install failure.
                Logger.Info("InstallAgentAsync: Completed For [{0}] <<", Category, job.JobArguments.DeviceName);
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.AgentFacadeInvalidArgument);
            }
        }
        
        /// <summary>
        /// No CheckJobValidity call is made here, so uninstall runs without the license and base
        /// checks that guard install. Unlike InstallAgentAsync, the continuation is attached to the
        /// task returned by ExecuteErrorHandlerAsync rather than to the AgentHelper call.
        /// </summary>
        public async Task UninstallAgentAsync(SEPJob job)
        {
            string machineName  = job.JobArguments.DeviceName;
            string tenantName   = job.JobArguments.TenantName;

            Logger.Info("UninstallAgentAsync: For [{0}] >>", Category, machineName);
            // The status is set before the credentials are fetched and before any device call, so
            // a job that fails early still shows UninstallingController.
            job.UpdateFileJobStatus(SEPJobStatus.UninstallingController);
            
            // get admin credentials
            var usernameAndPassword = this.GetAdminUsernameAndPassword(job);
            
            await job.ExecuteErrorHandlerAsync(
                async () =>
                {
                    await AgentHelper.UninstallAgent(tenantName, machineName, usernameAndPassword.Item1, usernameAndPassword.Item2);
                }
            ).ContinueWith(
                task =>
            {
                // On success every value of the SEPPEUServiceType enum is marked NotYetInstalled
                // and its facade is told the service is gone. A value with no registered facade is
                // skipped by the ?. call. The agent status is then reset, and the NotYetInstalled
                // notification path resets all service statuses in the cache once more.
                if (!task.IsFaulted)
                {
                    Logger.Info("UninstallAgentAsync: Successfully uninstalled agent. Updating CS agent status and sending notification", this.Category);
                    foreach (SEPPEUServiceType serviceType in Enum.GetValues(typeof(SEPPEUServiceType)))
                    {
                        this.UpdateCSDeviceServiceStatus(tenantName, machineName, false, serviceType, AgentStatus.NotYetInstalled);
                        this.GetSubagentFacade(serviceType)?.OnServiceUninstalled(machineName, tenantName);
                    }
                    this.UpdateCSDeviceAgentStatus(job.JobArguments.TenantName,
                                                   job.JobArguments.DeviceName,
                                                   false, 
                                                   null,
                                                   AgentStatus.NotYetInstalled);
                    this.SendNotificationOnAgentInstallation(job.JobArguments.TenantName,
                                                             job.JobArguments.DeviceName,
                                                             false, 
                                                             null, 
                                                             AgentStatus.NotYetInstalled);
                }
                else
                {
                    // A failed uninstall is recorded as InstallFailed, or as
                    // InstallationFailed_OSNotSupported for that failure type. The install flag is
                    // false, so the notification chosen is AgentUninstallFailed. Without a job
                    // failure, no error text is attached. The GetResult call after these branches
                    // rethrows the original error to the awaiting caller.
                    Logger.Info("UninstallAgentAsync: Failed to uninstall agent. Updating CS agent status and sending notification", this.Category);
                    if (job.JobFailure == null)
                    {
                        Logger.Warn("UninstallAgentAsync: Failed to uninstall agent. JobFailure is null!", this.Category);
                        this.UpdateCSDeviceAgentStatus(job.JobArguments.TenantName, 
                                                        job.JobArguments.DeviceName,
                                                        false,
                                                        null,
                                                        AgentStatus.InstallFailed);

                        this.SendNotificationOnAgentInstallation(job.JobArguments.TenantName,
                                                                job.JobArguments.DeviceName,
                                                                false,
                                                                null,
                                                                AgentStatus.InstallFailed);
                    }
                    else
                    {
                        this.UpdateCSDeviceAgentStatus(job.JobArguments.TenantName,
                                                        job.JobArguments.DeviceName,
                                                        false,
                                                        job.JobFailure,
                                                        ((job.JobFailure.JobFailureType == SEPJobFailureType.OSNotSupported)
                                                            ? AgentStatus.InstallationFailed_OSNotSupported : AgentStatus.InstallFailed));

                        this.SendNotificationOnAgentInstallation(job.JobArguments.TenantName,
                                                                job.JobArguments.DeviceName,
                                                                false,
                                                                job.JobFailure,
                                                                ((job.JobFailure.JobFailureType == SEPJobFailureType.OSNotSupported)
                                                                    ? AgentStatus.InstallationFailed_OSNotSupported : AgentStatus.InstallFailed));
                    }
                    // give a chance to the caller to go first
                    task.GetAwaiter().GetResult();
                }
                }
            );
            Logger.Info("UninstallAgentAsync: Completed For [{0}] <<", Category, job.JobArguments.DeviceName);
        }

        /// <summary>
        /// Expects the job arguments to be SEPJobChangeServiceArgs, because their ServicesTypes
        /// list is read straight from the cast result. A null or empty list makes
        /// InstallServicesAsync throw AgentFacadeInvalidArgument.
        /// </summary>
        public async Task InstallServiceAsync(SEPJob job)
        {
            if (this.CheckJobValidity(job)) 
            {
                Logger.Info("InstallServiceAsync: For [{0}] >>", Category, job.JobArguments.DeviceName);
                var installServiceArgs = job.JobArguments as SEPJobChangeServiceArgs;
                
                await this.InstallServicesAsync(job, installServiceArgs.ServicesTypes);

                Logger.Info("InstallServiceAsync: Completed For [{0}] <<", Category, job.JobArguments.DeviceName);
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.AgentFacadeInvalidArgument);
            }
        }

        /// <summary>
        /// The agent is installed first because the services are installed through it. If
        /// InstallAgentAsync throws, the await propagates that exception and no service install is
        /// attempted.
        /// </summary>
        public async Task InstallAgentAndServicesAsync(SEPJob job, List<SEPPEUServiceType> services)
        {
            Logger.Info("InstallAgentAndServicesAsync: For [{0}] >>", Category, job.JobArguments.DeviceName);

            await this.InstallAgentAsync(job);
            await this.InstallServicesAsync(job, services);
                
            Logger.Info("InstallAgentAndServicesAsync: Completed For [{0}] <<", Category, job.JobArguments.DeviceName);
        }

        /// <summary>
        /// Takes the service list from the job's own arguments. The job is validated twice: once
        /// inside InstallAgentAsync and again inside InstallServiceAsync.
        /// </summary>
        public async Task InstallAgentAndServicesAsync(SEPJob job)
        {
            Logger.Info("InstallAgentAndServicesAsync: For [{0}] >>", Category, job.JobArguments.DeviceName);

            await this.InstallAgentAsync(job);
            await this.InstallServiceAsync(job);
                
            Logger.Info("InstallAgentAndServicesAsync: Completed For [{0}] <<", Category, job.JobArguments.DeviceName);
        }

        /// <summary>
        /// Only the first entry of ServicesTypes decides the job status, the shared-subagent check
        /// and which subagent facade runs the uninstall. On success every listed service is then
        /// marked NotYetInstalled. A null or empty list only logs. No validity check is made before
        /// uninstalling.
        /// </summary>
        public async Task UninstallServiceAsync(SEPJob job)
        {
            Logger.Info("UninstallServiceAsync: For [{0}] >>", Category, job.JobArguments.DeviceName);
            SEPJobChangeServiceArgs args = job.JobArguments as SEPJobChangeServiceArgs;
            string tenantName = job.JobArguments.TenantName;
            string deviceName = job.JobArguments.DeviceName;

            if (args.ServicesTypes != null && args.ServicesTypes.Count > 0)
            {
                // Example: a first entry of PatchManagement sets the status to
                // UninstallingPatchManagement through Convert(service, false).
                job.UpdateFileJobStatus(this.Convert(args.ServicesTypes[0], false));

                // AssetTracking and PatchManagement share one subagent, so it is removed only when
                // the other service is NotInstalled or InstallationFailed or has no status entry.
                // Every other service type always counts as the only user.
                if (this.IsOnlyServiceUsingSubagent(tenantName, deviceName, args.ServicesTypes[0]))
                {
                    Logger.Info("UninstallServiceAsync: Uninstalling subagent", Category);
                    await job.ExecuteErrorHandlerAsync(
                        async () =>
                        {
                            // Indexes the facade map directly, so a service type without a
                            // registered facade raises KeyNotFoundException inside the error
                            // handler.
                            await subagentsFacades[args.ServicesTypes[0]].UnInstallSubAgentAsync(job);
                        }
                    ).ContinueWith(
                        task =>
                        {
                            if (!task.IsFaulted)
                            {
                                Logger.Info("UninstallServiceAsync: Successfully uninstalled subagent [{0}]. Updating CS agent status and sending notification", this.Category, args.ServicesTypes[0].ToString());
                                // Success marks all listed services NotYetInstalled and sends one
                                // notification for each, using the arguments' own Install flag to
                                // choose the notification text.
                                this.UpdateCSDeviceServiceStatusForAllServices(args, AgentStatus.NotYetInstalled);
                            }
                            else
                            {
                                Logger.Info("UninstallServiceAsync: Failed to uninstall subagent [{0}]. Updating CS agent status and sending notification", this.Category, args.ServicesTypes[0].ToString());
                                // Only the first service is marked InstallFailed and notified with
                                // install false, which gives the subagent-uninstall-fail
                                // notification. The GetResult call below then rethrows, so the
                                // await fails and the rest of this method is skipped.
                                this.UpdateCSDeviceServiceStatus(tenantName, deviceName, false, args.ServicesTypes[0], AgentStatus.InstallFailed);
                                this.SendNotificationOnSubagentInstallation(tenantName, deviceName, false, AgentStatus.InstallFailed, args.ServicesTypes[0]);
                                // give a chance to the caller to go first
                                task.GetAwaiter().GetResult();
                            }
                        }
                    );
                }
                else
                {
                    Logger.Info("UninstallServiceAsync: Uninstallation of subagent skipped", Category);
                    // The subagent stays on the device because another service still uses it. The
                    // listed services are still recorded as NotYetInstalled and notified, exactly
                    // as after a real uninstall.
                    this.UpdateCSDeviceServiceStatusForAllServices(args, AgentStatus.NotYetInstalled);
                }

                // Reached after a successful uninstall or a skipped one, never after a failed
                // uninstall, because the rethrow above ends the method first.
                this.GetSubagentFacade(args.ServicesTypes[0])?.OnServiceUninstalled(deviceName, tenantName);
            }

            Logger.Info("UninstallServiceAsync: Completed For [{0}] <<", Category, job.JobArguments.DeviceName);
        }

        /// <summary>
        /// Arguments of any other type make this a no-op. An install request is validated here and
        /// again inside InstallAgentAsync. An uninstall request goes straight to
        /// UninstallAgentAsync with no validation.
        /// </summary>
        public async Task ChangeAgent(SEPJob job)
        {
            SEPJobChangeArgs changeArgs = job.JobArguments as SEPJobChangeArgs;
            if (changeArgs != null)
            {
                if (changeArgs.Install)
                {
                    if (this.CheckJobValidity(job))
                    {
                        await this.InstallAgentAsync(job);
                    }
                    else
                    {
                        throw new SEPPEUException(SEPPEUErrorType.AgentFacadeInvalidArgument);
                    }
                }
                else
                {
                    await this.UninstallAgentAsync(job);
                }
            }
        }

        /// <summary>
        /// Works like ChangeAgent at service level. An install request is validated here and again
        /// in InstallServiceAsync. An uninstall request is not validated, and arguments of any
        /// other type do nothing.
        /// </summary>
        public async Task ChangeSubAgent(SEPJob job)
        {
            SEPJobChangeServiceArgs changeArgs = job.JobArguments as SEPJobChangeServiceArgs;
            if (changeArgs != null)
            {
                if (changeArgs.Install)
                {
                    if (this.CheckJobValidity(job))
                    {
                        await this.InstallServiceAsync(job);
                    }
                    else
                    {
                        throw new SEPPEUException(SEPPEUErrorType.AgentFacadeInvalidArgument);
                    }
                }
                else
                {
                    await this.UninstallServiceAsync(job);
                }
            }
        }

        /// <summary>
        /// Logs the request and returns the controller's communication settings exactly as
        /// AgentHelper provides them.
        /// </summary>
        public AgentCommunicationSettings GetAgentCommunicationSettings(string controllerId)
        {
            Logger.Info("Get agent communication setting from controller {0}...", Category, controllerId);
            return AgentHelper.GetAgentCommunicationSettings(controllerId);
        }

        /// <summary>
        /// Logs the request and returns AgentHelper's installer response unchanged.
        /// </summary>
        public AgentInstallerResponse GetAgentInstaller(string controllerId)
        {
            Logger.Info("Get agent installer from controller {0}...", Category, controllerId);
            return AgentHelper.GetAgentInstaller(controllerId);
        }

        /// <summary>
        /// Installs the services one at a time in list order, inside the job's error handler. Each
        /// service's outcome is written to the cache and notified before the next one starts.
        /// Failures are collected, not thrown at once, unless a reboot has been requested. After
        /// the loop the first collected failure is restored on the job and rethrown. A null or
        /// empty list throws AgentFacadeInvalidArgument.
        /// </summary>
        private async Task InstallServicesAsync(SEPJob job, List<SEPPEUServiceType> services)
        {
            if (services != null && services.Count > 0)
            {
                // Each entry keeps the exception, the job status and the job failure exactly as
                // they were when that service failed, so the first failure can be restored after
                // later services have changed the job.
                List<Tuple<Exception, SEPJobStatus, SEPJobFailure>> installationExceptions = new List<Tuple<Exception, SEPJobStatus, SEPJobFailure>>();
                // Reset for each run, so a reboot requested during an earlier call does not cut
                // short this one.
                this.rebootRequested = false;
                foreach (var serviceType in services)
                {
                    Logger.Info("InstallServicesAsync(). START installing service: {0}", this.Category, serviceType);
                    // The job status names the service being installed. Example: EndpointControl
                    // gives InstallingEndpointControl, and a type not listed in Convert keeps that
                    // method's InstallingAV default.
                    job.UpdateFileJobStatus(this.Convert(serviceType, true));
                    try
                    {
                        await job.ExecuteErrorHandlerAsync(
                            async () =>
                            {
                                try
                                {
                                    // Indexes the facade map directly; a type with no registered
                                    // facade throws here and is handled like any other install
                                    // failure.
                                    await subagentsFacades[serviceType].InstallSubAgentAsync(job);

                                    Logger.Info("InstallServicesAsync(). Updating CS and sending notification.", this.Category);

                                    this.UpdateCSDeviceServiceStatus(job.JobArguments.TenantName,
                                                                     job.JobArguments.DeviceName,
                                                                     true,
                                                                     serviceType,
                                                                     AgentStatus.Installed);

                                    this.SendNotificationOnSubagentInstallation(job.JobArguments.TenantName,
                                                                                job.JobArguments.DeviceName,
                                                                                true,
                                                                                AgentStatus.Installed,
                                                                                serviceType);
                                    Logger.Info("InstallServicesAsync(). END installing service: {0}", this.Category, serviceType);
                                }
                                catch (AggregateException ex) 
                                {
                                    // AggregateException.Handle runs HandleSubgentInstallFailure
                                    // on each inner exception. If any inner exception is not a
                                    // reboot-required fault, Handle throws a new
                                    // AggregateException holding those. If all are handled, the
                                    // throw below rethrows the original. Either way the exception
                                    // leaves the lambda, and the reboot has already been started
                                    // for matching faults.
                                    ex.Handle(
                                            (innerEx) =>
                                            {
                                                return this.HandleSubgentInstallFailure(job, innerEx);
                                            });
                                    throw;
                                }
                                catch (FaultException<WrapperAgentException> faultException)
                                {
                                    // A direct fault is checked for the reboot-required code,
                                    // which may start a reboot and set rebootRequested. The result
                                    // is ignored and the fault is always rethrown.
                                    this.HandleSubgentInstallFailure(job, faultException);
                                    throw;
                                }
                            });
                    }
                    catch (Exception anyOtherException)
                    {
                        //serializing all exceptions, and ignoring the ones after the first reboot 
                        Logger.Info("InstallServicesAsync(). Failed to install service: {0}. Reboot requested: {1}", Category, serviceType, rebootRequested);
                        // Any failure of this service, including one that triggered a reboot,
                        // marks it InstallFailed in the cache and sends the subagent install
                        // failure notification before rebootRequested is looked at.
                        this.UpdateCSDeviceServiceStatus(job.JobArguments.TenantName,
                                                        job.JobArguments.DeviceName,
                                                        true,
                                                        serviceType,
                                                        AgentStatus.InstallFailed);

                        this.SendNotificationOnSubagentInstallation(job.JobArguments.TenantName,
                                                                        job.JobArguments.DeviceName,
                                                                        true,
                                                                        AgentStatus.InstallFailed,
                                                                        serviceType);
                        // Once a reboot has been requested, the remaining services would be
                        // installed on a device that is about to restart, so this failure is
                        // rethrown at once and nothing more is collected.
                        if(this.rebootRequested)
                        {
                            Logger.Error("InstallServicesAsync: Reboot requested.", Category);
                            throw;
                        }
                        // job.GetStatus() and job.JobFailure are read at this point because the
                        // next service's install will change them.
                        installationExceptions.Add(new Tuple<Exception, SEPJobStatus, SEPJobFailure>(anyOtherException, job.GetStatus(), job.JobFailure));
                    }
                }
                // Example: for [Antivirus, PatchManagement], if Antivirus fails with an ordinary
                // fault and PatchManagement succeeds, PatchManagement is recorded Installed. The
                // job status and failure are then restored to what Antivirus left, and the
                // Antivirus exception is thrown.
                if (installationExceptions.Count > 0)
                {
                    Logger.Error("InstallServicesAsync: installationExceptions.Count: {0}", Category, installationExceptions.Count);
                    job.UpdateFileJobStatus(installationExceptions[0].Item2);
                    job.JobFailure = installationExceptions[0].Item3;
                    throw installationExceptions[0].Item1;
                }
            }
            else
            {
                Logger.Error("InstallServicesAsync: No services specified.", Category);
                throw new SEPPEUException(SEPPEUErrorType.AgentFacadeInvalidArgument);
            }
        }

        /// <summary>
        /// For each listed service, writes the same status to the cache and sends one notification.
        /// Tenant, device and the install flag come from the change arguments, not from the job. A
        /// null or empty list does nothing.
        /// </summary>
        private void UpdateCSDeviceServiceStatusForAllServices(SEPJobChangeServiceArgs changeArgs, AgentStatus status)
        {
            if (changeArgs.ServicesTypes != null && changeArgs.ServicesTypes.Count > 0)
            {
                changeArgs.ServicesTypes.ForEach(serviceType => 
                    {
                        this.UpdateCSDeviceServiceStatus(changeArgs.TenantName,
                                                            changeArgs.DeviceName,
                                                            changeArgs.Install,
                                                            serviceType,
                                                            status);
                        this.SendNotificationOnSubagentInstallation(changeArgs.TenantName,
                                                                    changeArgs.DeviceName,
                                                                    changeArgs.Install,
                                                                    status,
                                                                    serviceType);
                    });
            }
        }

        /// <summary>
        /// Under the cache write lock, loads the tenant's device list, sets the named device's
        /// agent status and writes the whole list back. The lock is taken inside the try, so any
        /// exception, including one from the lock or from a device that cannot be found, is logged
        /// and the caller continues. jobFailure and install are not read here.
        /// </summary>
        private void UpdateCSDeviceAgentStatus(string tenantName, 
                                             string deviceName, 
                                             bool install, 
                                             SEPJobFailure jobFailure, 
                                             AgentStatus agentStatus)
        {
            try
            {
                using (this.PolicyCache.WriteLock("UpdateCSDeviceAgentStatus"))
                {
                    var csDevices = this.PolicyCache.GetDevices(tenantName);
                    var device = csDevices.FindDeviceByName(deviceName);
                    
                    device.AgentStatus = agentStatus;
                    PolicyCache.SetDevices(csDevices, tenantName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("UpdateDeviceAgentStatus: Failed with [{0}]", Category, ex.ToString());
            }
        }

        /// <summary>
        /// The two outcomes CheckAgent reports through SendNotificationOnAgentCheck.
        /// </summary>
        private enum AgentCheckStatus
        {
            CheckSucceeded,
            CheckFailed
        };
 
        /// <summary>
        /// Runs without the cache lock and without a try, so a failed device lookup propagates to
        /// CheckAgent's continuation. CreateNotification is called without await, so this method
        /// returns without waiting for the notification to be created.
        /// </summary>
        private void SendNotificationOnAgentCheck(string tenantName, string deviceName, SEPJobFailure jobFailure, AgentCheckStatus agentStatus)
        {
            Device device = PolicyCache.GetDevices(tenantName).FindDeviceByName(deviceName);

            Dictionary<string, string> attributes = new Dictionary<string, string> { 
                                                                { "[DEVICENAME]", deviceName} };
            // A failed check raises a SystemError AgentHealthFailed notification, and a passed
            // check raises an OperationalStatus AgentHealthy notification. Both carry the device
            // name and the device's parent group guid.
            switch (agentStatus)
            {
                case AgentCheckStatus.CheckFailed:
                    // The failure description is added as [ERRORNAME] only when a failure object
                    // is given; CheckAgent passes null when the faulted task carried no exception.
                    if (jobFailure != null)
                    {
                        // add failure reason
                        attributes.Add("[ERRORNAME]", jobFailure.Description);
                    }
                    // Use NotificationDetail EndpointProtectEndpointProtectAgentHealth Agent Health Failed. Controller [COMPUTER] failed agent health. [ERRORNAME].
                    NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.SystemError, 
                                                                                      NotificationSource.System, 
                                                                                      attributes, 
                                                                                      NotificationDetail.AgentHealthFailed) {DeviceGroupGuid = device.ParentGuid, DeviceName = deviceName},
                                                                                      tenantName);
                    break;
                case AgentCheckStatus.CheckSucceeded: 
                    // Use NotificationDetail End Point	Protect	Agent Healthy.  Controller [COMPUTER] passed agent health.    
                    NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.OperationalStatus, 
                                                                                      NotificationSource.System, 
                                                                                      attributes, 
                                                                                      NotificationDetail.AgentHealthy) { DeviceGroupGuid = device.ParentGuid, DeviceName = deviceName }, 
                                                                                      tenantName);
                    break;
            }
        }

        /// <summary>
        /// Holds the cache write lock for the whole method, so the device lookup and the
        /// service-status reset below are made under one lock. Exceptions are not caught here. Any
        /// status not matched by the switch sends nothing. Notifications are created without await.
        /// </summary>
        private void SendNotificationOnAgentInstallation(string tenantName, string deviceName, bool install, SEPJobFailure jobFailure, AgentStatus agentStatus)
        {
            using (PolicyCache.WriteLock("SendNotificationOnAgentInstallation"))
            {
                var csDevices = PolicyCache.GetDevices(tenantName);
                var device = csDevices.FindDeviceByName(deviceName);

                Dictionary<string, string> attributes = new Dictionary<string, string> { { "[DEVICENAME]", deviceName } };

                switch (agentStatus)
                {
                    // Both failure statuses take the same path. The install flag picks
                    // AgentInstallFailed or AgentUninstallFailed, and the failure description,
                    // when there is one, is added as [ERRORNAME].
                    case AgentStatus.InstallFailed:
                    case AgentStatus.InstallationFailed_OSNotSupported:
                        if (jobFailure != null)
                        {
                            attributes.Add("[ERRORNAME]", jobFailure.Description);
                        }
                        // Use NotificationDetail Detail =  EndpointProtectEndpointProtectAgentInstallFail Agent Install Failed. Controller [COMPUTER] has failed to install the agent. [ERRORNAME].
                        if (install)
                        {
                            NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.SystemError,
                                                                                                 NotificationSource.System,
                                                                                                 attributes,
                                                                                                 NotificationDetail.AgentInstallFailed)
                            { DeviceGroupGuid = device.ParentGuid, DeviceName = deviceName },
                            tenantName);
                        }
                        else
                        {
                            NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.SystemError,
                                                                                                 NotificationSource.System,
                                                                                                 attributes,
                                                                                                 NotificationDetail.AgentUninstallFailed)
                            { DeviceGroupGuid = device.ParentGuid, DeviceName = deviceName },
                             tenantName);
                        }

                        break;
                    // A successful agent install raises an OperationalStatus notification carrying
                    // only the device name.
                    case AgentStatus.Installed: // or installed
                        // Use NotificationDetail Detail =  END POINT PROTECT	 Agent Install.  A Controller was installed on [COMPUTER].     
                        NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.OperationalStatus, 
                                                                                                 NotificationSource.System, 
                                                                                                 attributes, 
                                                                                                 NotificationDetail.AgentInstalled) 
                                                                                                 { DeviceGroupGuid = device.ParentGuid, DeviceName = deviceName }, 
                                                                                                 tenantName);
                        break;
                    // Uninstall raises an InformationalSummary notification and then resets every
                    // service entry on the device to NotYetInstalled.
                    case AgentStatus.NotYetInstalled:
                        // Use NotificationDetail Detail = END POINT PROTECT	 Agent Uninstalled. The Controller [COMPUTER] was uninstalled.    
                        NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.InformationalSummary, 
                                                                                            NotificationSource.System, 
                                                                                            attributes, 
                                                                                            NotificationDetail.AgentUninstalled)
                                                                                            { DeviceGroupGuid = device.ParentGuid, DeviceName = deviceName }, 
                                                                                            tenantName);
                        
                        // check if needed to switch services statuses too
                        device = csDevices.FindDeviceByName(deviceName);
                        // Stays false when the device has no service entries, and in that case
                        // SetDevices is skipped because nothing was changed.
                        bool anyStatusChanged = false;
                        foreach (var serviceStatus in device.ServiceStatuses)
                        {
                            serviceStatus.SubagentStatus = AgentStatus.NotYetInstalled;
                            anyStatusChanged = true;
                        }
                        if (anyStatusChanged)
                        {
                            PolicyCache.SetDevices(csDevices, tenantName);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Under the cache write lock, maps the service to its configuration Service value and
        /// updates that entry's subagent status. If no entry exists, a new ServiceStatus is added
        /// with the given status. The whole device list is then written back. Exceptions inside the
        /// try are logged, but the lock is taken outside it. The install flag is not read.
        /// </summary>
        private void UpdateCSDeviceServiceStatus(string tenantName, string deviceName, bool install, SEPPEUServiceType serviceType, AgentStatus subagentStatus)
        {
            using (PolicyCache.WriteLock("UpdateCSDeviceServiceStatus"))
            {
                try
                {
                    var csDevices = PolicyCache.GetDevices(tenantName);
                    var device = csDevices.FindDeviceByName(deviceName);
                    // Example: AssetTracking maps to LightAssetTracking, so its status is stored
                    // in the LightAssetTracking entry of the device.
                    var csServiceType = this.PEUService2CSService(serviceType);
                    var serviceStatus = device.ServiceStatuses.Find(item => item.Service == csServiceType);

                    if (serviceStatus != null)
                    {
                        serviceStatus.SubagentStatus = subagentStatus;
                    }
                    else
                    {
                        device.ServiceStatuses.Add(new ServiceStatus(csServiceType, false, subagentStatus));
                    }

                    PolicyCache.SetDevices(csDevices, tenantName);
                }
                catch (Exception ex)
                {
                    Logger.Error("UpdateDeviceServiceStatus: Failed with [{0}]", Category, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Only AssetTracking and PatchManagement are checked against each other; every other type
        /// returns true without touching the cache. A partner entry with
        /// InstallationFailed_OSNotSupported or Installed status counts as still using the shared
        /// subagent. The lookup is made without the cache lock.
        /// </summary>
        private bool IsOnlyServiceUsingSubagent(string tenantName, string deviceName, SEPPEUServiceType serviceType)
        {
            bool result = true;
            // A device with no status entry for the other service counts as not using it.
            if (serviceType == SEPPEUServiceType.AssetTracking || serviceType == SEPPEUServiceType.PatchManagement)
            {
                // Example: uninstalling AssetTracking while the PatchManagement entry is Installed
                // returns false, so the shared subagent stays installed.
                SEPPEUServiceType otherSubAgent = serviceType == SEPPEUServiceType.AssetTracking ? SEPPEUServiceType.PatchManagement : SEPPEUServiceType.AssetTracking;
                var device = PolicyCache.GetDevices(tenantName).FindDeviceByName(deviceName);
                var csService = this.PEUService2CSService(otherSubAgent);
                var serviceStatus = device.ServiceStatuses.Find(item => item.Service == csService);
                return serviceStatus == null ||
                            serviceStatus.SubagentStatus == AgentStatus.NotYetInstalled ||
                            serviceStatus.SubagentStatus == AgentStatus.InstallFailed;
            }
            return result;
        }

        /// <summary>
        /// Builds attributes holding the device name and the configuration service name. Example:
        /// PatchManagement gives [SERVICENAME] = "PatchManagement". The notification kind is then
        /// chosen by status and install flag. Statuses not listed send nothing. Any exception is
        /// logged and swallowed, and notifications are created without await.
        /// </summary>
        private void SendNotificationOnSubagentInstallation(string tenantName, 
                                                            string deviceName, 
                                                            bool install, 
                                                            AgentStatus agentStatus, 
                                                            SEPPEUServiceType serviceType)
        {
            try
            {
                var device = PolicyCache.GetDevices(tenantName).FindDeviceByName(deviceName);
                var service = this.PEUService2CSService(serviceType);
                Dictionary<string, string> attributes = new Dictionary<string, string> { 
                                                                { "[DEVICENAME]", deviceName }, 
                                                                { "[SERVICENAME]", service.ToString() }};

                switch (agentStatus)
                {
                    // Both failure statuses take the same path; the install flag picks the
                    // install-fail or uninstall-fail notification.
                    case AgentStatus.InstallFailed:
                    case AgentStatus.InstallationFailed_OSNotSupported:
                        // Use NotificationDetail Detail =  End Point	Protect	agent subagent install fail
                        if (install)
                        {
                            NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.SystemError,
                                                                                                NotificationSource.System,
                                                                                                attributes,
                                                                                                NotificationDetail.AgentSubagentInstallFail)
                                { DeviceGroupGuid = device.ParentGuid, DeviceName = deviceName },
                                tenantName);
                        }
                        else
                        {
                            NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.SystemError,
                                                                                                NotificationSource.System,
                                                                                                attributes,
                                                                                                NotificationDetail.AgentSubagentUninstallFail)
                                { DeviceGroupGuid = device.ParentGuid, DeviceName = deviceName },
                                tenantName);
                        }
                        break;
                    case AgentStatus.Installed: // or installed
                        // Use NotificationDetail	Detail =  End Point	Protect	Agent subagent install	Subagent [SERVICENAME] was installed on Controller [COMPUTER]
                        NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.OperationalStatus,
                                                                                            NotificationSource.System,
                                                                                            attributes,
                                                                                            NotificationDetail.AgentSubagentInstalled)
                            { DeviceGroupGuid = device.ParentGuid, DeviceName = deviceName },
                            tenantName);
                        break;
                    // Uninstall notifications are suppressed for LightAssetTracking, so removing
                    // AssetTracking, which maps to that service, raises no uninstall notice.
                    case AgentStatus.NotYetInstalled:
                        if (service != ConfigurationService.Base.Service.LightAssetTracking)
                        {
                            // Use NotificationDetail	Detail =  End Point	Protect	Agent subagent uninstall	Subagent [SERVICENAME] was uninstalled on Controller [COMPUTER]
                            NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.InformationalSummary,
                                                                                                NotificationSource.System,
                                                                                                attributes,
                                                                                                NotificationDetail.AgentSubagentUninstalled)
                                { DeviceGroupGuid = device.ParentGuid, DeviceName = deviceName },
                                tenantName);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("SendNotificationOnSubagentInstallation: Failed with [{0}]", Category, ex.ToString());
            }
        }

        /// <summary>
        /// Maps a job service type to the configuration service stored in device status entries;
        /// any value not listed falls back to Antimalware. ToJobArgs performs the reverse mapping.
        /// </summary>
        private Service PEUService2CSService(SEPPEUServiceType subagent)
        {
            Service result = Service.Antimalware;
            switch(subagent)
            {
                case SEPPEUServiceType.AssetTracking:
                    result = Service.LightAssetTracking;
                    break;
                case SEPPEUServiceType.Antivirus:
                    result = Service.Antimalware;
                    break;
                case SEPPEUServiceType.PatchManagement:
                    result = Service.PatchManagement;
                    break;
                case SEPPEUServiceType.EndpointControl:
                    result = Service.EndPointControl;
                    break;
            }
            return result;
        }

        /// <summary>
        /// AssetTracking and PatchManagement map to the same Subagents value, which matches the
        /// sharing rule in IsOnlyServiceUsingSubagent. Any other value throws instead of falling
        /// back to a default.
        /// </summary>
        private Subagents Convert(SEPPEUServiceType service)
        {
            Subagents result;
            switch (service)
            {
                case SEPPEUServiceType.Antivirus:
                    result = Subagents.Antivirus;
                    break;
                case SEPPEUServiceType.AssetTracking:
                    result = Subagents.Languard;
                    break;
                case SEPPEUServiceType.PatchManagement:
                    result = Subagents.Languard;
                    break;
                case SEPPEUServiceType.EndpointControl:
                    result = Subagents.EndPointControl;
                    break;
                default:
                    throw new Exception("Cannot find subagent for service: " + service);
            }
            return result;
        }

        /// <summary>
        /// Picks the installing or uninstalling job status for a service. Example: AssetTracking
        /// with installing false gives UninstallingAssetTracking. A type not listed keeps
        /// InstallingAV, even when uninstalling.
        /// </summary>
        private SEPJobStatus Convert(SEPPEUServiceType service, bool installing)
        {
            var result = SEPJobStatus.InstallingAV;
            switch (service)
            {
                case SEPPEUServiceType.Antivirus:
                    result = installing ? SEPJobStatus.InstallingAV : SEPJobStatus.UninstallingAV;
                    break;
                case SEPPEUServiceType.PatchManagement:
                    result = installing ? SEPJobStatus.InstallingPatchManagement : SEPJobStatus.UninstallingPatchManagement;
                    break;
                case SEPPEUServiceType.AssetTracking:
                    result = installing ? SEPJobStatus.InstallingAssetTrancking : SEPJobStatus.UninstallingAssetTracking;
                    break;
                case SEPPEUServiceType.EndpointControl:
                    result = installing ? SEPJobStatus.InstallingEndpointControl : SEPJobStatus.UninstallingEndpointControl;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns true only for a WrapperAgentException fault whose event log ID equals
        /// WinAgentRebootRequiredError, and starts the reboot before returning. Used as the
        /// AggregateException.Handle predicate, true marks that inner exception as handled. Every
        /// other exception returns false and is left alone.
        /// </summary>
        private bool HandleSubgentInstallFailure(SEPJob job, Exception ex)
        {
            bool result = false;
            FaultException<WrapperAgentException> wex = ex as FaultException<WrapperAgentException>;
            if (wex != null && wex.Detail.GetMessageEventLogID() == (int)AgentError.WinAgentRebootRequiredError)
            {

                this.OnSubagentRequireReboot(job.JobArguments);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// As an async void method, it runs synchronously up to its first await. rebootRequested is
        /// therefore already true when HandleSubgentInstallFailure returns, even though the caller
        /// does not wait for the reboot call to finish. The reboot is not forced, is given 15 for
        /// its minutes argument, and has empty header and message texts.
        /// </summary>
        private async void OnSubagentRequireReboot(SEPJobArgs args)
        {
            Logger.Info("OnSubagentRequireReboot: Subagent installation requires reboot....rebooting device [{0}] for tenant [{1}]", Category, args.DeviceName, args.TenantName);
            rebootRequested = true;
            await AgentHelper.RebootDevice(args.TenantName, args.DeviceName, false, 15, string.Empty, string.Empty);
        }

        /// <summary>
        /// Validates the job, then in the error handler makes sure the main agent is installed and
        /// walks the device's recorded services. A continuation on the handler's task turns the
        /// outcome into a health notification. An invalid job throws AgentFacadeInvalidArgument
        /// before anything is checked.
        /// </summary>
        public async Task CheckAgent(SEPJob job)
        {
            if (this.CheckJobValidity(job))
            {
                Logger.Info("CheckAgent: For [{0}] >>", Category, job.JobArguments.DeviceName);

                // The device is read once, before the handler runs, and its ServiceStatuses list
                // as read here is the one iterated below.
                var csDevices = this.PolicyCache.GetDevices(job.JobArguments.TenantName);
                var device = csDevices.FindDeviceByName(job.JobArguments.DeviceName);
                
                job.UpdateFileJobStatus(SEPJobStatus.CheckingAgent);
                
                await job.ExecuteErrorHandlerAsync(
                    async () =>
                    {
                        // first check agent
                        var agentInstalled = await InstallAgentIfRequired(job);
                        
                        // When no valid agent version can be confirmed, the services are not
                        // checked and the handler completes without error, so the health
                        // notification still reports success.
                        if (agentInstalled)
                        {
                            Logger.Info("CheckAgent: For [{0}] check for subagents", Category, job.JobArguments.DeviceName);
                            
                            // second check subagents
                            Exception lastException = null;
                            // Each service's failure is captured by its continuation instead of
                            // thrown, so one failing service does not stop the check of the
                            // others. Only the last captured exception is rethrown after the loop.
                            foreach (var service in device.ServiceStatuses)
                            {
                                // LightAssetTracking entries get a system-info refresh instead of
                                // the version and reinstall check, which ChangeServiceIfRequired
                                // does not support.
                                if (service.Service != ConfigurationService.Base.Service.LightAssetTracking)
                                {
                                    await ChangeServiceIfRequired(job, service)
                                        .ContinueWith(task =>
                                                        {
                                                            if (task.IsFaulted && task.Exception != null)
                                                            {
                                                                lastException = task.Exception;
                                                            }
                                                        });
                                }
                                else
                                {
                                    await UpdateAgentSystemInfo(job)
                                        .ContinueWith(task =>
                                                        {
                                                            if (task.IsFaulted && task.Exception != null)
                                                            {
                                                                lastException = task.Exception;
                                                            }
                                                        });
                                }
                            }

                            // Rethrows the last captured AggregateException so that the handler's
                            // task faults and the continuation below reports a failed health
                            // check.
                            if (lastException != null)
                            {
                                //giving up on this agent
                                throw lastException;
                            }
                        }
                        else
                        {
                            Logger.Warn("CheckAgent: Failed to install main agent on [{0}]", Category, job.JobArguments.DeviceName);
                        }


                    }     
                   ).ContinueWith(task =>
                                    {
                                        // The continuation does not rethrow in its faulted branch.
                                        // A failed check is reported only through the
                                        // AgentHealthFailed notification, and CheckAgent then
                                        // completes without an exception from the handler.
                                        if (!task.IsFaulted)
                                        {
                                            // must be called here so the exception inside will be triggered (if case)
                                            task.GetAwaiter().GetResult();
                                            this.SendNotificationOnAgentCheck(job.JobArguments.TenantName, job.JobArguments.DeviceName, null, AgentCheckStatus.CheckSucceeded);
                                            Logger.Info("CheckAgent: For [{0}] completed successfully <<", this.Category, job.JobArguments.DeviceName);
                                        }
                                        else
                                        {
                                            // jobFailure stays null and innerMsg stays empty when
                                            // the faulted task carries no exception, so the
                                            // failure notification then has no [ERRORNAME] entry.
                                            SEPJobFailure jobFailure = null;
                                            string innerMsg = "";
                                            if(task.Exception != null)
                                            {
                                                // Nested AggregateExceptions are unwrapped so that
                                                // the notification shows the message of the
                                                // underlying error, not the aggregate's generic
                                                // text.
                                                var realException = this.ExtractWrapperException(task.Exception);
                                                innerMsg = realException.Message;
                                                jobFailure = new SEPJobFailure(SEPJobFailureType.JobException, SEPJobFailureSource.Controller, realException.Message);
                                            }
                                            
                                            this.SendNotificationOnAgentCheck(job.JobArguments.TenantName, job.JobArguments.DeviceName, jobFailure, AgentCheckStatus.CheckFailed);
                                            Logger.Info("CheckAgent: For [{0}] completed with error({1}) <<", this.Category, job.JobArguments.DeviceName, innerMsg);
                                        }
                                    }
                    );
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.AgentFacadeInvalidArgument);
            }
        }

        /// <summary>
        /// Maps a configuration service back to a job service type and wraps it in a one-element
        /// install request for the same tenant and device. Example: LightAssetTracking gives
        /// [AssetTracking] with install true. A service not listed falls back to Antivirus.
        /// </summary>
        private SEPJobChangeServiceArgs ToJobArgs(SEPJob job, Service service)
        {
            SEPPEUServiceType serviceType = SEPPEUServiceType.Antivirus;
            switch (service)
            {
                case Service.Antimalware:
                    serviceType = SEPPEUServiceType.Antivirus;
                    break;
                case Service.PatchManagement:
                    serviceType = SEPPEUServiceType.PatchManagement;
                    break;
                case Service.LightAssetTracking:
                    serviceType = SEPPEUServiceType.AssetTracking;
                    break;
                case Service.EndPointControl:
                    serviceType = SEPPEUServiceType.EndpointControl;
                    break;
            }

            return new SEPJobChangeServiceArgs(new List<SEPPEUServiceType> { serviceType }, job.JobArguments.TenantName, job.JobArguments.DeviceName, true);
        }

        /// <summary>
        /// Builds a separate AgentChangeService job for the service and runs the matching
        /// subagent's validity check on it. Any status or failure changes from a failed check are
        /// made on newJob, not on job. LightAssetTracking, and any facade that does not have the
        /// expected type, count as valid.
        /// </summary>
        private bool IsServiceValid(SEPJob job, Service service)
        {
            bool result = true;
            var jobArgs = this.ToJobArgs(job, service);
            var newJob = new SEPJob(job)
                                {
                                    JobType = SEPJobType.AgentChangeService, 
                                    JobArguments = jobArgs
                                };
            switch (service)
            {
                case Service.Antimalware:
                    {
                        AntivirusFacade avFacade = this.GetSubagentFacade(SEPPEUServiceType.Antivirus) as AntivirusFacade;
                        if (avFacade != null) 
                        {
                            result = avFacade.CheckJobValidity(newJob);
                        }
                    }
                    break;
                case Service.PatchManagement:
                    // PatchManagement has no dedicated check here; the licensing check runs
                    // through a LightLicensingFacade set to LightAgent.
                    result = new LightLicensingFacade(SEPPEUSubAgentType.LightAgent).CheckJobValidity(newJob);
                    break;
                case Service.EndPointControl:
                {
                    EndPointControlFacade epFacade = this.GetSubagentFacade(SEPPEUServiceType.EndpointControl) as EndPointControlFacade;
                    if (epFacade != null)
                    {
                        result = epFacade.CheckJobValidity(newJob);
                    }
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// Probes the installed version first, before anything else and even for disabled services.
        /// A service that is enabled, licensed, missing a valid version and valid for the device is
        /// reinstalled and probed again. The cached service status is then brought into line with
        /// the last version seen.
        /// </summary>
        private async Task ChangeServiceIfRequired(SEPJob job, ServiceStatus service)
        {
            Logger.Info("ChangeServiceIfRequired: sanity check for service {1} on [{0}] device", Category, job.JobArguments.DeviceName, service.Service.ToString());
            // LightAssetTracking has no version probe, so it returns at once; CheckAgent sends
            // those entries to UpdateAgentSystemInfo instead.
            if (service.Service == ConfigurationService.Base.Service.LightAssetTracking)
            {
                // not supported 
                Logger.Warn("ChangeServiceIfRequired: not supported!", Category);
                return;
            }

            var jobArgs = ToJobArgs(job, service.Service);

            // The probe retries up to job.MaxRetries times, pausing for a second after each
            // attempt that does not return a valid version.
            Tuple<Version, Exception> versionCheckResult = await this.CheckSubagentServiceVersion(service.Service, job);
            if (service.Enabled)
            {
                Logger.Info("ChangeServiceIfRequired: service {0} is enabled (Licensed {1}), status {2}", Category, service.Service.ToString(), service.IsLicensed.ToString(), service.SubagentStatus.ToString());
                var version = versionCheckResult.Item1;
                // An unlicensed service with an invalid version is not reinstalled, but the status
                // step below can still change it from Installed to NotYetInstalled.
                if (service.IsLicensed && !HasValidVersion(version))
                {
                    if (IsServiceValid(job, service.Service)) 
                    {
                        Logger.Info("ChangeServiceIfRequired: proceeding with service {0} reinstallation", Category, service.Service.ToString());
                        Exception installException = null;

                        // The install exception is captured instead of propagated, so the version
                        // is always checked again. A service that reports a valid version after a
                        // failed install is treated as installed.
                        await this.InstallServicesAsync(job, jobArgs.ServicesTypes)
                            .ContinueWith(task =>
                                {
                                    if (!task.IsFaulted) 
                                    {
                                        Logger.Info("ChangeServiceIfRequired: Device [{0}]  completed {1} installation, rechecking version ...", Category, job.JobArguments.DeviceName, service.Service.ToString());
                                    }
                                    else
                                    {
                                        if (task.Exception != null)
                                        {
                                            installException = task.Exception;
                                        }
                                    }
                                });
                        versionCheckResult = await this.CheckSubagentServiceVersion(service.Service, job);
                        version = versionCheckResult.Item1;
                        // The captured install exception takes priority over the version probe's
                        // exception. When both are null, the method carries on with an invalid
                        // version and no error.
                        if (!HasValidVersion(version)) 
                        {
                            // fall back with the real exception
                            if (installException != null)
                            {
                                throw installException;
                            }
                            if(versionCheckResult.Item2 != null)
                            {
                                throw versionCheckResult.Item2;
                            }
                        }
                    }
                    else
                    {
                        Logger.Warn("ChangeServiceIfRequired: service {0} is not valid for current device/group.", Category, service.Service.ToString());
                    }
                    // versionCheckResult is a tuple, so this log shows both the version and any
                    // probe exception.
                    Logger.Info("ChangeServiceIfRequired: Device [{0}]  has {1} version {2}.", Category, job.JobArguments.DeviceName, service.Service.ToString(), versionCheckResult != null? versionCheckResult.ToString() : "null");
                }
                else
                {
                    Logger.Info("ChangeServiceIfRequired: no changes required for service {0}.", Category, service.Service.ToString());
                }

                // Example: a cached status of Installed with a final version of 0.0 becomes
                // NotYetInstalled. A status of NotYetInstalled with version 1.2 becomes Installed.
                // Matching states are left unchanged.
                if (service.SubagentStatus != AgentStatus.Installed)
                {
                    if (this.HasValidVersion(version))
                    {
                        Logger.Info("ChangeServiceIfRequired: updating service status for service {0} to Installed", Category, service.Service.ToString());
                        this.UpdateCSDeviceServiceStatus(job.JobArguments.TenantName,
                                                                job.JobArguments.DeviceName,
                                                                true,
                                                                jobArgs.ServicesTypes[0],
                                                                AgentStatus.Installed);
                    }
                }
                else
                {
                    if (!this.HasValidVersion(version))
                    {
                        Logger.Info("ChangeServiceIfRequired: updating service status for service {0} to Not installed", Category, service.Service.ToString());
                        this.UpdateCSDeviceServiceStatus(job.JobArguments.TenantName,
                                                                job.JobArguments.DeviceName,
                                                                true,
                                                                jobArgs.ServicesTypes[0],
                                                                AgentStatus.NotYetInstalled);
                    }
                }
            }
            else
            {
                Logger.Info("ChangeServiceIfRequired: service {0} is disabled", Category, service.Service.ToString());
            }
        }

        /// <summary>
        /// Returns the last probe's result as a (version, exception) pair. A successful probe
        /// clears any exception from an earlier attempt. A faulted probe gives version 0.0 with its
        /// exception.
        /// </summary>
        private async Task<Tuple<Version,Exception>> CheckSubagentServiceVersion(Service service, SEPJob job)
        {
            // Version 0.0 with no exception is also what callers see for LightAssetTracking and
            // when MaxRetries is zero or less, since no probe runs in either case.
            Tuple<Version, Exception> result = new Tuple<Version, Exception>(new Version(0,0), null);
            
            // check subagent version
            var subagent = Subagents.Languard;
            // Services not listed keep the subagent value set above.
            switch (service)
            {
                case Service.Antimalware:
                    subagent = Subagents.Antivirus;
                    break;
                case Service.PatchManagement:
                    subagent = Subagents.Languard;
                    break;
                case Service.EndPointControl:
                    subagent = Subagents.EndPointControl;
                    break;
                case Service.LightAssetTracking:
                    return result;
            }
            
            int retries = 0;
            // The post-increment allows exactly MaxRetries attempts. Example: MaxRetries 3 runs
            // attempts with retries 0, 1 and 2. If none returns a valid version, that means three
            // probes and three one-second delays, including one after the last attempt.
            while (retries++ < job.MaxRetries)
            {
                await AgentHelper.IsAgentServiceInstalled(subagent, job.JobArguments.TenantName, job.JobArguments.DeviceName)
                    .ContinueWith(
                        task =>
                        {
                            if(!task.IsFaulted)
                            {
                                // A successful probe that returns null or 0.0 is stored as is and
                                // counts as not installed by HasValidVersion, so the loop keeps
                                // trying.
                                result = new Tuple<Version, Exception>(task.GetAwaiter().GetResult(), null);
                            }
                            else
                            {
                                if (task.Exception != null)
                                {
                                    result = new Tuple<Version,Exception>(new Version(0,0), task.Exception);
                                }
                            }
                        }
                    );
                // Stops at the first attempt that returns a version above 0.0.
                if (HasValidVersion(result.Item1))
                    break;

                await Task.Delay(1000);
            }
            Logger.Info("CheckSubagentServiceVersion: Device [{0}]  returned {2} version {1}", Category, job.JobArguments.DeviceName, (result.Item1 != null)? result.Item1.ToString() : "null", subagent.ToString());
            return result;
        }

        /// <summary>
        /// Returns null when no version could be read. A fault carrying WinAgentNotInstalledError
        /// or Agent64NotInstalledError is treated as no agent installed. Any other fault is thrown
        /// from the continuation, so the await here rethrows it to the caller.
        /// </summary>
        private async Task<Version> CheckAgentVersion(SEPJob job)
        {
            Logger.Info("CheckAgentVersion: Device [{0}]  ... ", Category, job.JobArguments.DeviceName);
            // check agent version
            Version agentVersion = null;

            await AgentHelper.IsAgentInstalled(job.JobArguments.TenantName, job.JobArguments.DeviceName)
                    .ContinueWith(
                        task =>
                        {
                            if (!task.IsFaulted)
                            {
                                agentVersion = task.GetAwaiter().GetResult();
                            }
                            else
                            {
                                if (task.Exception != null)
                                {
                                    AgentError error = AgentError.UnknownAgentError;
                                    // ExtractErrorCode unwraps the AggregateException and reads
                                    // the event log ID from a WrapperAgentException fault. Faults
                                    // of other types, or without detail, are rethrown.
                                    if (ExtractErrorCode(task.Exception, out error))
                                    {
                                        if (error == AgentError.WinAgentNotInstalledError || error == AgentError.Agent64NotInstalledError)
                                        {
                                            //not installed
                                            Logger.Info("CheckAgentVersion: no agent", Category);
                                        }
                                        else
                                        {
                                            throw task.Exception;
                                        }
                                    }
                                    else 
                                    {
                                        throw task.Exception;
                                    }
                                }    
                            }
                        }
                    );
            Logger.Info("CheckAgentVersion: returned version {0}", Category, agentVersion!=null?agentVersion.ToString():"null");
            return agentVersion;
        }

        /// <summary>
        /// Returns true only when a valid agent version is found, either at once or after an
        /// install attempt. An install exception is rethrown only if the recheck still finds no
        /// valid version. A failed install followed by a valid version is ignored. An install that
        /// returns normally but leaves no version makes this return false.
        /// </summary>
        private async Task<bool> InstallAgentIfRequired(SEPJob job)
        {
            Version agentVersion = new Version(0,0);
            // Errors other than not-installed propagate from here, so no install is attempted when
            // the first probe fails for another reason.
            agentVersion = await CheckAgentVersion(job);

            if (HasValidVersion(agentVersion))
            {
                Logger.Info("InstallAgentIfRequired: Device [{0}]  has agent version {1} installed ", Category, job.JobArguments.DeviceName, agentVersion);
            }
            else
            {
                Exception installException = null;
                Logger.Info("InstallAgentIfRequired: Device [{0}]  no agent installed, proceeding with installation ", Category, job.JobArguments.DeviceName);
                // install
                await this.InstallAgentAsync(job)
                    .ContinueWith(task =>
                    {
                        Logger.Info("InstallAgentIfRequired: Device [{0}]  completed main agent installation", Category, job.JobArguments.DeviceName);
                        if (task.IsFaulted)
                        {
                            installException = task.Exception;
                        }
                });
                // and check again
                Logger.Info("InstallAgentIfRequired: rechecking version ...", Category, job.JobArguments.DeviceName);
                agentVersion = await CheckAgentVersion(job);
                if (HasValidVersion(agentVersion))
                {
                    Logger.Info("InstallAgentIfRequired: Rechecking, Device [{0}]  has agent version {1} installed ", Category, job.JobArguments.DeviceName, agentVersion);
                }
                else
                {
                    if (installException != null)
                    {
                        throw installException;
                    }
                }
            }
            return this.HasValidVersion(agentVersion);
        }

        /// <summary>
        /// Asks the device to refresh its system information; CheckAgent calls this for
        /// LightAssetTracking entries in place of a version check.
        /// </summary>
        private async Task UpdateAgentSystemInfo(SEPJob job)
        {
            Logger.Info("UpdateAgentSystemInfo: For [{0}] ", Category, job.JobArguments.DeviceName);
            await AgentHelper.UpdateAgentSystemInfo(job.JobArguments.TenantName, job.JobArguments.DeviceName);
            Logger.Info("UpdateAgentSystemInfo: completed successfully ", Category);
        }

        /// <summary>
        /// Follows InnerException for as long as the current exception is an AggregateException
        /// that has one. Example: Aggregate(Aggregate(fault)) returns the fault. A non-aggregate
        /// exception, or null, is returned unchanged. Only the first inner exception at each level
        /// is followed.
        /// </summary>
        private Exception ExtractWrapperException(Exception parentException)
        {
            if (parentException != null && parentException is AggregateException && parentException.InnerException != null)
            {
                return this.ExtractWrapperException(parentException.InnerException);
            }
            return parentException;
        }

        /// <summary>
        /// Version compares a missing build or revision as lower than zero, so 0.0.0 counts as
        /// greater than 0.0 and is valid, while null and 0.0 are not.
        /// </summary>
        private bool HasValidVersion(Version version)
        {
            return version != null && version > new Version(0, 0);
        }

        /// <summary>
        /// Sets error to the fault's event log ID, cast to AgentError, and returns true only when
        /// the unwrapped exception is a WrapperAgentException fault with non-null detail. Otherwise
        /// it returns false and leaves error at UnknownAgentError.
        /// </summary>
        private bool ExtractErrorCode(Exception parentException, out AgentError error)
        {
            bool result = false;
            error = AgentError.UnknownAgentError;
            Exception cause = ExtractWrapperException(parentException);
            if (cause != null && cause is FaultException<WrapperAgentException>)
            {
                WrapperAgentException agentEx = ((FaultException<WrapperAgentException>)cause).Detail;
                if (agentEx != null)
                {
                    error = (AgentError)agentEx.GetMessageEventLogID();
                    result = true;
                }
            }
            return result;
        }
    }
}
