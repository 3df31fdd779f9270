/*
 * Defines the protobuf-net message contracts that the agent services send as requests. NoParams is
 * an empty message, ScanParameters carries a profile string, and UpdatePatchesParameters carries a
 * repeated list of file digests. Each class implements IExtensible, so fields read from the wire
 * that the contract does not declare are kept in its extension object.
 */
using System;
using System.Collections.Generic;

namespace IntegratorLanGuard
{
    using System;
    using ProtoBuf;
    using System.Collections.Generic;
    using System.ComponentModel;
    using AgentFramework;
    
    // Scanning
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"NoParams")]
    public class NoParams : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// protobuf-net creates this storage lazily, only when it is asked with createIfMissing
        /// set, and keeps unrecognised fields in it.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ScanParameters")]
    public class ScanParameters : global::ProtoBuf.IExtensible
    {
        private string _profile = "";
        /// <summary>
        /// The profile is field 1 and defaults to an empty string, so protobuf-net leaves it out of
        /// the output when it equals that default.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"profile", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string profile
        {
            get { return _profile; }
            set { _profile = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
    }
    
    // Installation
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"UpdatePatchesParameters")]
    public class UpdatePatchesParameters : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The list is readonly and exposed without a setter, so callers fill it with Add;
        /// protobuf-net writes each entry as a repeated field 1.
        /// </summary>
        private readonly global::System.Collections.Generic.List<string> _fileDigests = new global::System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMember(1, Name = @"fileDigests", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<string> fileDigests
        {
            get { return _fileDigests; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
    }  
}
