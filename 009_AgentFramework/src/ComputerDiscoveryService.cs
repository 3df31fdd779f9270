/*
 * Runs and stops computer discovery on a controller's network and defines the protobuf messages
 * for it. StartComputerDiscovery packs the credentials and a last-logon cut-off into
 * DiscoveryParameters and sends them with the Start code. It returns the devices found together
 * with a detail code. StopComputerDiscovery sends empty parameters with the Stop code. Both turn
 * an AgentException into ComputerDiscoveryException carrying the controller error code and the
 * HResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using ProtoBuf;

namespace AgentFramework
{
    /// <summary>
    /// Kind of a discovered computer; the names match the server's DeviceType.
    /// </summary>
    public enum ComputerType
    {
        /// <summary>
        /// These are the protobuf wire values of DeviceObject.type; NotAvailable is the default, so
        /// it is not written.
        /// </summary>
        NotAvailable = 0,
        DC = 1,
        Server = 2,
        Workstation = 3
    }

    /// <summary>
    /// Outcome detail of a discovery run.
    /// </summary>
    public enum DiscoveryResultDetail
    {
        Unknown = 0,
        InvalidCredentials = 1,
        NoDevicesDetectedForTheCurrentFilter = 2
    }

    /// <summary>
    /// A computer the controller found on its network; lastLogon is FILETIME, UTC.
    /// </summary>
    [ProtoContract(Name = @"DeviceObject")]
    [Serializable]
    public class DeviceObject
    {
        /// <summary>
        /// Each DefaultValue matches the field initialiser, so a field left at its default is left
        /// off the wire and reads back as that same value.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"name"), DefaultValue("")]
        public string name = "";
        [ProtoMember(2, IsRequired = false, Name = @"type", DataFormat = DataFormat.TwosComplement), DefaultValue(ComputerType.NotAvailable)]
        public ComputerType type = ComputerType.NotAvailable;
        [ProtoMember(3, IsRequired = false, Name = @"operatingSystem"), DefaultValue("")]
        public string operatingSystem = "";
        [ProtoMember(4, IsRequired = false, Name = @"osVersion"), DefaultValue("")]
        public string osVersion = "";
        [ProtoMember(5, IsRequired = false, Name = @"servicePack"), DefaultValue("")]
        public string servicePack = "";
        /// <summary>
        /// A FILETIME in UTC; 0 is the default and is not sent.
        /// </summary>
        [ProtoMember(6, IsRequired = false, Name = @"lastLogon", DataFormat = DataFormat.TwosComplement), DefaultValue(0L)]
        public long lastLogon;
    }

    [ProtoContract(Name = @"DiscoveryParameters")]
    [Serializable]
    public class DiscoveryParameters
    {
        [ProtoMember(1, IsRequired = false, Name = @"user"), DefaultValue("")]
        public string user = "";
        [ProtoMember(2, IsRequired = false, Name = @"password"), DefaultValue("")]
        public string password = "";
        /// <summary>
        /// Set from the caller's DateTime with ToFileTimeUtc in StartComputerDiscovery.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"lastLogon", DataFormat = DataFormat.TwosComplement), DefaultValue(0L)]
        public long lastLogon;
    }

    [ProtoContract(Name = @"DiscoveryResult")]
    [Serializable]
    public class DiscoveryResult
    {
        [ProtoMember(1, Name = @"devices")]
        public List<DeviceObject> devices = new List<DeviceObject>();
        /// <summary>
        /// Explains the run's outcome, such as InvalidCredentials or no devices matching the
        /// filter; it is Unknown when the controller sent no detail.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"detail", DataFormat = DataFormat.TwosComplement), DefaultValue(DiscoveryResultDetail.Unknown)]
        public DiscoveryResultDetail detail = DiscoveryResultDetail.Unknown;
    }

    /// <summary>
    /// Computer discovery run by the controller (Destination) on its network.
    /// </summary>
    [ServiceId(3)]
    [CommunicationId(0)]
    public class ComputerDiscoveryService : DuplexHttpService
    {
        private Log log = new Log("ComputerDiscoveryService");

        private enum OperationCode
        {
            Start = 1,
            Stop = 2
        }

        public ComputerDiscoveryService(ICommunicationServer server)
            : base(server)
        {
        }

        public async Task<Tuple<List<DeviceObject>, DiscoveryResultDetail>> StartComputerDiscovery(string user, string password, DateTime lastLogon, CancellationToken ct)
        {
            log.Info("Start computer discovery");
            try
            {
                // ToFileTimeUtc throws ArgumentOutOfRangeException for a date before the FILETIME
                // epoch. That exception escapes unchanged, because only AgentException is caught
                // here.
                var parameters = new DiscoveryParameters() { user = user, password = password, lastLogon = lastLogon.ToFileTimeUtc() };
                var result = await Call<DiscoveryResult, DiscoveryParameters>((ushort)OperationCode.Start, parameters, ct);
                return Tuple.Create(result.devices, result.detail);
            }
            catch (AgentException ex)
            {
                throw new ComputerDiscoveryException((ControllerErrorCode)ex.ErrorCode, ex.HResult);
            }
        }

        public async Task StopComputerDiscovery(CancellationToken ct)
        {
            log.Info("Stop computer discovery");
            try
            {
                // Empty parameters are sent because Stop takes no input; no reply body is read.
                await Call<DiscoveryParameters>((ushort)OperationCode.Stop, new DiscoveryParameters(), ct);
            }
            catch (AgentException ex)
            {
                throw new ComputerDiscoveryException((ControllerErrorCode)ex.ErrorCode, ex.HResult);
            }
        }
    }

    /// <summary>
    /// Carries ControllerErrorCode rather than AgentErrorCode, matching the codes the discovery
    /// calls map from AgentException.
    /// </summary>
    public class ComputerDiscoveryException : DerivedAgentException<ControllerErrorCode>
    {
        public ComputerDiscoveryException(ControllerErrorCode errorCode, int hresult)
            : base(errorCode, hresult) { }
    }
}
