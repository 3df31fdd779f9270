using System;
using System.Collections.Generic;
using System.Threading;

namespace LANDETRO.SEP.Core.ControllerWrapper.Controllers
{
    using LANDETRO.SEP.Core.ControllerManager.Base;

    using AgentFramework;
    using ControllerInfo = LANDETRO.SEP.Core.ControllerManager.Base.ControllerInfo;

    /// <summary>
    /// Exposes the connected concentrators and the active controllers for a tenant. Unlike the
    /// other controller interfaces, it does not inherit IControllerBase. It declares the same
    /// CancellationToken, MakeService, MakeAgentService and GetToken members itself, so an
    /// implementation cannot be passed where an IControllerBase is expected. If those base members
    /// change, these copies must be changed to match, or implementations will no longer share one
    /// shape. It is disposable like the concentrator, Daldario and EndPointSecurity interfaces, so
    /// owners must dispose it.
    /// </summary>
    public interface INotificationController : IDisposable
    {
        /// <summary>
        /// The connected concentrators.
        /// </summary>
        Dictionary<string, List<ControllerInfo>> ConnectedConcentrators { get; }

        /// <summary>
        /// Get active controllers for  agents for provided Tenant
        /// </summary>
        /// <param name="tenant">tenant name</param>
        /// <returns>collection of active agent controller ids</returns>
        List<string> GetActiveControllerIds(string tenant);

        /// <summary>
        /// Get information for all the active controllers in tenant specified
        /// If tenant not specified, or no active controllers for specified tenant found
        /// get active controllers for default tenant
        /// </summary>
        /// <param name="tenant">tenant name</param>
        /// <returns></returns>
        List<ControllerInfo> GetActiveControllersInfo(string tenant);

        /// <summary>
        /// The cancellation token to use for next calls
        /// </summary>
        CancellationTokenSource CancellationToken { get; set; }

        /// <summary>
        /// Builds a client suitable for passing into a ProxyContract
        /// </summary>
        /// <typeparam name="TService">type of the client to create</typeparam>
        /// <param name="controller">controller to use to connect to its tunnel</param>
        /// <returns></returns>
        TService MakeService<TService>(System.Guid controller) where TService : DuplexHttpService;
        /// <summary>
        /// Comunicates with the Controller itself
        /// </summary>
        /// <param name="destination">The receiver, either a concentrator (tunnel) or Controller Service to create the agent service for</param>
        /// <returns></returns>
        AgentService MakeAgentService(System.Guid destination);
        /// <summary>
        /// Create a CancellationToken for the given controller
        /// </summary>
        /// <param name="controller">Controller whose CancellationTokenSource is required</param>
        /// <returns>The controller's CancellationToken</returns>
        CancellationToken GetToken(System.Guid controller);
    }
}
