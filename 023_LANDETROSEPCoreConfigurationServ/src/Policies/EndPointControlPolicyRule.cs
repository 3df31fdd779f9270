/*
 * Models one endpoint-control rule: who it applies to, access levels per device class and per
 * port, file-type and content-awareness filters, BitLocker and volume-encryption settings, device
 * exception lists and alert settings. Data-contract serialization moves the private fields, and
 * the constructor gives a new rule a GUID and empty lists. Each setter compares the incoming value
 * with the stored one and raises EntityChanged on a difference. The EntityChanged override also
 * folds in the change flags of the items in seven of the lists, and clearing it pushes false into
 * those same items. PrepareForConsumption passes the tenant to the base and then to each of those
 * items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
    /// <summary>
    /// Define methods to transfer and edit endpoint control rule
    /// </summary>
    #region EndPointControlPolicyRule

    [DataContract]
    public class EndPointControlPolicyRule : Entity
    {
        /// <summary>
        /// DataMember sits on the private fields, so serialization writes and restores these values
        /// directly and bypasses the property setters. A deserialized rule gets its settings
        /// without any change flag being raised and without the recovery key passing through
        /// encryption again.
        /// </summary>
        [DataMember]
        private String _ruleName;
        [DataMember]
        private String _ruleDescription;
        [DataMember]
        private Int32 _rulePriority;
        [DataMember]
        private bool _isDefaultRule;
        /// <summary>
        /// Both user lists hold UserRow entities and are walked by the EntityChanged getter, its
        /// false setter and PrepareForConsumption. Edits to a row therefore surface as a change of
        /// the rule.
        /// </summary>
        [DataMember]
        private List<UserRow> _policyUsers;
        [DataMember]
        private List<UserRow> _powerUsers;
        /// <summary>
        /// One AccessLevel per device class. The constructor does not set these or the port fields
        /// below, so a new rule starts with each of them at the enum's zero member.
        /// </summary>
        [DataMember]
        private AccessLevel _floppyDisksAccess;
        [DataMember]
        private AccessLevel _cdDVDsAccess;
        [DataMember]
        private AccessLevel _storageDevicesAccess;
        [DataMember]
        private AccessLevel _printersAccess;
        [DataMember]
        private AccessLevel _pdaDevicesAccess;
        [DataMember]
        private AccessLevel _networkAdaptersAccess;
        [DataMember]
        private AccessLevel _modemsAccess;
        [DataMember]
        private AccessLevel _imagingDevicesAccess;
        [DataMember]
        private AccessLevel _humanInterfaceDevicesAccess;        
        [DataMember]
        private AccessLevel _otherDevicesAccess;
        /// <summary>
        /// Port access fields follow the same pattern as the device fields above: plain enum values
        /// with no link between a port setting and a device-class setting in this class.
        /// </summary>
        [DataMember]
        private AccessLevel _usbPortAccess;
        [DataMember]
        private AccessLevel _firewirePortAccess;
        [DataMember]
        private AccessLevel _pcmciaPortAccess;
        [DataMember]
        private AccessLevel _bluetoothPortAccess;
        [DataMember]
        private AccessLevel _serialAndParallelPortAccess;
        [DataMember]
        private AccessLevel _infraredPortAccess;
        [DataMember]
        private AccessLevel _secureDigitalPortAccess;
        [DataMember]
        private AccessLevel _internalPortAccess;
        /// <summary>
        /// The filter type and the file-type list are stored separately. This class does not check
        /// that they agree, so either can be changed without touching the other.
        /// </summary>
        [DataMember]
        private FileFilterRestrictionType _fileTypeRestriction;
        [DataMember]
        private List<FileType> _fileTypes;
        [DataMember]
        private bool _enableContentAwareness;
        /// <summary>
        /// Templates are full ContentTemplate entities, so a template edited in place raises this
        /// rule's EntityChanged through the getter override even when the list itself is not
        /// replaced.
        /// </summary>
        [DataMember]
        private List<ContentTemplate> _contentTemplates;
        /// <summary>
        /// An Int64 allows sizes above the Int32 range. The class applies no range check, and this
        /// field starts at zero on a new rule.
        /// </summary>
        [DataMember]
        private Int64 _maxFileSize;
        [DataMember]
        private bool _searchArchives;
        /// <summary>
        /// No range check is applied to the nesting level either. Zero and negative numbers are
        /// stored as given.
        /// </summary>
        [DataMember]
        private Int32 _maxArchiveNestingLevel;
        [DataMember]
        private FileOptionsOperation _fileOptionsOperation;
        [DataMember]
        private bool _enableBitLockerEncryptionSupport;
        /// <summary>
        /// The BitLocker file settings have their own restriction type and file-type list, kept
        /// apart from the general file filter fields above.
        /// </summary>
        [DataMember]
        private BitLockerFileFilterRestrictionMode _bitLockerFileRestrictionMode;
        [DataMember]
        private FileFilterRestrictionType _bitLockerFileRestrictionType;
        [DataMember]
        private List<FileType> _bitLockerRestrictedFileTypes;
        [DataMember]
        private BitLockerAccessLevel _bitLockerAccessType;
        [DataMember]
        private bool _isVolumeEncryptionEnabled;
        [DataMember]
        private VolumeEncryptionOperation _volumeEncryptionOperation;
        /// <summary>
        /// Holds the output of Crypto.EncryptPassword, not the plain key. In this class, only the
        /// VolumeEncryptionRecoveryKey property converts between the two forms.
        /// </summary>
        [DataMember]
        private String _volumeEncryptionRecoveryKey;
        /// <summary>
        /// Backs VolumeEncryptionTravelerOperation and uses the same enum as
        /// _volumeEncryptionOperation, so both settings draw on one set of operations.
        /// </summary>
        [DataMember]
        private VolumeEncryptionOperation _volumeEncyptionTravelerOperation;
        [DataMember]
        private bool _volumeEncryptionIsPasswordSecurityEnabled;
        [DataMember]
        private Int32 _volumeEncryptionMinimumPasswordLength;
        [DataMember]
        private VolumeEncryptionAlgorithm _volumeEncryptionAlgorithm;
        /// <summary>
        /// The blacklist and whitelist sides each have a mode and a custom row list. Only the row
        /// lists take part in change roll-up and tenant preparation; the modes are plain values.
        /// </summary>
        [DataMember]
        private DeviceExceptionListMode _blacklistedExceptionsMode;
        [DataMember]
        private DeviceExceptionListMode _whitelistedExceptionsMode;
        [DataMember]
        private List<DeviceExceptionRow> _customBlacklistedExceptions;
        [DataMember]
        private List<DeviceExceptionRow> _customWhitelistedExceptions;
        /// <summary>
        /// Alert switches are independent booleans. None of the setters requires EnableAlerts to be
        /// on before a notify flag can be set.
        /// </summary>
        [DataMember]
        private bool _enableAlerts;
        [DataMember]
        private bool _notifyWhenErrorOccurs;
        [DataMember]
        private bool _notifyWhenViolationEventsOccurs;
        [DataMember]
        private bool _notifyWhenEncryptedDeviceIsMounted;
        [DataMember]
        private bool _notifyWhenBlockedEventOccurs;
        [DataMember]
        private bool _notifyWhenAccessEventsOccurs;
        [DataMember]
        private bool _notifyAllAdministrator;
        /// <summary>
        /// Recipients are held in a list that the constructor creates empty. Replacing it through
        /// AlertRecipients raises the change flag.
        /// </summary>
        [DataMember]
        private List<Recipient> _alertRecipients;
        /// <summary>
        /// Builds a rule ready for editing: every list field starts as a new empty list, so callers
        /// can add items at once without a null check. Fields not assigned here keep their type
        /// defaults, for example RulePriority 0 and MaxFileSize 0.
        /// </summary>
        public EndPointControlPolicyRule()
        {
            // Assigns a fresh random GUID string as the rule's identity, so separately created
            // rules get distinct identities.
            this.Guid = System.Guid.NewGuid().ToString();
            // This matches the bool default and states that a new rule is not a default rule until
            // IsDefaultRule is set.
            this._isDefaultRule = false;
            // The eight list fields are created here only. Data-contract deserialization does not
            // run this constructor, which is why the change and tenant code further down guards
            // against null lists.
            this._fileTypes = new List<FileType>();
            this._contentTemplates = new List<ContentTemplate>();
            this._powerUsers = new List<UserRow>();
            this._policyUsers = new List<UserRow>();
            this._bitLockerRestrictedFileTypes = new List<FileType>();
            this._customBlacklistedExceptions = new List<DeviceExceptionRow>();
            this._customWhitelistedExceptions = new List<DeviceExceptionRow>();
            this._alertRecipients = new List<Recipient>();
        }
        /// <summary>
        /// Name of the rule
        /// </summary>
        public string RuleName
        {
            get { return this._ruleName; }
            set 
            {
                // String != compares content, so assigning the same name again does not raise the
                // flag. The value is stored either way, and null is accepted.
                if (value != this._ruleName)
                {
                    this.EntityChanged = true;
                }
                this._ruleName = value; 
            }
        }
        /// <summary>
        /// description of the rule
        /// </summary>
        public string RuleDescription
        {
            get { return this._ruleDescription; }
            set 
            {
                if (value != this._ruleDescription)
                {
                    this.EntityChanged = true;
                }
                this._ruleDescription = value; 
            }
        }
        /// <summary>
        /// priority of the rule
        /// </summary>
        public Int32 RulePriority
        {
            get { return this._rulePriority; }
            set
            {
                // A priority change counts as an edit like any other. This class does not compare
                // priorities across rules or look for duplicates.
                if (value != this._rulePriority)
                {
                    this.EntityChanged = true;
                }
                this._rulePriority = value;
            }
        }
        /// <summary>
        /// is the rule default policy
        /// when there is no policy in effect when the user logged in
        /// </summary>
        public bool IsDefaultRule
        {
            get { return this._isDefaultRule; }
            set 
            {
                // The flag belongs to this rule alone. Setting it does not look at or change any
                // other rule.
                if (value != this._isDefaultRule)
                {
                    this.EntityChanged = true;
                }
                this._isDefaultRule = value; 
            }
        }
        /// <summary>
        /// list of groups or users the rule applies to
        /// </summary>
        public List<UserRow> PolicyUsers
        {
            get { return this._policyUsers; }
            set
            {
                // For lists, != compares references. Assigning a different list object raises the
                // flag even if it holds equal items, while adding to or removing from the current
                // list in place raises nothing here. Edits inside items are still seen through the
                // EntityChanged getter.
                if (value != this._policyUsers)
                {
                    this.EntityChanged = true;
                }
                // Null can be stored. The EntityChanged getter and setter and
                // PrepareForConsumption skip a null list rather than throw.
                this._policyUsers = value; 
            }
        }
        public List<UserRow> PowerUsers
        {
            get { return this._powerUsers; }
            set
            {
                // Same reference comparison as PolicyUsers. Power users take part in the same
                // change roll-up as policy users.
                if (value != this._powerUsers)
                {
                    this.EntityChanged = true;
                }
                this._powerUsers = value;
            }
        }
        /// <summary>
        /// property to determine the type of file type restriction: blacklist or whitelist
        /// </summary>
        public FileFilterRestrictionType FileFilterRestrictionType
        {
            get { return this._fileTypeRestriction; }
            set 
            {
                // Enum values compare by value, so setting the member already stored leaves the
                // flag as it was.
                if (value != this._fileTypeRestriction)
                {
                    this.EntityChanged = true;
                }
                this._fileTypeRestriction = value; 
            }
        }
        /// <summary>
        /// list of file types: blacklisted or whitelisted the rule applies to
        /// </summary>
        public List<FileType> FileTypes
        {
            get { return this._fileTypes; }
            set 
            {
                // Reference comparison again. The FileType items' own change flags are picked up
                // by the getter override, not by this setter.
                if (value != this._fileTypes)
                {
                    this.EntityChanged = true;
                }
                this._fileTypes = value; 
            }
        }
        /// <summary>
        /// is content aware enabled
        /// </summary>
        public bool EnableContentAwareness
        {
            get { return this._enableContentAwareness; }
            set 
            {
                // Turning content awareness off does not empty ContentTemplates. The templates and
                // their flags stay on the rule.
                if (value != this._enableContentAwareness)
                {
                    this.EntityChanged = true;
                }
                this._enableContentAwareness = value; 
            }
        }
        /// <summary>
        /// list of content templates
        /// </summary>
        public List<ContentTemplate> ContentTemplates
        {
            get { return this._contentTemplates; }
            set
            {
                // Replacing the template list raises the flag here. Editing a template in the
                // current list is caught by the EntityChanged getter instead.
                if (value != this._contentTemplates)
                {
                    this.EntityChanged = true;
                }
                this._contentTemplates = value; 
            }
        }
        /// <summary>
        /// max file size for content aware scan
        /// </summary>
        public Int64 MaxFileSize
        {
            get { return this._maxFileSize; }
            set 
            {
                // Example: with 0 stored, setting 100 raises the flag and stores 100. Setting 100
                // again leaves the flag set, because setters only raise it and never clear it.
                if (value != this._maxFileSize)
                {
                    this.EntityChanged = true;
                }
                this._maxFileSize = value; 
            }
        }
        /// <summary>
        /// should archive be searched
        /// </summary>
        public bool SearchArchives
        {
            get { return this._searchArchives; }
            set 
            {
                // The archive switch and the nesting level below are separate values. Turning
                // archive search off keeps the stored nesting level.
                if (value != this._searchArchives)
                {
                    this.EntityChanged = true;
                }
                this._searchArchives = value; 
            }
        }
        /// <summary>
        /// max nesting level for archives
        /// </summary>
        public Int32 MaxArchiveNestingLevel
        {
            get { return this._maxArchiveNestingLevel; }
            set 
            {
                // The nesting level is stored without checking SearchArchives. It is kept even
                // while archive search is off.
                if (value != this._maxArchiveNestingLevel)
                {
                    this.EntityChanged = true;
                }
                this._maxArchiveNestingLevel = value; 
            }
        }        
        /// <summary>
        /// property to determine the "AND/OR" opetator. It is between "NOT" the file type and content aware test
        /// </summary>
        public FileOptionsOperation FileOptionsOperation
        {
            get { return this._fileOptionsOperation; }
            set 
            {
                if (value != this._fileOptionsOperation)
                {
                    this.EntityChanged = true;
                }
                this._fileOptionsOperation = value; 
            }
        }
        /// <summary>
        /// property to determine if BitLocker protection is enabled for this rule
        /// </summary>
        public bool EnableBitLockerEncryptionSupport
        {
            get { return this._enableBitLockerEncryptionSupport; }
            set
            {
                // Disabling BitLocker support keeps the BitLocker mode, type and file-type list
                // below as they are.
                if (value != this._enableBitLockerEncryptionSupport)
                {
                    this.EntityChanged = true;
                }
                this._enableBitLockerEncryptionSupport = value;
            }
        }
        /// <summary>
        /// list of file types: blacklisted or whitelisted the rule applies to
        /// </summary>
        public List<FileType> BitLockerRestrictedFileTypes
        {
            get { return this._bitLockerRestrictedFileTypes; }
            set
            {
                // Reference comparison for the list. Changes inside its FileType items reach the
                // rule through the getter override.
                if (value != this._bitLockerRestrictedFileTypes)
                {
                    this.EntityChanged = true;
                }
                this._bitLockerRestrictedFileTypes = value;
            }
        }
        /// <summary>
        /// Access type of BitLocker encrypted volumes - same as for Volume encryption rule
        /// </summary>
        public BitLockerAccessLevel BitLockerAccessType
        {
            get { return this._bitLockerAccessType; }
            set
            {
                // BitLockerAccessLevel is its own enum, distinct from the AccessLevel used by the
                // device and port properties.
                if (value != this._bitLockerAccessType)
                {
                    this.EntityChanged = true;
                }
                this._bitLockerAccessType = value;
            }
        }
        /// <summary>
        /// whether ENdpoint Control handles regular and encrypted media
        /// </summary>
        public BitLockerFileFilterRestrictionMode BitLockerFileRestrictionMode
        {
            get { return this._bitLockerFileRestrictionMode; }
            set
            {
                // The mode and the restriction type below are independent fields. Setting one does
                // not adjust the other.
                if (value != this._bitLockerFileRestrictionMode)
                {
                    this.EntityChanged = true;
                }
                this._bitLockerFileRestrictionMode = value;
            }
        }
        /// <summary>
        /// property to determine the type of file restriction: block or allow
        /// </summary>
        public FileFilterRestrictionType BitLockerFileRestrictionType
        {
            get { return this._bitLockerFileRestrictionType; }
            set 
            {
                if (value != this._bitLockerFileRestrictionType)
                {
                    this.EntityChanged = true;
                }
                this._bitLockerFileRestrictionType = value; 
            }
        }
        /// <summary>
        /// property to determine the if volume encyption is enabled within this rule
        /// </summary>
        public bool IsVolumeEncryptionEnabled
        {
            get { return this._isVolumeEncryptionEnabled; }
            set
            {
                // The operands are swapped compared with the other setters, but for a bool the
                // result is the same.
                if (this._isVolumeEncryptionEnabled != value)
                {
                    this.EntityChanged = true;
                }
                this._isVolumeEncryptionEnabled = value;
            }
        }
        public VolumeEncryptionOperation VolumeEncryptionOperation
        {
            get { return this._volumeEncryptionOperation; }
            set
            {
                if (value != this._volumeEncryptionOperation)
                {
                    this.EntityChanged = true;
                }
                this._volumeEncryptionOperation = value;
            }
        }
        /// <summary>
        /// recovery key. Encrypted before persist
        /// </summary>
        public String VolumeEncryptionRecoveryKey
        {
            // Each read decrypts the stored text again through Crypto.DecryptPassword. No plain
            // copy is kept on the object.
            get { return Crypto.DecryptPassword(this._volumeEncryptionRecoveryKey); }
            set
            {
                // The incoming key is encrypted first, and the comparison is made on encrypted
                // text. The flag is raised only when the new encrypted text differs from the
                // stored one, and whether equal keys give equal encrypted text depends on
                // Crypto.EncryptPassword.
                var encryptedValue = Crypto.EncryptPassword(value);
                if (encryptedValue != this._volumeEncryptionRecoveryKey)
                {
                    this.EntityChanged = true;
                }
                // Set through here, the field holds encrypted text, and that is the form
                // serialization carries.
                this._volumeEncryptionRecoveryKey = encryptedValue;
            }
        }
        public VolumeEncryptionOperation VolumeEncryptionTravelerOperation
        {
            get { return this._volumeEncyptionTravelerOperation; }
            set
            {
                // Same value comparison as VolumeEncryptionOperation, kept in a separate field so
                // the two operations can differ.
                if (value != this._volumeEncyptionTravelerOperation)
                {
                    this.EntityChanged = true;
                }
                this._volumeEncyptionTravelerOperation = value;
            }
        }
        /// <summary>
        /// If this is true, volume encryption passwords are enforced with minimum password length check and words are not allowed to be in a password
        /// </summary>
        public Boolean VolumeEncryptionIsPasswordSecurityEnabled
        {
            get { return this._volumeEncryptionIsPasswordSecurityEnabled; }
            set
            {
                if (value != this._volumeEncryptionIsPasswordSecurityEnabled)
                {
                    this.EntityChanged = true;
                }
                this._volumeEncryptionIsPasswordSecurityEnabled = value;
            }
        }
        /// <summary>
        /// Minimum password length for volume encryption
        /// </summary>
        public Int32 VolumeEncryptionMinimumPasswordLength
        {
            get { return this._volumeEncryptionMinimumPasswordLength; }
            set
            {
                // No lower bound is enforced. Any Int32, including 0 or a negative number, is
                // stored as given, whatever the password security flag holds.
                if (value != this._volumeEncryptionMinimumPasswordLength)
                {
                    this.EntityChanged = true;
                }
                this._volumeEncryptionMinimumPasswordLength = value;
            }
        }
        /// <summary>
        /// Encryption algorithm to use for volume encryption
        /// </summary>
        public VolumeEncryptionAlgorithm VolumeEncryptionAlgorithm
        {
            get { return this._volumeEncryptionAlgorithm; }
            set
            {
                if (value != this._volumeEncryptionAlgorithm)
                {
                    this.EntityChanged = true;
                }
                this._volumeEncryptionAlgorithm = value;
            }
        }
        /// <summary>
        /// property to allow a specific floppy disk.
        /// </summary>
        public AccessLevel FloppyDisksAccess
        {
            get { return this._floppyDisksAccess; }
            set 
            {
                // Each device and port access property compares enum values, raises the flag on a
                // difference and then stores the value. Only an actual change is recorded.
                if (value != this._floppyDisksAccess)
                {
                    this.EntityChanged = true;
                }
                this._floppyDisksAccess = value; 
            }
        }
        /// <summary>
        /// property to allow a specific CD, DVD.
        /// </summary>
        public AccessLevel CDDVDsAccess
        {
            get { return this._cdDVDsAccess; }
            set 
            {
                // Same value comparison. Re-selecting the current access level leaves the rule's
                // change state untouched.
                if (value != this._cdDVDsAccess)
                {
                    this.EntityChanged = true;
                }
                this._cdDVDsAccess = value; 
            }
        }
        /// <summary>
        /// property to allow a specific storage device.
        /// </summary>
        public AccessLevel StorageDevicesAccess
        {
            get { return this._storageDevicesAccess; }
            set 
            {
                if (value != this._storageDevicesAccess)
                {
                    this.EntityChanged = true;
                }
                this._storageDevicesAccess = value; 
            }
        }
        /// <summary>
        /// property to allow a specific printer.
        /// </summary>
        public AccessLevel PrintersAccess
        {
            get { return this._printersAccess; }
            set 
            {
                if (value != this._printersAccess)
                {
                    this.EntityChanged = true;
                }
                this._printersAccess = value; 
            }
        }
        /// <summary>
        /// property to allow a specific pda devices.
        /// </summary>
        public AccessLevel PDADevicesAccess
        {
            get { return this._pdaDevicesAccess; }
            set 
            {
                if (value != this._pdaDevicesAccess)
                {
                    this.EntityChanged = true;
                }
                this._pdaDevicesAccess = value; 
            }
        }
        /// <summary>
        /// property to allow a specific network adapters.
        /// </summary>
        public AccessLevel NetworkAdaptersAccess
        {
            get { return this._networkAdaptersAccess; }
            set 
            {
                if (value != this._networkAdaptersAccess)
                {
                    this.EntityChanged = true;
                }
                this._networkAdaptersAccess = value; 
            }
        }
        /// <summary>
        /// property to allow a specific modems.
        /// </summary>
        public AccessLevel ModemsAccess
        {
            get { return this._modemsAccess; }
            set 
            {
                if (value != this._modemsAccess)
                {
                    this.EntityChanged = true;
                }
                this._modemsAccess = value; 
            }
        }
        /// <summary>
        /// property to allow a specific imaging device.
        /// </summary>
        public AccessLevel ImagingDevicesAccess
        {
            get { return this._imagingDevicesAccess; }
            set 
            {
                if (value != this._imagingDevicesAccess)
                {
                    this.EntityChanged = true;
                }
                this._imagingDevicesAccess = value; 
            }
        }
        /// <summary>
        /// property to allow a specific human interface device.
        /// </summary>
        public AccessLevel HumanInterfaceDevicesAccess
        {
            get { return this._humanInterfaceDevicesAccess; }
            set 
            {
                if (value != this._humanInterfaceDevicesAccess)
                {
                    this.EntityChanged = true;
                }
                this._humanInterfaceDevicesAccess = value; 
            }
        }
        /// <summary>
        /// property to allow a specific other devices.
        /// </summary>
        public AccessLevel OtherDevicesAccess
        {
            get { return this._otherDevicesAccess; }
            set 
            {
                if (value != this._otherDevicesAccess)
                {
                    this.EntityChanged = true;
                }
                this._otherDevicesAccess = value; 
            }
        }
        /// <summary>
        /// property to hold access setting for USB ports
        /// </summary>
        public AccessLevel USBPortAccess
        {
            get { return this._usbPortAccess; }
            set 
            {
                // Port settings are tracked one by one, so changing only the USB level still marks
                // the whole rule as changed.
                if (value != this._usbPortAccess)
                {
                    this.EntityChanged = true;
                }
                this._usbPortAccess = value; 
            }
        }
        /// <summary>
        /// property to hold access setting for Firewire ports
        /// </summary>
        public AccessLevel FirewirePortAccess
        {
            get { return this._firewirePortAccess; }
            set 
            {
                if (value != this._firewirePortAccess)
                {
                    this.EntityChanged = true;
                }
                this._firewirePortAccess = value; 
            }
        }
        /// <summary>
        /// property to hold access setting for PCMCIA ports
        /// </summary>
        public AccessLevel PCMCIAPortAccess
        {
            get { return this._pcmciaPortAccess; }
            set 
            {
                if (value != this._pcmciaPortAccess)
                {
                    this.EntityChanged = true;
                }
                this._pcmciaPortAccess = value; 
            }
        }
        /// <summary>
        /// property to hold access setting for Bluetooth ports
        /// </summary>
        public AccessLevel BluetoothPortAccess
        {
            get { return this._bluetoothPortAccess; }
            set 
            {
                if (value != this._bluetoothPortAccess)
                {
                    this.EntityChanged = true;
                }
                this._bluetoothPortAccess = value; 
            }
        }
        /// <summary>
        /// property to hold access setting for Serial and Parallel ports
        /// </summary>
        public AccessLevel SerialAndParallelPortAccess
        {
            get { return this._serialAndParallelPortAccess; }
            set 
            {
                if (value != this._serialAndParallelPortAccess)
                {
                    this.EntityChanged = true;
                }
                this._serialAndParallelPortAccess = value; 
            }
        }
        /// <summary>
        /// property to hold access setting for Infrared ports
        /// </summary>
        public AccessLevel InfraredPortAccess
        {
            get { return this._infraredPortAccess; }
            set 
            {
                if (value != this._infraredPortAccess)
                {
                    this.EntityChanged = true;
                }
                this._infraredPortAccess = value; 
            }
        }
        /// <summary>
        /// property to hold access setting for Secure Digital ports
        /// </summary>
        public AccessLevel SecureDigitalPortAccess
        {
            get { return this._secureDigitalPortAccess; }
            set 
            {
                if (value != this._secureDigitalPortAccess)
                {
                    this.EntityChanged = true;
                }
                this._secureDigitalPortAccess = value; 
            }
        }
        /// <summary>
        /// property to hold access setting for internal ports
        /// </summary>
        public AccessLevel InternalPortAccess
        {
            get { return this._internalPortAccess; }
            set 
            {
                if (value != this._internalPortAccess)
                {
                    this.EntityChanged = true;
                }
                this._internalPortAccess = value; 
            }
        }
        /// <summary>
        /// property to determine whether the user is allowed to add new device exceptions to the blacklist, select some system or custom defined exceptions as system defined
        /// </summary>
        public DeviceExceptionListMode BlacklistedExceptionsMode
        {
            get { return this._blacklistedExceptionsMode; }
            set 
            {
                // Only the mode value is compared. The exception rows it governs live in
                // CustomBlacklistedExceptions.
                if (value != this._blacklistedExceptionsMode)
                {
                    this.EntityChanged = true;
                }
                this._blacklistedExceptionsMode = value; 
            }
        }
        /// <summary>
        /// property to determine whether the user is allowed to add new device exceptions to the whitelist, select some system or custom defined exceptions as system defined
        /// </summary>
        public DeviceExceptionListMode WhitelistedExceptionsMode
        {
            get { return this._whitelistedExceptionsMode; }
            set 
            {
                if (value != this._whitelistedExceptionsMode)
                {
                    this.EntityChanged = true;
                }
                this._whitelistedExceptionsMode = value; 
            }
        }
        public List<DeviceExceptionRow> CustomBlacklistedExceptions
        {
            get { return this._customBlacklistedExceptions; }
            set
            {
                // Reference comparison for the row list. Row edits in place reach the rule through
                // the getter override.
                if (value != this._customBlacklistedExceptions)
                {
                    this.EntityChanged = true;
                }
                this._customBlacklistedExceptions = value; 
            }
        }
        public List<DeviceExceptionRow> CustomWhitelistedExceptions
        {
            get { return this._customWhitelistedExceptions; }
            set 
            {
                // Same reference rule as the blacklist side. Both lists are cleared and prepared
                // together in the code below.
                if (value != this._customWhitelistedExceptions)
                {
                    this.EntityChanged = true;
                }
                this._customWhitelistedExceptions = value; 
            }
        }
        /// <summary>
        /// should we send email notifications
        /// </summary>
        public bool EnableAlerts
        {
            get { return this._enableAlerts; }
            set 
            {
                // Turning alerts off does not reset the notify flags below. Each keeps its stored
                // value.
                if (value != this._enableAlerts)
                {
                    this.EntityChanged = true;
                }
                this._enableAlerts = value; 
            }
        }
        /// <summary>
        /// notify the recipients with an email that an error has occurred
        /// </summary>
        public bool NotifyWhenErrorOccurs
        {
            get { return this._notifyWhenErrorOccurs; }
            set 
            {
                if (value != this._notifyWhenErrorOccurs)
                {
                    this.EntityChanged = true;
                }
                this._notifyWhenErrorOccurs = value; 
            }
        }
        /// <summary>
        /// notify the recipients with an email that a violation event has occurred
        /// </summary>
        public bool NotifyWhenViolationEventsOccurs
        {
            get { return this._notifyWhenViolationEventsOccurs; }
            set 
            {
                if (value != this._notifyWhenViolationEventsOccurs)
                {
                    this.EntityChanged = true;
                }
                this._notifyWhenViolationEventsOccurs = value; 
            }
        }
        /// <summary>
        /// notify the recipients with an email that an encrypted devices has been mounted
        /// </summary>
        public bool NotifyWhenEncryptedDeviceIsMounted
        {
            get { return this._notifyWhenEncryptedDeviceIsMounted; }
            set
            {
                if (value != this._notifyWhenEncryptedDeviceIsMounted)
                {
                    this.EntityChanged = true;
                }
                this._notifyWhenEncryptedDeviceIsMounted = value;
            }
        }
        /// <summary>
        /// notify the recipients with an email that blocked event has occurred
        /// </summary>
        public bool NotifyWhenBlockedEventOccurs
        {
            get { return this._notifyWhenBlockedEventOccurs; }
            set 
            {
                if (value != this._notifyWhenBlockedEventOccurs)
                {
                    this.EntityChanged = true;
                }
                this._notifyWhenBlockedEventOccurs = value; 
            }
        }
        /// <summary>
        /// notify the recipients with an email that access event has occurred
        /// </summary>
        public bool NotifyWhenAccessEventsOccurs
        {
            get { return this._notifyWhenAccessEventsOccurs; }
            set 
            {
                if (value != this._notifyWhenAccessEventsOccurs)
                {
                    this.EntityChanged = true;
                }
                this._notifyWhenAccessEventsOccurs = value; 
            }
        }
        /// <summary>
        /// should we email all admins
        /// </summary>
        public bool NotifyAllAdministrator
        {
            get { return this._notifyAllAdministrator; }
            set 
            {
                // Independent of AlertRecipients. Setting this does not add to or clear the
                // recipient list.
                if (value != this._notifyAllAdministrator)
                {
                    this.EntityChanged = true;
                }
                this._notifyAllAdministrator = value; 
            }
        }
        /// <summary>
        /// list of alert recipients to get emails from the engine
        /// </summary>
        public List<Recipient> AlertRecipients
        {
            get { return this._alertRecipients; }
            set
            {
                // Operands are swapped compared with most setters, but the reference comparison
                // gives the same result.
                if (this._alertRecipients != value)
                {
                    this.EntityChanged = true;
                }
                this._alertRecipients = value;
            }
        }

        /// <summary>
        /// The rule counts as changed when its own base flag is set or when any item in the two
        /// user lists, the two file-type lists, the template list or the two exception lists
        /// reports a change.
        /// </summary>
        public override bool EntityChanged
        {
            get
            {
                // Starts false and turns true once any checked list holds a changed item. Later
                // checks still run but cannot turn it back to false.
                bool _entityChanged = false;
                if (this.PolicyUsers != null)
                {
                    // Example: with two policy users where only the second was edited, Any returns
                    // true, so the rule reports a change even though none of its own setters ran.
                    if (this.PolicyUsers.Any(u => u.EntityChanged))
                    {
                        _entityChanged = true;
                    }
                }

                if(this.PowerUsers != null)
                {
                    if(this.PowerUsers.Any(u => u.EntityChanged))
                    {
                        _entityChanged = true;
                    }
                }
                if (this.FileTypes != null)
                {
                    if (this.FileTypes.Any(f => f.EntityChanged))
                    {
                        _entityChanged = true;
                    }
                }
                if (this.ContentTemplates != null)
                {
                    // Templates are checked the same way, so editing one ContentTemplate's Value
                    // marks the whole rule as changed.
                    if (this.ContentTemplates.Any(f => f.EntityChanged))
                    {
                        _entityChanged = true;
                    }
                }
                if (this.BitLockerRestrictedFileTypes != null)
                {
                    if (this.BitLockerRestrictedFileTypes.Any(ar => ar.EntityChanged))
                    {
                        _entityChanged = true;
                    }
                }
                if (this.CustomBlacklistedExceptions != null)
                {
                    if (this.CustomBlacklistedExceptions.Any(f => f.EntityChanged))
                    {
                        _entityChanged = true;
                    }
                }
                if (this.CustomWhitelistedExceptions != null)
                {
                    if (this.CustomWhitelistedExceptions.Any(f => f.EntityChanged))
                    {
                        _entityChanged = true;
                    }
                }

                // The base flag records the rule's own setter edits. The OR makes the rule report
                // changed if either it or any checked item changed.
                return _entityChanged || base.EntityChanged;
            }
            set
            {
                // Property setters here assign true through this override. True only sets the base
                // flag and leaves the items alone, while false also clears the items, so one false
                // resets the whole rule.
                base.EntityChanged = value;
                if (!value)
                {
                    // Without these resets, an item still flagged would make the getter keep
                    // returning true after the rule was cleared. The null-conditional calls skip
                    // null lists.
                    this.PolicyUsers?.ForEach(u => u.EntityChanged = false);
                    this.PowerUsers?.ForEach(u => u.EntityChanged = false);
                    this.FileTypes?.ForEach(f => f.EntityChanged = false);
                    this.ContentTemplates?.ForEach(c => c.EntityChanged = false);
                    this.BitLockerRestrictedFileTypes?.ForEach(f => f.EntityChanged = false);
                    this.CustomBlacklistedExceptions?.ForEach(ex => ex.EntityChanged = false);
                    this.CustomWhitelistedExceptions?.ForEach(e => e.EntityChanged = false);
                }
            }
        }

        /// <summary>
        /// Clear UnInteded User flag with the given tenant.
        /// <param name="forTenant">The tenant (for which the entity/user is consumed)</param>
        /// </summary>
        public override void PrepareForConsumption(string forTenant)
        {
            // The base runs first on the rule itself, then each item in the same seven lists gets
            // the same tenant. Null lists are skipped and empty ones do nothing.
            base.PrepareForConsumption(forTenant);
            this.PolicyUsers?.ForEach(u => u.PrepareForConsumption(forTenant));
            this.PowerUsers?.ForEach(u => u.PrepareForConsumption(forTenant));
            this.FileTypes?.ForEach(f => f.PrepareForConsumption(forTenant));
            this.ContentTemplates?.ForEach(c => c.PrepareForConsumption(forTenant));
            this.BitLockerRestrictedFileTypes?.ForEach(f => f.PrepareForConsumption(forTenant));
            this.CustomBlacklistedExceptions?.ForEach(ex => ex.PrepareForConsumption(forTenant));
            // This is the last list visited, so all rows in both exception lists are prepared
            // before the call returns.
            this.CustomWhitelistedExceptions?.ForEach(e => e.PrepareForConsumption(forTenant));
        }
    }
    #endregion
}
