using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Base.Utility;
using LANDETRO.SEP.Core.PEU.Facade;
using LANDETRO.SEP.Core.PEU.JobQueue;

namespace LANDETRO.SEP.Core.PEU
{
    /// <summary>
    /// Each call of the contract queues one job per device and returns its ticket; the work itself
    /// runs later through the shared JobManager.
    /// </summary>
    public class Antivirus : WCFJobService, IAntivirus, IDisposable
    {
        /// <summary>
        /// Passed as the log category on every Logger call in this class.
        /// </summary>
        private static string Category = "PEUAntivirus";

        /// <summary>
        /// Both facades are assigned on a background task started by Init, so they stay null until
        /// that task has run.
        /// </summary>
        private AntivirusFacade antivirusFacade;
        private AntivirusEventsFacade antivirusSettingsFacade;

        /// <summary>
        /// The facades are built on a LongRunning task so that Init returns without waiting for
        /// device caching. base.Init runs straight away, so requests can arrive before the facades
        /// or the cache handlers exist.
        /// </summary>
        public override bool Init(string configDir)
        {
            //We do caching of device thus services we are starting off here
            Task.Factory.StartNew(() =>
            {
                antivirusFacade = new AntivirusFacade();
                antivirusSettingsFacade = new AntivirusEventsFacade();

                // The handlers are attached only after both facades exist. Policy and device
                // changes raised before this point do not reach OnPoliciesChanged or
                // OnDevicesChanged.
                antivirusSettingsFacade.PolicyCache.PoliciesChangedGrouped +=
                    antivirusSettingsFacade.OnPoliciesChanged;
                antivirusSettingsFacade.PolicyCache.DevicesChanged +=
                    antivirusSettingsFacade.OnDevicesChanged;
            }, TaskCreationOptions.LongRunning);

            // This does not wait for the task above. A failure inside that task does not surface
            // here.
            return base.Init(configDir);
        }

        public Antivirus()
        {

        }

        /// <summary>
        /// JobManager is a static member of WCFJobService, so setting it here changes it for every
        /// service instance, not just this one.
        /// </summary>
        public Antivirus(JobQueue.IJobManager jobManager)
        {
            WCFJobService.JobManager = jobManager;
        }

        /// <summary>
        /// The given cache is wrapped in a Lazy that only returns the instance. This replaces the
        /// shared static policyCache for all instances.
        /// </summary>
        public Antivirus(JobQueue.IJobManager jobManager, IPolicyCache policyCache)
        {
            WCFJobService.JobManager = jobManager;
            WCFJobService.policyCache = new Lazy<IPolicyCache>(() => policyCache);
        }

        /// <summary>
        /// The Run Policy Quick Scan
        /// </summary>
        /// <param name="deviceName">The device name</param>
        /// <param name="tenantName">The tenant name</param>
        /// <returns>A Job Ticket <see cref="SEPJobTicket"/></returns>
        public SEPJobTicket RunPolicyQuickScan(string deviceName, string tenantName)
        {
            // The ticket stays null if EnqueueJob returns null. The log line below prints "null"
            // in that case, and null is what the caller gets back.
            SEPJobTicket jobTicket = null;
            try
            {
                //Create the job to be submitted
                var sepJob = new SEPJob(SEPJobType.RunPolicyQuickScan,
                    new SEPJobArgs(deviceName, tenantName));
                // The ticket comes from EnqueueJob. This method does not wait for the scan to run
                // or finish.
                jobTicket = JobManager.EnqueueJob(sepJob);
            }
            catch (SEPPEUException ex)
            {
                // A SEPPEUException is passed to the client as the fault detail, and its own
                // message becomes the fault reason.
                Logger.Error("RunPolicyQuickScan: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                // Any other exception is logged in full here. The client only sees a generic
                // ServerInternalError fault, with none of the original details.
                Logger.Error("RunPolicyQuickScan: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ServerInternalError));
            }

            Logger.Info("RunPolicyQuickScan: Job submitted with ID [{0}] <<", Category, jobTicket == null ? "null" : jobTicket.Id);

            return jobTicket;
        }

        /// <summary>
        /// The Quick Scan
        /// </summary>
        /// <param name="deviceName">The device name</param>
        /// <param name="tenantName">The tenant name</param>
        /// <returns>A Job Ticket <see cref="SEPJobTicket"/></returns>
        public SEPJobTicket QuickScan(string deviceName, string tenantName)
        {
            // QuickScan uses the same enqueue and fault rules as RunPolicyQuickScan. Only the job
            // type differs.
            SEPJobTicket jobTicket = null;
            try
            {
                //Create the job to be submitted
                var sepJob = new SEPJob(SEPJobType.QuickScan,
                    new SEPJobArgs(deviceName, tenantName));
                jobTicket = JobManager.EnqueueJob(sepJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("QuickScan: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("QuickScan: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ServerInternalError));
            }

            Logger.Info("QuickScan: Job submitted with ID [{0}] <<", Category, jobTicket == null ? "null" : jobTicket.Id);

            return jobTicket;
        }

        /// <summary>
        /// The Run Policy Full Scan
        /// </summary>
        /// <param name="deviceName">The device name</param>
        /// <param name="tenantName">The tenant name</param>
        /// <returns>A Job Ticket <see cref="SEPJobTicket"/></returns>
        public SEPJobTicket RunPolicyFullScan(string deviceName, string tenantName)
        {
            // Same pattern with the RunPolicyFullScan job type.
            SEPJobTicket jobTicket = null;
            try
            {
                //Create the job to be submitted
                var sepJob = new SEPJob(SEPJobType.RunPolicyFullScan,
                    new SEPJobArgs(deviceName, tenantName));
                jobTicket = JobManager.EnqueueJob(sepJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("RunPolicyFullScan: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("RunPolicyFullScan: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ServerInternalError));
            }

            Logger.Info("RunPolicyFullScan: Job submitted with ID [{0}] <<", Category, jobTicket == null ? "null" : jobTicket.Id);

            return jobTicket;
        }

        /// <summary>
        /// The Full Scan
        /// </summary>
        /// <param name="deviceName">The device name</param>
        /// <param name="tenantName">The tenant name</param>
        /// <returns>A Job Ticket <see cref="SEPJobTicket"/></returns>
        public SEPJobTicket FullScan(string deviceName, string tenantName)
        {
            // Same pattern with the FullScan job type.
            SEPJobTicket jobTicket = null;
            try
            {
                //Create the job to be submitted
                var sepJob = new SEPJob(SEPJobType.FullScan,
                    new SEPJobArgs(deviceName, tenantName));
                jobTicket = JobManager.EnqueueJob(sepJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("FullScan: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("FullScan: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ServerInternalError));
            }

            Logger.Info("FullScan: Job submitted with ID [{0}] <<", Category, jobTicket == null ? "null" : jobTicket.Id);

            return jobTicket;
        }
        

        /// <summary>
        /// The Update Definitions
        /// </summary>
        /// <param name="deviceName">The device name</param>
        /// <param name="tenantName">The tenant name</param>
        /// <returns>A Job Ticket <see cref="SEPJobTicket"/></returns>
        public SEPJobTicket UpdateDefinitions(string deviceName, string tenantName)
        {
            // This start line is logged before the job is built, so it appears even when
            // enqueueing fails.
            Logger.Info("UpdateDefinitions: Starting Daldario definition update for tenant {0} and device {1}.",
                Category, tenantName, deviceName);

            SEPJobTicket jobTicket = null;
            try
            {
                //Create the job to be submitted
                var sepJob = new SEPJob(SEPJobType.UpdateDefinitions,
                    new SEPJobArgs(deviceName, tenantName));
                jobTicket = JobManager.EnqueueJob(sepJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("UpdateDefinitions: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("UpdateDefinitions: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ServerInternalError));
            }

            Logger.Info("UpdateDefinitions: Job submitted with ID [{0}] <<", Category, jobTicket == null ? "null" : jobTicket.Id);

            return jobTicket;
        }

        /// <summary>
        /// Perform a quick scan against a device endpoint
        /// </summary>
        /// <param name="deviceNames">List of all Device Endpoints</param>
        /// <param name="tenantName">The CE Customer Guid</param>
        /// <returns>A list of Job Tickets</returns>
        public List<SEPJobTicket> QuickScan(List<string> deviceNames, string tenantName)
        {
            // This overload calls the single-device QuickScan once for each name, in list order.
            Logger.Info("QuickScan: Tenant [{0}] >>", Category, tenantName);
            
            var ticketList = new List<SEPJobTicket>();
            //Iterate through all devices and peform a quick scan on each
            try
            {
                // If deviceNames is null, foreach throws. That exception is caught below and sent
                // as ServerInternalError. An empty list returns an empty ticket list.
                foreach (var device in deviceNames)
                {
                    Logger.Info("QuickScan: Device [{0}]", Category, device);
                    // The first device that fails stops the loop. Jobs already queued for earlier
                    // devices stay queued, but their tickets are not returned, because the whole
                    // call ends in a fault.
                    ticketList.Add(QuickScan(device, tenantName));
                }
            }
            catch (Exception ex)
            {
                // Even if the inner call threw a FaultException carrying a specific
                // SEPPEUException, it is replaced here with ServerInternalError. The original is
                // kept only in the log.
                Logger.Error("QuickScan: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ServerInternalError));
            }

            Logger.Info("QuickScan: Ticket Count [{0}] <<", Category, ticketList.Count);
            return ticketList;
        }

        /// <summary>
        /// Perform a quick scan against a group
        /// </summary>
        /// <param name="groupGuid">The Group Guid</param>
        /// <param name="tenantName">The CE Customer Guid</param>
        /// <returns>A list of Job Tickets</returns>
        public List<SEPJobTicket> QuickGroupScan(string groupGuid, string tenantName)
        {
            Logger.Info("QuickGroupScan: For Group [{0}] and Tenant [{1}] >>", Category, groupGuid, tenantName);

            // PerformGroupAction runs the lambda for the devices of the group. Each device's error
            // is caught inside the lambda, so one failing device does not stop the rest.
            var ticketList =
                PerformGroupAction((device) => 
                {
                    // A device whose enqueue fails gives back null instead of a ticket. That
                    // failure is only logged as a warning, not reported to the client.
                    SEPJobTicket ticket = null;
                    try
                    {
                        ticket = QuickScan(device, tenantName);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warn("QuickGroupScan: Failed with [{0}]", Category, ex.ToString());
                    }
                    return ticket;
                }, groupGuid, tenantName);

            // The count comes from what PerformGroupAction returns, so it can include entries for
            // failed devices.
            Logger.Info("QuickGroupScan: Ticket Count [{0}] <<", Category, ticketList.Count);
            return ticketList;
        }

        /// <summary>
        /// Perform a quick scan against the devices of multiple groups
        /// </summary>
        /// <param name="groupGuids">List of all Group Guids</param>
        /// <param name="tenantName">The CE Customer Guid</param>
        /// <returns>A list of Job Tickets</returns>
        public List<SEPJobTicket> QuickGroupScan(List<string> groupGuids, string tenantName)
        {
            Logger.Info("QuickGroupScan: Tenant [{0}] >>", Category, tenantName);

            // Tickets from all the groups are collected into this one flat list, in the order of
            // the groups.
            List<SEPJobTicket> ticketList = new List<SEPJobTicket>();
            //Iterate through all groups and peform a quick scan one each device within the group
            try
            {
                // A failure on one device is absorbed inside the lambda. Only an exception from
                // PerformGroupAction itself, or a null groupGuids, reaches the catch below and
                // ends the whole call.
                foreach (var group in groupGuids)
                {
                    Logger.Info("QuickGroupScan: Group [{0}]", Category, group);

                    // The tenant name is passed both to the group lookup and to each device scan,
                    // so every job is queued under the same tenant.
                    ticketList.AddRange(PerformGroupAction((device) => 
                    {
                        SEPJobTicket ticket = null;
                        try
                        {
                            ticket = QuickScan(device, tenantName);
                        }
                        catch (Exception ex)
                        {
                            Logger.Warn("QuickGroupScan: Failed with [{0}]", Category, ex.ToString());
                        }
                        return ticket;
                    }, group, tenantName));
                }
            }
            catch (Exception ex)
            {
                // Any tickets collected from earlier groups are discarded when this fault is
                // thrown. Their jobs remain queued.
                Logger.Error("QuickGroupScan: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ServerInternalError));
            }

            Logger.Info("QuickGroupScan: Ticket Count [{0}] <<", Category, ticketList.Count);
            return ticketList;
        }

        /// <summary>
        /// Perform a full scan against multiple devices
        /// </summary>
        /// <param name="deviceNames">List of all Device Endpoints</param>
        /// <param name="tenantName">The CE Customer Guid</param>
        /// <returns>A list of Job Ticket</returns>
        public List<SEPJobTicket> FullScan(List<string> deviceNames, string tenantName)
        {
            Logger.Info("FullScan: Tenant [{0}] >>", Category, tenantName);
            // This works the same way as the list overload of QuickScan: it stops at the first
            // failure and returns a fault in place of the partial list.
            var ticketList = new List<SEPJobTicket>();

                //Iterate through all devices and peform a full scan on each
                try
                {
                    foreach (var device in deviceNames)
                    {
                        Logger.Info("FullScan: Device [{0}]", Category, device);
                        ticketList.Add(FullScan(device, tenantName));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("FullScan: Failed with [{0}]", Category, ex.ToString());

                    //Rethrow but tagged with fault contract exception
                    throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ServerInternalError));
                }

            Logger.Info("FullScan: Ticket Count [{0}] <<", Category, ticketList.Count);
            return ticketList;
        }

        /// <summary>
        /// Perform a full scan against a group of devices
        /// </summary>
        /// <param name="groupGuids">List of all group Guids</param>
        /// <param name="tenantName">The CE Customer Guid</param>
        /// <returns>A list of Job Ticket</returns>
        public List<SEPJobTicket> FullGroupScan(List<string> groupGuids, string tenantName)
        {
            Logger.Info("FullGroupScan: Tenant [{0}] >>", Category, tenantName);

            // This works the same way as the list overload of QuickGroupScan, but each device gets
            // a FullScan job.
            List<SEPJobTicket> ticketList = new List<SEPJobTicket>();
            //Iterate through all groups and peform a full scan on each device within the group
            try
            {
                foreach (var group in groupGuids)
                {
                    Logger.Info("FullGroupScan: Group [{0}]", Category, group);

                    // Each device's failure becomes a null entry plus a warning. It does not fault
                    // the call.
                    ticketList.AddRange(PerformGroupAction((device) => 
                    {
                        SEPJobTicket ticket = null;
                        try
                        {
                            ticket = FullScan(device, tenantName);
                        }
                        catch (Exception ex)
                        {
                            Logger.Warn("FullGroupScan: Failed with [{0}]", Category, ex.ToString());
                        }
                        return ticket;
                    }, group, tenantName));
                }
            }
            catch (Exception ex)
            {
                Logger.Error("FullGroupScan: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ServerInternalError));
            }

            Logger.Info("FullGroupScan: Ticket Count [{0}] <<", Category, ticketList.Count);
            return ticketList;
        }

        /// <summary>
        /// Perform a full scan against a group of devices
        /// </summary>
        /// <param name="groupGuid">The group Guid</param>
        /// <param name="tenantName">The CE Customer Guid</param>
        /// <returns>A list of Job Ticket</returns>
        public List<SEPJobTicket> FullGroupScan(string groupGuid, string tenantName)
        {
            // This single-group overload has no outer catch, so an exception from
            // PerformGroupAction reaches WCF without being mapped to a SEPPEUException fault.
            Logger.Info("FullGroupScan: For Group [{0}] and Tenant [{1}] >>", Category, groupGuid, tenantName);

            var ticketList = new List<SEPJobTicket>();
            // The list from PerformGroupAction becomes the result.
            ticketList = PerformGroupAction((device) => 
            {
                    SEPJobTicket ticket = null;
                    try
                    {
                        ticket = FullScan(device, tenantName);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warn("FullGroupScan: Failed with [{0}]", Category, ex.ToString());
                    }
                    return ticket;
            }, groupGuid, tenantName);

            Logger.Info("FullGroupScan: Ticket Count [{0}] <<", Category, ticketList.Count);
            return ticketList;
        }

        /// <summary>
        /// Perform a update definition against multiple device endpoints
        /// </summary>
        /// <param name="deviceNames">List of all Device Endpoints</param>
        /// <param name="tenantName">The CE Customer Guid</param>
        /// <returns>A list of Job Ticket</returns>
        public List<SEPJobTicket> UpdateDefinitions(List<string> deviceNames, string tenantName)
        {
            Logger.Info("UpdateDefinitions: Tenant [{0}] >>", Category, tenantName);
            // This stops at the first failing device, the same as the other device-list overloads.
            var ticketList = new List<SEPJobTicket>();

                //Iterate through all devices and peform a definition update on each
                try
                {
                    foreach (var device in deviceNames)
                    {
                        Logger.Info("UpdateDefinitions: Device [{0}]", Category, device);
                        ticketList.Add(UpdateDefinitions(device, tenantName));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("UpdateDefinitions: Failed with [{0}]", Category, ex.ToString());

                    //Rethrow but tagged with fault contract exception
                    throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ServerInternalError));
                }

            Logger.Info("UpdateDefinitions: Ticket Count [{0}] <<", Category, ticketList.Count);
            return ticketList;
        }

        /// <summary>
        /// Perform a update definition against all endpoints within the group
        /// </summary>
        /// <param name="groupGuid">The group Guid</param>
        /// <param name="tenantName">The CE Customer Guid</param>
        /// <returns>A list of Job Ticket</returns>
        public List<SEPJobTicket> UpdateGroupDefinitions(string groupGuid, string tenantName)
        {
            // Like the single-group FullGroupScan, this has no outer catch around
            // PerformGroupAction.
            Logger.Info("UpdateGroupDefinitions: For Group [{0}] and Tenant [{1}] >>", Category, groupGuid, tenantName);

            var ticketList = new List<SEPJobTicket>();
            ticketList = PerformGroupAction((device) => 
            {
                SEPJobTicket ticket = null;
                try
                {
                    ticket = UpdateDefinitions(device, tenantName);
                }
                catch (Exception ex)
                {
                    Logger.Warn("UpdateGroupDefinitions: Failed with [{0}]", Category, ex.ToString());
                }
                return ticket;
            }, groupGuid, tenantName);

            Logger.Info("UpdateGroupDefinitions: Ticket Count [{0}] <<", Category, ticketList.Count);
            return ticketList;
        }

        /// <summary>
        /// Perform a update definitions on all device within the list of groups
        /// </summary>
        /// <param name="groupGuids">List of all Group Guids</param>
        /// <param name="tenantName">The CE Customer Guid</param>
        /// <returns>A list of Job Ticket</returns>
        public List<SEPJobTicket> UpdateGroupDefinitions(List<string> groupGuids, string tenantName)
        {
            Logger.Info("UpdateGroupDefinitions: Tenant [{0}] >>", Category, tenantName);

            // Tickets from all groups are gathered in group order. A fault from a later group
            // drops the tickets collected so far.
            var ticketList = new List<SEPJobTicket>();
            //Iterate through all groups and peform a definition update on each device within the group
            try
            {
                foreach (var group in groupGuids)
                {
                    Logger.Info("UpdateGroupDefinitions: Group [{0}]", Category, group);

                    ticketList.AddRange(PerformGroupAction((device) => 
                    {
                        SEPJobTicket ticket = null;
                        try
                        {
                            ticket = UpdateDefinitions(device, tenantName);
                        }
                        catch (Exception ex)
                        {
                            Logger.Warn("UpdateGroupDefinitions: Failed with [{0}]", Category, ex.ToString());
                        }
                        return ticket;
                    }, group, tenantName));
                }
            }
            catch (Exception ex)
            {
                Logger.Error("UpdateGroupDefinitions: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ServerInternalError));
            }

            Logger.Info("UpdateGroupDefinitions: Ticket Count [{0}] <<", Category, ticketList.Count);
            return ticketList;
        }

        /// <summary>
        /// Rescan a threat
        /// </summary>
        /// <param name="deviceName">The device name</param>
        /// <param name="tenantName">The tenant name</param>
        /// <param name="daldarioId">The threat id from daldario</param>
        /// <param name="avListType"><see cref="AVListType"/></param>
        /// <returns>The jobTicket</returns>
        public SEPJobTicket Rescan(string deviceName, string tenantName, string daldarioId, Base.Antivirus.AVType avListType)
        {
            // Rescan, Restore and Delete all carry the threat id and list type in a SEPAVJobArgs,
            // not in a plain SEPJobArgs.
            SEPJobTicket jobTicket = null;
            try
            {
                //Create the job to be submitted
                var sepJob = new SEPJob(SEPJobType.Rescan,
                    new SEPAVJobArgs(deviceName, tenantName, daldarioId, avListType.ConvertToAVListType()));
                jobTicket = JobManager.EnqueueJob(sepJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("Rescan: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("Rescan: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ServerInternalError));
            }

            Logger.Info("Rescan: Job submitted with ID [{0}] <<", Category, jobTicket == null ? "null" : jobTicket.Id);

            return jobTicket;
        }

        /// <summary>
        /// Restore a final threat
        /// </summary>
        /// <param name="deviceName">The device name</param>
        /// <param name="tenantName">The tenant name</param>
        /// <param name="daldarioId">The threat id from daldario</param>
        /// <param name="avListType"><see cref="AVListType"/></param>
        /// <returns>The jobTicket</returns>
        public SEPJobTicket Restore(string deviceName, string tenantName, string daldarioId, Base.Antivirus.AVType avListType)
        {
            // Restore queues the job with the same threat id and list-type conversion as Rescan.
            SEPJobTicket jobTicket = null;
            try
            {
                //Create the job to be submitted
                var sepJob = new SEPJob(SEPJobType.Restore,
                    new SEPAVJobArgs(deviceName, tenantName, daldarioId, avListType.ConvertToAVListType()));
                jobTicket = JobManager.EnqueueJob(sepJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("Restore: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("Restore: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ServerInternalError));
            }

            Logger.Info("Restore: Job submitted with ID [{0}] <<", Category, jobTicket == null ? "null" : jobTicket.Id);

            return jobTicket;
        }

        /// <summary>
        /// Delete a threat
        /// </summary>
        /// <param name="deviceName">The device name</param>
        /// <param name="tenantName">The tenant name</param>
        /// <param name="daldarioId">The threat id from daldario</param>
        /// <param name="avListType"><see cref="AVListType"/></param>
        /// <returns>The jobTicket</returns>
        public SEPJobTicket Delete(string deviceName, string tenantName, string daldarioId, Base.Antivirus.AVType avListType)
        {
            // Delete queues the job with the same threat id and list-type conversion as Rescan.
            SEPJobTicket jobTicket = null;
            try
            {
                //Create the job to be submitted
                var sepJob = new SEPJob(SEPJobType.Delete,
                    new SEPAVJobArgs(deviceName, tenantName, daldarioId, avListType.ConvertToAVListType()));
                jobTicket = JobManager.EnqueueJob(sepJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("Delete: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("Delete: Failed with [{0}]", Category, ex.ToString());

                //Rethrow but tagged with fault contract exception
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ServerInternalError));
            }

            Logger.Info("Delete: Job submitted with ID [{0}] <<", Category, jobTicket == null ? "null" : jobTicket.Id);

            return jobTicket;
        }
        /// <summary>
        /// Only antivirusFacade is disposed here. The null check covers Dispose being called before
        /// the task started in Init has assigned it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && antivirusFacade != null)
            {
                antivirusFacade.Dispose();
            }
        }
        /// <summary>
        /// GC.SuppressFinalize follows the standard dispose pattern. Derived types can override
        /// Dispose(bool) to add their own cleanup.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
