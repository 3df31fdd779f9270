using System.Threading;
using AgentFramework;

namespace LANDETRO.SEP.Core.ControllerWrapper.Controllers
{
    /// <summary>
    /// Represents the basic controller functionality
    /// </summary>
    public interface IControllerBase
    {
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
