/*
 * Exposes patch management as a WCF job service. Each single-device call, whether running a
 * policy, scanning for missing patches, or installing or uninstalling a patch, builds an SEPJob
 * with the matching arguments, enqueues it on the shared static job manager and returns the
 * ticket. The group calls hand PerformGroupAction a per-device delegate that reuses the
 * single-device call and catches that device's failure, so the failure is logged as a warning
 * instead of escaping the delegate. Failures outside that delegate are logged under the
 * PEUPatchManagement category and surface as a FaultException carrying a SEPPEUException.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.JobQueue;
using LANDETRO.SEP.Provisioning.Base;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace LANDETRO.SEP.Core.PEU
{
    public class PatchManagement : WCFJobService, IPatchManagement
    {
        #region Private Members

        /// <summary>
        /// Used as the trace category in Init and passed to every Logger call in this class.
        /// </summary>
        static string Category = "PEUPatchManagement";
        #endregion

        #region Constructors

        /// <summary>
        /// Relies on WCFJobService.JobManager having been assigned elsewhere before any job is
        /// enqueued.
        /// </summary>
        public PatchManagement()
        {
        }


        /// <summary>
        /// Assigns the static WCFJobService.JobManager, which changes it for every service sharing
        /// that base, not just this instance.
        /// </summary>
        public PatchManagement(IJobManager jobManager)
        {
            WCFJobService.JobManager = jobManager;
        }

        public PatchManagement(IJobManager jobManager, IPolicyCache policyCache)
        {
            WCFJobService.JobManager = jobManager;
            // Also replaces the static policy cache with a Lazy that returns the given instance,
            // so later reads of the cache through the base yield this object.
            WCFJobService.policyCache = new Lazy<IPolicyCache>(() => policyCache);
        }

        #endregion

        #region Policy APIs

        /// <summary>
        /// Sets the trace category before delegating, so base initialization runs with this
        /// service's category already in place.
        /// </summary>
        public override bool Init(string configDir)
        {
            this.TraceCategory = Category;
            return base.Init(configDir);
        }

        public override void UnInit()
        {
            base.UnInit();
        }

        /// <summary>
        /// Enqueues a RunPolicy job for one device. A SEPPEUException is wrapped in the fault
        /// without passing its message as the fault reason, unlike the scan calls; any other
        /// exception becomes a generic ExceptionOccurred fault.
        /// </summary>
        public SEPJobTicket RunPolicy(string policyGuid, string device, string tenantName)
        {
            Logger.Info("RunPolicy: >>", Category);

            SEPJobTicket ticket = null;

            try
            {
                SEPJob job = new SEPJob(SEPJobType.RunPolicy, new SEPJobPolicyArgs(policyGuid, tenantName, device));

                // enqueue job
                ticket = JobManager.EnqueueJob(job);
            }
            catch (SEPPEUException ggPEUException)
            {
                Logger.Error("RunPolicy: Failed with [{0}]", Category, ggPEUException.ToString());
                throw new FaultException<SEPPEUException>(ggPEUException);
            }
            catch (Exception e)
            {
                Logger.Error("RunPolicy: Failed with [{0}]", Category, e.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccurred));
            }

            Logger.Info("RunPolicy: Policy submitted with ID [{0}] <<", Category, ticket == null ? "null" : ticket.Id);

            return ticket;
        }
        #endregion
        #region Patch Management APIs

        /// <summary>
        /// Enqueues a DetectMissingPatches job for one device and returns its ticket. It is also
        /// the per-device step of both group scan calls, whose delegates catch the fault it throws.
        /// </summary>
        public SEPJobTicket StartScan(string device, string tenantName)
        {
            Logger.Info("StartScanMissingPatches: For Device [{0}] and Tenant [{1}] >>", Category, device, tenantName);

            SEPJobTicket ticket = null;

            try
            {
                SEPJob job = new SEPJob(SEPJobType.DetectMissingPatches, new SEPJobArgs(device, tenantName));

                // enqueue job
                ticket = JobManager.EnqueueJob(job);
            }
            catch (SEPPEUException fSepPeuException)
            {
                Logger.Error("StartScanMissingPatches: Failed with [{0}]", Category, fSepPeuException.ToString());
                throw new FaultException<SEPPEUException>(fSepPeuException, fSepPeuException.Message);
            }
            catch (Exception e)
            {
                Logger.Error("StartScanMissingPatches: Failed with [{0}]", Category, e.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccurred));
            }

            Logger.Info("StartScanMissingPatches: Scan submitted with ID [{0}] <<", Category, ticket == null ? "null" : ticket.Id);

            return ticket;
        }

        /// <summary>
        /// Scans the devices of one group and returns whatever list PerformGroupAction builds,
        /// replacing the empty list created here.
        /// </summary>
        public List<SEPJobTicket> StartGroupScanMissingPatches(string groupGuid, string tenantName)
        {
            Logger.Info("StartGroupScanMissingPatches: For Group [{0}] and Tenant [{1}] >>", Category, groupGuid, tenantName);

            List<SEPJobTicket> tickets = new List<SEPJobTicket>();

            try
            {
                // The delegate returns null for a device whose scan failed, after logging a
                // warning, so a per-device failure never reaches the outer handlers; only failures
                // from PerformGroupAction itself become faults.
                tickets = PerformGroupAction(
                  device =>
                  {
                      SEPJobTicket ticket = null;
                      try
                      {
                          ticket = StartScan(device, tenantName);
                      }
                      catch (Exception ex)
                      {
                          Logger.Warn("StartGroupScanMissingPatches: Failed with [{0}]", Category, ex.ToString());
                      }
                      return ticket;
                  }, groupGuid, tenantName);
            }
            catch (SEPPEUException fSepPeuException)
            {
                Logger.Error("StartGroupScanMissingPatches: Failed with [{0}]", Category, fSepPeuException.ToString());
                throw new FaultException<SEPPEUException>(fSepPeuException, fSepPeuException.Message);
            }
            catch (Exception e)
            {
                Logger.Error("StartGroupScanMissingPatches: Failed with [{0}]", Category, e.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccurred));
            }

            Logger.Info("StartGroupScanMissingPatches: Ticket Count [{0}] <<", Category, tickets.Count);

            return tickets;
        }


        /// <summary>
        /// Runs the one-group scan logic once per GUID and appends each group's tickets in list
        /// order.
        /// </summary>
        public List<SEPJobTicket> StartGroupsScanMissingPatches(List<string> groupGuids, string tenantName)
        {
            // A null list is logged as 0 groups, but the foreach below then throws, which the
            // general handler turns into an ExceptionOccurred fault.
            Logger.Info("StartGroupsScanMissingPatches: For Groups [{0}] and Tenant [{1}] >>", Category, groupGuids != null ? groupGuids.Count : 0, tenantName);

            List<SEPJobTicket> tickets = new List<SEPJobTicket>();

            try
            {
                // If PerformGroupAction throws for one group, the whole call faults and tickets
                // gathered for earlier groups are not returned, even though those jobs were
                // already enqueued.
                foreach (var groupId in groupGuids)
                {
                    tickets.AddRange(PerformGroupAction(
                            device =>
                            {
                                SEPJobTicket ticket = null;
                                try
                                {
                                    ticket = StartScan(device, tenantName);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Warn("StartGroupsScanMissingPatches: Failed with [{0}]", Category, ex.ToString());
                                }
                                return ticket;
                            }, groupId, tenantName));
                }
            }
            catch (SEPPEUException fSepPeuException)
            {
                Logger.Error("StartGroupsScanMissingPatches: Failed with [{0}]", Category, fSepPeuException.ToString());
                throw new FaultException<SEPPEUException>(fSepPeuException, fSepPeuException.Message);
            }
            catch (Exception e)
            {
                Logger.Error("StartGroupsScanMissingPatches: Failed with [{0}]", Category, e.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccurred));
            }

            Logger.Info("StartGroupsScanMissingPatches: Ticket Count [{0}] <<", Category, tickets.Count);

            return tickets;
        }

        /// <summary>
        /// Enqueues an InstallPatch job with true as the last argument of SEPJobChangePatchArgs;
        /// patchDigest, title and date are passed through unchanged. Unlike the scan calls, a
        /// SEPPEUException is wrapped without its message as the fault reason.
        /// </summary>
        public SEPJobTicket InstallPatch(String patchDigest, string patchTitle, DateTime patchDate, string device, string tenantName)
        {
            Logger.Info("InstallPatch: For Device [{0}] and Tenant [{1}] >>", Category, device, tenantName);

            SEPJobTicket ticket = null;

            try
            {
                SEPJob job = new SEPJob(SEPJobType.InstallPatch, new SEPJobChangePatchArgs(patchDigest, tenantName, device, patchTitle, patchDate, true));

                ticket = JobManager.EnqueueJob(job);
            }
            catch (SEPPEUException ggPEUException)
            {
                Logger.Error("InstallPatch: Failed with [{0}]", Category, ggPEUException.ToString());
                throw new FaultException<SEPPEUException>(ggPEUException);
            }
            catch (Exception e)
            {
                Logger.Error("InstallPatch: Failed with [{0}]", Category, e.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccurred));
            }

            Logger.Info("InstallPatch: InstallPatch submitted with ID [{0}] <<", Category, ticket == null ? "null" : ticket.Id);

            return ticket;
        }

        /// <summary>
        /// Applies InstallPatch to each device of the group with the same warning-and-null handling
        /// as the group scans. Unlike them, the exit log does not report a ticket count.
        /// </summary>
        public List<SEPJobTicket> InstallPatchForGroup(String patchDigest, string patchTitle, DateTime patchDate, string groupGuid, string tenantName)
        {
            Logger.Info("InstallPatchForGroup: For Group [{0}] and Tenant [{1}] >>", Category, groupGuid, tenantName);

            List<SEPJobTicket> tickets = new List<SEPJobTicket>();

            try
            {
                tickets = PerformGroupAction(
                  device =>
                  {
                      SEPJobTicket ticket = null;
                      try
                      {
                          ticket = InstallPatch(patchDigest, patchTitle, patchDate, device, tenantName);
                      }
                      catch (Exception ex)
                      {
                          Logger.Warn("InstallPatchForGroup: Failed with [{0}]", Category, ex.ToString());
                      }
                      return ticket;
                  }, groupGuid, tenantName);
            }
            catch (SEPPEUException fSepPeuException)
            {
                Logger.Error("InstallPatchForGroup: Failed with [{0}]", Category, fSepPeuException.ToString());
                throw new FaultException<SEPPEUException>(fSepPeuException, fSepPeuException.Message);
            }
            catch (Exception e)
            {
                Logger.Error("InstallPatchForGroup: Failed with [{0}]", Category, e.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccurred));
            }

            Logger.Info("InstallPatchForGroup: <<", Category);

            return tickets;
        }

        /// <summary>
        /// Enqueues the same InstallPatch job type as InstallPatch; the only difference from it is
        /// the false last argument to SEPJobChangePatchArgs.
        /// </summary>
        public SEPJobTicket UninstallPatch(String patchDigest, string patchTitle, DateTime patchDate, string device, string tenantName)
        {
            Logger.Info("UninstallPatch: For Device [{0}] and Tenant [{1}] >>", Category, device, tenantName);

            SEPJobTicket ticket = null;

            try
            {
                SEPJob job = new SEPJob(SEPJobType.InstallPatch, new SEPJobChangePatchArgs(patchDigest, tenantName, device, patchTitle, patchDate, false));

                ticket = JobManager.EnqueueJob(job);
            }
            catch (SEPPEUException ggPEUException)
            {
                Logger.Error("UninstallPatch: Failed with [{0}]", Category, ggPEUException.ToString());
                throw new FaultException<SEPPEUException>(ggPEUException);
            }
            catch (Exception e)
            {
                Logger.Error("UninstallPatch: Failed with [{0}]", Category, e.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccurred));
            }

            Logger.Info("UninstallPatch: InstallPatch submitted with ID [{0}] <<", Category, ticket == null ? "null" : ticket.Id);

            return ticket;
        }

        /// <summary>
        /// Applies UninstallPatch to each device of the group through PerformGroupAction. A failing
        /// device is logged as a warning and yields null rather than faulting the whole call.
        /// </summary>
        public List<SEPJobTicket> UninstallPatchForGroup(String patchDigest, string patchTitle, DateTime patchDate, string groupGuid, string tenantName)
        {
            Logger.Info("UninstallPatchForGroup: For Group [{0}] and Tenant [{1}] >>", Category, groupGuid, tenantName);

            List<SEPJobTicket> tickets = new List<SEPJobTicket>();

            try
            {
                tickets = PerformGroupAction(
                  device =>
                  {
                      SEPJobTicket ticket = null;
                      try
                      {
                          ticket = UninstallPatch(patchDigest, patchTitle, patchDate, device, tenantName);
                      }
                      catch (Exception ex)
                      {
                          Logger.Warn("UninstallPatchForGroup: Failed with [{0}]", Category, ex.ToString());
                      }
                      return ticket;
                  }, groupGuid, tenantName);
            }
            catch (SEPPEUException fSepPeuException)
            {
                Logger.Error("UninstallPatchForGroup: Failed with [{0}]", Category, fSepPeuException.ToString());
                throw new FaultException<SEPPEUException>(fSepPeuException, fSepPeuException.Message);
            }
            catch (Exception e)
            {
                Logger.Error("UninstallPatchForGroup: Failed with [{0}]", Category, e.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccurred));
            }

            Logger.Info("UninstallPatchForGroup: <<", Category);

            return tickets;
        }

        #endregion
    }
}
