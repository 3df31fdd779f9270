/*
 * Telemetry is the WCF endpoint that stores pushed telemetry and owns the module's background
 * work. Push checks the tenant id, module id and block, then writes the block with a timestamp
 * through TelemetryReaderWriter, turning any failure into a SEPTelemetryException fault for the
 * caller. Init creates the platform collector and starts TelemetryReporter before the base
 * initialisation, and UnInit disposes the collector, stops the reporter and then runs the base
 * shutdown.
 */
using LANDETRO.Common.WCF.Base;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Telemetry.Base;
using LANDETRO.SEP.Core.Telemetry.Base.Exceptions;
using LANDETRO.SEP.Core.Telemetry.Base.Xml;
using LANDETRO.SEP.Core.Telemetry.FileIO;
using LANDETRO.SEP.Core.Telemetry.Services;
using System;
using System.ServiceModel;
using LANDETRO.SEP.Core.Telemetry.Reporting;

namespace LANDETRO.SEP.Core.Telemetry
{
    public class Telemetry : WCFServiceBase, ITelemetry
    {
        /// <summary>
        /// Created in Init and disposed in UnInit; it is null until Init runs, which is why UnInit
        /// checks it.
        /// </summary>
        PlatformInfoCollector platformInfoCollector;

        public void Push(string tenantId, string moduleId, TelemetryBlock statistics)
        {
            // These checks throw before the try block, so their faults reach the caller directly
            // instead of passing through the catches below.
            if (string.IsNullOrEmpty(tenantId))
            {
                throw new FaultException<SEPTelemetryException>(new SEPTelemetryException(TelemetryErrorType.TenantIdEmpty), "Tenant Id Empty.");
            }

            if (string.IsNullOrEmpty(moduleId))
            {
                throw new FaultException<SEPTelemetryException>(new SEPTelemetryException(TelemetryErrorType.ModuleIdEmpty), "Module Id Empty.");
            }

            if (statistics == null)
            {
                throw new FaultException<SEPTelemetryException>(new SEPTelemetryException(TelemetryErrorType.TelemetryBlockNull), "Telemetry block cannot be null");
            }

            try
            {
                Logger.Info(@"Push request received from module {1} running on tenant {0}.", TraceCategory, tenantId, moduleId);
                TelemetryReaderWriter.WriteTelemetryWithTimestamp(tenantId, moduleId, statistics);
                Logger.Info(@"Push request received from module {1} running on tenant {0}.", TraceCategory, tenantId, moduleId);
            }
            catch (SEPTelemetryException e)
            {
                Logger.Error(
                    @"Push failed (SEPTelemetryException) for module {1} running on tenant {0}. Exception: {2}.",
                    TraceCategory, tenantId, moduleId, e.ToString());

                // A telemetry exception from the write is logged and sent back as a fault whose
                // detail is built from its full text.
                throw new FaultException<SEPTelemetryException>(new SEPTelemetryException(e.ToString()), e.Message);
            }
            catch (Exception e)
            {
                Logger.Error(@"Push Failed (Generic Exception): {0}", TraceCategory, e.ToString());

                // Any other exception also becomes a typed fault, carrying the original message.
                throw new FaultException<SEPTelemetryException>(new SEPTelemetryException(TelemetryErrorType.TenantIdEmpty), e.Message);
            }
        }

        public override bool Init(string configDir)
        {
            Logger.Info(@"Initializing the WCF Telemetry endpoint module.", TraceCategory);
            // The collector's timer first fires after one minute and pushes its block back through
            // Push under the ".Platform" tenant.
            platformInfoCollector = new PlatformInfoCollector();
            TelemetryReporter.Start();

            return base.Init(configDir);
        }

        public override void UnInit()
        {
            // Errors are only logged here, so shutdown never throws to the host; a failure in
            // Dispose skips TelemetryReporter.Stop and base.UnInit.
            try
            {
                if (platformInfoCollector != null)
                {
                    platformInfoCollector.Dispose();
                }

                Logger.Info(@"Stopping the WCF Telemetry endpoint module.", TraceCategory);

                TelemetryReporter.Stop();
                base.UnInit();
            }
            catch (Exception e)
            {
                Logger.Error(@"UnInit: Unhandled error:  {0}", TraceCategory, e.ToString());
            }
        }
    }
}
