/*
 * Shared base for controller wrappers: holds the communication server taken from a default service
 * plus a cancellation source, creates per-controller service instances, and hands out one lazily
 * created cancellation token per controller id.
 */
using AgentFramework;
using LANDETRO.SEP.Core.ControllerWrapper.Controllers;
using System;
using System.Collections.Generic;
using System.Threading;

namespace LANDETRO.SEP.Core.ControllerWrapper
{
    public class ControllerBase : IControllerBase
    {
        protected DuplexHttpService Service { get; set; }
        protected ICommunicationServer Server { get; set; }
        public CancellationTokenSource CancellationToken { get; set; }

        private Dictionary<Guid, CancellationTokenSource> controllerTokens;

        private const string CAT = "ControllerWrapper";

        public ControllerBase(
            CancellationTokenSource cancellationToken,
            DuplexHttpService service)
        {
            CancellationToken = cancellationToken;
            Service = service;
            Server = Service.Server;

            controllerTokens = new Dictionary<Guid, CancellationTokenSource>();
        }

        /// <summary>
        /// Activator passes Server as the only constructor argument, so TService needs a public
        /// constructor accepting it, or CreateInstance throws MissingMethodException.
        /// </summary>
        public TService MakeService<TService>(Guid controller) where TService : DuplexHttpService
        {
            var service = (TService)Activator.CreateInstance(typeof(TService), Server);
            service.Destination = controller;

            return service;
        }

        public AgentService MakeAgentService(Guid destination)
        {
            var newService = new AgentService(Server);
            newService.Destination = destination;
            return newService;
        }

        public CancellationToken GetToken(Guid controller)
        {
            // The lock keeps concurrent callers for the same id from creating two sources; each id
            // keeps its first source for the lifetime of this object.
            lock (controllerTokens)
            {
                if (!controllerTokens.ContainsKey(controller))
                {
                    controllerTokens[controller] = new CancellationTokenSource();
                }

                return controllerTokens[controller].Token;
            }
        }
    }
}
