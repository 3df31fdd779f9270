/*
 * Owns the set of controllers that share one CommServerHost. The production constructor creates
 * all six, each with its own cancellation source, and wires the agent service's antivirus and
 * endpoint-security license callbacks to the matching controllers. Properties expose each
 * controller by its interface. Dispose clears those callbacks, disposes the antivirus,
 * endpoint-security and concentrator controllers and drops every reference. A second constructor
 * accepts ready-made controllers and marks the repository disposed, so Dispose leaves them
 * untouched.
 */
using AgentFramework;
using LANDETRO.SEP.Core.ControllerWrapper.Controllers;
using System;
using System.Threading;

namespace LANDETRO.SEP.Core.ControllerWrapper
{
    internal class ControllerRepo : IDisposable
    {
        private IVizualAgentController agentController;
        private IConcentratorController concentratorController;
        private ISubAgentDeploymentController subagentDeploymentController;
        private ILanguardController languardController;
        private IDaldarioController antivirusController;
        private IEndPointSecurityController endPointSecurityController;

        private IControllerBase[] controllers;
        private bool disposed;

        internal ControllerRepo(
            CommServerHost server)
        {
            // Each controller gets its own CancellationTokenSource, so cancelling one controller's
            // source does not affect the others.
            agentController = new VizualAgentController(new CancellationTokenSource(), server);
            concentratorController = new ConcentratorController(new CancellationTokenSource(), server);
            subagentDeploymentController = new SubagentDeploymentController(new CancellationTokenSource(), server);
            languardController = new LanguardController(new CancellationTokenSource(), server);
            antivirusController = new DaldarioController(new CancellationTokenSource(), server);
            endPointSecurityController = new EndPointSecurityController(new CancellationTokenSource(), server);

            ((VizualAgentController)agentController).AgentService.OnGetAntivirusLicense = ((DaldarioController)antivirusController).OnGetAvLicense;
            ((VizualAgentController)agentController).AgentService.OnGetEndPointSecurityLicense = ((EndPointSecurityController)endPointSecurityController).OnEndPointSecurityLicense;

            // The casts just above rely on the concrete types created here, after which the agent
            // service calls straight into the antivirus and endpoint-security controllers for
            // licenses. This array holds four of the six controllers; those two are not listed.
            controllers = new IControllerBase[] {
                agentController,
                concentratorController,
                subagentDeploymentController,
                languardController,
            };
        }

        /// <summary>
        /// Takes already built controllers and wires no license callbacks between them.
        /// </summary>
        internal ControllerRepo(
            IVizualAgentController vizualAgentController,
            IConcentratorController concentratorController,
            ISubAgentDeploymentController subagentDeploymentController,
            ILanguardController languardController,
            IDaldarioController daldarioController,
            IEndPointSecurityController endPointSecurityController)
        {
            this.agentController = vizualAgentController;
            this.concentratorController = concentratorController;
            this.subagentDeploymentController = subagentDeploymentController;
            this.languardController = languardController;
            this.antivirusController = daldarioController;
            this.endPointSecurityController = endPointSecurityController;
            controllers = new IControllerBase[] {
                agentController,
                this.concentratorController,
                this.subagentDeploymentController,
                this.languardController,
            };
            // Marking the instance disposed here makes Dispose return immediately, so it never
            // casts these interfaces to concrete types and never disposes the supplied
            // controllers.
            disposed = true;
        }

        internal IVizualAgentController AgentController
        {
            get { return agentController; }
        }

        internal IConcentratorController ConcentratorController
        {
            get { return concentratorController; }
        }

        internal ISubAgentDeploymentController SubagentDeploymentController
        {
            get { return subagentDeploymentController; }
        }

        internal ILanguardController LanguardController
        {
            get { return languardController; }
        }

        internal IDaldarioController AntivirusController
        {
            get { return antivirusController; }
        }

        internal IEndPointSecurityController EndPointSecurityController
        {
            get { return endPointSecurityController; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls, and any call on an instance built with the second constructor, end
            // here.
            if (disposed)
            {
                return;
            }
            // Callbacks are cleared before the controllers are disposed, so the agent service
            // keeps no references into disposed objects.
            if (disposing)
            {
                ((VizualAgentController)agentController).AgentService.OnGetAntivirusLicense = null;
                ((VizualAgentController)agentController).AgentService.OnGetEndPointSecurityLicense = null;

                if (antivirusController != null)
                {
                    antivirusController.Dispose();
                }

                if (endPointSecurityController != null)
                {
                    endPointSecurityController.Dispose();
                }

                // The agent, subagent-deployment and Languard controllers are only dereferenced
                // below, not disposed.
                if (concentratorController != null)
                {
                    concentratorController.Dispose();
                }

                // After disposal every property returns null.
                agentController = null;
                concentratorController = null;
                subagentDeploymentController = null;
                languardController = null;
                antivirusController = null;
                endPointSecurityController = null;
                controllers = null;
            }
            disposed = true;
        }
    }
}
