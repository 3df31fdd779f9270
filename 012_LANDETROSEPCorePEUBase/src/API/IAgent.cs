/*
 * WCF service contract for device management. The power, message, check and install operations
 * each take a device name and a tenant name and answer with a job ticket. The two settings calls
 * take a controller id and return their data directly. Every operation declares the same exception
 * type as a fault contract, so the service can return it as a typed fault that WCF clients receive
 * as a FaultException of that type.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.ControllerManager.Base;

namespace LANDETRO.SEP.Core.PEU.API
{
    /// <summary>
    /// Service contract of the PEU agent service: queues power, message and install jobs for a device and gives the controller's agent settings.
    /// </summary>
    [ServiceContract]
    public interface IAgent
    {
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket ShutdownDevice(string deviceName, bool forced, int minutes, string headerText, string messageText, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket CheckAgent(string deviceName, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket RebootDevice(string deviceName, bool forced, int minutes, string headerText, string messageText, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket SendMessage(string deviceName, string messageText, string tenantName);

        /// <summary>
        /// This call takes credentials for the device, unlike InstallAgentAndServices, which
        /// receives only the service list, device and tenant.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket InstallAgent(string deviceName, string username, string password, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket UninstallAgent(string deviceName, string username, string password, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket InstallAgentAndServices(List<SEPPEUServiceType> services, string deviceName, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket InstallService(SEPPEUServiceType service, string deviceName, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket UninstallService(SEPPEUServiceType service, string deviceName, string tenantName);

        /// <summary>
        /// This call is keyed by controller id alone, with no tenant name, and answers directly
        /// rather than with a ticket.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        AgentCommunicationSettings GetAgentCommunicationSettings(string controllerId);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        AgentInstallerResponse GetAgentInstaller(string controllerId);

    }
}
