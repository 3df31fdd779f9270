/*
 * Message kinds as a data contract enum with explicit numbers, grouped by thousands from 1000 to
 * 4012. Every member carries EnumMember, so each can cross the service boundary. Serialization
 * uses member names, not numbers, so renaming a member breaks clients that still expect the old
 * name.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
	[DataContract]
	public enum MessageType
	{
		[EnumMember]
		ServiceStarted = 1000,

		[EnumMember]
		ServiceStopped = 1001,

		[EnumMember]
		ServiceShutdown = 1002,

		[EnumMember]
		ServiceError = 1003,



		[EnumMember]
		ReadOnlyAllowed = 2000,

		[EnumMember]
		ReadOnlyDenied = 2001,

		[EnumMember]
		FullAccessAlowed = 2002,

		[EnumMember]
		FullAccessDenied = 2003,



		[EnumMember]
		DeviceInserted = 3000,

		[EnumMember]
		DeviceRemoved = 3001,


		[EnumMember]
		InvalidEncryptionPassword = 4000,

		[EnumMember]
		EncryptedDeviceMounted = 4001,
		[EnumMember]
		DaldarioEndpointNotResponding = 4002,
		[EnumMember]
		DaldarioFullScan = 4003,
		[EnumMember]
		DaldarioPolicyError = 4004,
		[EnumMember]
		DaldarioQuickScan = 4005,
		[EnumMember]
		DaldarioThreatDeleteOrDie = 4006,
		[EnumMember]
		DaldarioThreatFound = 4007,
		[EnumMember]
		DaldarioUpdateDefinition = 4008,
		[EnumMember]
		DaldarioUpdateDefinitionFailed = 4009,
		[EnumMember]
		DeniedAlert = 4010,
		[EnumMember]
		INAlert = 4011,
		[EnumMember]
		TrustedAlert = 4012,
		/// <summary>
		/// Members from here on continue the 3000 and 2000 ranges even though they follow the 4000
		/// block. Because each value is explicit, declaration order has no effect on the numbers.
		/// </summary>
		[EnumMember]
		NewDeviceControl = 3002,
		[EnumMember]
		NewDeviceBlocked = 3003,
		[EnumMember]
		DeviceTransferred = 3004,
		[EnumMember]
		FileExecutionDenied = 2004,
		[EnumMember]
		FileInjectionAllowed = 2005,
		[EnumMember]
		FileInjectionDenied = 2006,
		[EnumMember]
		FileAccessDenied = 2007
	};
}
