/*
 * Protobuf-net data contracts for the bodies exchanged with endpoint agents: an empty request
 * body, settings-request parameters, the settings payload, and one log entry with its enums. Each
 * ProtoMember tag number fixes the field's position on the wire, so changing a tag breaks reading
 * by any peer built with the old one. Every class implements IExtensible through a private
 * extension object, which lets protobuf-net keep fields it does not recognize. AgentLogsEntry's
 * enums mirror those of EndPointSecurityAgent.AgentLogsItem, because FromProtobuf casts between
 * them by number.
 */
namespace IntegratorEndPointSecurity
{

    /// <summary>
    /// Empty body for GetDebugLevel and CollectDebugLogs; with no members it serializes to zero
    /// bytes unless extension data was attached.
    /// </summary>
    [ProtoBuf.ProtoContract(Name = @"NoParams")]
    [global::System.Serializable]
    public class NoParams : ProtoBuf.IExtensible
    {

        /// <summary>
        /// Store protobuf-net uses for fields it does not recognize; created lazily by
        /// GetExtensionObject when createIfMissing is true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;

        public NoParams()
        {

        }
        /// <summary>
        /// Delegates to protobuf-net's helper, which creates the extension object on first need
        /// when asked to and otherwise returns what is already held.
        /// </summary>
        global::ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

    }
  
    /// <summary>
    /// Request body of an agent's settings request; OnGetSettings reads only userName and
    /// domainName from it.
    /// </summary>
    [ProtoBuf.ProtoContract(Name = @"GetSettingsParameters")]
    [global::System.Serializable]
    public class GetSettingsParameters : ProtoBuf.IExtensible
    {
        private string _userName;
        private string _domainName;
        private string _agentId;
        private string _agentKnownName;
      
        private global::ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// Parameterless constructor lets protobuf-net create the instance before filling its
        /// properties.
        /// </summary>
        public GetSettingsParameters() { }

        /// <summary>
        /// IsRequired makes protobuf-net write the field even when it holds its default value;
        /// DataFormat.Default writes a string as length-prefixed UTF-8.
        /// </summary>
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"userName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string userName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        [ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"domainName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string domainName
        {
            get { return _domainName; }
            set { _domainName = value; }
        }

        /// <summary>
        /// Carried on the wire, but the agent id used for lookup is taken from the connection's
        /// ClientInfo instead.
        /// </summary>
        [ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"agentId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string agentId
        {
            get { return _agentId; }
            set { _agentId = value; }
        }

        /// <summary>
        /// Like agentId, carried but not read by OnGetSettings.
        /// </summary>
        [ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"agentKnownName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string agentKnownName
        {
            get { return _agentKnownName; }
            set { _agentKnownName = value; }
        }

        global::ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Settings payload built by NotifyGetEndPointSecuritySettings and serialized into
    /// GetSettingsResult.settings.
    /// </summary>
    [ProtoBuf.ProtoContract(Name = @"EndPointSecuritySettings")]
    [global::System.Serializable]
    public class EndPointSecuritySettings : ProtoBuf.IExtensible
    {
        private byte[] _zippedconfig;

        private global::ProtoBuf.IExtension extensionObject;

        public EndPointSecuritySettings() { }

        /// <summary>
        /// The zipped configuration is carried as opaque bytes, length-prefixed on the wire.
        /// </summary>
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"zippedconfig", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public byte[] zippedconfig
        {
            get { return _zippedconfig; }
            set { _zippedconfig = value; }
        }
        global::ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// One log record from an agent; a batch of these arrives in AgentLogs and is converted by
    /// FromProtobuf.
    /// </summary>
    [ProtoBuf.ProtoContract(Name = @"AgentLogsEntry")]
    [global::System.Serializable]
    public class AgentLogsEntry : ProtoBuf.IExtensible
    {
        /// <summary>
        /// Each constant equals its ProtoEnum value, so the wire number is the constant itself, and
        /// the cast in FromProtobuf expects the same numbers.
        /// </summary>
        [ProtoBuf.ProtoContract(Name = @"Destination")]
        public enum Destination
        {
            [ProtoBuf.ProtoEnum(Name = @"None", Value = 0)]
            None = 0,
            [ProtoBuf.ProtoEnum(Name = @"Database", Value = 1)]
            Database = 1,
            [ProtoBuf.ProtoEnum(Name = @"Allerting", Value = 2)]
            Allerting = 2,
            [ProtoBuf.ProtoEnum(Name = @"DatabaseAndAlerting", Value = 3)]
            DatabaseAndAlerting = 3
        }

        /// <summary>
        /// Category numbers run from 0 to 9 and must match AgentLogsItem.DeviceCategory one for
        /// one.
        /// </summary>
        [ProtoBuf.ProtoContract(Name = @"DeviceCategory")]
        public enum DeviceCategory
        {
            [ProtoBuf.ProtoEnum(Name = @"FloppyDisk", Value = 0)]
            FloppyDisk = 0,
            [ProtoBuf.ProtoEnum(Name = @"CDDVD", Value = 1)]
            CDDVD = 1,
            [ProtoBuf.ProtoEnum(Name = @"StorageDevices", Value = 2)]
            StorageDevices = 2,
            [ProtoBuf.ProtoEnum(Name = @"Printers", Value = 3)]
            Printers = 3,
            [ProtoBuf.ProtoEnum(Name = @"PDA", Value = 4)]
            PDA = 4,
            [ProtoBuf.ProtoEnum(Name = @"NetworkAdapters", Value = 5)]
            NetworkAdapters = 5,
            [ProtoBuf.ProtoEnum(Name = @"Modems", Value = 6)]
            Modems = 6,
            [ProtoBuf.ProtoEnum(Name = @"ImagingDevices", Value = 7)]
            ImagingDevices = 7,
            [ProtoBuf.ProtoEnum(Name = @"HID", Value = 8)]
            HID = 8,
            [ProtoBuf.ProtoEnum(Name = @"Others", Value = 9)]
            Others = 9
        }

        /// <summary>
        /// Port numbers run from 0 to 7, mirrored in AgentLogsItem.DevicePort.
        /// </summary>
        [ProtoBuf.ProtoContract(Name = @"DevicePort")]
        public enum DevicePort
        {
            [ProtoBuf.ProtoEnum(Name = @"USB", Value = 0)]
            USB = 0,
            [ProtoBuf.ProtoEnum(Name = @"FireWire", Value = 1)]
            FireWire = 1,
            [ProtoBuf.ProtoEnum(Name = @"PCMCIA", Value = 2)]
            PCMCIA = 2,
            [ProtoBuf.ProtoEnum(Name = @"Bluetooth", Value = 3)]
            Bluetooth = 3,
            [ProtoBuf.ProtoEnum(Name = @"SerialParallel", Value = 4)]
            SerialParallel = 4,
            [ProtoBuf.ProtoEnum(Name = @"Infrared", Value = 5)]
            Infrared = 5,
            [ProtoBuf.ProtoEnum(Name = @"SD", Value = 6)]
            SD = 6,
            [ProtoBuf.ProtoEnum(Name = @"Internal", Value = 7)]
            Internal = 7
        }

        /// <summary>
        /// Constants are grouped in blocks of a thousand with related names in each block, and
        /// every number must match AgentLogsItem.MessageType.
        /// </summary>
        [ProtoBuf.ProtoContract(Name = @"MessageType")]
        public enum MessageType
        {
            [ProtoBuf.ProtoEnum(Name = @"ServiceStarted", Value = 1000)]
            ServiceStarted = 1000,
            [ProtoBuf.ProtoEnum(Name = @"ServiceStopped", Value = 1001)]
            ServiceStopped = 1001,
            [ProtoBuf.ProtoEnum(Name = @"ServiceShutdown", Value = 1002)]
            ServiceShutdown = 1002,
            [ProtoBuf.ProtoEnum(Name = @"ServiceError", Value = 1003)]
            ServiceError = 1003,
            [ProtoBuf.ProtoEnum(Name = @"ReadOnlyAllowed", Value = 2000)]
            ReadOnlyAllowed = 2000,
            [ProtoBuf.ProtoEnum(Name = @"ReadOnlyDenied", Value = 2001)]
            ReadOnlyDenied = 2001,
            [ProtoBuf.ProtoEnum(Name = @"FullAccessAlowed", Value = 2002)]
            FullAccessAlowed = 2002,
            [ProtoBuf.ProtoEnum(Name = @"FullAccessDenied", Value = 2003)]
            FullAccessDenied = 2003,
            [ProtoBuf.ProtoEnum(Name = @"DeviceInserted", Value = 3000)]
            DeviceInserted = 3000,
            [ProtoBuf.ProtoEnum(Name = @"DeviceRemoved", Value = 3001)]
            DeviceRemoved = 3001,
            [ProtoBuf.ProtoEnum(Name = @"InvalidEncryptionPassword", Value = 4000)]
            InvalidEncryptionPassword = 4000,
            [ProtoBuf.ProtoEnum(Name = @"EncryptedDeviceMounted", Value = 4001)]
            EncryptedDeviceMounted = 4001
        }

        /// <summary>
        /// Backing fields for the properties below; the wire format comes from the ProtoMember
        /// attributes on the properties, not from these fields.
        /// </summary>
        private string _computerName;
        private double _messageTimestamp;
        private MessageType _messageType;
        private int _requestedAccess;
        private int _processId;
        private Destination _destination;
        private string _userName;
        private string _devicePath;
        private string _applicationName;
        private string _deviceClassName;
        private string _deviceClassDescription;
        private DeviceCategory _categoryName;
        private string _deviceDescription;
        private DevicePort _connectivityPort;
        private string _productVendorName;
        private string _productId;
        private string _productSerial;
        private string _productName;
        private string _policyGuid;


        private global::ProtoBuf.IExtension extensionObject;

        public AgentLogsEntry() { }

        /// <summary>
        /// Field numbers run from 1 to 19 with no gaps; a new field needs a number above 19 so
        /// existing ones keep their meaning.
        /// </summary>
        [ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"computerName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string computerName
        {
            get { return _computerName; }
            set { _computerName = value; }
        }

        /// <summary>
        /// Passed through unchanged to AgentLogsItem.messageTimestamp; no unit conversion happens
        /// on this side.
        /// </summary>
        [ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"messageTimestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public double messageTimestamp
        {
            get { return _messageTimestamp; }
            set { _messageTimestamp = value; }
        }

        /// <summary>
        /// Enums marked TwosComplement are written as their plain integer, so DeviceInserted goes
        /// out as the varint of 3000.
        /// </summary>
        [ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"messageType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public MessageType messageType
        {
            get { return _messageType; }
            set { _messageType = value; }
        }

        /// <summary>
        /// Sent as an integer; FromProtobuf turns it into a string of binary digits.
        /// </summary>
        [ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"requestedAccess", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int requestedAccess
        {
            get { return _requestedAccess; }
            set { _requestedAccess = value; }
        }

        [ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"processId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int processId
        {
            get { return _processId; }
            set { _processId = value; }
        }

        /// <summary>
        /// Cast by number to AgentLogsItem.Destination in FromProtobuf.
        /// </summary>
        [ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"destination", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public Destination destination
        {
            get { return _destination; }
            set { _destination = value; }
        }

        /// <summary>
        /// Strings from here on use DataFormat.Default, length-prefixed UTF-8, while the enums at
        /// tags 12 and 14 stay integers.
        /// </summary>
        [ProtoBuf.ProtoMember(7, IsRequired = true, Name = @"userName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string userName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        [ProtoBuf.ProtoMember(8, IsRequired = true, Name = @"devicePath", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string devicePath
        {
            get { return _devicePath; }
            set { _devicePath = value; }
        }

        [ProtoBuf.ProtoMember(9, IsRequired = true, Name = @"applicationName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string applicationName
        {
            get { return _applicationName; }
            set { _applicationName = value; }
        }

        [ProtoBuf.ProtoMember(10, IsRequired = true, Name = @"deviceClassName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string deviceClassName
        {
            get { return _deviceClassName; }
            set { _deviceClassName = value; }
        }

        [ProtoBuf.ProtoMember(11, IsRequired = true, Name = @"deviceClassDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string deviceClassDescription
        {
            get { return _deviceClassDescription; }
            set { _deviceClassDescription = value; }
        }

        /// <summary>
        /// Category is sent as its enum number.
        /// </summary>
        [ProtoBuf.ProtoMember(12, IsRequired = true, Name = @"categoryName", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public DeviceCategory categoryName
        {
            get { return _categoryName; }
            set { _categoryName = value; }
        }

        [ProtoBuf.ProtoMember(13, IsRequired = true, Name = @"deviceDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string deviceDescription
        {
            get { return _deviceDescription; }
            set { _deviceDescription = value; }
        }

        /// <summary>
        /// Cast by number to AgentLogsItem.DevicePort in FromProtobuf.
        /// </summary>
        [ProtoBuf.ProtoMember(14, IsRequired = true, Name = @"connectivityPort", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public DevicePort connectivityPort
        {
            get { return _connectivityPort; }
            set { _connectivityPort = value; }
        }

        [ProtoBuf.ProtoMember(15, IsRequired = true, Name = @"productVendorName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string productVendorName
        {
            get { return _productVendorName; }
            set { _productVendorName = value; }
        }

        [ProtoBuf.ProtoMember(16, IsRequired = true, Name = @"productId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string productId
        {
            get { return _productId; }
            set { _productId = value; }
        }

        [ProtoBuf.ProtoMember(17, IsRequired = true, Name = @"productSerial", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string productSerial
        {
            get { return _productSerial; }
            set { _productSerial = value; }
        }

        [ProtoBuf.ProtoMember(18, IsRequired = true, Name = @"productName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string productName
        {
            get { return _productName; }
            set { _productName = value; }
        }

        /// <summary>
        /// Carried as a string; nothing here parses it as a Guid.
        /// </summary>
        [ProtoBuf.ProtoMember(19, IsRequired = true, Name = @"policyGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string policyGuid
        {
            get { return _policyGuid; }
            set { _policyGuid = value; }
        }

        /// <summary>
        /// Same extension hook as the other contracts.
        /// </summary>
        global::ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
