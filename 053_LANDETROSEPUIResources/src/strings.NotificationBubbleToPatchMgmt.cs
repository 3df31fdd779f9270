/*
 * Exposes display text for notification and patch-management screens as static, get-only string
 * properties that other code reads by name. Every getter makes the same single call: it passes its
 * own key and the class's shared resourceCulture value to the class's ResourceManager member and
 * returns whatever comes back. Nothing is cached here, so each read is a fresh lookup and sees the
 * current value of resourceCulture. All getters depend only on those two shared members, so they
 * can be read in any order and any number of times. The key literal in each getter is spelled
 * exactly like the property name.
 */
namespace LANDETRO.SEP.UI.Resources {
    internal partial class strings {
        
        /// <summary>
        /// The lookup key is repeated as a plain string literal rather than taken from the property
        /// name. Renaming the property therefore leaves the key unchanged, and editing only the key
        /// breaks the pairing. Here the key is written "ShutDown" with a capital D, while the next
        /// entry uses "Shutdown". Keep each key exactly as written, casing included, so it still
        /// matches its resource entry.
        /// </summary>
        internal static string NotificationBubbleRowModel_ReasonTitle_ShutDownDeviceFailed {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_ShutDownDeviceFailed", resourceCulture);
            }
        }
        
        
        /// <summary>
        /// Paired with the failure entry above. Even though their property names differ only by
        /// outcome and by the casing of "Shutdown", the two are separate keys with separate
        /// resource entries.
        /// </summary>
        internal static string NotificationBubbleRowModel_ReasonTitle_ShutdownDeviceSuccess {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_ShutdownDeviceSuccess", resourceCulture);
            }
        }
        
        
        /// <summary>
        /// Each ReasonTitle getter is an independent lookup. Adding a new reason title needs its
        /// own property and key; no shared table or enum maps onto these names in the code shown
        /// here.
        /// </summary>
        internal static string NotificationBubbleRowModel_ReasonTitle_SmtpError {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_SmtpError", resourceCulture);
            }
        }
        
        
        /// <summary>
        /// The SubAgent entries that follow form a set of four related keys: install failure,
        /// install success, uninstall, and uninstall failure. Each is fetched separately with the
        /// same culture value.
        /// </summary>
        internal static string NotificationBubbleRowModel_ReasonTitle_SubAgentInstallFailure {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_SubAgentInstallFailure", resourceCulture);
            }
        }
        
        
        internal static string NotificationBubbleRowModel_ReasonTitle_SubAgentInstallSuccess {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_SubAgentInstallSuccess", resourceCulture);
            }
        }
        
        
        /// <summary>
        /// The key carries no outcome suffix, so "SubAgentUninstall" and "SubAgentUninstallFailure"
        /// below are two distinct entries. Neither is derived from the other.
        /// </summary>
        internal static string NotificationBubbleRowModel_ReasonTitle_SubAgentUninstall {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_SubAgentUninstall", resourceCulture);
            }
        }
        
        
        /// <summary>
        /// Differs from the previous key only by the "Failure" suffix. Both must exist in the
        /// resource data for both getters to find an entry.
        /// </summary>
        internal static string NotificationBubbleRowModel_ReasonTitle_SubAgentUninstallFailure {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_SubAgentUninstallFailure", resourceCulture);
            }
        }
        
        
        /// <summary>
        /// The three Subscription keys (Expired, FinalWarning, Notice) are separate entries with no
        /// ordering or relationship enforced by this code. Each is just a named lookup.
        /// </summary>
        internal static string NotificationBubbleRowModel_ReasonTitle_SubscriptionExpired {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_SubscriptionExpired", resourceCulture);
            }
        }
        
        
        internal static string NotificationBubbleRowModel_ReasonTitle_SubscriptionFinalWarning {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_SubscriptionFinalWarning", resourceCulture);
            }
        }
        
        
        internal static string NotificationBubbleRowModel_ReasonTitle_SubscriptionNotice {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_SubscriptionNotice", resourceCulture);
            }
        }
        
        
        /// <summary>
        /// Like every getter here, reading this property twice calls GetString twice. If
        /// resourceCulture changes between the reads, the second read uses the new culture.
        /// </summary>
        internal static string NotificationBubbleRowModel_ReasonTitle_TotalShutdown {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_TotalShutdown", resourceCulture);
            }
        }
        
        
        /// <summary>
        /// An ordinary entry under the ReasonTitle prefix, looked up the same way as the others.
        /// Nothing in these getters substitutes it when another key is missing.
        /// </summary>
        internal static string NotificationBubbleRowModel_ReasonTitle_Unknown {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_Unknown", resourceCulture);
            }
        }
        
        
        internal static string NotificationBubbleRowModel_ReasonTitle_UpdateAvailable {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_UpdateAvailable", resourceCulture);
            }
        }
        
        
        /// <summary>
        /// "UpdatesInstalled" is plural and "UpdateAvailable" above is singular. The plurality is
        /// part of each key and must match the resource entry exactly.
        /// </summary>
        internal static string NotificationBubbleRowModel_ReasonTitle_UpdatesInstalled {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_UpdatesInstalled", resourceCulture);
            }
        }
        
        
        /// <summary>
        /// The NotificationCardViewModel prefix starts here and groups its keys by name only. The
        /// prefix is part of each literal key, so moving a string to another group means changing
        /// both the property name and the key.
        /// </summary>
        internal static string NotificationCardViewModel_AffectedDevsHeader {
            get {
                return ResourceManager.GetString("NotificationCardViewModel_AffectedDevsHeader", resourceCulture);
            }
        }

        /// <summary>
        /// Uses the shortened forms "Devs" and "Grps" as they stand in the key. The resource entry
        /// must use the same spelling for the lookup to match.
        /// </summary>
        internal static string NotificationCardViewModel_AffectedGrpsHeader {
            get {
                return ResourceManager.GetString("NotificationCardViewModel_AffectedGrpsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// This back-button text has its own key, separate from PatchCardPageModel_Back further
        /// down. The two can carry different text for the same culture.
        /// </summary>
        internal static string NotificationCardViewModel_BackBtn {
            get {
                return ResourceManager.GetString("NotificationCardViewModel_BackBtn", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate key from the "Critical" severity and side-menu entries further down. Changing
        /// one of them does not change the others.
        /// </summary>
        internal static string NotificationCardViewModel_CriticalAlert {
            get {
                return ResourceManager.GetString("NotificationCardViewModel_CriticalAlert", resourceCulture);
            }
        }
        
        internal static string NotificationCardViewModel_DateTimeLabel {
            get {
                return ResourceManager.GetString("NotificationCardViewModel_DateTimeLabel", resourceCulture);
            }
        }
        
        internal static string NotificationCardViewModel_DescriptionHeader {
            get {
                return ResourceManager.GetString("NotificationCardViewModel_DescriptionHeader", resourceCulture);
            }
        }
        
        internal static string NotificationCardViewModel_NotificationName {
            get {
                return ResourceManager.GetString("NotificationCardViewModel_NotificationName", resourceCulture);
            }
        }
        
        internal static string NotificationCardViewModel_SourceLabel {
            get {
                return ResourceManager.GetString("NotificationCardViewModel_SourceLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// The NotificationsFiltersViewModel group starts here. Keys ending in "DOT" are spelled
        /// with upper-case DOT, unlike PatchManagementDashboardPageModel_ActionsDot. Each spelling
        /// must match its own resource entry.
        /// </summary>
        internal static string NotificationsFiltersViewModel_ActionsDOT {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_ActionsDOT", resourceCulture);
            }
        }
        
        /// <summary>
        /// "All" appears as its own key under several prefixes: filters, side menu, notifications
        /// view, patch card, and dashboard. Each is looked up independently, so they can be
        /// translated differently per screen.
        /// </summary>
        internal static string NotificationsFiltersViewModel_All {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_All", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key spells "Antivirus" with a lower-case v, while
        /// NotificationsRowModel_SourceText_AntiVirus uses an upper-case V. The two are distinct
        /// keys and each must be matched exactly.
        /// </summary>
        internal static string NotificationsFiltersViewModel_Antivirus {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_Antivirus", resourceCulture);
            }
        }
        
        internal static string NotificationsFiltersViewModel_AssetTracking {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_AssetTracking", resourceCulture);
            }
        }
        
        /// <summary>
        /// Has the same wording as PatchCardPageModel_ClearFilters and the dashboard's
        /// BtnClearFilters, but all three are distinct keys with separate entries.
        /// </summary>
        internal static string NotificationsFiltersViewModel_ClearFilters {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_ClearFilters", resourceCulture);
            }
        }
        
        internal static string NotificationsFiltersViewModel_Delete {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_Delete", resourceCulture);
            }
        }
        
        internal static string NotificationsFiltersViewModel_Device {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_Device", resourceCulture);
            }
        }
        
        internal static string NotificationsFiltersViewModel_DeviceName {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_DeviceName", resourceCulture);
            }
        }
        
        /// <summary>
        /// "Filter" and "Filters" on the next getter differ by one letter and are two separate
        /// resource keys. Renaming one must not merge them.
        /// </summary>
        internal static string NotificationsFiltersViewModel_Filter {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_Filter", resourceCulture);
            }
        }
        
        internal static string NotificationsFiltersViewModel_Filters {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_Filters", resourceCulture);
            }
        }
        
        internal static string NotificationsFiltersViewModel_Group {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_Group", resourceCulture);
            }
        }
        
        /// <summary>
        /// MarkRead and MarkUnread form a pair, as do Read and Unread below. All four are
        /// independent lookups, and the resource data needs an entry for each.
        /// </summary>
        internal static string NotificationsFiltersViewModel_MarkRead {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_MarkRead", resourceCulture);
            }
        }
        
        internal static string NotificationsFiltersViewModel_MarkUnread {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_MarkUnread", resourceCulture);
            }
        }
        
        /// <summary>
        /// The filter names Antivirus, AssetTracking, PatchManagement and Platform have
        /// counterparts under NotificationsRowModel_SourceText. Those are separate keys, so
        /// matching text must be kept in step in the resource data by hand.
        /// </summary>
        internal static string NotificationsFiltersViewModel_PatchManagement {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_PatchManagement", resourceCulture);
            }
        }
        
        internal static string NotificationsFiltersViewModel_Period {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_Period", resourceCulture);
            }
        }
        
        internal static string NotificationsFiltersViewModel_Platform {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_Platform", resourceCulture);
            }
        }
        
        internal static string NotificationsFiltersViewModel_Read {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_Read", resourceCulture);
            }
        }
        
        internal static string NotificationsFiltersViewModel_SelectAll {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_SelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        /// Another key with the upper-case "DOT" ending. The suffix is part of the key and is
        /// passed unchanged to GetString.
        /// </summary>
        internal static string NotificationsFiltersViewModel_SelectGroupDOT {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_SelectGroupDOT", resourceCulture);
            }
        }
        
        internal static string NotificationsFiltersViewModel_Source {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_Source", resourceCulture);
            }
        }
        
        internal static string NotificationsFiltersViewModel_Unread {
            get {
                return ResourceManager.GetString("NotificationsFiltersViewModel_Unread", resourceCulture);
            }
        }
        
        /// <summary>
        /// The severity group has three entries: Critical, Information and Warning. The side-menu
        /// group below has keys with the same three words, which are looked up separately and are
        /// not shared.
        /// </summary>
        internal static string NotificationsRowModel_Severity_Critical {
            get {
                return ResourceManager.GetString("NotificationsRowModel_Severity_Critical", resourceCulture);
            }
        }
        
        internal static string NotificationsRowModel_Severity_Information {
            get {
                return ResourceManager.GetString("NotificationsRowModel_Severity_Information", resourceCulture);
            }
        }
        
        internal static string NotificationsRowModel_Severity_Warning {
            get {
                return ResourceManager.GetString("NotificationsRowModel_Severity_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        /// The source-text group holds four entries (AntiVirus, AssetTracking, PatchManagement,
        /// Platform). They parallel the filter keys above but under a different prefix.
        /// </summary>
        internal static string NotificationsRowModel_SourceText_AntiVirus {
            get {
                return ResourceManager.GetString("NotificationsRowModel_SourceText_AntiVirus", resourceCulture);
            }
        }
        
        internal static string NotificationsRowModel_SourceText_AssetTracking {
            get {
                return ResourceManager.GetString("NotificationsRowModel_SourceText_AssetTracking", resourceCulture);
            }
        }
        
        internal static string NotificationsRowModel_SourceText_PatchManagement {
            get {
                return ResourceManager.GetString("NotificationsRowModel_SourceText_PatchManagement", resourceCulture);
            }
        }
        
        internal static string NotificationsRowModel_SourceText_Platform {
            get {
                return ResourceManager.GetString("NotificationsRowModel_SourceText_Platform", resourceCulture);
            }
        }
        
        /// <summary>
        /// The side-menu group starts here. It repeats the severity words from
        /// NotificationsRowModel under its own prefix and adds All and TypeTitle, so it has five
        /// keys in total.
        /// </summary>
        internal static string NotificationsSideMenuViewModel_All {
            get {
                return ResourceManager.GetString("NotificationsSideMenuViewModel_All", resourceCulture);
            }
        }
        
        internal static string NotificationsSideMenuViewModel_Critical {
            get {
                return ResourceManager.GetString("NotificationsSideMenuViewModel_Critical", resourceCulture);
            }
        }
        
        internal static string NotificationsSideMenuViewModel_Information {
            get {
                return ResourceManager.GetString("NotificationsSideMenuViewModel_Information", resourceCulture);
            }
        }
        
        /// <summary>
        /// TypeTitle is the only key in the side-menu group that does not name a severity level or
        /// "All".
        /// </summary>
        internal static string NotificationsSideMenuViewModel_TypeTitle {
            get {
                return ResourceManager.GetString("NotificationsSideMenuViewModel_TypeTitle", resourceCulture);
            }
        }
        
        internal static string NotificationsSideMenuViewModel_Warning {
            get {
                return ResourceManager.GetString("NotificationsSideMenuViewModel_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        /// The NotificationsViewModel group starts here and is the largest notification group in
        /// this file. Its keys are independent of the filter and card groups, even where the words
        /// overlap, as with "All".
        /// </summary>
        internal static string NotificationsViewModel_AdministratorHeader {
            get {
                return ResourceManager.GetString("NotificationsViewModel_AdministratorHeader", resourceCulture);
            }
        }
        
        internal static string NotificationsViewModel_All {
            get {
                return ResourceManager.GetString("NotificationsViewModel_All", resourceCulture);
            }
        }

        /// <summary>
        /// EmailEmptyMsg and EmailHeader are separate keys under the same prefix. Each is resolved
        /// on every read using the current resourceCulture.
        /// </summary>
        internal static string NotificationsViewModel_EmailEmptyMsg {
            get {
                return ResourceManager.GetString("NotificationsViewModel_EmailEmptyMsg", resourceCulture);
            }
        }

        internal static string NotificationsViewModel_EmailHeader {
            get {
                return ResourceManager.GetString("NotificationsViewModel_EmailHeader", resourceCulture);
            }
        }

        /// <summary>
        /// NoAdminEmail and NoNewNotification below are distinct keys despite both starting with
        /// "No". Each needs its own resource entry.
        /// </summary>
        internal static string NotificationsViewModel_NoAdminEmail {
            get {
                return ResourceManager.GetString("NotificationsViewModel_NoAdminEmail", resourceCulture);
            }
        }
        
        internal static string NotificationsViewModel_NoNewNotification {
            get {
                return ResourceManager.GetString("NotificationsViewModel_NoNewNotification", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four entries ending in "Head" (DateTime, Group, Source, Table) share only a naming
        /// pattern. Nothing in these getters ties them together as a set.
        /// </summary>
        internal static string NotificationsViewModel_NotificationDateTimeHead {
            get {
                return ResourceManager.GetString("NotificationsViewModel_NotificationDateTimeHead", resourceCulture);
            }
        }
        
        internal static string NotificationsViewModel_NotificationGroupHead {
            get {
                return ResourceManager.GetString("NotificationsViewModel_NotificationGroupHead", resourceCulture);
            }
        }
        
        internal static string NotificationsViewModel_NotificationSourceHead {
            get {
                return ResourceManager.GetString("NotificationsViewModel_NotificationSourceHead", resourceCulture);
            }
        }
        
        internal static string NotificationsViewModel_NotificationsTitle {
            get {
                return ResourceManager.GetString("NotificationsViewModel_NotificationsTitle", resourceCulture);
            }
        }
        
        internal static string NotificationsViewModel_NotificationTableHead {
            get {
                return ResourceManager.GetString("NotificationsViewModel_NotificationTableHead", resourceCulture);
            }
        }

        /// <summary>
        /// RemoveAll and TTRemove below are separate keys. The "TT" part is kept exactly as written
        /// in the key.
        /// </summary>
        internal static string NotificationsViewModel_RemoveAll {
            get {
                return ResourceManager.GetString("NotificationsViewModel_RemoveAll", resourceCulture);
            }
        }
        
        /// <summary>
        /// Has the same wording as PatchCardPageModel_Search and the dashboard's TxtSearch, but
        /// each is its own resource entry.
        /// </summary>
        internal static string NotificationsViewModel_Search {
            get {
                return ResourceManager.GetString("NotificationsViewModel_Search", resourceCulture);
            }
        }
        
        internal static string NotificationsViewModel_SectionDescription {
            get {
                return ResourceManager.GetString("NotificationsViewModel_SectionDescription", resourceCulture);
            }
        }
        
        internal static string NotificationsViewModel_SectionName {
            get {
                return ResourceManager.GetString("NotificationsViewModel_SectionName", resourceCulture);
            }
        }

        internal static string NotificationsViewModel_TTRemove {
            get {
                return ResourceManager.GetString("NotificationsViewModel_TTRemove", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last notification getter. The patch-related getters that follow use the same
        /// lookup pattern, written with different brace layout and indentation, which does not
        /// affect behaviour.
        /// </summary>
        internal static string NotificationsViewModel_User {
            get {
                return ResourceManager.GetString("NotificationsViewModel_User", resourceCulture);
            }
        }

        /// <summary>
        /// The PatchCardPageModel group starts here. These getters are written on one line with the
        /// same call as above, so reading any of them is still one GetString call with the key and
        /// resourceCulture. The key keeps "QNumber" exactly as written.
        /// </summary>
        internal static string PatchCardPageModel_QNumber
        {
            get { return ResourceManager.GetString("PatchCardPageModel_QNumber", resourceCulture); }
        }

        internal static string PatchCardPageModel_General
        {
            get { return ResourceManager.GetString("PatchCardPageModel_General", resourceCulture); }
        }

        internal static string PatchCardPageModel_Manufacturer
        {
            get { return ResourceManager.GetString("PatchCardPageModel_Manufacturer", resourceCulture); }
        }

        /// <summary>
        /// The status-like words New, Approved, Ignored, Missing, Installed and Failed appear both
        /// here and under the dashboard's Bottom_Filter keys. Each set is stored and looked up
        /// separately.
        /// </summary>
        internal static string PatchCardPageModel_New {
            get { return ResourceManager.GetString("PatchCardPageModel_New", resourceCulture); }
        }

        /// <summary>
        /// Description, Severity, Application and OperatingSystem are independent keys. The order
        /// of these getters has no effect on the lookups.
        /// </summary>
        internal static string PatchCardPageModel_Description {
			get { return ResourceManager.GetString("PatchCardPageModel_Description", resourceCulture);}
		}

		internal static string PatchCardPageModel_Severity {
			get { return ResourceManager.GetString("PatchCardPageModel_Severity", resourceCulture); }
		}

		internal static string PatchCardPageModel_Application{
			get {return ResourceManager.GetString("PatchCardPageModel_Application", resourceCulture); }
		}

		internal static string PatchCardPageModel_OperatingSystem {
			get { return ResourceManager.GetString("PatchCardPageModel_OperatingSystem", resourceCulture); }
		}

		/// <summary>
		/// NonSecurityUpdate under this prefix is a different key from the dashboard's
		/// Filter_Type_NonSecUpdate, which uses the shortened "NonSec" form.
		/// </summary>
		internal static string PatchCardPageModel_NonSecurityUpdate{
			get{ return ResourceManager.GetString("PatchCardPageModel_NonSecurityUpdate", resourceCulture); }
		}

		/// <summary>
		/// Approved, Ignored and Missing each read their own entry. Changing the text of one in the
		/// resource data leaves the others unchanged.
		/// </summary>
		internal static string PatchCardPageModel_Approved{
			get{ return ResourceManager.GetString("PatchCardPageModel_Approved", resourceCulture); }
		}

		internal static string PatchCardPageModel_Ignored{
			get {return ResourceManager.GetString("PatchCardPageModel_Ignored", resourceCulture); }
		}

		internal static string PatchCardPageModel_Missing
		{
			get { return ResourceManager.GetString("PatchCardPageModel_Missing", resourceCulture); }
		}

		internal static string PatchCardPageModel_DateIssued {
			get { return ResourceManager.GetString("PatchCardPageModel_DateIssued", resourceCulture); }
		}

		internal static string PatchCardPageModel_Installed{
			get { return ResourceManager.GetString("PatchCardPageModel_Installed", resourceCulture); }
		}

		/// <summary>
		/// Failed is the last status word in this group. The entries that follow are labels such as
		/// Devices, All and Back.
		/// </summary>
		internal static string PatchCardPageModel_Failed {
			get { return ResourceManager.GetString("PatchCardPageModel_Failed", resourceCulture); }
		}

		internal static string PatchCardPageModel_Devices{
			get { return ResourceManager.GetString("PatchCardPageModel_Devices", resourceCulture); }
		}

		internal static string PatchCardPageModel_All{
			get { return ResourceManager.GetString("PatchCardPageModel_All", resourceCulture); }
		}

		/// <summary>
		/// Separate from NotificationCardViewModel_BackBtn above. The two back-button texts are
		/// resolved independently.
		/// </summary>
		internal static string PatchCardPageModel_Back{
			get { return ResourceManager.GetString("PatchCardPageModel_Back", resourceCulture); }
		}

		internal static string PatchCardPageModel_Title {
			get { return ResourceManager.GetString("PatchCardPageModel_Title", resourceCulture); }
		}

		internal static string PatchCardPageModel_Vendor {
			get { return ResourceManager.GetString("PatchCardPageModel_Vendor", resourceCulture); }
		}

		/// <summary>
		/// "LocationURL" keeps its upper-case URL in the key, and the resource entry must be named
		/// the same way.
		/// </summary>
		internal static string PatchCardPageModel_LocationURL {
			get { return ResourceManager.GetString("PatchCardPageModel_LocationURL", resourceCulture); }
		}

		internal static string PatchCardPageModel_Filter {
			get { return ResourceManager.GetString("PatchCardPageModel_Filter", resourceCulture); }
		}

		internal static string PatchCardPageModel_Search {
			get { return ResourceManager.GetString("PatchCardPageModel_Search", resourceCulture); }
		}

		internal static string PatchCardPageModel_ClearFilters {
			get { return ResourceManager.GetString("PatchCardPageModel_ClearFilters", resourceCulture); }
		}

        /// <summary>
        /// BulletinID, AffectedSoftware, DeviceName, IPAddress and PatchStatus are indented
        /// differently from the entries above, which does not change behaviour. DeviceName here is
        /// separate from NotificationsFiltersViewModel_DeviceName.
        /// </summary>
        internal static string PatchCardPageModel_BulletinID {
            get { return ResourceManager.GetString("PatchCardPageModel_BulletinID", resourceCulture); }
        }

        internal static string PatchCardPageModel_AffectedSoftware {
            get { return ResourceManager.GetString("PatchCardPageModel_AffectedSoftware", resourceCulture); }
        }

        internal static string PatchCardPageModel_DeviceName {
            get { return ResourceManager.GetString("PatchCardPageModel_DeviceName", resourceCulture); }
        }

        /// <summary>
        /// "IPAddress" keeps its casing in the key, and the resource entry must match it.
        /// </summary>
        internal static string PatchCardPageModel_IPAddress {
            get { return ResourceManager.GetString("PatchCardPageModel_IPAddress", resourceCulture); }
        }

        internal static string PatchCardPageModel_PatchStatus {
            get { return ResourceManager.GetString("PatchCardPageModel_PatchStatus", resourceCulture); }
        }

		/// <summary>
		/// The PatchManagementDashboardPageModel group starts here. Its "ActionsDot" uses
		/// lower-case "ot", unlike the notification filter key "ActionsDOT". The two are not the
		/// same key.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_ActionsDot{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_ActionsDot", resourceCulture); }
		}

		/// <summary>
		/// Install, Approve and Ignore are verb forms, distinct from the past-tense status keys
		/// such as Approved and Ignored. Each has its own entry.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_Install
		{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Install", resourceCulture); }
		}
		internal static string PatchManagementDashboardPageModel_Approve
		{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Approve", resourceCulture); }
		}
		internal static string PatchManagementDashboardPageModel_Ignore
		{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Ignore", resourceCulture); }
		}

        /// <summary>
        /// The three service entries (ManageServices, ServiceDisabled, ServiceDisabledMessage) are
        /// independent lookups. ServiceDisabledMessage is not built from ServiceDisabled.
        /// </summary>
        internal static string PatchManagementDashboardPageModel_ManageServices
        {
            get { return ResourceManager.GetString("PatchManagementDashboardPageModel_ManageServices", resourceCulture); }
        }
        internal static string PatchManagementDashboardPageModel_ServiceDisabled
        {
            get { return ResourceManager.GetString("PatchManagementDashboardPageModel_ServiceDisabled", resourceCulture); }
        }
        internal static string PatchManagementDashboardPageModel_ServiceDisabledMessage
        {
            get { return ResourceManager.GetString("PatchManagementDashboardPageModel_ServiceDisabledMessage", resourceCulture); }
        }

		/// <summary>
		/// The BreadCrumbs keys nest a second prefix inside the dashboard prefix. The full
		/// underscored name is the key passed to GetString.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_BreadCrumbs_Dashboard{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_BreadCrumbs_Dashboard", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_BreadCrumbs_PatchManagement{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_BreadCrumbs_PatchManagement", resourceCulture); }
		}

		/// <summary>
		/// InsufficientData, StillGatheringData and NoPatchDataFound are three separate keys, each
		/// looked up on its own.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_InsufficientData{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_InsufficientData", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_BtnFilter{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_BtnFilter", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_BtnClearFilters{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_BtnClearFilters", resourceCulture); }
		}

		/// <summary>
		/// BtnFilter, BtnClearFilters and BtnForceScan share the "Btn" naming. The prefix is part
		/// of each key and is not added at run time.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_BtnForceScan{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_BtnForceScan", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_TxtSearch{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_TxtSearch", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_StillGatheringData{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_StillGatheringData", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_NoPatchDataFound{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_NoPatchDataFound", resourceCulture); }
		}

		/// <summary>
		/// The Table_Head keys form the dashboard's column-header set: Status, Application, Patch,
		/// Impact, Vendor, Type, PatchesUpdates, Date, Actions and AffectedDevices. Each is fetched
		/// separately, and the order of these getters implies no column order.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_Table_Head_Status{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Table_Head_Status", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Table_Head_Application{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Table_Head_Application", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Table_Head_Patch{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Table_Head_Patch", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Table_Head_Impact{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Table_Head_Impact", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Table_Head_Vendor{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Table_Head_Vendor", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Table_Head_Type{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Table_Head_Type", resourceCulture); }
		}

        /// <summary>
        /// Indented differently from its neighbours, but it makes the same kind of lookup under the
        /// Table_Head prefix.
        /// </summary>
        internal static string PatchManagementDashboardPageModel_Table_Head_PatchesUpdates{
            get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Table_Head_PatchesUpdates", resourceCulture); }
        }
		
		internal static string PatchManagementDashboardPageModel_Table_Head_Date{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Table_Head_Date", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Table_Head_Actions{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Table_Head_Actions", resourceCulture); }
		}

        /// <summary>
        /// The last Table_Head key, written with its brace on the next line. The layout has no
        /// effect on behaviour.
        /// </summary>
        internal static string PatchManagementDashboardPageModel_Table_Head_AffectedDevices
        {
            get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Table_Head_AffectedDevices", resourceCulture); }
        }

		/// <summary>
		/// The Bottom_Filter keys list seven states: All, Approved, Ignored, Missing, New,
		/// Installed and Failed. Each matches a status word from PatchCardPageModel but is stored
		/// under its own key.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_Bottom_Filter_All{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Bottom_Filter_All", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Bottom_Filter_Approved{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Bottom_Filter_Approved", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Bottom_Filter_Ignored{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Bottom_Filter_Ignored", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Bottom_Filter_Missing{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Bottom_Filter_Missing", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Bottom_Filter_New{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Bottom_Filter_New", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Bottom_Filter_Installed{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Bottom_Filter_Installed", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Bottom_Filter_Failed{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Bottom_Filter_Failed", resourceCulture); }
		}

		/// <summary>
		/// GroupRowsByPatchName sits under the Table prefix, not under Table_Head. Its key must
		/// keep that middle part exactly.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_Table_GroupRowsByPatchName
		{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Table_GroupRowsByPatchName", resourceCulture); }
		}
		/// <summary>
		/// Filter_DateRange is a separate entry from the _From and _To keys that follow. None of
		/// the three is built from another.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_Filter_DateRange
		{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_DateRange", resourceCulture); }
		}
		internal static string PatchManagementDashboardPageModel_Filter_DateRange_From{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_DateRange_From", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Filter_DateRange_To{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_DateRange_To", resourceCulture); }
		}

		/// <summary>
		/// The Groups filter has three keys: the label itself, _All and _Select. Each is looked up
		/// independently.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_Filter_Groups{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Groups", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Filter_Groups_All{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Groups_All", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Filter_Groups_Select{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Groups_Select", resourceCulture); }
		}

		/// <summary>
		/// The Impact filter has seven keys: the label, then All, Low, Moderate, High, Critical and
		/// Undefined. The order of the getters does not rank the levels; these are plain lookups.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_Filter_Impact{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Impact", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Filter_Impact_All{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Impact_All", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Filter_Impact_Low{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Impact_Low", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Filter_Impact_Moderate{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Impact_Moderate", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Filter_Impact_High{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Impact_High", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Filter_Impact_Critical{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Impact_Critical", resourceCulture); }
		}

		/// <summary>
		/// Undefined is the last Impact key. Filter_Type_NotSet plays a matching part in the type
		/// set below, but the two keys are unrelated in code.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_Filter_Impact_Undefined{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Impact_Undefined", resourceCulture); }
		}

		/// <summary>
		/// The Type filter has seven keys: the label, All, SecUpdate, NonSecUpdate, ServicePack,
		/// ServicePackMajorVer and NotSet. The shortened parts are kept exactly as written in each
		/// key.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_Filter_Type{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Type", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Filter_Type_All{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Type_All", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Filter_Type_SecUpdate{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Type_SecUpdate", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Filter_Type_NonSecUpdate{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Type_NonSecUpdate", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Filter_Type_ServicePack{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Type_ServicePack", resourceCulture); }
		}

		internal static string PatchManagementDashboardPageModel_Filter_Type_ServicePackMajorVer{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Type_ServicePackMajorVer", resourceCulture); }
		}

		/// <summary>
		/// NotSet differs from the Impact filter's Undefined key. Each resolves through its own
		/// entry.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_Filter_Type_NotSet{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Type_NotSet", resourceCulture); }
		}

		/// <summary>
		/// Filter_Vendor is separate from Table_Head_Vendor and PatchCardPageModel_Vendor. All
		/// three read their own entries.
		/// </summary>
		internal static string PatchManagementDashboardPageModel_Filter_Vendor{
			get { return ResourceManager.GetString("PatchManagementDashboardPageModel_Filter_Vendor", resourceCulture); }
		}

		/// <summary>
		/// The PatchMgmt_Action group uses a shorter prefix than the dashboard keys. The literal
		/// key must keep "PatchMgmt" as written, not the longer form.
		/// </summary>
		internal static string PatchMgmt_Action_ApproveForDevice{
			get { return ResourceManager.GetString("PatchMgmt_Action_ApproveForDevice", resourceCulture); }
		}

		/// <summary>
		/// The action keys come in families: a base key, a "Bulk" key and a "BulkSingle" key. For
		/// example, ApproveForGroup, ApproveForGroupBulk and ApproveForGroupBulkSingle are three
		/// separate lookups.
		/// </summary>
		internal static string PatchMgmt_Action_ApproveForGroupBulk{
			get { return ResourceManager.GetString("PatchMgmt_Action_ApproveForGroupBulk", resourceCulture); }
		}

		/// <summary>
		/// BulkSingle is its own key, not made by joining the Bulk entry with anything. Its
		/// resource entry must exist on its own.
		/// </summary>
		internal static string PatchMgmt_Action_ApproveForGroupBulkSingle{
			get { return ResourceManager.GetString("PatchMgmt_Action_ApproveForGroupBulkSingle", resourceCulture); }
		}

		internal static string PatchMgmt_Action_ApproveForGroup{
			get { return ResourceManager.GetString("PatchMgmt_Action_ApproveForGroup", resourceCulture); }
		}

		/// <summary>
		/// The AllGroups family repeats the Group family's pattern of Bulk, BulkSingle and base
		/// keys under a different name. The getters share nothing beyond the lookup call.
		/// </summary>
		internal static string PatchMgmt_Action_ApproveForAllGroupsBulk{
			get { return ResourceManager.GetString("PatchMgmt_Action_ApproveForAllGroupsBulk", resourceCulture); }
		}

		internal static string PatchMgmt_Action_ApproveForAllGroupsBulkSingle{
			get { return ResourceManager.GetString("PatchMgmt_Action_ApproveForAllGroupsBulkSingle", resourceCulture); }
		}

		/// <summary>
		/// This is the last getter. Appending another means one more property with its own key
		/// literal and a matching resource entry.
		/// </summary>
		internal static string PatchMgmt_Action_ApproveForAllGroups{
			get { return ResourceManager.GetString("PatchMgmt_Action_ApproveForAllGroups", resourceCulture); }
		}

    }
}
