using System;
using System.Collections.Generic;
using ProtoBuf;

namespace AgentFramework
{
    /// <summary>
    /// Settings of a master agent: the client id it reports under and which subagents it must run.
    /// </summary>
    [ProtoContract(Name = @"AgentSettings")]
    [Serializable]
    public class AgentSettings
    {
        [ProtoMember(1)] public string unicornClientId;
        [ProtoMember(2)] public Dictionary<SubagentType, bool> subagentsInstalledStatus;
    }

    /// <summary>
    /// Antivirus licence state handed to an agent.
    /// </summary>
    [ProtoContract(Name = @"AntivirusLicense")]
    [Serializable]
    public class AntivirusLicense
    {
        [ProtoMember(1)] public bool valid;
    }

    /// <summary>
    /// Endpoint security licence state handed to an agent.
    /// </summary>
    [ProtoContract(Name = @"EndPointSecurityLicense")]
    [Serializable]
    public class EndPointSecurityLicense
    {
        [ProtoMember(1)] public bool valid;
    }

    /// <summary>
    /// Credentials a controller uses on the network.
    /// </summary>
    [ProtoContract(Name = @"LoginCredentials")]
    [Serializable]
    public class LoginCredentials
    {
        [ProtoMember(1)] public string user;
        [ProtoMember(2)] public string password;
    }

    /// <summary>
    /// Settings of a controller (concentrator).
    /// </summary>
    [ProtoContract(Name = @"ControllerSettings")]
    [Serializable]
    public class ControllerSettings
    {
        [ProtoMember(1)] public byte[] updateScheduleSettings;
        [ProtoMember(2)] public LoginCredentials agentUpgradeCredentials;
    }

    /// <summary>
    /// How agents reach the server, its proxy and the update proxy, as a controller hands it out.
    /// </summary>
    [ProtoContract(Name = @"AgentCommunicationSettings")]
    [Serializable]
    public class AgentCommunicationSettings
    {
        [ProtoMember(1)] public string serverAddress;
        [ProtoMember(2)] public string serverAddressesList;
        [ProtoMember(3)] public string serverUser;
        [ProtoMember(4)] public string serverPassword;
        [ProtoMember(5)] public string proxyAddress;
        [ProtoMember(6)] public string proxyUser;
        [ProtoMember(7)] public string proxyPassword;
        [ProtoMember(8)] public bool validateCertificate;
        [ProtoMember(9)] public string updateProxyAddress;
        [ProtoMember(10)] public string updateProxyAddressesList;
        [ProtoMember(11)] public string updateProxyUser;
        [ProtoMember(12)] public string updateProxyPassword;
    }

    /// <summary>
    /// The agent installer a controller holds.
    /// </summary>
    [ProtoContract(Name = @"AgentInstallerResponse")]
    [Serializable]
    public class AgentInstallerResponse
    {
        [ProtoMember(1)] public string InstallerVersion;
        [ProtoMember(2)] public long InstallerSize;
        [ProtoMember(3)] public string InstallerCheckSum;
        [ProtoMember(4)] public List<byte> InstallerData;
    }

    /// <summary>
    /// Identity of a connected controller.
    /// </summary>
    [ProtoContract(Name = @"ControllerInfo")]
    [Serializable]
    public class ControllerInfo
    {
        [ProtoMember(1)] public string ID;
        [ProtoMember(2)] public string tenantID;
        [ProtoMember(3)] public string hostName;
        [ProtoMember(4)] private string addressText;

        public System.Net.IPAddress address
        {
            get { return string.IsNullOrEmpty(addressText) ? null : System.Net.IPAddress.Parse(addressText); }
            set { addressText = value == null ? null : value.ToString(); }
        }
    }
}
