/*
 * Forwards job requests from the gateway UI to remote PEU WCF services: job listing and deletion,
 * patch install, uninstall and scans, device reboot, shutdown, agent checks and messages, and
 * antivirus jobs. Most methods first check the static test mock and return its delegate's result
 * when that delegate is set. Otherwise they hand a closure to SingletonManagement.RemoteFuncCall
 * or RemoteActionCall along with the authentication callback given at construction. Inside the
 * closure a new forms-authenticated SEPClient for IJob, IPatchManagement, IAgent or IAntivirus is
 * created, used for one call and disposed, so instances keep no connection between calls.
 */
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Base.Antivirus;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Web;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class RemoteJobManager : IDisposable
    {
        /// <summary>
        /// Handed to SingletonManagement with every remote call; RemoteLicensingInfo passes null in
        /// the same position.
        /// </summary>
        private System.Func<bool> AuthenticateCallback;
        /// <summary>
        /// Sent as the job-type filter argument of both GetAllJobs and GetAllDetailedJobs, so
        /// automatic patch install and uninstall jobs are named for exclusion in each listing
        /// request.
        /// </summary>
        private SEPJobType[] ExcludedJobTypes = new[] { SEPJobType.AutomaticInstallPatch, SEPJobType.AutomaticUninstallPatch };
        private const string Instance = "Instance_PR";
        private const string RemoteObj = "PRRemote";
        /// <summary>
        /// Static, so one mock set by SetupMocksForUnitTests affects every RemoteJobManager
        /// instance and every thread in the process until it is replaced; passing null restores
        /// real service calls.
        /// </summary>
        private static MockRemoteJobManger _mockObj;

        internal static void SetupMocksForUnitTests(MockRemoteJobManger mockObj)
        {
            _mockObj = mockObj;
        }

        /// <summary>
        /// Only stores the callback; no client is created until a method is called.
        /// </summary>
        public RemoteJobManager(System.Func<bool> authenticateCallback)
        {
            this.AuthenticateCallback = authenticateCallback;
        }

        /// <summary>
        /// Empty because every method creates and disposes its own SEPClient. Declared explicitly,
        /// so it is reachable only through an IDisposable reference such as a using statement.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// Despite its name, returns a new instance on every call. Inside an ASP.NET request it
        /// first points the process-wide WCFEnvironment.ClientSettingsPath at the Settings folder
        /// under the application root, for example a PhysicalApplicationPath of C:\site\ gives
        /// C:\site\Settings; with no request the path is left as it was.
        /// </summary>
        public static LANDETRO.SEP.UI.Gateway.Communication.RemoteJobManager Singleton(System.Func<bool> authenticateCallback)
        {
            // Both checks are needed because HttpContext.Current is null when no request is
            // active, and Path.Combine needs a non-null root.
            if ((System.Web.HttpContext.Current != null) && (System.Web.HttpContext.Current.Request.PhysicalApplicationPath != null))
            {
                LANDETRO.Common.WCF.Base.WCFEnvironment.ClientSettingsPath = System.IO.Path.Combine(System.Web.HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
            }
            return new LANDETRO.SEP.UI.Gateway.Communication.RemoteJobManager(authenticateCallback);
        }

        /// <summary>
        /// Deletes the given tickets through IJob. With a mock delegate set, only the delegate runs
        /// and the tickets are sent nowhere. Uses RemoteActionCall because nothing is returned.
        /// </summary>
        public void DeleteJobs(IList<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> ticket)
        {
            if ((_mockObj != null) && (_mockObj.MockDeleteJobs != null))
            {
                _mockObj.MockDeleteJobs();
            }
            else
            {
                SingletonManagement.RemoteActionCall(delegate () {
                    // The using block disposes the client even when the service call throws, so
                    // every attempt works with a fresh client.
                    using (LANDETRO.SEP.WCF.Client.SEPClient<IJob, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IJob, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                    {
                        client.Client.DeleteJobs(ticket);
                    }
                }, this.AuthenticateCallback);
            }
        }

        /// <summary>
        /// Returns jobs keyed by their tickets as the IJob service reports them, passing
        /// ExcludedJobTypes as the filter.
        /// </summary>
        public Dictionary<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket, LANDETRO.SEP.Core.PEU.Base.SEPJob> GetAllDetailedJobs()
        {
            if ((_mockObj != null) && (_mockObj.MockGetAllDetailedJobs != null))
            {
                return _mockObj.MockGetAllDetailedJobs();
            }
            return SingletonManagement.RemoteFuncCall<Dictionary<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket, LANDETRO.SEP.Core.PEU.Base.SEPJob>>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IJob, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IJob, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    // The dictionary from the service is returned with no further filtering on
                    // this side.
                    Dictionary<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket, LANDETRO.SEP.Core.PEU.Base.SEPJob> dataFromCurrentSession = client.Client.GetAllDetailedJobs(ExcludedJobTypes);
                    return dataFromCurrentSession;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Same request and exclusion list as GetAllDetailedJobs, but only the tickets come back,
        /// without job details.
        /// </summary>
        public List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> GetAllJobs()
        {
            if ((_mockObj != null) && (_mockObj.MockGetAllJobs != null))
            {
                return _mockObj.MockGetAllJobs();
            }
            return SingletonManagement.RemoteFuncCall<List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IJob, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IJob, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> dataFromCurrentSession = client.Client.GetAllJobs(ExcludedJobTypes);
                    return dataFromCurrentSession;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Asks the patch service to uninstall one patch, identified by digest, title and date,
        /// from a single device in the given tenant, and returns the ticket of the created job.
        /// </summary>
        public LANDETRO.SEP.Core.PEU.Base.SEPJobTicket UninstallPatch(string patchDigest, string patchTitle, DateTime patchDate, string device, string tenantName)
        {
            if ((_mockObj != null) && (_mockObj.MockUninstallPatch != null))
            {
                return _mockObj.MockUninstallPatch();
            }
            return SingletonManagement.RemoteFuncCall<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IPatchManagement, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IPatchManagement, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    LANDETRO.SEP.Core.PEU.Base.SEPJobTicket ticket2 = client.Client.UninstallPatch(patchDigest, patchTitle, patchDate, device, tenantName);
                    return ticket2;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Group form of UninstallPatch: the target is a group GUID instead of a device name, and a
        /// list of tickets comes back instead of one.
        /// </summary>
        public List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> UninstallPatchForGroup(string patchDigest, string patchTitle, DateTime patchDate, string groupGuid, string tenantName)
        {
            if ((_mockObj != null) && (_mockObj.MockUninstallPatchForGroup != null))
            {
                return _mockObj.MockUninstallPatchForGroup();
            }
            return SingletonManagement.RemoteFuncCall<List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IPatchManagement, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IPatchManagement, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> ticket2 = client.Client.UninstallPatchForGroup(patchDigest, patchTitle, patchDate, groupGuid, tenantName);
                    return ticket2;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Install counterpart of UninstallPatch, passing the same five arguments in the same order
        /// to IPatchManagement.InstallPatch.
        /// </summary>
        public LANDETRO.SEP.Core.PEU.Base.SEPJobTicket InstallPatch(string patchDigest, string patchTitle, DateTime patchDate, string device, string tenantName)
        {
            if ((_mockObj != null) && (_mockObj.MockInstallPatch != null))
            {
                return _mockObj.MockInstallPatch();
            }
            return SingletonManagement.RemoteFuncCall<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IPatchManagement, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IPatchManagement, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    LANDETRO.SEP.Core.PEU.Base.SEPJobTicket ticket2 = client.Client.InstallPatch(patchDigest, patchTitle, patchDate, device, tenantName);
                    return ticket2;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Install counterpart of UninstallPatchForGroup, returning the ticket list from
        /// IPatchManagement.InstallPatchForGroup.
        /// </summary>
        public List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> InstallPatchForGroup(string patchDigest, string patchTitle, DateTime patchDate, string groupGuid, string tenantName)
        {
            if ((_mockObj != null) && (_mockObj.MockInstallPatchForGroup != null))
            {
                return _mockObj.MockInstallPatchForGroup();
            }
            return SingletonManagement.RemoteFuncCall<List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IPatchManagement, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IPatchManagement, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> ticket2 = client.Client.InstallPatchForGroup(patchDigest, patchTitle, patchDate, groupGuid, tenantName);
                    return ticket2;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Starts a patch scan on one device through IPatchManagement, not the antivirus service;
        /// the antivirus scans are StartAVFullScan and StartAVQuickScan.
        /// </summary>
        public LANDETRO.SEP.Core.PEU.Base.SEPJobTicket StartScan(string device, string tenantName)
        {
            if ((_mockObj != null) && (_mockObj.MockStartScan != null))
            {
                return _mockObj.MockStartScan();
            }
            return SingletonManagement.RemoteFuncCall<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IPatchManagement, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IPatchManagement, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    LANDETRO.SEP.Core.PEU.Base.SEPJobTicket ticket2 = client.Client.StartScan(device, tenantName);
                    return ticket2;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Calls IPatchManagement.StartGroupScanMissingPatches; the public name differs from the
        /// service operation behind it.
        /// </summary>
        public List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> StartGroupScan(string groupGuid, string tenantName)
        {
            if ((_mockObj != null) && (_mockObj.MockStartGroupScan != null))
            {
                return _mockObj.MockStartGroupScan();
            }
            return SingletonManagement.RemoteFuncCall<List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IPatchManagement, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IPatchManagement, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> ticket2 = client.Client.StartGroupScanMissingPatches(groupGuid, tenantName);
                    return ticket2;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Passes forced, minutes and the header and message texts unchanged to
        /// IAgent.RebootDevice; minutes gets no range check here, so zero or negative values reach
        /// the service as given.
        /// </summary>
        public LANDETRO.SEP.Core.PEU.Base.SEPJobTicket RebootDevice(string deviceName, bool forced, int minutes, string headerText, string messageText, string tenantName)
        {
            if ((_mockObj != null) && (_mockObj.MockRebootDevice != null))
            {
                return _mockObj.MockRebootDevice();
            }
            return SingletonManagement.RemoteFuncCall<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IAgent, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IAgent, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    LANDETRO.SEP.Core.PEU.Base.SEPJobTicket ticket2 = client.Client.RebootDevice(deviceName, forced, minutes, headerText, messageText, tenantName);
                    return ticket2;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Same arguments and flow as RebootDevice, sent to IAgent.ShutdownDevice.
        /// </summary>
        public LANDETRO.SEP.Core.PEU.Base.SEPJobTicket ShutdownDevice(string deviceName, bool forced, int minutes, string headerText, string messageText, string tenantName)
        {
            if ((_mockObj != null) && (_mockObj.MockShutdownDevice != null))
            {
                return _mockObj.MockShutdownDevice();
            }
            return SingletonManagement.RemoteFuncCall<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IAgent, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IAgent, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    LANDETRO.SEP.Core.PEU.Base.SEPJobTicket ticket2 = client.Client.ShutdownDevice(deviceName, forced, minutes, headerText, messageText, tenantName);
                    return ticket2;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Creates an agent check job for one device through IAgent and returns its ticket.
        /// </summary>
        public LANDETRO.SEP.Core.PEU.Base.SEPJobTicket CheckAgent(string deviceName, string tenantName)
        {
            if ((_mockObj != null) && (_mockObj.MockCheckAgent != null))
            {
                return _mockObj.MockCheckAgent();
            }
            return SingletonManagement.RemoteFuncCall<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IAgent, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IAgent, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    LANDETRO.SEP.Core.PEU.Base.SEPJobTicket ticket2 = client.Client.CheckAgent(deviceName, tenantName);
                    return ticket2;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Sends a text message to a device through IAgent.SendMessage and returns the job ticket.
        /// </summary>
        public LANDETRO.SEP.Core.PEU.Base.SEPJobTicket SendMessageToDevice(string deviceName, string messageText, string tenantName)
        {
            if ((_mockObj != null) && (_mockObj.MockSendMessageToDevice != null))
            {
                return _mockObj.MockSendMessageToDevice();
            }
            return SingletonManagement.RemoteFuncCall<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>(delegate {
                // Unique among these methods: a FaultException carrying SEPPEUException is wrapped
                // in SEPGWException inside the closure, so SingletonManagement sees the gateway
                // exception; other exceptions leave the closure unchanged.
                try
                {
                    using (LANDETRO.SEP.WCF.Client.SEPClient<IAgent, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IAgent, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                    {
                        LANDETRO.SEP.Core.PEU.Base.SEPJobTicket ticket2 = client.Client.SendMessage(deviceName, messageText, tenantName);
                        return ticket2;
                    }
                }
                catch (FaultException<LANDETRO.SEP.Core.PEU.Base.SEPPEUException> ex)
                {
                    throw new SEPGWException(ex);
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Starts a full antivirus scan on one device via IAntivirus.FullScan.
        /// </summary>
        public LANDETRO.SEP.Core.PEU.Base.SEPJobTicket StartAVFullScan(string device, string tenantName)
        {
            if ((_mockObj != null) && (_mockObj.MockStartAvFullScan != null))
            {
                return _mockObj.MockStartAvFullScan();
            }
            return SingletonManagement.RemoteFuncCall<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IAntivirus, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IAntivirus, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    LANDETRO.SEP.Core.PEU.Base.SEPJobTicket ticket2 = client.Client.FullScan(device, tenantName);
                    return ticket2;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Quick-scan counterpart of StartAVFullScan, via IAntivirus.QuickScan.
        /// </summary>
        public LANDETRO.SEP.Core.PEU.Base.SEPJobTicket StartAVQuickScan(string device, string tenantName)
        {
            if ((_mockObj != null) && (_mockObj.MockStartAvQuickScan != null))
            {
                return _mockObj.MockStartAvQuickScan();
            }
            return SingletonManagement.RemoteFuncCall<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IAntivirus, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IAntivirus, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    LANDETRO.SEP.Core.PEU.Base.SEPJobTicket ticket2 = client.Client.QuickScan(device, tenantName);
                    return ticket2;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Requests an antivirus definition update for one device via IAntivirus.UpdateDefinitions.
        /// </summary>
        public LANDETRO.SEP.Core.PEU.Base.SEPJobTicket AvUpdateDefinitions(string device, string tenantName)
        {
            if ((_mockObj != null) && (_mockObj.MockAvUpdateDefinitions != null))
            {
                return _mockObj.MockAvUpdateDefinitions();
            }
            return SingletonManagement.RemoteFuncCall<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IAntivirus, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IAntivirus, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    LANDETRO.SEP.Core.PEU.Base.SEPJobTicket ticket2 = client.Client.UpdateDefinitions(device, tenantName);
                    return ticket2;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// No mock is consulted here or in AvRescan and AvRestore, so these three always go through
        /// SingletonManagement even when a test mock is installed.
        /// </summary>
        public LANDETRO.SEP.Core.PEU.Base.SEPJobTicket AvDelete(string deviceName, string daldarioId, AVType avListType, string tenantName)
        {
            return SingletonManagement.RemoteFuncCall<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IAntivirus, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IAntivirus, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    // The service takes tenantName second, so the public order (deviceName,
                    // daldarioId, avListType, tenantName) becomes (deviceName, tenantName,
                    // daldarioId, avListType).
                    LANDETRO.SEP.Core.PEU.Base.SEPJobTicket ticket = client.Client.Delete(deviceName, tenantName, daldarioId, avListType);
                    return ticket;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Same shape and argument reordering as AvDelete, calling IAntivirus.Rescan for the item
        /// given by daldarioId and avListType.
        /// </summary>
        public LANDETRO.SEP.Core.PEU.Base.SEPJobTicket AvRescan(string deviceName, string daldarioId, AVType avListType, string tenantName)
        {
            return SingletonManagement.RemoteFuncCall<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IAntivirus, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IAntivirus, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    LANDETRO.SEP.Core.PEU.Base.SEPJobTicket ticket = client.Client.Rescan(deviceName, tenantName, daldarioId, avListType);
                    return ticket;
                }
            }, this.AuthenticateCallback, 1);
        }

        /// <summary>
        /// Same shape and argument reordering as AvDelete, calling IAntivirus.Restore.
        /// </summary>
        public LANDETRO.SEP.Core.PEU.Base.SEPJobTicket AvRestore(string deviceName, string daldarioId, AVType avListType, string tenantName)
        {
            return SingletonManagement.RemoteFuncCall<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IAntivirus, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.PEU.API.IAntivirus, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    LANDETRO.SEP.Core.PEU.Base.SEPJobTicket ticket = client.Client.Restore(deviceName, tenantName, daldarioId, avListType);
                    return ticket;
                }
            }, this.AuthenticateCallback, 1);
        }
    }
}
