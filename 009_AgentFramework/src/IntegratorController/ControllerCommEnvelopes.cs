/*
 * Protobuf-net message contracts for the controller link: per-agent results of a forwarded call,
 * an empty message, a debug level, settings notices, settings requests and answers, and subagent
 * status reports. Every class implements IExtensible with its own extension object, so fields it
 * does not know are kept through a read and write cycle. Optional members are left off the wire
 * when they equal their DefaultValue or are null. Required members are always written. The classes
 * only hold data and make no calls to each other.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IntegratorController
{
    /// <summary>
    /// Answer of a forwarded call: one result per agent the controller passed the request to.
    /// </summary>
    [ProtoContract(Name = @"ResultsList")]
    [Serializable]
    public class ResultsList : global::ProtoBuf.IExtensible
    {
        public ResultsList() { }

        /// <summary>
        /// The list is get-only and readonly, so protobuf-net adds to this existing list when
        /// reading, one entry per result in wire order, and the list is never null.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ResultsList.AgentResult> _agentresult = new global::System.Collections.Generic.List<ResultsList.AgentResult>();
        [ProtoMember(1, Name = @"agentresult", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ResultsList.AgentResult> agentresult
        {
            get { return _agentresult; }
        }

        [ProtoContract(Name = @"AgentResult")]
        [Serializable]
        public class AgentResult : global::ProtoBuf.IExtensible
        {
            /// <summary>
            /// It starts as "" to match its DefaultValue, so a result without a name sends no name
            /// field and reads back as "" rather than null.
            /// </summary>
            private string _name = "";
            /// <summary>
            /// Name of the agent the result comes from.
            /// </summary>
            [ProtoMember(1, IsRequired = false, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
            public string name
            {
                get { return _name; }
                set { _name = value; }
            }

            /// <summary>
            /// Zero is success; any other value is the component's error code.
            /// </summary>
            private int _errorCode = default(int);
            /// <summary>
            /// TwosComplement writes a plain varint. A value of 0 is the default and is omitted, 5
            /// takes one byte, and a negative code such as -1 takes ten bytes.
            /// </summary>
            [ProtoMember(2, IsRequired = false, Name = @"errorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
            public int errorCode
            {
                get { return _errorCode; }
                set { _errorCode = value; }
            }

            /// <summary>
            /// This is a second code beside errorCode with the same encoding; a zero is omitted and
            /// reads back as 0, so zero and absent look the same.
            /// </summary>
            private int _systemErrorCode = default(int);
            [ProtoMember(3, IsRequired = false, Name = @"systemErrorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(int))]
            public int systemErrorCode
            {
                get { return _systemErrorCode; }
                set { _systemErrorCode = value; }
            }

            /// <summary>
            /// The data is null by default and is not sent then. A received result without tag 4
            /// keeps null, so readers must check it before use.
            /// </summary>
            private byte[] _data = null;
            [ProtoMember(4, IsRequired = false, Name = @"data", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
            public byte[] data
            {
                get { return _data; }
                set { _data = value; }
            }

            private IExtension extensionObject;
            /// <summary>
            /// Protobuf-net calls this explicit interface member to store unknown fields, and
            /// Extensible creates that store only when createIfMissing is true.
            /// </summary>
            IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        }

        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// The class has no members of its own, so it encodes to nothing unless unknown fields were
    /// kept from an earlier read.
    /// </summary>
    [ProtoContract(Name = @"NoParams")]
    [Serializable]
    public class NoParams : global::ProtoBuf.IExtensible
    {
        public NoParams() { }
        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [ProtoContract(Name = @"DebugSeverityLevel")]
    [Serializable]
    public class DebugSeverityLevel : global::ProtoBuf.IExtensible
    {
        public DebugSeverityLevel() { }

        private int _severityLevel = default(int);
        /// <summary>
        /// IsRequired = true makes the level be written even when it is 0.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"severityLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int severityLevel
        {
            get { return _severityLevel; }
            set { _severityLevel = value; }
        }

        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Tells the agents that the settings of the given kind (settingsId) changed for a policy.
    /// </summary>
    [ProtoContract(Name = @"NewSettingsParameters")]
    [Serializable]
    public class NewSettingsParameters : global::ProtoBuf.IExtensible
    {
        public NewSettingsParameters() { }

        private string _policyId = "";
        [ProtoMember(1, IsRequired = false, Name = @"policyId", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string policyId
        {
            get { return _policyId; }
            set { _policyId = value; }
        }

        private int _settingsId = default(int);
        /// <summary>
        /// The field is a plain int rather than an enum, so any number travels unchecked. Because
        /// it is required, a settingsId of 0 is still written.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"settingsId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int settingsId
        {
            get { return _settingsId; }
            set { _settingsId = value; }
        }

        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// An agent's request for settings: their kind, the policy, and the time of the settings it
    /// holds (FILETIME, UTC), if any.
    /// </summary>
    [ProtoContract(Name = @"GetSettingsParameters")]
    [Serializable]
    public class GetSettingsParameters : global::ProtoBuf.IExtensible
    {
        public GetSettingsParameters() { }

        /// <summary>
        /// When this is null, no kind was given and tag 1 is left off; 0 is a real value and is
        /// sent.
        /// </summary>
        private int? _type;
        [ProtoMember(1, IsRequired = false, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? type
        {
            get { return _type; }
            set { _type = value; }
        }

        private string _policyId = "";
        [ProtoMember(2, IsRequired = false, Name = @"policyId", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
        public string policyId
        {
            get { return _policyId; }
            set { _policyId = value; }
        }

        /// <summary>
        /// A null value leaves tag 3 off the wire, and any number, including 0, is sent.
        /// </summary>
        private long? _currentTimestamp;
        [ProtoMember(3, IsRequired = false, Name = @"currentTimestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public long? currentTimestamp
        {
            get { return _currentTimestamp; }
            set { _currentTimestamp = value; }
        }

        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Settings for an agent; both fields are left out when the agent's settings are current.
    /// </summary>
    [ProtoContract(Name = @"GetSettingsResult")]
    [Serializable]
    public class GetSettingsResult : global::ProtoBuf.IExtensible
    {
        public GetSettingsResult() { }

        private byte[] _settings = null;
        [ProtoMember(1, IsRequired = false, Name = @"settings", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(null)]
        public byte[] settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        private long? _timestamp;
        [ProtoMember(2, IsRequired = false, Name = @"timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public long? timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }

        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Status change reported by a subagent; lastAVUpdateTime is FILETIME, UTC.
    /// </summary>
    [ProtoContract(Name = @"SubagentStatus")]
    [Serializable]
    public class SubagentStatus : global::ProtoBuf.IExtensible
    {
        public SubagentStatus() { }

        private long? _lastAVUpdateTime;
        [ProtoMember(1, IsRequired = false, Name = @"lastAVUpdateTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public long? lastAVUpdateTime
        {
            get { return _lastAVUpdateTime; }
            set { _lastAVUpdateTime = value; }
        }

        /// <summary>
        /// The backing field can be null even though the getter shows "" for both null and an empty
        /// string; only this field tells them apart.
        /// </summary>
        private string _StatusChange;
        [ProtoMember(2, IsRequired = false, Name = @"StatusChange", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string StatusChange
        {
            get { return _StatusChange ?? ""; }
            set { _StatusChange = value; }
        }

        /// <summary>
        /// Tells an absent StatusChange from an empty one.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        [Browsable(false)]
        public bool StatusChangeSpecified
        {
            get { return _StatusChange != null; }
            // The setter acts only when value flips the current state. Setting true on a null
            // field stores the getter's "", so StatusChange becomes empty but specified. Setting
            // false on a set field clears it to null. Setting true on a field that is already set,
            // or false on a null one, changes nothing.
            set { if (value == (_StatusChange == null)) _StatusChange = value ? StatusChange : (string)null; }
        }

        /// <summary>
        /// Protobuf-net calls this by naming convention before writing tag 2, so a null field is
        /// skipped and an explicitly set "" is still sent.
        /// </summary>
        private bool ShouldSerializeStatusChange() { return StatusChangeSpecified; }

        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
