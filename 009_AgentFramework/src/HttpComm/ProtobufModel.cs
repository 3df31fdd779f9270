/*
 * Defines the protobuf-net contracts exchanged with clients. Message is the envelope every HTTP
 * body carries, ForwardMessage wraps a Message with a destination list, ErrorInformation holds two
 * error codes, and AgentRequest carries an agent id, a name and a payload. The numbers in the
 * ProtoMember attributes define the wire format, so changing or reusing one breaks compatibility
 * with peers that encode the other way. Each class implements IExtensible, so fields this model
 * does not know are kept and written back out when the object is serialized again.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace HttpComm
{
        /// <summary>
        /// CommServerHost treats a nonzero id on a polling request as a client reply, and a zero id
        /// as a plain poll.
        /// </summary>
        [System.Serializable, ProtoContract(Name = @"Message")]
        public class Message : IExtensible
        {
                private int _id;
                /// <summary>
                /// TwosComplement encodes the value as a plain varint, so negative values take ten
                /// bytes on the wire instead of being zigzag-encoded.
                /// </summary>
                [ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = DataFormat.TwosComplement)]
                public int id
                {
                        get { return _id; }
                        set { _id = value; }
                }
                private int _type;
                [ProtoMember(2, IsRequired = true, Name = @"type", DataFormat = DataFormat.TwosComplement)]
                public int type
                {
                        get { return _type; }
                        set { _type = value; }
                }
                private uint _dataLength;
                /// <summary>
                /// Unsigned field, so it cannot carry a negative length.
                /// </summary>
                [ProtoMember(3, IsRequired = true, Name = @"dataLength", DataFormat = DataFormat.TwosComplement)]
                public uint dataLength
                {
                        get { return _dataLength; }
                        set { _dataLength = value; }
                }
                private int _flags;
                [ProtoMember(4, IsRequired = true, Name = @"flags", DataFormat = DataFormat.TwosComplement)]
                public int flags
                {
                        get { return _flags; }
                        set { _flags = value; }
                }
                private int _tag;
                [ProtoMember(5, IsRequired = true, Name = @"tag", DataFormat = DataFormat.TwosComplement)]
                public int tag
                {
                        get { return _tag; }
                        set { _tag = value; }
                }
                private byte[] _data;
                /// <summary>
                /// Required payload bytes of the envelope.
                /// </summary>
                [ProtoMember(6, IsRequired = true, Name = @"data")]
                public byte[] data
                {
                        get { return _data; }
                        set { _data = value; }
                }
                private byte[] _clientId;
                /// <summary>
                /// Optional and null by default. CommServerHost builds a Guid from it, which needs
                /// exactly 16 bytes.
                /// </summary>
                [ProtoMember(7, IsRequired = false, Name = @"clientId")]
                [global::System.ComponentModel.DefaultValue(default(byte[]))]
                public byte[] clientId
                {
                        get { return _clientId; }
                        set { _clientId = value; }
                }
                IExtension extensionObject;
                /// <summary>
                /// protobuf-net stores unrecognised fields in extensionObject through this hook,
                /// creating it only when asked to.
                /// </summary>
                IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        }
        
        [System.Serializable, ProtoContract(Name = @"ForwardMessage")]
        public class ForwardMessage : IExtensible
        {
                /// <summary>
                /// Exposed without a setter; protobuf-net fills the existing list when
                /// deserializing, so the list is never null.
                /// </summary>
                private readonly System.Collections.Generic.List<string> _destinations = new System.Collections.Generic.List<string>();
                [ProtoMember(1, Name = @"destinations")]
                public System.Collections.Generic.List<string> destinations
                {
                        get { return _destinations; }
                }

                private bool _aggregateResult;
                [ProtoMember(2, IsRequired = true, Name = @"aggregateResult")]
                public bool aggregateResult
                {
                        get { return _aggregateResult; }
                        set { _aggregateResult = value; }
                }
                private Message _wrappedMessage = null;
                /// <summary>
                /// The nested Message carried inside the forwarding envelope.
                /// </summary>
                [ProtoMember(3, IsRequired = true, Name = @"wrappedMessage")]
                public Message wrappedMessage
                {
                        get { return _wrappedMessage; }
                        set { _wrappedMessage = value; }
                }
                IExtension extensionObject;
                IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        }

        [System.Serializable, ProtoContract(Name = @"ErrorInformation")]
        public class ErrorInformation : IExtensible
        {
                private int _errorCode;
                /// <summary>
                /// Both codes are required fields and are written even when zero.
                /// </summary>
                [ProtoMember(1, IsRequired = true, Name = @"errorCode", DataFormat = DataFormat.TwosComplement)]
                public int errorCode
                {
                        get { return _errorCode; }
                        set { _errorCode = value; }
                }
                private int _systemErrorCode;
                [ProtoMember(2, IsRequired = true, Name = @"systemErrorCode", DataFormat = DataFormat.TwosComplement)]
                public int systemErrorCode
                {
                        get { return _systemErrorCode; }
                        set { _systemErrorCode = value; }
                }
                IExtension extensionObject;
                IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        }

    [System.Serializable, ProtoContract(Name = "AgentRequest")]
        public class AgentRequest : IExtensible
    {
        /// <summary>
        /// The empty-string default together with DefaultValue("") lets protobuf-net skip the field
        /// when it still holds that value.
        /// </summary>
        private string _agentId = "";
        [ProtoMember(1, IsRequired = false, Name = "agentId")]
        [System.ComponentModel.DefaultValue("")]
        public string agentId
        {
            get { return _agentId; }
            set { _agentId = value; }
        }
        private string _agentName = "";
        [ProtoMember(2, IsRequired = false, Name = "agentName")]
        [System.ComponentModel.DefaultValue("")]
        public string agentName
        {
            get { return _agentName; }
            set { _agentName = value; }
        }
        private byte[] _data;
        /// <summary>
        /// Left null when the sender supplies no payload.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = "data")]
        [System.ComponentModel.DefaultValue(default(byte[]))]
        public byte[] data
        {
            get { return _data; }
            set { _data = value; }
        }
        IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
