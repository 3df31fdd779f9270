/*
 * Declares the duplex WCF contract of a configuration manager, together with the enums its data
 * travels with. A client opens a required session and supplies an IEventCallback implementation.
 * It then reads and writes per-tenant groups, devices, role-based access, policies, settings,
 * services and connection strings through the request/reply operations. It can also hold a numeric
 * lock: the value Lock returns is later handed back to Unlock. The service pushes changes back
 * over the one-way callback operations, and most of them name the tenant they concern.
 */
namespace LANDETRO.SEP.Core.ConfigurationService.Base
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.ServiceModel;
	using LANDETRO.Common.WCF.Base;
	using LANDETRO.SEP.WCF.Base;
	using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
	using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
	using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
	using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
	using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
	using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
	using LANDETRO.SEP.Core.ConfigurationService.Base.PostInstall;
	using System.ComponentModel.DataAnnotations;

	/// <summary>
	/// Only NotAvailable has an explicit value, so the members that follow count up from it: DC is
	/// 0, Server 1, Workstation 2, PHONE 3, PRINTER 4 and NotServerOS 5. Because the members carry
	/// no EnumMember Value, DataContractSerializer writes them by name. Renaming one therefore
	/// changes the wire format, while reordering changes only the numeric values.
	/// </summary>
	[DataContract]
	public enum DeviceType
	{
		[EnumMember]
		NotAvailable = -1,
		[EnumMember]
		DC,
		[EnumMember]
		Server,
		[EnumMember]
		Workstation,
		[EnumMember]
		PHONE,
		[EnumMember]
		PRINTER,
		[EnumMember]
		NotServerOS
	}
	/// <summary>
	/// Unlike the surrounding enums it has no DataContract or EnumMember attributes, so WCF would
	/// serialize it under its default enum rules if it ever crossed a contract. Its members are
	/// numbered 0, 1 and 2 in declaration order.
	/// </summary>
	public enum Originator
	{
		NetworkDiscovery,
		UI,
		Other
	}
	/// <summary>
	/// SessionMode.Required forces a session-capable binding. CallbackContract makes the contract
	/// duplex, so the client must supply an IEventCallback instance and keep it alive for the
	/// session. Every operation declared below is non-initiating, so a client must first call an
	/// initiating operation, which in this contract can only come from the inherited interfaces.
	/// </summary>
	[ServiceContract(
		CallbackContract = typeof(IEventCallback),
		SessionMode = SessionMode.Required
	)]
	public interface IConfigurationManager : IPublisher, IServiceBase
	{
		/// <summary>
		/// Returns a long that the caller keeps and passes back to Unlock together with a context
		/// string. IsTerminating is false, so taking the lock does not end the session.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		long Lock(string context);
		/// <summary>
		/// Takes both the id obtained from Lock and a context string. An id that does not match is
		/// the kind of case the UnlockIdMismatch error value names.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void Unlock(long id, string context);
		/// <summary>
		/// Pushes a whole PostInstallSettings object in one call and returns nothing. Failures
		/// therefore only surface as a declared SEPConfigurationException fault.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void SetPostInstall(PostInstallSettings postInstallSettings);
		/// <summary>
		/// Filtered by a single DatabaseType and returns a string-to-string map.
		/// GetAllConnectionStrings instead returns a list of strings per key and takes no filter.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		Dictionary<string,string> GetConnectionStrings(DatabaseType databaseType);
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		Dictionary<string, List<string>> GetAllConnectionStrings();
		/// <summary>
		/// Selects exactly one connection string by tenant name and database type.
		/// SetConnectionString below takes the same two keys plus the new value.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		string GetConnectionString(string tenantName, DatabaseType databaseType);
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void SetConnectionString(string tenantName, DatabaseType databaseType, string connectionString);	
		/// <summary>
		/// Takes no arguments and reports its outcome only as a bool, so callers can't tell from
		/// the result which tenants were touched.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		bool UpdateTenantConfigurationsIfEmbedded();
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		string GetAdminGroup(string tenantName);
		/// <summary>
		/// DeleteTenantData takes no tenant, while DeleteTenantDataForTenant narrows the same
		/// operation to one tenant name. Both report success as a bool.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		bool DeleteTenantData();
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		bool DeleteTenantDataForTenant(string tenantName);
		/// <summary>
		/// Takes only the tenant name and returns nothing. The callback contract has a one-way
		/// OnTenantConfigurationInitialized carrying the same single tenant-name argument.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void InitializeTenantConfiguration(string tenantName);
		/// <summary>
		/// Returns a clone of the underlying Groups object.
		/// </summary>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		Dictionary<string, CSGroups> GetGroups();

		/// <summary>
		/// Single-tenant form of GetGroups. The all-tenant form returns a dictionary from string to
		/// CSGroups, whereas this one returns one CSGroups for the given tenant name.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		CSGroups GetGroupsForTenant(string tenantName);
		/// <summary>
		/// Sets the underlying Groups object to the passed object.
		/// </summary>
		/// <param name="groups"></param>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		[FaultContract(typeof(System.Exception))]
		void SetGroups(CSGroups groups);
		/// <summary>
		/// Tenant-scoped form of SetGroups. Unlike SetGroups it declares only the
		/// SEPConfigurationException fault.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void SetGroupsForTenant(string tenantName, CSGroups groups);
		/// <summary>
		/// Returns a clone of the underlying Devices object.
		/// </summary>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		Dictionary<string, CSDevices> GetDevices();

		/// <summary>
		/// Returns a clone of the underlying Devices object.
		/// </summary>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		CSDevices GetDevicesForTenant(string tenantName);
		/// <summary>
		/// Sets the underlying Devices object to the passed object.
		/// </summary>
		/// <param name="devices"></param>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void SetDevices(CSDevices devices);
		/// <summary>
		/// Sets the underlying Devices object to the passed object.
		/// </summary>
		/// <param name="tenantName"></param>
		/// <param name="devices"></param>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void SetDevicesForTenant(string tenantName, CSDevices devices);

		/// <summary>
		/// Returns a clone of the underlying Role Based Access object.
		/// </summary>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		Dictionary<string,CSRoleBasedAccess> GetRoleBasedAccess();
		/// <summary>
		/// Returns a clone of the underlying Role Based Access object for the collection corresponding
		/// to the specified tenant.
		/// </summary>
		/// <param name="tenantName"></param>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		CSRoleBasedAccess GetRoleBasedAccessForTenant(string tenantName);

		/// <summary>
		/// Sets the underlying Role Based Access object to the passed object.
		/// </summary>
		/// <param name="roleBasedAccess"></param>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void SetRoleBasedAccess(CSRoleBasedAccess roleBasedAccess);
		/// <summary>
		/// Sets the underlying Role Based Access object to the passed object for the collection
		/// corresponding to the specified tenant.
		/// </summary>
		/// <param name="tenantName"></param>
		/// <param name="roleBasedAccess"></param>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void SetRoleBasedAccessForTenant(string tenantName, CSRoleBasedAccess roleBasedAccess);

		/// <summary>
		/// Returns a clone of the underlying Policies object.
		/// </summary>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		Dictionary<string, CSPolicies> GetPolicies();
		/// <summary>
		/// Returns a clone of the underlying Policies object for the specified tenant.
		/// </summary>
		/// <param name="tenantName"></param>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		CSPolicies GetPoliciesForTenant(string tenantName);
		/// <summary>
		/// Returns the policy relation corresponding to the group and the service specifed.
		/// </summary>
		/// <param name="tenantName"></param>
		/// <param name="groupGuid"></param>
		/// <param name="forService"></param>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		GroupPolicyRelation FindGroupPolicyRelation(string tenantName, string groupGuid, Service forService);

		/// <summary>
		/// Sets the underlying Policies object to the passed object.
		/// </summary>
		/// <param name="policies"></param>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void SetPolicies(CSPolicies policies);
		/// <summary>
		/// Sets the underlying Policies object to the passed object for the specified tenant.
		/// </summary>
		/// <param name="tenantName"></param>
		/// <param name="policies"></param>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void SetPoliciesForTenant(string tenantName, CSPolicies policies);

		/// <summary>
		/// Returns a clone of the underlying Settings object.
		/// </summary>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		Dictionary<string, CSSettings> GetSettings();

		/// <summary>
		/// Returns a clone of the underlying Settings object for the specified tenant.
		/// </summary>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		CSSettings GetSettingsForTenant(string tenantName);
		/// <summary>
		/// Sets the underlying Settings object to the passed object.
		/// </summary>
		/// <param name="settings"></param>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void SetSettings(CSSettings settings);
		/// <summary>
		/// Sets the underlying Settings object to the passed object for the specified tenant.
		/// </summary>
		/// <param name="tenantName"></param>
		/// <param name="settings"></param>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void SetSettingsForTenant(string tenantName, CSSettings settings);

		/// <summary>
		/// Returns a clone of the underlying Licensing object.
		/// </summary>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		CSLicensing GetLicensing();
		/// <summary>
		/// Gets the licensing object corresponding to the specified tenant.
		/// </summary>
		/// <param name="tenantName"></param>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		CSLicensing GetLicensingForTenant(string tenantName);

		/// <summary>
		/// Returns a clone of the underlying Service object.
		/// </summary>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		Dictionary<string, CSServices> GetServices();
		/// <summary>
		/// Gets the Services object corresponding to the passed tenant
		/// </summary>
		/// <param name="tenantName"></param>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		CSServices GetServicesForTenant(string tenantName);
		/// <summary>
		/// Sets the underlying Services object to the passed object.
		/// </summary>
		/// <param name="settings"></param>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void SetServices(CSServices settings);
		/// <summary>
		/// Sets the underlying Services object to the passed object.
		/// </summary>
		/// <param name="tenantName"></param>
		/// <param name="settings"></param>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void SetServicesForTenant(string tenantName, CSServices settings);

		/// <summary>
		/// Returns a clone of the underlying CSPlatform object.
		/// </summary>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		CSPlatform GetPlatformSettings();

		/// <summary>
		/// Sets the underlying CSPlatform object to the passed object.
		/// </summary>
		/// <param name="settings"></param>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		void SetPlatformSettings(CSPlatform settings);
		/// <summary>
		/// Returns a clone of the underlying CSDatabaseConfig object.
		/// </summary>
		/// <returns></returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		CSDatabaseConfig GetDatabaseConfig();
		/// <summary>
		/// Update the group that the devices are contained at (for Direct Connect)
		/// </summary>
		/// <param name="devicesGuid"></param>
		/// <param name="destinationGroupGuid"></param>
		/// <returns></returns>

		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		bool MoveDevicesFromGroupToGroupBulk(string[] devicesGuid, string destinationGroupGuid);
		/// <summary>
		/// Returns only the device guids held by one group, as plain strings, rather than device
		/// objects. This makes it the lightweight companion to the guid-array input of
		/// MoveDevicesFromGroupToGroupBulk above.
		/// </summary>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		[FaultContract(typeof(SEPConfigurationException))]
		List<string> GetDevicesGuidByGroup(string groupGuid);
	}

	// Event delegates
	public interface IEventCallback : ISEPDuplexSubscriber
	{
		/// <summary>
		/// Every callback is IsOneWay, so it must return void, the service does not wait for the
		/// client to process it, and exceptions thrown in the client's handler are not reported
		/// back to the service.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void OnDevicesChanged(ConfigurationServiceEventArgs<Device> changes, string tenantName);

		[OperationContract(IsOneWay = true)]
		void OnGroupsChanged(ConfigurationServiceEventArgs<Group> changes, string tenantName);

		/// <summary>
		/// Delivers four separate change sets in one call: roles, permissions, role assignments and
		/// group-role relations. A subscriber receives every role-based-access change for a tenant
		/// together, with the tenant name last.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void OnRoleBasedAccessChanged(ConfigurationServiceEventArgs<Role> roleChanges, ConfigurationServiceEventArgs<Permission> permissionChanges, ConfigurationServiceEventArgs<RoleAssignment> roleAssignmentChanges, ConfigurationServiceEventArgs<GroupRoleRelation> relationChanges, string tenantName);

		/// <summary>
		/// Carries policy changes and group-policy relation changes side by side for one tenant.
		/// OnPoliciesChangedGrouped below carries policies already grouped under string keys
		/// instead.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void OnPoliciesChanged(ConfigurationServiceEventArgs<Policy> policyChanges, ConfigurationServiceEventArgs<GroupPolicyRelation> relationChanges, string tenantName);
		
		/// <summary>
		/// Each change item is a KeyValuePair from a string key to a list of Policy. One
		/// notification can therefore carry several policies per key.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void OnPoliciesChangedGrouped(ConfigurationServiceEventArgs<KeyValuePair<string, List<Policy>>> policyChanges, string tenantName);

		/// <summary>
		/// The type is written as Settings.Settings because, inside this namespace, a bare Settings
		/// resolves to the child namespace Base.Settings rather than to the type.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void OnSettingsChanged(ConfigurationServiceEventArgs<Settings.Settings> settingsChanges, string tenantName);
		/// <summary>
		/// Unlike the other callbacks it has no tenant name and no change-set wrapper. It delivers
		/// the complete new CSPlatform object.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void OnPlatformSettingsChanged(CSPlatform newSettings);

		[OperationContract(IsOneWay = true)]
		void OnAntivirusSettingsChanged(ConfigurationServiceEventArgs<Antivirus> settingsChanges, string tenantName);
		/// <summary>
		/// Services.EndPointControl names a type in the Services namespace. The qualifier keeps it
		/// apart from the Service.EndPointControl enum member declared further down in this
		/// namespace.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void OnEndPointControlSettingsChanged(ConfigurationServiceEventArgs<Services.EndPointControl> settingsChanges, string tenantName);

		/// <summary>
		/// Carries nothing but the tenant name, so a subscriber that needs the new configuration
		/// must fetch it through the contract's get operations.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void OnTenantConfigurationInitialized(string tenantName);
	}

	/// <summary>
	/// Common shape for members of a group tree. Guid and Type are read-only, while ParentGuid has
	/// a setter so a member can be re-parented in place without replacing the object.
	/// </summary>
	public interface IGroupable
	{
		string Guid
		{
			get;
		}
		/// <summary>
		/// Settable, so code can move a member by changing only this value. The error value
		/// GroupGuidSameAsParent names the case where a group's own guid equals its parent guid.
		/// </summary>
		string ParentGuid
		{
			get;
			set;
		}
		MemberType Type
		{
			get;
		}
	}

	/// <summary>
	/// Group is 0 and Device is 1. It is the value returned by IGroupable.Type to tell the two
	/// kinds of tree member apart.
	/// </summary>
	[DataContract]
	public enum MemberType
	{
		[EnumMember]
		Group,
		[EnumMember]
		Device,
	}
	/// <summary>
	/// Values run from AntiVirus at 0 to RemoteControl at 16 in declaration order.
	/// FindGroupPolicyRelation takes one of these to pick the relation for a group.
	/// </summary>
	[DataContract]
	public enum Service
	{
		[EnumMember]
		AntiVirus,
		[EnumMember]
		PatchManagement,
		[EnumMember]
		AssetTracking,
		[EnumMember]
		EndPointControl,
		[EnumMember]
		MainAgent,
		[EnumMember]
		AccessorService,
		[EnumMember]
		Antimalware,
		[EnumMember]
		Antispam,
		[EnumMember]
		AssetManagement,
		[EnumMember]
		DataLeakPrevention,
		[EnumMember]
		LightAssetTracking,
		[EnumMember]
		SEP,
		[EnumMember]
		eAuditManager,
		[EnumMember]
		eFirewall,
		[EnumMember]
		SIGN_TEST,
		[EnumMember]
		PeerToPeer,
		[EnumMember]
		RemoteControl
	}
	/// <summary>
	/// Marked only Serializable, not DataContract, so it is meant to travel inside other
	/// serializable payloads rather than as a contract member of its own.
	/// </summary>
	[System.Serializable]
	public enum SEPConfigurationErrorType
	{
		/// <summary>
		/// Starting at 1000 keeps these codes apart from small integers. Each following member adds
		/// one: GroupGuidSameAsParent is 1001, EmptyOrNullGuid is 1002, and so on down the list.
		/// </summary>
		InvalidPrincipal = 1000,
		GroupGuidSameAsParent,
		EmptyOrNullGuid,
		LoadDeviceFailure,
		SaveDeviceFailure,
		LoadGroupFailure,
		SaveGroupFailure,
		LoadStoreFailure,
		SaveStoreFailure,
		LoadRbacFailure,
		SaveRbacFailure,
		LoadPoliciesFailure,
		SavePoliciesFailure,
		LoadSettingsFailure,
		SaveSettingsFailure,
		DeleteTenantFailure,
		TenantNameNotSpecified,
		LicensingComputationFailure,
		LoadPlatformFailure,
		SavePlatformFailure,
		LoadServicesFailure,
		SaveServicesFailure,
		UnknownError,
		EmptyOrNullObject,
		DatabaseConfigNotAvailable,
		AccessDenied,
		ENTITY_NOT_FOUND,
		E_DB,
		E_UpdateDB,
		E_FunctionNotSupported,
		FAILED_TO_UPDATE_ENTITY,
		INVALID_DATA,
		INVALID_DEVICE_DETAILS,
		INVALID_GROUP_DETAILS,
		METHOD_NOT_SUPPORTED_FOR_SEP_SERVICE,
		PostInstallationSettingsNotFound,
		RBAC_INVALID_DETAILS,
		SET_POLICY_FOR_TENANT_INVALID_ARGUMENT,
		/// <summary>
		/// Counting from InvalidPrincipal at 1000, this last member is 1038. Inserting a new member
		/// anywhere above it would shift every later code.
		/// </summary>
		UnlockIdMismatch,
	}
}

namespace LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects
{
	using System.Runtime.Serialization;

	/// <summary>
	/// Http is 0 and Https is 1. It is serialized by name like the other EnumMember enums here.
	/// </summary>
	[DataContract]
	public enum ControllerEndpointProtocol
	{
		[EnumMember]
		Http,
		[EnumMember]
		Https
	}
}

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
	using System.Runtime.Serialization;

	/// <summary>
	/// Full 0, Read 1, Write 2, Ignore 3. BitLockerAccessLevel below repeats the first three names
	/// but ends with NoAccess instead of Ignore, so the two can't be mixed by name.
	/// </summary>
	[DataContract]
	public enum AccessLevel
	{
		[EnumMember]
		Full,
		[EnumMember]
		Read,
		[EnumMember]
		Write,
		[EnumMember]
		Ignore
	}

	/// <summary>
	/// Eight members numbered 0 to 7, from SmartMode to AskUser. Values are sent by name, so the
	/// numeric order matters only to code that casts them.
	/// </summary>
	[DataContract]
	public enum ActiveProtectionScanMode
	{
		[EnumMember]
		SmartMode,
		[EnumMember]
		AccessAndModification,
		[EnumMember]
		AccessOnly,
		[EnumMember]
		Execution,
		[EnumMember]
		Disinfect,
		[EnumMember]
		Quarantine,
		[EnumMember]
		None,
		[EnumMember]
		AskUser
	}
	[DataContract]
	public enum AntivirusScanMode
	{
		[EnumMember]
		Quick,
		[EnumMember]
		Full
	}
	[DataContract]
	public enum ApprovalAction
	{
		[EnumMember]
		Approve,
		[EnumMember]
		ManualInstall,
		[EnumMember]
		Ignore,
		[EnumMember]
		ApproveOnAndTest,
		[EnumMember]
		NotificationOnly
	}
	/// <summary>
	/// Its own enum rather than a reuse of AccessLevel. A value of one can't be assigned to the
	/// other without a cast, and a cast maps by number, so NoAccess would land on Ignore (both 3).
	/// </summary>
	[DataContract]
	public enum BitLockerAccessLevel
	{
		[EnumMember]
		Full,
		[EnumMember]
		Read,
		[EnumMember]
		Write,
		[EnumMember]
		NoAccess
	}
	[DataContract]
	public enum BitLockerFileFilterRestrictionMode
	{
		[EnumMember]
		GlobalFileFilter,
		[EnumMember]
		CustomFileFilter
	}
	[DataContract]
	public enum ConnectivityPort
	{
		[EnumMember]
		USB,
		[EnumMember]
		Firewire,
		[EnumMember]
		PCMCIA,
		[EnumMember]
		Bluetooth,
		[EnumMember]
		SerialAndParallel,
		[EnumMember]
		Infrared,
		[EnumMember]
		SecureDigital,
		[EnumMember]
		Internal,
	}
	/// <summary>
	/// Holds only First (0) and Last (1), so a specific day number can't be expressed with it.
	/// </summary>
	[DataContract]
	public enum DayOfMonth
	{
		[EnumMember]
		First,
		[EnumMember]
		Last,
	}
	[DataContract]
	public enum DeviceCategory
	{
		[EnumMember]
		FloppyDisks,
		[EnumMember]
		CDDVD,
		[EnumMember]
		Storage,
		[EnumMember]
		Printers,
		[EnumMember]
		PDADevices,
		[EnumMember]
		NetworkAdapters,
		[EnumMember]
		Modems,
		[EnumMember]
		ImagingDevices,
		[EnumMember]
		HumanInterfaceDevices,
		[EnumMember]
		Other
	}
	/// <summary>
	/// Eight modes numbered 0 to 7. The first four pair global or custom with whitelisted or
	/// blacklisted, while the last four choose among none, custom, global, or global plus custom
	/// exceptions.
	/// </summary>
	[DataContract]
	public enum DeviceExceptionListMode
	{
		[EnumMember]
		GlobalWhitelistedExceptions,
		[EnumMember]
		CustomWhitelistedExceptions,
		[EnumMember]
		GlobalBlacklistedExceptions,
		[EnumMember]
		CustomBlacklistedExceptions,
		[EnumMember]
		UseNoExceptions,
		[EnumMember]
		UseCustomExceptions,
		[EnumMember]
		UseGlobalExceptions,
		[EnumMember]
		UseGlobalAndCustomExceptions
	}

	/// <summary>
	/// Off is the last member, at 3, not the first. A default-initialized field of this type is
	/// therefore Daily (0), not Off.
	/// </summary>
	[DataContract]
	public enum DigestFrequency
	{
		[EnumMember]
		Daily,
		[EnumMember]
		Weekly,
		[EnumMember]
		Monthly,
		[EnumMember]
		Off,
	}
	[DataContract]
	public enum ExclusionListMode
	{
		[EnumMember]
		Global,
		[EnumMember]
		Custom
	}
	[DataContract]
	public enum FileFilterRestrictionType
	{
		[EnumMember]
		Allow,
		[EnumMember]
		Block
	}
	[DataContract]
	public enum FileOptionsOperation
	{
		[EnumMember]
		Ignore,
		[EnumMember]
		Block
	}
	[DataContract]
	public enum HeuristicAnalysis
	{
		[EnumMember]
		Deep,
		[EnumMember]
		Medium,
		[EnumMember]
		Light,
		[EnumMember]
		Off,
	}
	[DataContract]
	public enum ScanFileType
	{
		[EnumMember]
		All,
		[EnumMember]
		Format,
		[EnumMember]
		Extension
	}
	[DataContract]
	public enum ScanOccurrence
	{
		[EnumMember]
		Daily,
		[EnumMember]
		Weekly,
		[EnumMember]
		Monthly,
		[EnumMember]
		Never,
		[EnumMember]
		WeekDays
	}
	/// <summary>
	/// High is 0, so an unset field defaults to High. Custom (3) sits between the graded levels and
	/// Normal (4) onward.
	/// </summary>
	[DataContract]
	public enum SecurityLevel
	{
		[EnumMember]
		High,
		[EnumMember]
		Medium,
		[EnumMember]
		Low,
		[EnumMember]
		Custom,
		[EnumMember]
		Normal,
		[EnumMember]
		UnwantedFiles,
		[EnumMember]
		SecurityRisks,
		[EnumMember]
		Paranoid
	}
	[DataContract]
	public enum TemplateType
	{
		[EnumMember]
		RegularExpression,
		[EnumMember]
		Dictionary,
		[EnumMember]
		Builtin,
		[EnumMember]
		Custom
	}
	[DataContract]
	public enum ThreatType
	{
		[EnumMember]
		VirusesAndWorms,
		[EnumMember]
		TrojanPrograms,
		[EnumMember]
		MaliciousTools,
		[EnumMember]
		Adware,
		[EnumMember]
		Autodialers,
		[EnumMember]
		Others,
		[EnumMember]
		FilesThatMayCauseHarm,
		[EnumMember]
		MultipackedFiles,
		[EnumMember]
		PackedFiles
	}
	/// <summary>
	/// Aes128 is 0 and Aes256 is 1, so a zero-initialized field selects Aes128.
	/// </summary>
	[DataContract]
	public enum VolumeEncryptionAlgorithm
	{
		[EnumMember]
		Aes128,
		[EnumMember]
		Aes256
	}
	[DataContract]
	public enum VolumeEncryptionOperation
	{
		[EnumMember]
		AllInList,
		[EnumMember]
		AllNotInList
	}
}

namespace LANDETRO.SEP.Core.ConfigurationService.Base.RBAC
{
	using System.Runtime.Serialization;

	/// <summary>
	/// User is 0 and Group is 1. The same Group name also appears in MemberType, a different enum
	/// with the same number.
	/// </summary>
	[DataContract]
	public enum ADObjectType
	{
		[EnumMember] 
		User,
		[EnumMember]
		Group
	}
	/// <summary>
	/// Twenty-eight members numbered 0 to 27 in declaration order. As with the other enums, the
	/// wire form is the member name.
	/// </summary>
	[DataContract]
	public enum OperationsPermissionType
	{
		[EnumMember]
		AddGroups,
		[EnumMember]
		ModifyGroups,
		[EnumMember]
		ViewGroups,
		[EnumMember]
		MoveDevices,
		[EnumMember]
		RemoveDevices,
		[EnumMember]
		ModifyPolicySettings,
		[EnumMember]
		DefinePolicyExceptions,
		[EnumMember]
		DisablePolicies,
		[EnumMember]
		ManageAntiVirus,
		[EnumMember]
		ManagePatchManagement,
		[EnumMember]
		ManageEndPointControl,
		[EnumMember]
		ManageDeviceOperations,
		[EnumMember]
		ManageJobs,
		[EnumMember]
		RefreshGroupEndpoint,
		[EnumMember]
		JobDelete,
		[EnumMember]
		View,
		[EnumMember]
		Add,
		[EnumMember]
		Modify,
		[EnumMember]
		Delete,
		[EnumMember]
		Acknowledge,
		[EnumMember]
		ViewQuarantine,
		[EnumMember]
		ReviewQuarantine,
		[EnumMember]
		Archive,
		[EnumMember]
		MessageCenterRestore,
		[EnumMember]
		ViewAndDesign,
		[EnumMember]
		Repair,
		[EnumMember]
		RetryExport,
		[EnumMember]
		RequestEntityContent
	}
	/// <summary>
	/// Twelve members from ConfigureRolesAndPermissions at 0 to Language at 11. It lives apart from
	/// OperationsPermissionType, so the two permission kinds keep separate numbering.
	/// </summary>
	[DataContract]
	public enum PlatformPermissionType
	{
		[EnumMember]
		ConfigureRolesAndPermissions,
		[EnumMember]
		GenerateReports,
		[EnumMember]
		ShareReports,
		[EnumMember]
		ConfigureAuditing,
		[EnumMember]
		GenerateAuditingReports,
		[EnumMember]
		ConfigureSettings,
		[EnumMember]
		ViewActivityMonitor,
		[EnumMember]
		LogConfiguration,
		[EnumMember]
		LogInformation,
		[EnumMember]
		ManageRetentionPolicy,
		[EnumMember]
		ChangeCSAddress,
		[EnumMember]
		Language
	}

	/// <summary>
	/// Platform 0, Operations 1, Viewer 2. The EnumMember attribute still applies to Platform even
	/// though a comment sits between the attribute and the member.
	/// </summary>
	[DataContract]
	public enum RoleType
	{
		[EnumMember]
		// Platform role
		Platform,
		[EnumMember]
		Operations,
		[EnumMember]
		Viewer
	}
}

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Settings
{
	using System.Runtime.Serialization;

	/// <summary>
	/// Ssl 0, Tls 1, None 2. An unset field therefore means Ssl, not None.
	/// </summary>
	[DataContract]
	public enum SMTPSecurity
	{
		[EnumMember]
		Ssl,
		[EnumMember]
		Tls,
		[EnumMember]
		None,
	}
}

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Store
{
	using System.Runtime.Serialization;

	/// <summary>
	/// Numbered from Configuration at 0 to MySql at 20. It is the parameter that
	/// GetConnectionStrings, GetConnectionString and SetConnectionString select by.
	/// </summary>
	[DataContract]
	public enum DatabaseType
	{
		[EnumMember]
		Configuration,
		[EnumMember]
		Antivirus,
		[EnumMember]
		PatchManagement,
		[EnumMember]
		AssetTracking,
		[EnumMember]
		Reporting,
		[EnumMember]
		Notifications,
		[EnumMember]
		AgentSystemInfo,
		[EnumMember]
		EndPointControl,
		[EnumMember]
		COMMON,
		[EnumMember]
		REMOTECONTROL,
		[EnumMember]
		LOGGING,
		[EnumMember]
		DPMANAGER,
		[EnumMember]
		IDENTITY,
		/// <summary>
		/// Unknown is 13, placed between IDENTITY (12) and FirebirdEmbedded (14) rather than first.
		/// A zero-initialized value is therefore Configuration, not Unknown.
		/// </summary>
		[EnumMember]
		Unknown,
		[EnumMember]
		FirebirdEmbedded,
		[EnumMember]
		MsSqlCompact,
		[EnumMember]
		MsSqlExpress,
		[EnumMember]
		MsSqlServerCore,
		[EnumMember]
		MsSqlServerEnterpriseOrBusinessIntelligence,
		[EnumMember]
		MsSqlServerPrintOrWeb,
		[EnumMember]
		MySql
	}
}
