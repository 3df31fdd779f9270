/*
 * A protobuf-net message holding a list of AgentLogsEntry items as field 1, keeping unknown fields
 * so they survive a round trip.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;

namespace IntegratorEndPointSecurity
{    
    [Serializable, ProtoContract(Name="AgentLogs")]
    public class AgentLogs : ProtoBuf.IExtensible
    {
        private ProtoBuf.IExtension extensionObject;
        private readonly List<AgentLogsEntry> _entries = new List<AgentLogsEntry>();

        public AgentLogs() {}

        [ProtoBuf.ProtoMemberAttribute(1, Name=@"entries", DataFormat = ProtoBuf.DataFormat.Default)]
        public List<AgentLogsEntry> entries
        {
            // The list has no setter, so deserialization adds entries to this list, which is never
            // null.
            get { return _entries; }
        }

        /// <summary>
        /// With createIfMissing, the helper creates extensionObject the first time it is needed.
        /// </summary>
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
