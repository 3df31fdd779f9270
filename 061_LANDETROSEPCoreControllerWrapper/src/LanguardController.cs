/*
 * Forwards requests to a single named agent and turns the agents' replies into plain lists. Each
 * method builds a short-lived service for the given controller Guid with MakeService, makes
 * deviceName its only destination, and awaits the agent call with the shared CancellationToken
 * from the base class. The methods that return values walk the AgentResult list in order, keep
 * each successful payload, and on the first failed result log it and throw the
 * WrapperLanguardException built by ConvertLanguard. Remediate and UninstallPatches return
 * nothing, so they report failure only through exceptions raised by the service call.
 */
using AgentFramework;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.ControllerWrapper.Controllers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.ControllerWrapper
{
    /// <summary>
    /// Forwards LanGuard requests to the agents through the controller
    /// </summary>
    public class LanguardController : ControllerBase, ILanguardController
    {
        /// <summary>
        /// Placed right after the message text in every Logger.Error call in this class, before the
        /// values that fill the message placeholders.
        /// </summary>
        private const string CAT = "ControllerWrapper";
        /// <summary>
        /// Hands the caller's token source and a new AgentService over server to the base class;
        /// every method below reads CancellationToken.Token from the base for its agent call.
        /// </summary>
        public LanguardController(System.Threading.CancellationTokenSource cancellationToken, CommServerHost server)
            : base(cancellationToken, new AgentFramework.AgentService(server))
        {

        }

        /// <summary>
        /// Update the LanGuard definitions on the target computer
        /// </summary>
        public async Task<List<string>> UpdateLanguardDefinitions(System.Guid controller, string deviceName)
        {
            var retVal = new List<string>();
            try
            {
                // The using block disposes the service whether the loop below finishes or throws.
                using (var service = MakeService<AgentFramework.AgentService>(controller))
                {
                    // Clearing first makes deviceName the only entry in the destination list, so
                    // the call reaches just that one agent.
                    service.agentDestinations.Clear();
                    service.agentDestinations.Add(deviceName);

                    // The await ends early if the shared token is cancelled, and the resulting
                    // OperationCanceledException is caught and rethrown below.
                    var results = await service.Update(CancellationToken.Token);
                    foreach (var it in results)
                    {
                        // The first failed result ends the method; for example, with three results
                        // where the second fails, the first string is discarded with the list and
                        // the third is never read.
                        if (it.Succeded)
                        {
                            retVal.Add(it.Get<string>());
                        }
                        else
                        {
                            // A failed result's payload is still read with Get<string>() and
                            // logged as the error text.
                            Logger.Error("UpdateLanguardDefinitions: Agent {0} returned error code: {1}. Error: {2}", CAT, it.Name, it.ErrorCode.ToString(), it.Get<string>());
                            throw it.ConvertLanguard().ThrowAsFault<WrapperLanguardException>();
                        }
                    }
                }
            }
            catch (DerivedAgentException<AgentFramework.LanGuardErrorCode> ex)
            {
                // Exceptions of this type pass on without being logged here.
                throw ex;
            }
            catch (OperationCanceledException cancEx)
            {
                // Cancellation passes on without being logged.
                throw cancEx;

            }
            catch (Exception ex)
            {
                // Any other exception is logged in full with ToString before it is rethrown.
                Logger.Error("UpdateLanguardDefinitions: {0}", CAT, ex.ToString());
                throw ex;
            }

            // An empty result list from the agent gives an empty list here.
            return retVal;
        }
        
        /// <summary>
        /// Remediate a computer
        /// </summary>
        public async Task Remediate(System.Guid controller, string deviceName, List<string> patchFileDigests)
        {
            // There is no try block and no result check, so the caller learns of failure only when
            // RemediatePatches throws; deviceName is both the destination and an argument.
            using (var service = MakeService<AgentFramework.AgentService>(controller))
            {
                service.agentDestinations.Clear();
                service.agentDestinations.Add(deviceName);

                await service.RemediatePatches(deviceName, patchFileDigests, CancellationToken.Token);
            }
        }

        /// <summary>
        /// LanGuard uninstall a set of patches from the target computer
        /// </summary>
        public async Task UninstallPatches(System.Guid controller, string deviceName, List<string> patchFileDigests)
        {
            // Follows the same pattern as Remediate: one destination, no result inspection, and
            // errors surface only as exceptions from the service.
            using (var service = MakeService<AgentFramework.AgentService>(controller))
            {
                service.agentDestinations.Clear();
                service.agentDestinations.Add(deviceName);

                await service.UninstallPatches(deviceName, patchFileDigests, CancellationToken.Token);
            }
        }

        /// <summary>
        /// Scan the computer with the given profile
        /// </summary>
        public async Task<List<string>> LanguardScan(string profile, System.Guid controller, string deviceName)
        {
            List<string> retVal = new List<string>();
            List<AgentResult> results;
            try
            {
                // Only the service call sits inside the try; the results are processed after the
                // service has been disposed.
                using (var service = MakeService<AgentFramework.AgentService>(controller))
                {
                    service.agentDestinations.Clear();
                    service.agentDestinations.Add(deviceName);

                    results = await service.Scan(profile, CancellationToken.Token);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this catch rethrows without logging.
                throw ex;
            }

            // A null result list gives an empty list instead of an exception.
            if (results != null)
            {
                foreach (var it in results)
                {
                    if (it.Succeded)
                    {
                        retVal.Add(it.Get<string>());
                    }
                    else
                    {
                        Logger.Error("LanguardScan: Agent {0} returned error code: {1}. Error: {2}", CAT, it.Name, it.ErrorCode.ToString(), it.Get<string>());
                        throw it.ConvertLanguard().ThrowAsFault<WrapperLanguardException>();
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Scan the computer with the given profile and return the raw results
        /// </summary>
        public async Task<List<byte[]>> LanguardScanBytes(string profile, System.Guid controller, string deviceName)
        {
            List<byte[]> retVal = new List<byte[]>();
            List<AgentResult> results;
            try
            {
                // Makes the same Scan call as LanguardScan; only the payload type read from each
                // result differs.
                using (var service = MakeService<AgentFramework.AgentService>(controller))
                {
                    // select the agent you with to direct the call
                    service.agentDestinations.Clear();
                    service.agentDestinations.Add(deviceName);

                    // call the scan method
                    results = await service.Scan(profile, CancellationToken.Token);

                }
            }
            catch (Exception ex)
            {
                Logger.Error("LanguardScanBytes: {0}", CAT, ex.ToString());
                throw ex;
            }

            // result handler
            if (results != null)
            {
                foreach (var it in results)
                {
                    if (it.Succeded)
                    {
                        // Successful payloads are read as byte[] instead of string.
                        retVal.Add(it.Get<byte[]>());
                    }
                    else
                    {
                        // The error payload is still read as a string, even though successes here
                        // are bytes.
                        Logger.Error("LanguardScanBytes: Agent {0} returned error code: {1}. Error: {2}", CAT, it.Name, it.ErrorCode.ToString(), it.Get<string>());
                        throw it.ConvertLanguard().ThrowAsFault<WrapperLanguardException>();
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the debug level
        /// </summary>
        public async Task<List<DebugLevel>> GetLanguardDebugLevel(System.Guid controller, string deviceName)
        {
            var retVal = new List<DebugLevel>();
            List<AgentResult> results;
            try
            {
                // The three debug methods use LanGuardDebugService instead of AgentService, with
                // the same single-destination setup.
                using (var service = MakeService<AgentFramework.LanGuardDebugService>(controller))
                {
                    service.agentDestinations.Clear();
                    service.agentDestinations.Add(deviceName);

                    results = await service.GetLevel(CancellationToken.Token);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("GetLanguardDebugLevel: {0}", CAT, ex.ToString());
                throw ex;
            }

            if (results != null)
            {
                foreach (var it in results)
                {
                    if (it.Succeded)
                    {
                        // Each reply string is parsed as an integer and cast to DebugLevel, so "2"
                        // becomes (DebugLevel)2 and a null string becomes 0; a non-numeric string
                        // throws FormatException here, outside the try, so this method does not
                        // log it.
                        retVal.Add((DebugLevel)Convert.ToInt32(it.Get<string>()));
                    }
                    else
                    {
                        Logger.Error("GetLanguardDebugLevel: Agent {0} returned error code: {1}. Error: {2}", CAT, it.Name, it.ErrorCode.ToString(), it.Get<string>());
                        throw it.ConvertLanguard().ThrowAsFault<WrapperLanguardException>();
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Set the debug level
        /// </summary>
        public async Task<List<string>> SetLanguardDebugLevel(System.Guid controller, string deviceName, DebugLevel level)
        {
            var retVal = new List<string>();
            List<AgentResult> results = null;
            try
            {
                using (var service = MakeService<AgentFramework.LanGuardDebugService>(controller))
                {

                    service.agentDestinations.Clear();
                    service.agentDestinations.Add(deviceName);

                    // SetLevel sends the one requested level; each agent's string reply is
                    // collected below.
                    results = await service.SetLevel(level, CancellationToken.Token);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("SetLanguardDebugLevel: {0}", CAT, ex.ToString());
                throw ex;
            }

            if (results != null)
            {
                foreach (var it in results)
                {
                    if (it.Succeded)
                    {
                        retVal.Add(it.Get<string>());
                    }
                    else
                    {
                        // The log text starts with "SetDebugLevel", not the method name, so
                        // searches of the logs need that prefix.
                        Logger.Error("SetDebugLevel: Agent {0} returned error code: {1}. Error: {2}", CAT, it.Name, it.ErrorCode.ToString(), it.Get<string>());
                        throw it.ConvertLanguard().ThrowAsFault<WrapperLanguardException>();
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Collect debug logs
        /// </summary>
        public async Task<List<byte[]>> CollectLanguardDebugLogs(System.Guid controller, string deviceName)
        {
            var retVal = new List<byte[]>();
            List<AgentResult> results = null;
            try
            {
                using (var service = MakeService<AgentFramework.LanGuardDebugService>(controller))
                {
                    service.agentDestinations.Clear();
                    service.agentDestinations.Add(deviceName);

                    // CollectLogs yields one result per agent, and each successful one carries a
                    // byte[] payload.
                    results = await service.CollectLogs(CancellationToken.Token);
                }
            }
            catch (Exception ex)
            {
                // Here the exception is logged and then rethrown, so the caller receives the error.
                Logger.Error("CollectLanguardDebugLogs: {0}", CAT, ex.ToString());
                throw ex;
            }

            if (results != null)
            {
                foreach (var it in results)
                {
                    if (it.Succeded)
                    {
                        // The byte arrays are added in the order the agents' results arrive.
                        retVal.Add(it.Get<byte[]>());
                    }
                    else
                    {
                        Logger.Error("CollectLanguardDebugLogs: Agent {0} returned error code: {1}. Error: {2}", CAT, it.Name, it.ErrorCode.ToString(), it.Get<string>());
                        throw it.ConvertLanguard().ThrowAsFault<WrapperLanguardException>();
                    }
                }
            }

            return retVal;
        }
    }
}
