/*
 * Defines protobuf-net message contracts for an antivirus component. The request messages describe
 * added or removed quarantine, backup and unprocessed-file entries, a quarantine operation, and a
 * protection on/off flag. The response message is a settings policy. Each class is a plain
 * property bag whose ProtoMember tags fix the wire field numbers, so tags must not be renumbered
 * or reused once peers exist. Optional scalar fields pair a field initializer with a matching
 * DefaultValue: protobuf-net skips a field at that value, and a reader that finds it absent ends
 * with the same value. Every class implements IExtensible, so unknown fields from a newer schema
 * survive a read and re-write.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IntegratorAntivirus
{
    #region Request

    /// <summary>
    /// Message with no fields, for calls that need a body but no arguments. With no extension data
    /// it serializes to zero bytes.
    /// </summary>
    [ProtoContract(Name = @"NoParams")]
    [Serializable]
    public class NoParams : global::ProtoBuf.IExtensible
    {
        public NoParams() { }
        /// <summary>
        /// Holds unknown fields read from the wire. It stays null until protobuf-net asks for it
        /// with createIfMissing true, so an instance that never saw unknown data allocates nothing.
        /// </summary>
        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Carries a batch of entries as nested messages. Because listType is set per item, one message
    /// can hold entries from several lists at once.
    /// </summary>
    [ProtoContract(Name = @"AddedListItems")]
    [Serializable]
    public class AddedListItems : global::ProtoBuf.IExtensible
    {
        public AddedListItems() { }

        /// <summary>
        /// Readonly and exposed without a setter: protobuf-net fills this same instance while
        /// reading. Deserializing into an existing object appends to the list rather than replacing
        /// it, so clear it before reusing an instance.
        /// </summary>
        private readonly global::System.Collections.Generic.List<AddedListItems.AddedListItem> _addedlistitem = new global::System.Collections.Generic.List<AddedListItems.AddedListItem>();
        /// <summary>
        /// Group format writes each item between start-group and end-group tags for field 1 instead
        /// of a length prefix. A peer must decode field 1 as a group, not as a length-delimited
        /// message, or the items won't parse.
        /// </summary>
        [ProtoMember(1, Name = @"addedlistitem", DataFormat = global::ProtoBuf.DataFormat.Group)]
        public global::System.Collections.Generic.List<AddedListItems.AddedListItem> addedlistitem
        {
            get { return _addedlistitem; }
        }

        [ProtoContract(Name = @"AddedListItem")]
        [Serializable]
        public class AddedListItem : global::ProtoBuf.IExtensible
        {
            /// <summary>
            /// Strings start as empty, matching DefaultValue(""). An unset id is therefore omitted
            /// on the wire and reads back as empty rather than null.
            /// </summary>
            private string _id = "";
            [ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
            public string id
            {
                get { return _id; }
                set { _id = value; }
            }

            /// <summary>
            /// ListType has no zero member, so the initializer is what keeps a fresh item at
            /// Quarantine (1) rather than the unnamed value 0. It matches DefaultValue, so
            /// Quarantine is never written, and a reader that finds field 2 absent keeps
            /// Quarantine.
            /// </summary>
            private AddedListItems.ListType _listType = AddedListItems.ListType.Quarantine;
            [ProtoMember(2, IsRequired = false, Name = @"listType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(AddedListItems.ListType.Quarantine)]
            public AddedListItems.ListType listType
            {
                get { return _listType; }
                set { _listType = value; }
            }

            /// <summary>
            /// TwosComplement writes a plain varint. Zero is skipped through the default and small
            /// positive values take few bytes, but any negative value takes ten bytes.
            /// </summary>
            private long _storeTime = default(long);
            [ProtoMember(3, IsRequired = false, Name = @"storeTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(long))]
            public long storeTime
            {
                get { return _storeTime; }
                set { _storeTime = value; }
            }

            /// <summary>
            /// Same encoding and zero-skipping as storeTime. The unit of both values is set by the
            /// sender and is not checked here.
            /// </summary>
            private long _lastCheckDataBase = default(long);
            [ProtoMember(4, IsRequired = false, Name = @"lastCheckDataBase", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(long))]
            public long lastCheckDataBase
            {
                get { return _lastCheckDataBase; }
                set { _lastCheckDataBase = value; }
            }

            private string _virusName = "";
            [ProtoMember(5, IsRequired = false, Name = @"virusName", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
            public string virusName
            {
                get { return _virusName; }
                set { _virusName = value; }
            }

            /// <summary>
            /// NA is 0, so the field initializer, the DefaultValue and the CLR default all agree.
            /// An item with no status is written without field 6.
            /// </summary>
            private AddedListItems.ObjectStatus _objectStatus = AddedListItems.ObjectStatus.NA;
            [ProtoMember(6, IsRequired = false, Name = @"objectStatus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(AddedListItems.ObjectStatus.NA)]
            public AddedListItems.ObjectStatus objectStatus
            {
                get { return _objectStatus; }
                set { _objectStatus = value; }
            }

            private string _description = "";
            [ProtoMember(7, IsRequired = false, Name = @"description", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
            public string description
            {
                get { return _description; }
                set { _description = value; }
            }

            private string _fileTitle = "";
            [ProtoMember(8, IsRequired = false, Name = @"fileTitle", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
            public string fileTitle
            {
                get { return _fileTitle; }
                set { _fileTitle = value; }
            }

            private string _restorePath = "";
            [ProtoMember(9, IsRequired = false, Name = @"restorePath", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
            public string restorePath
            {
                get { return _restorePath; }
                set { _restorePath = value; }
            }

            private string _user = "";
            [ProtoMember(10, IsRequired = false, Name = @"user", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
            public string user
            {
                get { return _user; }
                set { _user = value; }
            }

            /// <summary>
            /// Keeps unknown fields of this nested item apart from the outer message's own
            /// extension object.
            /// </summary>
            private IExtension extensionObject;
            IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        }
        /// <summary>
        /// Wire values are 1 to 3. This enum is a separate CLR type from RemovedListItems.ListType
        /// and QuarantineParams.ListType even though the numbers match, so moving a value between
        /// messages needs a cast, which keeps the number.
        /// </summary>
        [ProtoContract(Name = @"ListType")]
        public enum ListType
        {
            [ProtoEnum(Name = @"Quarantine", Value = 1)]
            Quarantine = 1,
            [ProtoEnum(Name = @"Backup", Value = 2)]
            Backup = 2,
            [ProtoEnum(Name = @"UnprocessedFiles", Value = 3)]
            UnprocessedFiles = 3
        }

        /// <summary>
        /// Each member carries an explicit Value, and protobuf-net writes that number. Reordering
        /// members is harmless, but changing a Value breaks compatibility with existing peers.
        /// </summary>
        [ProtoContract(Name = @"ObjectStatus")]
        public enum ObjectStatus
        {
            [ProtoEnum(Name = @"NA", Value = 0)]
            NA = 0,
            [ProtoEnum(Name = @"Infected", Value = 1)]
            Infected = 1,
            [ProtoEnum(Name = @"Warning", Value = 2)]
            Warning = 2,
            [ProtoEnum(Name = @"Suspicious", Value = 3)]
            Suspicious = 3,
            [ProtoEnum(Name = @"ByUser", Value = 4)]
            ByUser = 4,
            [ProtoEnum(Name = @"FalseAlarm", Value = 5)]
            FalseAlarm = 5,
            [ProtoEnum(Name = @"Cured", Value = 6)]
            Cured = 6,
            [ProtoEnum(Name = @"Clean", Value = 7)]
            Clean = 7,
            [ProtoEnum(Name = @"PasswordProtected", Value = 8)]
            PasswordProtected = 8,
            [ProtoEnum(Name = @"Deleted", Value = 9)]
            Deleted = 9,
            [ProtoEnum(Name = @"NeedSendToKl", Value = 10)]
            NeedSendToKl = 10
        }

        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Same layout as AddedListItems, but each entry carries only an id and a list type.
    /// </summary>
    [ProtoContract(Name = @"RemovedListItems")]
    [Serializable]
    public class RemovedListItems : global::ProtoBuf.IExtensible
    {
        public RemovedListItems() { }

        /// <summary>
        /// Same rules as the added list: getter only, filled in place, and appended to when read
        /// into an existing instance.
        /// </summary>
        private readonly global::System.Collections.Generic.List<RemovedListItems.RemovedListItem> _removedlistitem = new global::System.Collections.Generic.List<RemovedListItems.RemovedListItem>();
        [ProtoMember(1, Name = @"removedlistitem", DataFormat = global::ProtoBuf.DataFormat.Group)]
        public global::System.Collections.Generic.List<RemovedListItems.RemovedListItem> removedlistitem
        {
            get { return _removedlistitem; }
        }

        [ProtoContract(Name = @"RemovedListItem")]
        [Serializable]
        public class RemovedListItem : global::ProtoBuf.IExtensible
        {
            private string _id = "";
            [ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
            public string id
            {
                get { return _id; }
                set { _id = value; }
            }

            /// <summary>
            /// Defaults to Quarantine for the same reason as in AddedListItem: the enum has no zero
            /// member, so without the initializer a new item would hold the unnamed value 0.
            /// </summary>
            private RemovedListItems.ListType _listType = RemovedListItems.ListType.Quarantine;
            [ProtoMember(2, IsRequired = false, Name = @"listType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(RemovedListItems.ListType.Quarantine)]
            public RemovedListItems.ListType listType
            {
                get { return _listType; }
                set { _listType = value; }
            }

            private IExtension extensionObject;
            IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        }
        [ProtoContract(Name = @"ListType")]
        public enum ListType
        {
            [ProtoEnum(Name = @"Quarantine", Value = 1)]
            Quarantine = 1,
            [ProtoEnum(Name = @"Backup", Value = 2)]
            Backup = 2,
            [ProtoEnum(Name = @"UnprocessedFiles", Value = 3)]
            UnprocessedFiles = 3
        }

        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    /// <summary>
    /// Selects a list and an operation, plus an id string. All three fields sit at their defaults
    /// on a fresh instance, so it serializes to zero bytes and decodes as Quarantine, Scan and an
    /// empty id.
    /// </summary>
    [ProtoContract(Name = @"QuarantineParams")]
    [Serializable]
    public class QuarantineParams : global::ProtoBuf.IExtensible
    {
        [ProtoContract(Name = @"ListType")]
        public enum ListType
        {

            [ProtoEnum(Name = @"Quarantine", Value = 1)]
            Quarantine = 1,
            [ProtoEnum(Name = @"Backup", Value = 2)]
            Backup = 2,
            [ProtoEnum(Name = @"UnprocessedFiles", Value = 3)]
            UnprocessedFiles = 3
        }

        private QuarantineParams.ListType _listType = QuarantineParams.ListType.Quarantine;
        /// <summary>
        /// Example: listType Backup, operation Delete and id "a" write tag 0x08 then 0x02, tag 0x10
        /// then 0x02, and tag 0x1A, length 1, then the character. With listType left at Quarantine,
        /// the first pair is dropped entirely.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"listType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(QuarantineParams.ListType.Quarantine)]
        public QuarantineParams.ListType listType
        {
            get { return _listType; }
            set { _listType = value; }
        }

        [ProtoContract(Name = @"Operation")]
        public enum Operation
        {
            [ProtoEnum(Name = @"Scan", Value = 1)]
            Scan = 1,
            [ProtoEnum(Name = @"Delete", Value = 2)]
            Delete = 2,
            [ProtoEnum(Name = @"Restore", Value = 3)]
            Restore = 3,
            [ProtoEnum(Name = @"Get", Value = 4)]
            Get = 4
        }

        /// <summary>
        /// Operation also has no zero member, so the initializer keeps a fresh instance at Scan
        /// (1), and Scan is the value omitted from the wire.
        /// </summary>
        private QuarantineParams.Operation _operation = QuarantineParams.Operation.Scan;
        [ProtoMember(2, IsRequired = false, Name = @"operation", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(QuarantineParams.Operation.Scan)]
        public QuarantineParams.Operation operation
        {
            get { return _operation; }
            set { _operation = value; }
        }

        private string _id = "";
        [ProtoMember(3, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }

        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    /// <summary>
    /// Single-flag message: only true is written, as field 1 with varint 1. False matches the
    /// default, so a false instance is empty on the wire and a reader treats an empty body as
    /// false.
    /// </summary>
    [ProtoContract(Name = @"EnableProtection")]
    [Serializable]
    public class EnableProtection : global::ProtoBuf.IExtensible
    {
        private bool _enableValue = false;
        [ProtoMember(1, IsRequired = false, Name = @"enableValue", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(false)]
        public bool enableValue
        {
            get { return _enableValue; }
            set { _enableValue = value; }
        }
        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    #endregion Request

    #region Response
    /// <summary>
    /// Flat settings record using tags 1 to 20. Its uints, bools and enums all default to zero,
    /// false or a zero-valued member, so only settings that differ from those are sent.
    /// </summary>
    [ProtoContract(Name = @"AntivirusSettingsPolicy")]
    [Serializable]
    public class AntivirusSettingsPolicy : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// This class only carries these uint values; their meaning is fixed elsewhere, and 0 is
        /// never written.
        /// </summary>
        private uint _detectedObjects = default(uint);
        [ProtoMember(1, IsRequired = false, Name = @"detectedObjects", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        public uint detectedObjects
        {
            get { return _detectedObjects; }
            set { _detectedObjects = value; }
        }

        private uint _detectionActions = default(uint);
        [ProtoMember(2, IsRequired = false, Name = @"detectionActions", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        public uint detectionActions
        {
            get { return _detectionActions; }
            set { _detectionActions = value; }
        }

        /// <summary>
        /// Unlike the ListType enums, every enum in this class has a zero member that is also its
        /// default. An absent field and an explicit zero therefore read back identically.
        /// </summary>
        [ProtoContract(Name = @"SecurityLevel")]
        public enum SecurityLevel
        {
            [ProtoEnum(Name = @"Custom", Value = 0)]
            Custom = 0,
            [ProtoEnum(Name = @"Low", Value = 1)]
            Low = 1,
            [ProtoEnum(Name = @"MediumSecurity", Value = 2)]
            MediumSecurity = 2,
            [ProtoEnum(Name = @"High", Value = 3)]
            High = 3
        }

        private AntivirusSettingsPolicy.SecurityLevel _securityLevel = AntivirusSettingsPolicy.SecurityLevel.Custom;
        [ProtoMember(3, IsRequired = false, Name = @"securityLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(AntivirusSettingsPolicy.SecurityLevel.Custom)]
        public AntivirusSettingsPolicy.SecurityLevel securityLevel
        {
            get { return _securityLevel; }
            set { _securityLevel = value; }
        }

        [ProtoContract(Name = @"FileScanType")]
        public enum FileScanType
        {
            [ProtoEnum(Name = @"AllFiles", Value = 0)]
            AllFiles = 0,
            [ProtoEnum(Name = @"FilesScanedByFormat", Value = 1)]
            FilesScanedByFormat = 1,
            [ProtoEnum(Name = @"FilesScanedByExtension", Value = 2)]
            FilesScanedByExtension = 2
        }

        private AntivirusSettingsPolicy.FileScanType _fileScanType = AntivirusSettingsPolicy.FileScanType.AllFiles;
        [ProtoMember(4, IsRequired = false, Name = @"fileScanType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(AntivirusSettingsPolicy.FileScanType.AllFiles)]
        public AntivirusSettingsPolicy.FileScanType fileScanType
        {
            get { return _fileScanType; }
            set { _fileScanType = value; }
        }

        [ProtoContract(Name = @"Heuristic")]
        public enum Heuristic
        {
            [ProtoEnum(Name = @"Off", Value = 0)]
            Off = 0,
            [ProtoEnum(Name = @"Light", Value = 1)]
            Light = 1,
            [ProtoEnum(Name = @"MediumHeuristic", Value = 2)]
            MediumHeuristic = 2,
            [ProtoEnum(Name = @"Deep", Value = 3)]
            Deep = 3
        }

        private AntivirusSettingsPolicy.Heuristic _heuristic = AntivirusSettingsPolicy.Heuristic.Off;
        [ProtoMember(5, IsRequired = false, Name = @"heuristic", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(AntivirusSettingsPolicy.Heuristic.Off)]
        public AntivirusSettingsPolicy.Heuristic heuristic
        {
            get { return _heuristic; }
            set { _heuristic = value; }
        }

        /// <summary>
        /// Same uint handling as detectedObjects: any value is accepted, with no range check, and 0
        /// is omitted.
        /// </summary>
        private uint _compoundScanning = default(uint);
        [ProtoMember(6, IsRequired = false, Name = @"compoundScanning", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        public uint compoundScanning
        {
            get { return _compoundScanning; }
            set { _compoundScanning = value; }
        }

        [ProtoContract(Name = @"ScanMode")]
        public enum ScanMode
        {
            [ProtoEnum(Name = @"SmartMode", Value = 0)]
            SmartMode = 0,
            [ProtoEnum(Name = @"OnAccessAndModification", Value = 1)]
            OnAccessAndModification = 1,
            [ProtoEnum(Name = @"OnAccessOnly", Value = 2)]
            OnAccessOnly = 2,
            [ProtoEnum(Name = @"OnExecution", Value = 3)]
            OnExecution = 3
        }

        private AntivirusSettingsPolicy.ScanMode _scanMode = AntivirusSettingsPolicy.ScanMode.SmartMode;
        [ProtoMember(7, IsRequired = false, Name = @"scanMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(AntivirusSettingsPolicy.ScanMode.SmartMode)]
        public AntivirusSettingsPolicy.ScanMode scanMode
        {
            get { return _scanMode; }
            set { _scanMode = value; }
        }

        private uint _protectionScope = default(uint);
        [ProtoMember(8, IsRequired = false, Name = @"protectionScope", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        public uint protectionScope
        {
            get { return _protectionScope; }
            set { _protectionScope = value; }
        }

        private uint _notifications = default(uint);
        [ProtoMember(9, IsRequired = false, Name = @"notifications", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        public uint notifications
        {
            get { return _notifications; }
            set { _notifications = value; }
        }

        /// <summary>
        /// Optional bools write only true, as varint 1. False is omitted, so a policy with every
        /// flag off adds no bytes for them.
        /// </summary>
        private bool _idleScan = false;
        [ProtoMember(10, IsRequired = false, Name = @"idleScan", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(false)]
        public bool idleScan
        {
            get { return _idleScan; }
            set { _idleScan = value; }
        }

        private bool _selfDefense = false;
        [ProtoMember(11, IsRequired = false, Name = @"selfDefense", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(false)]
        public bool selfDefense
        {
            get { return _selfDefense; }
            set { _selfDefense = value; }
        }
        private bool _advancedDisinfection = false;
        [ProtoMember(12, IsRequired = false, Name = @"advancedDisinfection", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(false)]
        public bool advancedDisinfection
        {
            get { return _advancedDisinfection; }
            set { _advancedDisinfection = value; }
        }

        private bool _conserveBattery = false;
        [ProtoMember(13, IsRequired = false, Name = @"conserveBattery", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(false)]
        public bool conserveBattery
        {
            get { return _conserveBattery; }
            set { _conserveBattery = value; }
        }

        private bool _showTrayIcon = false;
        [ProtoMember(14, IsRequired = false, Name = @"showTrayIcon", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(false)]
        public bool showTrayIcon
        {
            get { return _showTrayIcon; }
            set { _showTrayIcon = value; }
        }

        /// <summary>
        /// No range check here: 0 is a legal stored value and looks the same on the wire as an
        /// unset interval.
        /// </summary>
        private uint _checkUpdateIntervalHours = default(uint);
        [ProtoMember(15, IsRequired = false, Name = @"checkUpdateIntervalHours", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        public uint checkUpdateIntervalHours
        {
            get { return _checkUpdateIntervalHours; }
            set { _checkUpdateIntervalHours = value; }
        }

        private bool _quarantineRestartAfterUpdate = false;
        [ProtoMember(16, IsRequired = false, Name = @"quarantineRestartAfterUpdate", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(false)]
        public bool quarantineRestartAfterUpdate
        {
            get { return _quarantineRestartAfterUpdate; }
            set { _quarantineRestartAfterUpdate = value; }
        }

        /// <summary>
        /// Like the other limits, a reader can't tell an explicit 0 from an absent field, for both
        /// the day span and the size limit.
        /// </summary>
        private uint _quarantineStoreSpanDays = default(uint);
        [ProtoMember(17, IsRequired = false, Name = @"quarantineStoreSpanDays", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        public uint quarantineStoreSpanDays
        {
            get { return _quarantineStoreSpanDays; }
            set { _quarantineStoreSpanDays = value; }
        }

        private uint _quarantineStoreSizeMB = default(uint);
        [ProtoMember(18, IsRequired = false, Name = @"quarantineStoreSizeMB", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), DefaultValue(default(uint))]
        public uint quarantineStoreSizeMB
        {
            get { return _quarantineStoreSizeMB; }
            set { _quarantineStoreSizeMB = value; }
        }

        /// <summary>
        /// Exclusion entry whose three fields are all IsRequired, so protobuf-net writes them even
        /// at their default values. None has an initializer, so path and objName start null on a
        /// new instance.
        /// </summary>
        [ProtoContract(Name = @"AntivirusExclusion")]
        [Serializable]
        public class AntivirusExclusion : global::ProtoBuf.IExtensible
        {
            private string _path;
            [ProtoMember(1, IsRequired = true, Name = @"path", DataFormat = global::ProtoBuf.DataFormat.Default)]
            public string path
            {
                get { return _path; }
                set { _path = value; }
            }

            /// <summary>
            /// Required bool, so false is still written as varint 0, unlike the optional bools of
            /// the outer policy.
            /// </summary>
            private bool _includeSubfolder;
            [ProtoMember(2, IsRequired = true, Name = @"includeSubfolder", DataFormat = global::ProtoBuf.DataFormat.Default)]
            public bool includeSubfolder
            {
                get { return _includeSubfolder; }
                set { _includeSubfolder = value; }
            }

            private string _objName;
            [ProtoMember(3, IsRequired = true, Name = @"objName", DataFormat = global::ProtoBuf.DataFormat.Default)]
            public string objName
            {
                get { return _objName; }
                set { _objName = value; }
            }

            private IExtension extensionObject;
            IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        }

        /// <summary>
        /// Field 19 uses group format, as in the list messages. Readers match fields by tag, not by
        /// position, so the exclusions may arrive in any order relative to fields 18 and 20.
        /// </summary>
        private readonly global::System.Collections.Generic.List<AntivirusSettingsPolicy.AntivirusExclusion> _antivirusexclusion = new global::System.Collections.Generic.List<AntivirusSettingsPolicy.AntivirusExclusion>();
        [ProtoMember(19, Name = @"antivirusexclusion", DataFormat = global::ProtoBuf.DataFormat.Group)]
        public global::System.Collections.Generic.List<AntivirusSettingsPolicy.AntivirusExclusion> antivirusexclusion
        {
            get { return _antivirusexclusion; }
        }

        /// <summary>
        /// New settings need a tag not used in this class. Existing peers skip tags they don't know
        /// and keep them in their extension object.
        /// </summary>
        private bool _realTimeProtection = false;
        [ProtoMember(20, IsRequired = false, Name = @"realTimeProtection", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue(false)]
        public bool realTimeProtection
        {
            get { return _realTimeProtection; }
            set { _realTimeProtection = value; }
        }

        /// <summary>
        /// Keeps unknown top-level fields of the policy. Unknown fields inside an exclusion go to
        /// that exclusion's own extension object instead.
        /// </summary>
        private IExtension extensionObject;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    #endregion Response
}
