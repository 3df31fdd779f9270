/*
 * Provides localized interface text as read-only static string properties, one per resource key.
 * Each getter passes a fixed key literal and the shared resourceCulture field to the class's
 * ResourceManager, so lookup, culture fallback and resource-set caching all happen inside that
 * manager. No getter stores its result, so every read is a fresh lookup and a change to
 * resourceCulture takes effect on the next access. Keys are grouped by the prefix before the
 * underscore, and the members here run from the platform-updates group through the report-card
 * group.
 */
namespace LANDETRO.SEP.UI.Resources {
    internal partial class strings {
        
        /// <summary>
        /// Gets its text by calling ResourceManager.GetString with this key and resourceCulture. If
        /// resourceCulture is null, the lookup uses the current thread's UI culture. If that
        /// culture lacks the key, ResourceManager falls back through parent cultures to the neutral
        /// resources. It returns null when no resource set has the key, so any binding of this
        /// value must handle null.
        /// </summary>
        internal static string PlatformUpdatesViewModel_Description {
            get {
                // The key is a string literal and is not derived from the property name. Renaming
                // the property leaves the lookup as it is. Renaming the resource entry without
                // editing this literal makes the getter return null.
                return ResourceManager.GetString("PlatformUpdatesViewModel_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// First and Last are two separate keys in this group. Each getter fetches only its own
        /// entry, and nothing here joins them with a weekday or with OfTheMonth into a phrase, so
        /// any such composition is done by the caller.
        /// </summary>
        internal static string PlatformUpdatesViewModel_First {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_First", resourceCulture);
            }
        }
        
        /// <summary>
        /// The day entries Mon through Sun sit among this group's members in alphabetical key
        /// order, not weekday order. Each is an independent lookup with no link to DayOfWeek
        /// values, so any mapping from a weekday to its text must name these properties explicitly.
        /// </summary>
        internal static string PlatformUpdatesViewModel_Fri {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_Fri", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns only the caption text for this key. Reading it has no side effect beyond the
        /// resource lookup, so a view can read it as often as it likes.
        /// </summary>
        internal static string PlatformUpdatesViewModel_Install {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_Install", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal must match the resource entry character for character, because
        /// ResourceManager compares names exactly unless IgnoreCase is set. A mismatch shows up as
        /// a null result, not an exception, so a broken key is easy to miss.
        /// </summary>
        internal static string PlatformUpdatesViewModel_InvalidRecipentsWarning {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_InvalidRecipentsWarning", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last is the counterpart of First above. Both are looked up separately on every access,
        /// so a culture that translates one but not the other shows mixed-language text through
        /// fallback, not an error.
        /// </summary>
        internal static string PlatformUpdatesViewModel_Last {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_Last", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four ManualMajorUpgrade entries (Description, Review, SubTitle, Title) are
        /// independent lookups. A missing translation for one falls back on its own and does not
        /// change what the other three return.
        /// </summary>
        internal static string PlatformUpdatesViewModel_ManualMajorUpgradeDescription {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_ManualMajorUpgradeDescription", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_ManualMajorUpgradeReview {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_ManualMajorUpgradeReview", resourceCulture);
            }
        }
        
        /// <summary>
        /// SubTitle and Title are distinct keys. Swapping the two properties still compiles and
        /// only shows the other entry's text, so the property names are the only guard against
        /// mixing them up.
        /// </summary>
        internal static string PlatformUpdatesViewModel_ManualMajorUpgradeSubTitle {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_ManualMajorUpgradeSubTitle", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_ManualMajorUpgradeTitle {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_ManualMajorUpgradeTitle", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_Mon {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_Mon", resourceCulture);
            }
        }
        
        /// <summary>
        /// Monthly and Weekly in this group are plain captions. The getters attach no schedule
        /// value to them, so relating a chosen caption to an interval is the caller's job.
        /// </summary>
        internal static string PlatformUpdatesViewModel_Monthly {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_Monthly", resourceCulture);
            }
        }
        
        /// <summary>
        /// The entry is returned unchanged. If it holds composite-format placeholders, substituting
        /// them is left to the caller, because this getter does no formatting.
        /// </summary>
        internal static string PlatformUpdatesViewModel_NewUpdatesNotification {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_NewUpdatesNotification", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_Notifications {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_Notifications", resourceCulture);
            }
        }
        
        /// <summary>
        /// Notifications and NotificationsDescription are separate keys, so a heading and its
        /// explanation can be localized and fall back independently.
        /// </summary>
        internal static string PlatformUpdatesViewModel_NotificationsDescription {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_NotificationsDescription", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_NotifyAdmins {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_NotifyAdmins", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property name and its key literal are spelled the same way. Any rename has to keep
        /// the literal equal to the resource entry's name, or the lookup returns null.
        /// </summary>
        internal static string PlatformUpdatesViewModel_Occurance {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_Occurance", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_OfTheMonth {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_OfTheMonth", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_RecipientsOptionsTitle {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_RecipientsOptionsTitle", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_ReleaseDateHeader {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_ReleaseDateHeader", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_Sat {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_Sat", resourceCulture);
            }
        }
        
        /// <summary>
        /// The same ResourceManager call as every other member. Because the culture is read at call
        /// time, a view that caches this string keeps the old language after resourceCulture
        /// changes until it reads the property again.
        /// </summary>
        internal static string PlatformUpdatesViewModel_ScheduleTitle {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_ScheduleTitle", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_SectionDescription {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_SectionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// SectionName and SectionDescription share their suffixes with the ProxyViewModel entries
        /// further down. The prefix makes them distinct keys, so each section reads its own text
        /// even though the endings match.
        /// </summary>
        internal static string PlatformUpdatesViewModel_SectionName {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_SectionName", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_SendNotificationWhen {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_SendNotificationWhen", resourceCulture);
            }
        }
        
        /// <summary>
        /// StatusHeader, ReleaseDateHeader and UpdateHeader are separate column captions. Each
        /// getter returns text only and has no bearing on the order or content of the columns.
        /// </summary>
        internal static string PlatformUpdatesViewModel_StatusHeader {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_StatusHeader", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_Sun {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_Sun", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_Thu {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_Thu", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_Time {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_Time", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_Tue {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_Tue", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_UpdateHeader {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_UpdateHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// UpdatesInstalledNotification and NewUpdatesNotification are two distinct entries.
        /// Choosing which one applies is outside this getter, which only returns the text for its
        /// fixed key.
        /// </summary>
        internal static string PlatformUpdatesViewModel_UpdatesInstalledNotification {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_UpdatesInstalledNotification", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_UpdatesList {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_UpdatesList", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_Wed {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_Wed", resourceCulture);
            }
        }
        
        internal static string PlatformUpdatesViewModel_Weekly {
            get {
                return ResourceManager.GetString("PlatformUpdatesViewModel_Weekly", resourceCulture);
            }
        }
        
        /// <summary>
        /// First of the PMServicePageModel entries. Like every member here it is internal and
        /// static, so it can be read from within the assembly without an instance of strings.
        /// </summary>
        internal static string PMServicePageModel_Enable {
            get {
                return ResourceManager.GetString("PMServicePageModel_Enable", resourceCulture);
            }
        }
        
        internal static string PMServicePageModel_GeneralSettingsDesc {
            get {
                return ResourceManager.GetString("PMServicePageModel_GeneralSettingsDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// PolicyActiveGroupsDesc, PolicyLicensingDesc and GeneralSettingsDesc are looked up
        /// separately. None reads another's value, so they can be reordered or removed one at a
        /// time, provided the resource entries are kept in step.
        /// </summary>
        internal static string PMServicePageModel_PolicyActiveGroupsDesc {
            get {
                return ResourceManager.GetString("PMServicePageModel_PolicyActiveGroupsDesc", resourceCulture);
            }
        }
        
        internal static string PMServicePageModel_PolicyLicensingDesc {
            get {
                return ResourceManager.GetString("PMServicePageModel_PolicyLicensingDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the PostInstallModel group, the largest in this block. Its members follow the
        /// same single-call pattern, so the only per-member detail that matters is the key literal.
        /// </summary>
        internal static string PostInstallModel_AdvancedDatabases {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabases", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_AdvancedDatabasesAdd {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesAdd", resourceCulture);
            }
        }
        
        /// <summary>
        /// AdvancedDatabasesAdd, AdvancedDatabasesAddConnectionString and
        /// AdvancedDatabasesConnectionString further down are three different keys. Picking the
        /// wrong property still compiles and only shows the other entry's text.
        /// </summary>
        internal static string PostInstallModel_AdvancedDatabasesAddConnectionString {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesAddConnectionString", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each property ending in Db supplies one database's label, and they share no code path.
        /// Adding a database label means adding both a resource entry and a getter whose key
        /// literal equals that entry's name.
        /// </summary>
        internal static string PostInstallModel_AdvancedDatabasesAgentSystemInfoDb {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesAgentSystemInfoDb", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_AdvancedDatabasesAntivirusDb {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesAntivirusDb", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_AdvancedDatabasesAssetTrackingDb {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesAssetTrackingDb", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_AdvancedDatabasesConnectionString {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesConnectionString", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_AdvancedDatabasesDescription {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesDescription", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_AdvancedDatabasesEndpointControlDb {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesEndpointControlDb", resourceCulture);
            }
        }
        
        /// <summary>
        /// If this entry is a template meant to take a database label, the getter does not fill it
        /// in. Combining it with one of the Db labels has to happen at the caller.
        /// </summary>
        internal static string PostInstallModel_AdvancedDatabasesEnterConnectionStringFor {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesEnterConnectionStringFor", resourceCulture);
            }
        }
        
        /// <summary>
        /// Only the message text is supplied here. No connection string is checked by these
        /// getters, so deciding that a value is invalid happens elsewhere.
        /// </summary>
        internal static string PostInstallModel_AdvancedDatabasesEnterValidConnection {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesEnterValidConnection", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_AdvancedDatabasesNotificationsDb {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesNotificationsDb", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sits between NotificationsDb and PatchManagmentDb in member order. Member order has no
        /// effect on lookup, which goes by the key literal alone, so moving members changes nothing
        /// at run time.
        /// </summary>
        internal static string PostInstallModel_AdvancedDatabasesAlraDexDb {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesAlraDexDb", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_AdvancedDatabasesPatchManagmentDb {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesPatchManagmentDb", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_AdvancedDatabasesReportingDb {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesReportingDb", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_AdvancedDatabasesType {
            get {
                return ResourceManager.GetString("PostInstallModel_AdvancedDatabasesType", resourceCulture);
            }
        }
        
        /// <summary>
        /// PostInstallModel has its own Back, Cancel, Next, Ok and Finish keys, separate from the
        /// PromptOverlayPageModel and ReportCardViewModel button keys. Each screen's button text
        /// can therefore differ per culture.
        /// </summary>
        internal static string PostInstallModel_Back {
            get {
                return ResourceManager.GetString("PostInstallModel_Back", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_Cancel {
            get {
                return ResourceManager.GetString("PostInstallModel_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        /// CompanyName and EnterCompanyName are separate keys, so the field label and its prompt
        /// can be translated independently.
        /// </summary>
        internal static string PostInstallModel_CompanyName {
            get {
                return ResourceManager.GetString("PostInstallModel_CompanyName", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_CompanyNetwork {
            get {
                return ResourceManager.GetString("PostInstallModel_CompanyNetwork", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_CompanyNetworkDescription {
            get {
                return ResourceManager.GetString("PostInstallModel_CompanyNetworkDescription", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_EnterCompanyName {
            get {
                return ResourceManager.GetString("PostInstallModel_EnterCompanyName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The text is read at the moment of access like every other entry. If ResourceManager
        /// finds no usable resource set at all, it throws MissingManifestResourceException from
        /// this getter, so the code reporting a failure can itself fail while fetching the message.
        /// </summary>
        internal static string PostInstallModel_FailedPersistSettings {
            get {
                return ResourceManager.GetString("PostInstallModel_FailedPersistSettings", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from FailedPersistSettings. Each failure message is a distinct key, and
        /// neither getter chooses between them.
        /// </summary>
        internal static string PostInstallModel_FailedSetupLocalDB {
            get {
                return ResourceManager.GetString("PostInstallModel_FailedSetupLocalDB", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_Finish {
            get {
                return ResourceManager.GetString("PostInstallModel_Finish", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_FooterCopyright {
            get {
                return ResourceManager.GetString("PostInstallModel_FooterCopyright", resourceCulture);
            }
        }
        
        /// <summary>
        /// The account entries from Connect through Title share one key prefix. Labels and
        /// placeholders, for example EmailAddress and EmailAddressPlaceholder, are separate keys,
        /// so a field's caption and its hint text can be localized independently.
        /// </summary>
        internal static string PostInstallModel_LANDETROAccountConnect {
            get {
                return ResourceManager.GetString("PostInstallModel_LANDETROAccountConnect", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_LANDETROAccountEmailAddress {
            get {
                return ResourceManager.GetString("PostInstallModel_LANDETROAccountEmailAddress", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_LANDETROAccountEmailAddressPlaceholder {
            get {
                return ResourceManager.GetString("PostInstallModel_LANDETROAccountEmailAddressPlaceholder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Only error text is returned here. No account operation or check is performed by reading
        /// this property.
        /// </summary>
        internal static string PostInstallModel_LANDETROAccountError {
            get {
                return ResourceManager.GetString("PostInstallModel_LANDETROAccountError", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_LANDETROAccountForgotPassword {
            get {
                return ResourceManager.GetString("PostInstallModel_LANDETROAccountForgotPassword", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_LANDETROAccountHeading {
            get {
                return ResourceManager.GetString("PostInstallModel_LANDETROAccountHeading", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_LANDETROAccountNoAccount {
            get {
                return ResourceManager.GetString("PostInstallModel_LANDETROAccountNoAccount", resourceCulture);
            }
        }
        
        /// <summary>
        /// Password labels appear under several prefixes, such as this one,
        /// PostInstallModel_Password, ProvisionModel_Password and ProxyViewModel_PasswordHeader.
        /// Each reads its own key, so changing one translation leaves the others unchanged.
        /// </summary>
        internal static string PostInstallModel_LANDETROAccountPassword {
            get {
                return ResourceManager.GetString("PostInstallModel_LANDETROAccountPassword", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_LANDETROAccountPasswordPlaceholder {
            get {
                return ResourceManager.GetString("PostInstallModel_LANDETROAccountPasswordPlaceholder", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_LANDETROAccountText {
            get {
                return ResourceManager.GetString("PostInstallModel_LANDETROAccountText", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_LANDETROAccountTitle {
            get {
                return ResourceManager.GetString("PostInstallModel_LANDETROAccountTitle", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_HelpSupport {
            get {
                return ResourceManager.GetString("PostInstallModel_HelpSupport", resourceCulture);
            }
        }
        
        /// <summary>
        /// The InternetConnection entries cover address, port, credential placeholders and retry.
        /// They supply text only, and none of these getters parses or validates the address or port
        /// values a user enters.
        /// </summary>
        internal static string PostInstallModel_InternetConnectionAuthenticate {
            get {
                return ResourceManager.GetString("PostInstallModel_InternetConnectionAuthenticate", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_InternetConnectionHeading {
            get {
                return ResourceManager.GetString("PostInstallModel_InternetConnectionHeading", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_InternetConnectionIpAddress {
            get {
                return ResourceManager.GetString("PostInstallModel_InternetConnectionIpAddress", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_InternetConnectionIpAddressPlaceholder {
            get {
                return ResourceManager.GetString("PostInstallModel_InternetConnectionIpAddressPlaceholder", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_InternetConnectionPasswordPlaceholder {
            get {
                return ResourceManager.GetString("PostInstallModel_InternetConnectionPasswordPlaceholder", resourceCulture);
            }
        }
        
        /// <summary>
        /// InternetConnectionPort and InternetConnectionPortPlaceholder are separate keys. The
        /// placeholder text is not a default value: nothing here feeds it into any port setting.
        /// </summary>
        internal static string PostInstallModel_InternetConnectionPort {
            get {
                return ResourceManager.GetString("PostInstallModel_InternetConnectionPort", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_InternetConnectionPortPlaceholder {
            get {
                return ResourceManager.GetString("PostInstallModel_InternetConnectionPortPlaceholder", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_InternetConnectionRetry {
            get {
                return ResourceManager.GetString("PostInstallModel_InternetConnectionRetry", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_InternetConnectionText {
            get {
                return ResourceManager.GetString("PostInstallModel_InternetConnectionText", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_InternetConnectionTitle {
            get {
                return ResourceManager.GetString("PostInstallModel_InternetConnectionTitle", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_InternetConnectionUsernamePlaceholder {
            get {
                return ResourceManager.GetString("PostInstallModel_InternetConnectionUsernamePlaceholder", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_Next {
            get {
                return ResourceManager.GetString("PostInstallModel_Next", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_Ok {
            get {
                return ResourceManager.GetString("PostInstallModel_Ok", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_Password {
            get {
                return ResourceManager.GetString("PostInstallModel_Password", resourceCulture);
            }
        }
        
        /// <summary>
        /// The placeholder entry is independent of the SelectAdmin heading, text and title entries
        /// that follow, so each can fall back to the neutral resources on its own.
        /// </summary>
        internal static string PostInstallModel_SelectAdminGroupPlaceholder {
            get {
                return ResourceManager.GetString("PostInstallModel_SelectAdminGroupPlaceholder", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_SelectAdminHeading {
            get {
                return ResourceManager.GetString("PostInstallModel_SelectAdminHeading", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_SelectAdminText {
            get {
                return ResourceManager.GetString("PostInstallModel_SelectAdminText", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_SelectAdminTitle {
            get {
                return ResourceManager.GetString("PostInstallModel_SelectAdminTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Advanced and Embedded database choices each have a title key and a matching Text
        /// key. Callers pair them by name, because nothing here ties one to the other.
        /// </summary>
        internal static string PostInstallModel_SelectDatabaseAdvanced {
            get {
                return ResourceManager.GetString("PostInstallModel_SelectDatabaseAdvanced", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_SelectDatabaseAdvancedText {
            get {
                return ResourceManager.GetString("PostInstallModel_SelectDatabaseAdvancedText", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_SelectDatabaseEmbedded {
            get {
                return ResourceManager.GetString("PostInstallModel_SelectDatabaseEmbedded", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_SelectDatabaseEmbeddedText {
            get {
                return ResourceManager.GetString("PostInstallModel_SelectDatabaseEmbeddedText", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_SelectDatabaseHeading {
            get {
                return ResourceManager.GetString("PostInstallModel_SelectDatabaseHeading", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_SelectDatabaseText {
            get {
                return ResourceManager.GetString("PostInstallModel_SelectDatabaseText", resourceCulture);
            }
        }
        
        internal static string PostInstallModel_SelectDatabaseTitle {
            get {
                return ResourceManager.GetString("PostInstallModel_SelectDatabaseTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last member of the PostInstallModel group. Like the rest it returns whatever the
        /// resource entry holds for the current culture, or null when the entry is missing
        /// everywhere.
        /// </summary>
        internal static string PostInstallModel_SkipStep {
            get {
                return ResourceManager.GetString("PostInstallModel_SkipStep", resourceCulture);
            }
        }
        
        /// <summary>
        /// AddDevicePara1 and AddDevicePara2 are separate paragraphs under distinct keys. The
        /// getters return them one at a time and do not join or order them.
        /// </summary>
        internal static string PromptOverlayPageModel_AddDevicePara1 {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_AddDevicePara1", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_AddDevicePara2 {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_AddDevicePara2", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_Cancel {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Command and RunCommand are different keys. Neither getter runs anything: both return
        /// caption text only.
        /// </summary>
        internal static string PromptOverlayPageModel_Command {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_Command", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_Comment {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_Comment", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_CommentPlaceholder {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_CommentPlaceholder", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_Controller {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_Controller", resourceCulture);
            }
        }
        
        /// <summary>
        /// FileOrFolder and FileOrFolderPlaceholder separate the field label from its hint. Both
        /// are plain text, with no path handling in these getters.
        /// </summary>
        internal static string PromptOverlayPageModel_FileOrFolder {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_FileOrFolder", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_FileOrFolderPlaceholder {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_FileOrFolderPlaceholder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns only the message text. Detecting a duplicate group name happens outside this
        /// property, which does not check any names.
        /// </summary>
        internal static string PromptOverlayPageModel_GroupNameExists {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_GroupNameExists", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_ManualInstallation {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_ManualInstallation", resourceCulture);
            }
        }
        
        /// <summary>
        /// Minute and Minutes are separate singular and plural entries. These getters do not pick
        /// between them, so choosing the form that fits a count is left to the caller.
        /// </summary>
        internal static string PromptOverlayPageModel_Minute {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_Minute", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_Minutes {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_Minutes", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_NewGroupNamePlaceholder {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_NewGroupNamePlaceholder", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_Ok {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_Ok", resourceCulture);
            }
        }
        
        /// <summary>
        /// RebootDeviceIn and ShutdownDeviceIn are distinct keys. If either entry expects a number
        /// of minutes to be inserted, the caller has to format it, because the getter returns the
        /// raw text.
        /// </summary>
        internal static string PromptOverlayPageModel_RebootDeviceIn {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_RebootDeviceIn", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_RunCommand {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_RunCommand", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_SelectContentTemplate {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_SelectContentTemplate", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_SelectFileTypeTitle {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_SelectFileTypeTitle", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_ShutdownDeviceIn {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_ShutdownDeviceIn", resourceCulture);
            }
        }
        
        internal static string PromptOverlayPageModel_YourMessagePlaceholder {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_YourMessagePlaceholder", resourceCulture);
            }
        }
        
        /// <summary>
        /// ZipPackage and ManualInstallation are independent captions. Reading one does not load or
        /// check any package.
        /// </summary>
        internal static string PromptOverlayPageModel_ZipPackage {
            get {
                return ResourceManager.GetString("PromptOverlayPageModel_ZipPackage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the ProvisionModel group. Its members follow the same lookup pattern with this
        /// prefix, and a missing entry yields null, not the key text.
        /// </summary>
        internal static string ProvisionModel_AddingInProgress {
            get {
                return ResourceManager.GetString("ProvisionModel_AddingInProgress", resourceCulture);
            }
        }
        
        internal static string ProvisionModel_AddTenantButton {
            get {
                return ResourceManager.GetString("ProvisionModel_AddTenantButton", resourceCulture);
            }
        }
        
        /// <summary>
        /// The provision group uses one shared required-field entry. The proxy group below instead
        /// has a separate empty-value message per field.
        /// </summary>
        internal static string ProvisionModel_FieldRequired {
            get {
                return ResourceManager.GetString("ProvisionModel_FieldRequired", resourceCulture);
            }
        }
        
        internal static string ProvisionModel_H_Title {
            get {
                return ResourceManager.GetString("ProvisionModel_H_Title", resourceCulture);
            }
        }
        
        internal static string ProvisionModel_Password {
            get {
                return ResourceManager.GetString("ProvisionModel_Password", resourceCulture);
            }
        }
        
        internal static string ProvisionModel_TenantDisplayName {
            get {
                return ResourceManager.GetString("ProvisionModel_TenantDisplayName", resourceCulture);
            }
        }
        
        internal static string ProvisionModel_Username {
            get {
                return ResourceManager.GetString("ProvisionModel_Username", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each proxy input has a Header key for its label and an EmptyMsg key for its empty-value
        /// message. This holds for Address, Port, Username and Password, so each message can name
        /// its field in every language.
        /// </summary>
        internal static string ProxyViewModel_AddressEmptyMsg {
            get {
                return ResourceManager.GetString("ProxyViewModel_AddressEmptyMsg", resourceCulture);
            }
        }
        
        internal static string ProxyViewModel_AddressHeader {
            get {
                return ResourceManager.GetString("ProxyViewModel_AddressHeader", resourceCulture);
            }
        }
        
        internal static string ProxyViewModel_PasswordEmptyMsg {
            get {
                return ResourceManager.GetString("ProxyViewModel_PasswordEmptyMsg", resourceCulture);
            }
        }
        
        internal static string ProxyViewModel_PasswordHeader {
            get {
                return ResourceManager.GetString("ProxyViewModel_PasswordHeader", resourceCulture);
            }
        }
        
        internal static string ProxyViewModel_PortEmptyMsg {
            get {
                return ResourceManager.GetString("ProxyViewModel_PortEmptyMsg", resourceCulture);
            }
        }
        
        internal static string ProxyViewModel_PortHeader {
            get {
                return ResourceManager.GetString("ProxyViewModel_PortHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// ProxyChk and RequiresAuthChkHeader are checkbox captions only. Their text has no link to
        /// the checked state, which is held elsewhere.
        /// </summary>
        internal static string ProxyViewModel_ProxyChk {
            get {
                return ResourceManager.GetString("ProxyViewModel_ProxyChk", resourceCulture);
            }
        }
        
        internal static string ProxyViewModel_RequiresAuthChkHeader {
            get {
                return ResourceManager.GetString("ProxyViewModel_RequiresAuthChkHeader", resourceCulture);
            }
        }
        
        internal static string ProxyViewModel_SectionDescription {
            get {
                return ResourceManager.GetString("ProxyViewModel_SectionDescription", resourceCulture);
            }
        }
        
        internal static string ProxyViewModel_SectionName {
            get {
                return ResourceManager.GetString("ProxyViewModel_SectionName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Only the button caption. No proxy connection is attempted when this property is read.
        /// </summary>
        internal static string ProxyViewModel_TestProxyBtn {
            get {
                return ResourceManager.GetString("ProxyViewModel_TestProxyBtn", resourceCulture);
            }
        }
        
        internal static string ProxyViewModel_UsernameEmptyMsg {
            get {
                return ResourceManager.GetString("ProxyViewModel_UsernameEmptyMsg", resourceCulture);
            }
        }
        
        internal static string ProxyViewModel_UsernameHeader {
            get {
                return ResourceManager.GetString("ProxyViewModel_UsernameHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the ReportCardField captions. Each returns text only and carries nothing about
        /// the field's data type, filter values or format.
        /// </summary>
        internal static string ReportCardField_AccessType {
            get {
                return ResourceManager.GetString("ReportCardField_AccessType", resourceCulture);
            }
        }
        
        internal static string ReportCardField_All {
            get {
                return ResourceManager.GetString("ReportCardField_All", resourceCulture);
            }
        }
        
        internal static string ReportCardField_DatePeriod {
            get {
                return ResourceManager.GetString("ReportCardField_DatePeriod", resourceCulture);
            }
        }
        
        internal static string ReportCardField_Device {
            get {
                return ResourceManager.GetString("ReportCardField_Device", resourceCulture);
            }
        }
        
        internal static string ReportCardField_DeviceCategory {
            get {
                return ResourceManager.GetString("ReportCardField_DeviceCategory", resourceCulture);
            }
        }
        
        internal static string ReportCardField_DeviceName {
            get {
                return ResourceManager.GetString("ReportCardField_DeviceName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The date captions (EncryptionDate, FoundDate, InstalledDate, PatchDate) and DatePeriod
        /// supply label text only. Dates shown beside them are formatted by whatever culture the
        /// caller uses, which need not be resourceCulture.
        /// </summary>
        internal static string ReportCardField_EncryptionDate {
            get {
                return ResourceManager.GetString("ReportCardField_EncryptionDate", resourceCulture);
            }
        }
        
        internal static string ReportCardField_Format {
            get {
                return ResourceManager.GetString("ReportCardField_Format", resourceCulture);
            }
        }
        
        internal static string ReportCardField_FoundDate {
            get {
                return ResourceManager.GetString("ReportCardField_FoundDate", resourceCulture);
            }
        }
        
        internal static string ReportCardField_Group {
            get {
                return ResourceManager.GetString("ReportCardField_Group", resourceCulture);
            }
        }
        
        internal static string ReportCardField_HardwareCategory {
            get {
                return ResourceManager.GetString("ReportCardField_HardwareCategory", resourceCulture);
            }
        }
        
        internal static string ReportCardField_InstalledDate {
            get {
                return ResourceManager.GetString("ReportCardField_InstalledDate", resourceCulture);
            }
        }
        
        internal static string ReportCardField_PatchDate {
            get {
                return ResourceManager.GetString("ReportCardField_PatchDate", resourceCulture);
            }
        }
        
        /// <summary>
        /// SelectGroup and Group are distinct keys, so a prompt and a plain label for the same
        /// field can be worded differently per culture.
        /// </summary>
        internal static string ReportCardField_SelectGroup {
            get {
                return ResourceManager.GetString("ReportCardField_SelectGroup", resourceCulture);
            }
        }
        
        internal static string ReportCardField_SoftwareCategory {
            get {
                return ResourceManager.GetString("ReportCardField_SoftwareCategory", resourceCulture);
            }
        }
        
        internal static string ReportCardField_ThreatName {
            get {
                return ResourceManager.GetString("ReportCardField_ThreatName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the ReportCardViewModel group. Its members repeat the single-call pattern, and
        /// several of their suffixes also occur under other prefixes as separate keys.
        /// </summary>
        internal static string ReportCardViewModel_AccessibleBy {
            get {
                return ResourceManager.GetString("ReportCardViewModel_AccessibleBy", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal matches the entry name exactly as written. The getter only supplies
        /// prompt text, and no splitting of recipients on commas takes place here.
        /// </summary>
        internal static string ReportCardViewModel_AddRecipientsCommaSeperated {
            get {
                return ResourceManager.GetString("ReportCardViewModel_AddRecipientsCommaSeperated", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_AddToFavourites {
            get {
                return ResourceManager.GetString("ReportCardViewModel_AddToFavourites", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_At {
            get {
                return ResourceManager.GetString("ReportCardViewModel_At", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_AttachCopy {
            get {
                return ResourceManager.GetString("ReportCardViewModel_AttachCopy", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Back {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Back", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Close {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Close", resourceCulture);
            }
        }
        
        /// <summary>
        /// The report-card group has its own Daily key, while Weekly and Monthly above belong to
        /// the platform-updates group. Entries are not shared across prefixes, so each group needs
        /// every caption it uses.
        /// </summary>
        internal static string ReportCardViewModel_Daily {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Daily", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Day {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Day", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Delete {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Delete", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Download {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Download", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_EnterDescription {
            get {
                return ResourceManager.GetString("ReportCardViewModel_EnterDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Shares its suffix with PlatformUpdatesViewModel_First but is a separate key. The two can
        /// be translated differently, and a missing entry in one does not affect the other.
        /// </summary>
        internal static string ReportCardViewModel_First {
            get {
                return ResourceManager.GetString("ReportCardViewModel_First", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last member of this block. Like every getter here it performs a fresh ResourceManager
        /// lookup on each read and returns null when no resource set contains the key.
        /// </summary>
        internal static string ReportCardViewModel_ForwardTo {
            get {
                return ResourceManager.GetString("ReportCardViewModel_ForwardTo", resourceCulture);
            }
        }
    }
}
