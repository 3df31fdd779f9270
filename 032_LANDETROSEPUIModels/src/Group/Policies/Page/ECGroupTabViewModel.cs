/*
 * Builds a nested tree of string models for the EC group-policy tab. The ECGroupTabViewModel
 * constructor creates a PolicyCard, whose own constructor creates the exception-list, jump-list,
 * controlled devices and ports, encryption and notifications models. After a single new
 * ECGroupTabViewModel() every nested object exists, while every string in all seven classes is
 * still null. Callers fill each string at the level that owns it. Because the nested properties
 * have public setters, assigning null to one later removes that branch, and any later access
 * through it throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group.Policies.Page
{
    [ExcludeFromCodeCoverage]
    public class ECGroupTabViewModel : LocalizableModel
    {
        /// <summary>
        /// Creating PolicyCard here lets code write into tab.PolicyCard members on a freshly built
        /// instance without a null check.
        /// </summary>
        public ECGroupTabViewModel()
        {
            this.PolicyCard = new ECGroupTabPolicyCardViewModel();
        }

        public String GeneralSettings { get; set; }
        public String GeneralSettingsDesc { get; set; }
        public String EnableForPolicy { get; set; }
        public String Inherit { get; set; }
        /// <summary>
        /// Uses the same spelling as AVGrpTabViewModel, so code that handles both tabs can use one
        /// name for this member.
        /// </summary>
        public String PoliyInheritedForGrp { get; set; }
        public String ImportPolicy { get; set; }
        public String ExportPolicy { get; set; }

        public String AccessRules { get; set; }
        public String AccessRulesDesc { get; set; }

        /// <summary>
        /// The rules-table strings from SelectRule through AllGrpsAndUsers form one block with no
        /// shared type; adding a column means adding another string here and setting it wherever
        /// this model is filled.
        /// </summary>
        public String SelectRule { get; set; }
        public String Rules { get; set; }
        public String AddRule { get; set; }
        public String PriorityColHead { get; set; }
        public String NameColHead { get; set; }
        public String AppliesToColHead { get; set; }
        public String DescColHead { get; set; }
        public String AllGrpsAndUsers { get; set; }

        public String NoRuleDefined { get; set; }
        public String UserPolChecker { get; set; }
        public String UserPolCheckerDesc { get; set; }
        public String CheckUser { get; set; }
        public String ApplyingPolicy { get; set; }
        public String ClearResults { get; set; }
        public String DefaultPolicy { get; set; }

        /// <summary>
        /// Set by the constructor; replacing it swaps the whole policy-card subtree, including its
        /// five nested section models.
        /// </summary>
        public ECGroupTabPolicyCardViewModel PolicyCard { get; set; }
    }
    [ExcludeFromCodeCoverage]
    public class ECGroupTabPolicyCardViewModel : LocalizableModel
    {
        /// <summary>
        /// Creates all five section models up front, so every section is reachable as soon as the
        /// card exists, even before any text is loaded.
        /// </summary>
        public ECGroupTabPolicyCardViewModel()
        {
            this.ExceptionListViewModel = new ECExceptionListViewModel();
            this.JumpListViewModel = new ECJumpListViewModel();
            this.DvcsPortsViewModel = new ECControlledDvcsPortsViewModel();
            this.EncryptionViewModel = new ECEncryptionViewModel();
            this.NotificationsViewModel = new ECNotificationsViewModel();
        }
        // capsulation
        public ECExceptionListViewModel ExceptionListViewModel { get; set; }
        public ECJumpListViewModel JumpListViewModel { get; set; }
        public ECControlledDvcsPortsViewModel DvcsPortsViewModel { get; set; }
        public ECEncryptionViewModel EncryptionViewModel { get; set; }
        public ECNotificationsViewModel NotificationsViewModel { get; set; }


        // buttons
        public String ApplyButton { get; set; }
        /// <summary>
        /// The apply and discard texts belong to the card itself, not to any of the five nested
        /// section models.
        /// </summary>
        public String DiscardButton { get; set; }

        // General Settings
        public String EditECPolicyRuleTitle { get; set; }
        public String RuleName { get; set; }
        public String TitleGeneralSettingsDesc { get; set; }

        // User Groups
        public String TitleUserGroupsDesc { get; set; }
        public String AddPolicyUsersDesc { get; set; }

        // File Filters
        public String TitleFileFiltersDesc { get; set; }
        /// <summary>
        /// FileTypesAllow and FileTypesBlock pair with ListOfFileTypesToAllow and
        /// ListOfFileTypesToBlock; the class holds text only, not the chosen mode or the list of
        /// types.
        /// </summary>
        public String SpecifyFileTypeRestriction { get; set; }
        public String FileTypesAllow { get; set; }
        public String FileTypesBlock { get; set; }
        public String ListOfFileTypesToAllow { get; set; }
        public String ListOfFileTypesToBlock { get; set; }
        public String AddFileType { get; set; }
        public String ExtensionCol { get; set; }
        public String Description { get; set; }
        public String NoFileTypesAdded { get; set; }

        // Content Awarenss
        public String TitleContentAwarenessDesc { get; set; }
        public String EnableContentAwareness { get; set; }
        public String ContentAwarenessBlockFiles { get; set; }
        public String AddTemplate { get; set; }
        public String Template { get; set; }
        public String NoContentTemplates { get; set; }

        // File Options
        public String TitleFileOptionsDec { get; set; }
        public String SpecifyFileOptions { get; set; }
        /// <summary>
        /// There are two strings for files over the size limit, one to ignore and one to block,
        /// followed by the size labels; the limit value itself is not stored in this class.
        /// </summary>
        public String FileOptionsIgnoreLarger { get; set; }
        public String FileOptionsBlockLarger { get; set; }
        public String SpecifyMaxFileSize { get; set; }
        public String MaxFileSize { get; set; }
        public String ArchivesAndCompressedFiles { get; set; }
        /// <summary>
        /// SearchInArchives and SearchLevels are text only; no search depth value is held here.
        /// </summary>
        public String SearchInArchives { get; set; }
        public String SearchLevels { get; set; }
    }
    [ExcludeFromCodeCoverage]
    public class ECExceptionListViewModel : LocalizableModel {

        /// <summary>
        /// Each of the five blocklist strings has a whitelist twin in this class, so adding a
        /// member on one side leaves the pattern uneven until its twin is added too.
        /// </summary>
        public String TitleBlocklistedDvcsDesc { get; set; }
        public String TitleWhitelistedDvcsDesc { get; set; }

        public String SelectBlocklistType { get; set; }
        public String SelectWhitelistType { get; set; }
        public String GlobalBlocklist { get; set; }
        public String CustomBlocklist { get; set; }
        public String GlobalWhitelist { get; set; }
        public String CustomWhitelist { get; set; }

        public String ImportList { get; set; }
        public String ExportList { get; set; }

        public String BlockList { get; set; }
        public String WhiteList { get; set; }

        public String NoDeviceExceptions { get; set; }

        public String AddDeviceException { get; set; }
        /// <summary>
        /// Column headings for the device-exception table, followed by FieldAutoPopulatingDesc; the
        /// hardware, vendor and product IDs themselves are not held here.
        /// </summary>
        public String HardwareIDHead { get; set; }
        public String VendorIDHead { get; set; }
        public String ProductIDHead { get; set; }
        public String DeviceCategoryHead { get; set; }
        public String DeviceDescriptionHead { get; set; }
        public String FieldAutoPopulatingDesc { get; set; }
    }
    [ExcludeFromCodeCoverage]
    public class ECJumpListViewModel : LocalizableModel {

        /// <summary>
        /// Holds eleven section titles whose descriptions sit on other models under names that
        /// don't always follow title plus Desc: there is TitleUserGroupsDesc rather than
        /// TitleUsersGroupsDesc, TitleBlocklistedDvcsDesc rather than TitleBlacklistDvcsDesc, and
        /// TitleFileOptionsDec, so appending Desc to a title name does not find its description.
        /// </summary>
        public String JumpTo { get; set; }
        public String TitleGeneralSettings { get; set; }
        public String TitleUsersGroups { get; set; }
        public String TitleContolledDvcCategories { get; set; }
        public String TitleControlledConnctPorts { get; set; }
        public String TitleBlacklistDvcs { get; set; }
        public String TitleWhitelistDvcs { get; set; }
        public String TitleFileFilters { get; set; }
        public String TitleContentAwareness { get; set; }
        public String TitleFileOptions { get; set; }
        public String TitleEncryption { get; set; }
        public String TitleNotifications { get; set; }
    }
    [ExcludeFromCodeCoverage]
    public class ECControlledDvcsPortsViewModel : LocalizableModel {

        // Controlled Dvc Categories
        public String TitleContolledDvcCategoriesDesc { get; set; }
        /// <summary>
        /// Holds the selector texts and the four access-column headings, but no access values.
        /// </summary>
        public String SelectControlledPorts { get; set; }
        public String SelectControlledDvcCategories { get; set; }
        public String DvcColTitle { get; set; }
        public String PortColTitle { get; set; }
        public String FullAccessCol { get; set; }
        public String ReadAccessCol { get; set; }
        public String WriteAccessCol { get; set; }
        public String BlockAccessCol { get; set; }

        // Controlled Port Settings
        public String TitleControlledConnctPortsDesc { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class ECEncryptionViewModel : LocalizableModel {

        // Encryption
        public String TitleEncryptionDesc { get; set; }
        /// <summary>
        /// The volume and BitLocker choices each get their own strings, and BitlockerReadAccess,
        /// BitlockerWriteAccess and BitlockerFullAccess are separate members from the access-column
        /// headings in ECControlledDvcsPortsViewModel.
        /// </summary>
        public String EnableEncryption { get; set; }
        public String SelectEncType { get; set; }
        public String VolEncryption { get; set; }
        public String BitlockerEncryption { get; set; }
        public String SpecifyBitlockerAccessType { get; set; }
        public String SpecifyBitlockerFileTypes { get; set; }
        public String EncryptionBitlockerGlobal { get; set; }
        public String EncryptionBitlockerAllow { get; set; }
        public String EncryptionBitlockerBlock { get; set; }

        public String BitlockerFileTypes { get; set; }
        public String BitlockerReadAccess { get; set; }
        public String BitlockerWriteAccess { get; set; }
        public String BitlockerFullAccess { get; set; }
        public String FileTypesToRestrict { get; set; }
        public String VolumeRecoveryPassword { get; set; }

        public String MinPasswordLength { get; set; }
        public String PasswdCharacters { get; set; }
        public String SelectEncryptionAlgorithm { get; set; }
        public String EncryptionAlgorithm { get; set; }
        /// <summary>
        /// The algorithm names are plain strings; this class neither chooses nor configures a
        /// cipher.
        /// </summary>
        public String AlgorithmAES128 { get; set; }
        public String AlgorithmAES256 { get; set; }

        public String TravellersApplication { get; set; }
        public String CopyTravellersApplication { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class ECNotificationsViewModel : LocalizableModel {

        public String TitleNotificationsDesc { get; set; }
        public String Alerts { get; set; }
        /// <summary>
        /// Five SendEmailOn strings, one per event kind; the on or off state of each alert is not
        /// kept in this class.
        /// </summary>
        public String SendEmailOnAgentError { get; set; }
        public String SendEmailOnViolationEvent { get; set; }
        public String SendEmailOnEncDvcMount { get; set; }
        public String SendEmailOnBlockedEvent { get; set; }
        public String SendEmailOnAccessEvent { get; set; }
        public String SpecifyDigestRecipients { get; set; }
        public String AllAdministrators { get; set; }
        public String InvalidRecipients { get; set; }
    }
}
