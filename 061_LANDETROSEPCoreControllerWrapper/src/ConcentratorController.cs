/*
 * Exposes concentrator operations for a given controller id: device discovery start and stop,
 * debug level get and set, debug log collection and user search. Each operation builds a
 * short-lived service addressed to that controller through the base class's MakeService, awaits
 * one call with the shared CancellationToken, converts the framework result into local types and
 * disposes the service. Settings requests raised by the long-lived Controller service are
 * forwarded to whatever OnGetControllerSettings delegate is attached. Dispose detaches that
 * forwarding handler before disposing the Controller service.
 */
using AgentFramework;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.ControllerWrapper.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CompDisc = AgentFramework.ComputerDiscoveryService;
using DiscoveryResultDetail = LANDETRO.SEP.Core.ControllerManager.Base.DiscoveryResultDetail;

namespace LANDETRO.SEP.Core.ControllerWrapper
{
    public class ConcentratorController : ControllerBase, IConcentratorController
    {
        /// <summary>
        /// Signature an owner supplies to answer settings requests; OnControllerSettingsRequest
        /// passes its three arguments through unchanged.
        /// </summary>
        public delegate TimedSettings<ControllerSettings> GetControllerSettingsCallback(Guid controller, string policyId, DateTime timestamp);

        private const string CAT = "ControllerWrapper";
        private Controller controllerService;

        /// <summary>
        /// A plain public field rather than an event, so assigning it replaces any earlier handler;
        /// while it is null, every request receives an empty TimedSettings.
        /// </summary>
        public GetControllerSettingsCallback OnGetControllerSettings;
        /// <summary>
        /// Set by Dispose so that repeated Dispose calls do nothing.
        /// </summary>
        private bool disposed;

        public ConcentratorController(
            CancellationTokenSource cancellationToken,
            CommServerHost server)
            : base(cancellationToken, new ComputerDiscoveryService(server))
        {
            controllerService = new Controller(server);
            // Subscription is removed in Dispose before the Controller service is disposed.
            controllerService.OnGetControllerSettings += OnControllerSettingsRequest;
        }

        private TimedSettings<ControllerSettings> OnControllerSettingsRequest(Guid controllerClient, string policyId, DateTime timestamp)
        {
            Logger.Info("OnControllerSettingsRequest: Controller {0} requested settings.", CAT, controllerClient);

            // Copying to a local means another thread clearing the field between the null check
            // and the call cannot cause a NullReferenceException.
            var handler = OnGetControllerSettings;
            if (handler != null)
            {
                return handler(controllerClient, policyId, timestamp);
            }

            // Fallback when no handler is attached: a default-constructed result instead of null.
            return new TimedSettings<ControllerSettings>();
        }

        public async Task<Tuple<List<DiscoveredDevice>, DiscoveryResultDetail>> StartDeviceDiscovery(string user, string password, DateTime lastLogon, Guid controller)
        {
            // A new service per call, addressed to the controller; the using block disposes it
            // even if the awaited call throws.
            using (var service = MakeService<CompDisc>(controller))
            {
                var result = await service.StartComputerDiscovery(user, password, lastLogon, CancellationToken.Token);
                // Each device object is converted with the controller id attached, so callers know
                // which controller found it.
                var discovered = result.Item1.Select((deviceObj) => DiscoveredDevice.FromDeviceObject(deviceObj, controller)).ToList();
                var detail = Convert(result.Item2);
                return Tuple.Create(discovered, detail);
            }
        }

        /// <summary>
        /// Maps the framework's discovery detail onto the local enum of the same names.
        /// </summary>
        private DiscoveryResultDetail Convert(AgentFramework.DiscoveryResultDetail detail)
        {
            switch (detail)
            {
                case AgentFramework.DiscoveryResultDetail.InvalidCredentials:
                    return DiscoveryResultDetail.InvalidCredentials;
                case AgentFramework.DiscoveryResultDetail.NoDevicesDetectedForTheCurrentFilter:
                    return DiscoveryResultDetail.NoDevicesDetectedForTheCurrentFilter;
                case AgentFramework.DiscoveryResultDetail.Unknown:
                // Any value without an explicit case, including Unknown, becomes the local
                // Unknown.
                default:
                    return DiscoveryResultDetail.Unknown;
            }
        }

        public async Task StopDeviceDiscovery(Guid controller)
        {
            using (var service = MakeService<CompDisc>(controller))
            {
                // Uses the same shared cancellation source as discovery start, so cancelling that
                // source aborts both.
                await service.StopComputerDiscovery(CancellationToken.Token);
            }
        }

        public async Task<DebugLevel> GetConcentratorDebugLevel(Guid controller)
        {
            try
            {
                using (var debugService = MakeService<ControllerDebugService>(controller))
                {
                    var level = await debugService.GetLevel(CancellationToken.Token);
                    return level.ConvertToLocal();
                }
            }
            catch (Exception e)
            {
                Logger.Error("GetConcentratorDebugLevel: {0}", CAT, e.ToString());
                // A bare throw rethrows the original exception after logging, keeping its stack
                // trace.
                throw;
            }
        }

        public async Task SetConcentratorDebugLevel(DebugLevel level, Guid controller)
        {
            try
            {
                using (var debugService = MakeService<ControllerDebugService>(controller))
                {
                    await debugService.SetLevel(level, CancellationToken.Token);
                }
            }
            catch (Exception e)
            {
                Logger.Error("SetConcentratorDebugLevel: {0}", CAT, e.ToString());
                throw;
            }
        }

        public async Task<List<byte[]>> CollectConcentratorDebugLogs(Guid controller)
        {
            var retVal = new List<byte[]>();
            // Stays null if CollectLogs returns null, in which case the method returns an empty
            // list.
            List<AgentResult> results = null;
            try
            {
                using (var debugService = MakeService<ControllerDebugService>(controller))
                {
                    results = await debugService.CollectLogs(CancellationToken.Token);
                }
            }
            catch (Exception e)
            {
                Logger.Error("CollectConcentratorDebugLogs: {0}", CAT, e.ToString());
                throw e;
            }

            if (results != null)
            {
                foreach (var result in results)
                {
                    // Stops at the first failing agent: for results [ok, fail, ok] the first log
                    // is added, the second logs an error and throws, the third is never read and
                    // nothing is returned.
                    if (result.Succeded)
                    {
                        retVal.Add(result.Get<byte[]>());
                    }
                    else
                    {
                        Logger.Error("CollectConcentratorDebugLogs: Agent {0} returned error code: {1}. Error: {2}", CAT, result.Name, result.ErrorCode.ToString(), result.Get<string>());
                        throw ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(result));
                    }
                }
            }
            return retVal;
        }

        public async Task<List<FoundUser>> SearchForUser(string searchPattern, int maxResults, Guid controller)
        {
            using (var service = MakeService<UserSearchService>(controller))
            {
                var users = await service.SearchForUser(searchPattern, maxResults, CancellationToken.Token);
                return users.Select((userObj) => FoundUser.FromUserObject(userObj)).ToList();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second call returns at once, so the Controller service is disposed only once.
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                if (controllerService != null)
                {
                    // Unsubscribing first keeps a settings request from reaching this instance
                    // while the Controller service is being torn down.
                    controllerService.OnGetControllerSettings -= OnControllerSettingsRequest;

                    (controllerService as IDisposable).Dispose();
                }
            }
            disposed = true;
        }
    }
}
