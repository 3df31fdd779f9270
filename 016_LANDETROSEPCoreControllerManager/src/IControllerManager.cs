/*
 * Declares a session-bound duplex WCF contract for device discovery, agent and subagent install
 * and removal, power and message commands, patch scanning, antivirus actions and debug log
 * collection. Each call targets either a controller by id or a device by tenant and device name.
 * Every operation declared here is neither initiating nor terminating, so each one runs only
 * inside a session that is already open, and none of them ends it. Failures reach clients as the
 * typed faults each operation lists, and notifications from server to client go through the
 * callback contract.
 */
using LANDETRO.Common.WCF.Base;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
	/// <summary>
	/// SessionMode.Required makes WCF reject bindings that lack sessions. The callback contract
	/// makes this a duplex service, so clients must connect over a duplex channel that supplies an
	/// IControllerCallback instance.
	/// </summary>
	[ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IControllerCallback))]
	public interface IControllerManager: IPublisher, IDisposable
	{
		/// <summary>
		/// Only the getter is exposed as an operation, so the contract offers no way to replace the
		/// token source.
		/// </summary>
		CancellationTokenSource CancellationTokenSource { [OperationContract(IsInitiating = false, IsTerminating = false)] get; }
		/// <summary>
		/// Maps each string key to a list of ControllerInfo entries, and the contract offers
		/// reading only.
		/// </summary>
		Dictionary<string, List<ControllerInfo>> ConnectedConcentrators { [OperationContract(IsInitiating = false, IsTerminating = false)] get; }

		/// <summary>
		/// Returns the found devices and a result detail together in one tuple. The credentials and
		/// last logon time are sent with the request for the controller named by controllerId.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperControllerException))]
		Task<Tuple<List<DiscoveredDevice>, DiscoveryResultDetail>> StartDeviceDiscovery(string userName, string password, DateTime lastLogon, string controllerId);

		/// <summary>
		/// Stops discovery for the controller given by controllerId, whereas StopAllDeviceDiscovery
		/// below takes no id.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperControllerException))]
		Task StopDeviceDiscovery(string controllerId);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperControllerException))]
		Task StopAllDeviceDiscovery();

		/// <summary>
		/// Unlike the other discovery calls, this one is synchronous and takes a millisecond delay
		/// and a tenant name rather than a controller id. It declares no fault contract, so any
		/// failure reaches the client as an untyped fault.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		void CancelDiscovery(int millisecondDelay, string tenantName);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<FoundUser>> SearchForUser(string searchPattern, int maxResults, string controllerId);

		/// <summary>
		/// Install and uninstall take the same tenant, device and credential arguments, each return
		/// a string, and declare only the controller fault.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperControllerException))]
		Task<string> InstallAgent(string tenant, string deviceName, string userName, string password);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperControllerException))]
		Task<string> UninstallAgent(string tenant, string deviceName, string userName, string password);

		/// <summary>
		/// Subagent calls carry no credentials, unlike InstallAgent, and also declare
		/// WrapperAgentException, so clients need handlers for both fault types.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAgentException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task InstallSubagent(Subagents subagent, string tenant, string deviceName);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAgentException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task UninstallSubagent(Subagents subagent, string tenant, string deviceName);

		/// <summary>
		/// GetAgentInfo takes credentials and declares only the controller fault.
		/// GetAgentVersionInfo below returns the same Version type without credentials and can also
		/// fault with WrapperAgentException.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperControllerException))]
		Task<Version> GetAgentInfo(string tenant, string deviceName, string userName, string password);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAgentException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<Version> GetAgentVersionInfo(string tenant, string deviceName);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAgentException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<Version> GetSubagentInfo(Subagents subagent, string tenant, string deviceName);

		/// <summary>
		/// infoType selects which kind of AgentSystemInfo is requested from the device.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAgentException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<AgentSystemInfo> GetAgentSystemInfo(string tenant, string deviceName, AgentSystemInfoType infoType);


		/// <summary>
		/// Reboot and Shutdown share one parameter list: a forced flag, a minutes count, and header
		/// and message text.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAgentException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task Reboot(string tenant, string deviceName, bool forced, int minutes, string headerText, string messageText);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAgentException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task Shutdown(string tenant, string deviceName, bool forced, int minutes, string headerText, string messageText);


		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAgentException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task SendMessage(string tenant, string deviceName, string messageText);


		/// <summary>
		/// Controller-scoped calls like this one and GetAgentInstaller take only a controller id
		/// and declare only the controller fault.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperControllerException))]
		Task<AgentCommunicationSettings> GetAgentCommunicationSettings(string controllerId);


		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperControllerException))]
		Task<AgentInstallerResponse> GetAgentInstaller(string controllerId);


		/// <summary>
		/// The Languard operations add WrapperLanguardException to the controller fault, so both
		/// typed faults can reach the client.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperLanguardException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<string>> UpdateLanguardDefinitions(string tenant, string deviceName);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperLanguardException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<string>> LanguardScan(string profile, string tenant, string deviceName);
		/// <summary>
		/// Remediation and uninstallation take the same tenant, device and digest-list arguments
		/// and return no data.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperLanguardException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task LanguardPatchRemediation(string tenant, string deviceName, List<string> patchFileDigests);
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperLanguardException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task LanguardPatchUninstallation(string tenant, string deviceName, List<string> patchFileDigests);
		/// <summary>
		/// Takes the same arguments as LanguardScan but returns List&lt;byte[]&gt; instead of
		/// List&lt;string&gt;.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperLanguardException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<byte[]>> LanguardScanByteArray(string profile, string tenant, string deviceName);

		/// <summary>
		/// The three debug operations take a Component target and declare five fault types: the
		/// base controller fault plus four wrappers. Clients that catch typed faults must handle
		/// each one.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(BaseControllerException))]
		[FaultContract(typeof(WrapperControllerException))]
		[FaultContract(typeof(WrapperAgentException))]
		[FaultContract(typeof(WrapperLanguardException))]
		[FaultContract(typeof(WrapperAntivirusException))]
		Task<List<DebugLevel>> GetDebugLevel(Component target, string tenant, string deviceName);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(BaseControllerException))]
		[FaultContract(typeof(WrapperControllerException))]
		[FaultContract(typeof(WrapperAgentException))]
		[FaultContract(typeof(WrapperLanguardException))]
		[FaultContract(typeof(WrapperAntivirusException))]
		Task SetDebugLevel(Component target, DebugLevel level, string tenant, string deviceName);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(BaseControllerException))]
		[FaultContract(typeof(WrapperControllerException))]
		[FaultContract(typeof(WrapperAgentException))]
		[FaultContract(typeof(WrapperLanguardException))]
		[FaultContract(typeof(WrapperAntivirusException))]
		Task<List<byte[]>> CollectDebugLogs(Component target, string tenant, string deviceName);

		/// <summary>
		/// Here the controller id is a Guid rather than a string, and only controller faults are
		/// declared.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(BaseControllerException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<byte[]>> CollectControllerDebugLogs(Guid controllerId);

		/// <summary>
		/// The Daldario operations declare WrapperAntivirusException alongside the controller
		/// fault. Quick and full scans each come in a string-list form and a byte-array form with
		/// the same arguments.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAntivirusException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<string>> DaldarioNotifyPolicyChange(string tenant, string deviceName, string policyGuid);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAntivirusException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<string>> DaldarioQuickScan(string tenant, string deviceName);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAntivirusException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<byte[]>> DaldarioQuickScanByteArray(string tenant, string deviceName);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAntivirusException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<string>> DaldarioFullScan(string tenant, string deviceName);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAntivirusException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<byte[]>> DaldarioFullScanByteArray(string tenant, string deviceName);

		/// <summary>
		/// This operation names its tenant parameter tenantName. WCF uses parameter names as
		/// message part names, so renaming it changes the wire contract.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAntivirusException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<string>> UpdateDaldarioDefinitions(string tenantName, string deviceName);

		/// <summary>
		/// The four quarantine operations share the same signature and differ only in the action
		/// they perform. daldarioId together with listType selects the entry.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAntivirusException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<AntivirusEvent>> DaldarioRescan(string tenant, string deviceName, string daldarioId, AVListType listType);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAntivirusException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<AntivirusEvent>> DaldarioDelete(string tenant, string deviceName, string daldarioId, AVListType listType);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAntivirusException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<AntivirusEvent>> DaldarioRestore(string tenant, string deviceName, string daldarioId, AVListType listType);

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAntivirusException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<AntivirusEvent>> DaldarioGet(string tenant, string deviceName, string daldarioId, AVListType listType);

		/// <summary>
		/// enableValue carries both states in one call instead of separate enable and disable
		/// operations.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperAntivirusException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task DaldarioEnableProtection(string tenant, string deviceName, bool enableValue);

		/// <summary>
		/// This is the only operation declaring WrapperEndPointSecurityException. Its parameters
		/// match DaldarioNotifyPolicyChange.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(WrapperEndPointSecurityException))]
		[FaultContract(typeof(WrapperControllerException))]
		Task<List<string>> EndPointSecurityNotifyPolicyChange(string tenant, string deviceName, string policyGuid);

	}
}
