/*
 * Kinds of endpoint alert: agent service start and stop events, device connect and disconnect,
 * invalid password, encrypted device mount, and a group of Daldario-prefixed events. Values are
 * implicit, from AgentServiceStart at 0 to DaldarioUpdateDefinitionFailed at 15, so inserting a
 * member shifts every later number.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data.EndpointControl
{
    public enum EndPointAlertType
    {
        [EnumMember]
        AgentServiceStart,
        [EnumMember]
        AgentServiceStop,
        [EnumMember]
        AgentServiceStopShutdown,
        [EnumMember]
        AgentServiceStopError,
        [EnumMember]
        DeviceConnected,
        [EnumMember]
        DeviceDisconnected,
        [EnumMember]
        InvalidPassword,
        [EnumMember]
        EncryptedDeviceMounted,
        [EnumMember]
        DaldarioEndpointNotResponding,
        [EnumMember]
        DaldarioFullScan,
        [EnumMember]
        DaldarioPolicyError,
        [EnumMember]
        DaldarioQuickScan,
        [EnumMember]
        DaldarioThreatDeleteOrDie,
        [EnumMember]
        DaldarioThreatFound,
        [EnumMember]
        DaldarioUpdateDefinition,
        [EnumMember]
        DaldarioUpdateDefinitionFailed
    }
}
