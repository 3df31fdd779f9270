/*
 * Lists the states an agent can be reported in, as a data contract enum carried in service
 * messages.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base
{
    /// <summary>
    /// On a DataContract enum only values marked EnumMember are serialized, so every new value
    /// needs that attribute too.
    /// </summary>
    [DataContract]
    public enum AgentStatus
    {
        [EnumMember]
        Installed,
        [EnumMember]
        NotYetInstalled,
        [EnumMember]
        InstallFailed,
        [EnumMember]
        Unknown,
        [EnumMember]
        AgentLoginFailure,
        [EnumMember]
        Running,
        [EnumMember]
        None,
        [EnumMember]
        InstallationFailed_OSNotSupported,
        [EnumMember]
        PendingDeployment,
        [EnumMember]
        Healthy,
        [EnumMember]
        Disconnected,
        [EnumMember]
        MissingServices,
        [EnumMember]
        CommunicationError
    }
}
