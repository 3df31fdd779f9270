using System;
using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// The model to represent an EC policy rule
    /// </summary>
    public class ECPolicyRuleModel
    {
        /// <summary>
        /// Default constructor for the EC policy rule
        /// </summary>
        public ECPolicyRuleModel()
        {
            // Each new rule gets a fresh random identifier; a deserialized rule overwrites it with
            // the stored one.
            Guid = System.Guid.NewGuid().ToString();
            // All rule lists start empty; the access level models are not created and start null.
            FileTypes = new List<FileType>();
            ContentTemplates = new List<ContentTemplateModel>();
            PowerUsers = new List<UserModel>();
            PolicyUsers = new List<UserModel>();
            BitLockerRestrictedFileTypes = new List<FileType>();
            CustomBlacklistedExceptions = new List<DeviceExceptionModel>();
            CustomWhitelistedExceptions = new List<DeviceExceptionModel>();
            AlertRecipients = new List<string>();
        }

        /// <summary>
        /// The identifier of the policy rule
        /// </summary>
        public String Guid { get; set; }

        /// <summary>
        /// The rule name
        /// </summary>
        public String RuleName { get; set; }

        /// <summary>
        /// The rule description
        /// </summary>
        public String RuleDescription { get; set; }

        /// <summary>
        /// The priority of this rule
        /// </summary>
        public Int32 RulePriority { get; set; }

        /// <summary>
        /// Marks the default rule among a policy's rules.
        /// </summary>
        public Boolean IsDefaultRule { get; set; }

        /// <summary>
        /// The list of users to which this rule applies
        /// </summary>
        public List<UserModel> PolicyUsers { get; set; }

        /// <summary>
        /// The list of users that are able to enable the rule
        /// </summary>
        public List<UserModel> PowerUsers { get; set; }

        /// <summary>
        /// The floppy disks access model
        /// </summary>
        public AccessLevelModel FloppyDisksAccess { get; set; }

        /// <summary>
        /// The cd dvds access model
        /// </summary>
        public AccessLevelModel CdDvDsAccess { get; set; }

        /// <summary>
        /// The storage devices access model
        /// </summary>
        public AccessLevelModel StorageDevicesAccess { get; set; }

        /// <summary>
        /// The printers access model
        /// </summary>
        public AccessLevelModel PrintersAccess { get; set; }

        /// <summary>
        /// The pda devices access model
        /// </summary>
        public AccessLevelModel PdaDevicesAccess { get; set; }

        /// <summary>
        /// The network adapters access model
        /// </summary>
        public AccessLevelModel NetworkAdaptersAccess { get; set; }

        /// <summary>
        /// The modems access model
        /// </summary>
        public AccessLevelModel ModemsAccess { get; set; }

        /// <summary>
        /// The image devices access model
        /// </summary>
        public AccessLevelModel ImagingDevicesAccess { get; set; }

        /// <summary>
        /// The human interface devices access model
        /// </summary>
        public AccessLevelModel HumanInterfaceDevicesAccess { get; set; }

        /// <summary>
        /// The other devices access model
        /// </summary>
        public AccessLevelModel OtherDevicesAccess { get; set; }

        /// <summary>
        /// The USB ports access model
        /// </summary>
        public AccessLevelModel UsbPortAccess { get; set; }

        /// <summary>
        /// The Firewire ports access model
        /// </summary>
        public AccessLevelModel FirewirePortAccess { get; set; }

        /// <summary>
        /// The PCMCIA ports access model
        /// </summary>
        public AccessLevelModel PcmciaPortAccess { get; set; }

        /// <summary>
        /// The Bluetooth ports access model
        /// </summary>
        public AccessLevelModel BluetoothPortAccess { get; set; }

        /// <summary>
        /// The Serial and Parallel ports access model
        /// </summary>
        public AccessLevelModel SerialAndParallelPortAccess { get; set; }

        /// <summary>
        /// The Infrared ports access model
        /// </summary>
        public AccessLevelModel InfraredPortAccess { get; set; }

        /// <summary>
        /// The Secure Digital ports access model
        /// </summary>
        public AccessLevelModel SecureDigitalPortAccess { get; set; }

        /// <summary>
        /// The Internal ports access model
        /// </summary>
        public AccessLevelModel InternalPortAccess { get; set; }

        /// <summary>
        /// The file type restriction
        /// Available values: Blocked, Allowed, NotRestricted
        /// </summary>
        public FileFilterRestrictionModel FileTypeRestriction { get; set; }

        /// <summary>
        /// The list of file types that should be blocked or allowed for this rule
        /// </summary>
        public List<FileType> FileTypes { get; set; }

        /// <summary>
        /// Disable/Enable content awareness task for this rule
        /// </summary>
        public Boolean EnableContentAwareness { get; set; }

        /// <summary>
        /// The list of content templates against which content awareness task will work
        /// </summary>
        public List<ContentTemplateModel> ContentTemplates { get; set; }
        
        /// <summary>
        /// Specificies the maximum file size, in kilobytes, which can be transmitted in the event of using an unlimited transfer quota.
        /// </summary>
        public Int64 MaxFileSize { get; set; }

        /// <summary>
        /// Specifies whether archives should be searched when using the content awareness filter with an unlimited transfer quota.
        /// </summary>
        public Boolean SearchArchives { get; set; }

        /// <summary>
        /// Specifies the number of archive nesting levels to search when using the content awareness filter with an unlimited transfer quota.
        /// </summary>
        public Int32 MaxArchiveNestingLevel { get; set; }

        /// <summary>
        /// Operation to perform on the blacklisted and whitelisted files. Available operations are: Block, Allow, NotRestrict
        /// </summary>
        public FileOptionsOperationModel FileOptionsOperation { get; set; }


        /// <summary>
        /// If BitLocker encryption support is enabled for the current rule
        /// </summary>
        public bool EnableBitLockerEncryptionSupport { get; set; }

        /// <summary>
        /// The file restirction mode for the BitLocker encrypted drives for the current policy rule
        /// </summary>
        public BitLockerFileRestrictionModeModel BitLockerFileRestrictionMode { get; set; }

        /// <summary>
        /// The BitLocker file restriction type if the BitLockerFileRestrictionMode is set to BitLockerFileRestrictionModeModel.Enable
        /// </summary>
        public FileFilterRestrictionModel BitLockerFileRestrictionType { get; set; }

        /// <summary>
        /// The list file types to restrict for BitLocker when BitLockerFileRestrictionMode is set to BitLockerFileRestrictionModeModel.Enable 
        /// and BitLockerFileRestrictionType is set to FileFilterRestrictionModel.Allowed or FileFilterRestrictionModel.Blocked.
        /// </summary>
        public List<FileType> BitLockerRestrictedFileTypes { get; set; }

        /// <summary>
        /// The access type for the BitLocker devices
        /// </summary>
        public BitLockerAccessLevelModel BitLockerAccessType { get; set; }

        /// <summary>
        /// True if volume encryption is enabled
        /// </summary>
        public bool IsVolumeEncryptionEnabled { get; set; }

        /// <summary>
        /// The operation to be performed for volume ecncryption in external volumnes
        /// </summary>
        public VolumeEncryptionOperationModel VolumeEncryptionOperation { get; set; }

        /// <summary>
        /// The recovery key that the server generates after a device encryption, the user uses to decrypt a device when both BitLocker and BitLocker to Go fail
        /// </summary>
        public string VolumeEncryptionRecoveryKey{ get; set; }

        /// <summary>
        /// The operation to perform if a user did not start an operation for volume encryption in external volumes 
        /// </summary>
        public VolumeEncryptionOperationModel VolumeEncyptionTravelerOperation { get; set; }


        /// <summary>
        /// True if password security is enforced
        /// </summary>
        public bool VolumeEncryptionIsPasswordSecurityEnabled { get; set; }

        /// <summary>
        /// The minimum password length when password security is enforced
        /// </summary>
        public int VolumeEncryptionMinimumPasswordLength { get; set; }
        
        /// <summary>
        /// The algorithm used to encrypt the device
        /// </summary>
        public VolumeEncryptionAlgorithmModel VolumeEncryptionAlgorithm { get; set; }

        /// <summary>
        /// The blacklisted exceptions mode that will be applied only for this policy rule
        /// </summary>
        public ExceptionListMode BlacklistedExceptionsMode { get; set; }

        /// <summary>
        /// The whitelisted exceptions mode that will be applied only for this policy rule
        /// </summary>
        public ExceptionListMode WhitelistedExceptionsMode { get; set; }

        /// <summary>
        /// The custom exceptions that will be applied only for this policy rule
        /// </summary>
        public List<DeviceExceptionModel> CustomBlacklistedExceptions { get; set; }

        /// <summary>
        /// The whitelisted exceptions that will be applied only for this policy rule
        /// </summary>
        public List<DeviceExceptionModel> CustomWhitelistedExceptions { get; set; }

        /// <summary>
        /// Shows if the EC needs to notify any users
        /// </summary>
        public bool EnableAlerts { get; set; }

        /// <summary>
        /// Shows if the EC needs to notify when a error ocours
        /// </summary>
        public bool NotifyWhenErrorOccurs { get; set; }

        /// <summary>
        /// Shows if the EC needs to notify when a violation ocours
        /// </summary>
        public bool NotifyWhenViolationEventsOccurs { get; set; }

        /// <summary>
        /// Shows if the EC needs to notify when devices are encrypted
        /// </summary>
        public bool NotifyWhenEncryptedDeviceIsMounted { get; set; }

        /// <summary>
        /// Shows if the EC needs to notify when a operation is blocked
        /// </summary>
        public bool NotifyWhenBlockedEventOccurs { get; set; }

        /// <summary>
        /// Shows if the EC needs to notify when someone has a access event
        /// </summary>
        public bool NotifyWhenAccessEventsOccurs { get; set; }

        /// <summary>
        /// Shows if the EC needs to notify all users with admin privilegies
        /// </summary>
        public bool NotifyAllAdministrators { get; set; }

        /// <summary>
        /// The exact list of users that will be notified when such alerts are enabled
        /// </summary>
        public List<String> AlertRecipients { get; set; }
    }
}
