namespace DebugLogsTool.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DebugLogsTool.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string btnClose_Text {
            get {
                return ResourceManager.GetString("btnClose_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disabling Debug Logs... This may take a few minutes.
        /// </summary>
        public static string btnDisable_DisablingLogs {
            get {
                return ResourceManager.GetString("btnDisable_DisablingLogs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabling Debug Logs... This may take a few minutes.
        /// </summary>
        public static string btnEnable_EnablingLogs {
            get {
                return ResourceManager.GetString("btnEnable_EnablingLogs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go.
        /// </summary>
        public static string btnGo_Text {
            get {
                return ResourceManager.GetString("btnGo_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Debug Log Settings.
        /// </summary>
        public static string chkBackupLogs_Text {
            get {
                return ResourceManager.GetString("chkBackupLogs_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Existing Logs.
        /// </summary>
        public static string chkDelete_Text {
            get {
                return ResourceManager.GetString("chkDelete_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deleting Log Files.
        /// </summary>
        public static string common_DeletingLogFiles {
            get {
                return ResourceManager.GetString("common_DeletingLogFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deleted existing log files. Press Enter key to exit Debug Logs.
        /// </summary>
        public static string common_ExitDelete {
            get {
                return ResourceManager.GetString("common_ExitDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Completed. Press Enter key to exit Debug Logs.
        /// </summary>
        public static string common_ExitDisabled {
            get {
                return ResourceManager.GetString("common_ExitDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Completed. Press Enter key to exit Debug Logs.
        /// </summary>
        public static string common_ExitEnabled {
            get {
                return ResourceManager.GetString("common_ExitEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Info.
        /// </summary>
        public static string common_Information {
            get {
                return ResourceManager.GetString("common_Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Info Service is not very high. Please reset it.y/n.
        /// </summary>
        public static string common_InvalidKey {
            get {
                return ResourceManager.GetString("common_InvalidKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to n.
        /// </summary>
        public static string common_n {
            get {
                return ResourceManager.GetString("common_n", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process will terminate.
        /// </summary>
        public static string common_Process {
            get {
                return ResourceManager.GetString("common_Process", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internet Info Service is not compatible with managed code. This will reset it. Do you want to continue ?.
        /// </summary>
        public static string common_Reset {
            get {
                return ResourceManager.GetString("common_Reset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting Services.
        /// </summary>
        public static string common_StartingService {
            get {
                return ResourceManager.GetString("common_StartingService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stopping Services.
        /// </summary>
        public static string common_StoppingService {
            get {
                return ResourceManager.GetString("common_StoppingService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to y.
        /// </summary>
        public static string common_y {
            get {
                return ResourceManager.GetString("common_y", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Debug Logs are currently:.
        /// </summary>
        public static string lblDebugStatus_CheckConf {
            get {
                return ResourceManager.GetString("lblDebugStatus_CheckConf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Debug Logs are currently Disabled.
        /// </summary>
        public static string lblDebugStatus_Off {
            get {
                return ResourceManager.GetString("lblDebugStatus_Off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Debug Logs are currently Enabled.
        /// </summary>
        public static string lblDebugStatus_On {
            get {
                return ResourceManager.GetString("lblDebugStatus_On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Debug Logs Current Status.
        /// </summary>
        public static string lblDebugStatus_Text {
            get {
                return ResourceManager.GetString("lblDebugStatus_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string lblOptions_Text {
            get {
                return ResourceManager.GetString("lblOptions_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adding Trace Listeners.
        /// </summary>
        public static string lblStatus_AddTraceListeners {
            get {
                return ResourceManager.GetString("lblStatus_AddTraceListeners", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backing Up Log Files.
        /// </summary>
        public static string lblStatus_BackingLogs {
            get {
                return ResourceManager.GetString("lblStatus_BackingLogs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backed Up Logs.
        /// </summary>
        public static string lblStatus_Backup {
            get {
                return ResourceManager.GetString("lblStatus_Backup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Completed.
        /// </summary>
        public static string lblStatus_Completed {
            get {
                return ResourceManager.GetString("lblStatus_Completed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creating debuglogs folder.
        /// </summary>
        public static string lblStatus_CreatingDebuglogsFolder {
            get {
                return ResourceManager.GetString("lblStatus_CreatingDebuglogsFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deleted Logs.
        /// </summary>
        public static string lblStatus_Delete {
            get {
                return ResourceManager.GetString("lblStatus_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disabling Debug Logs in Registry.
        /// </summary>
        public static string lblStatus_DisablingRegistry {
            get {
                return ResourceManager.GetString("lblStatus_DisablingRegistry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabling Debug Logs in Registry.
        /// </summary>
        public static string lblStatus_EnablingRegistry {
            get {
                return ResourceManager.GetString("lblStatus_EnablingRegistry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Keys were found within Registry to Log.
        /// </summary>
        public static string lblStatus_NoKeys {
            get {
                return ResourceManager.GetString("lblStatus_NoKeys", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Removing Trace Listeners.
        /// </summary>
        public static string lblStatus_RemoveTraceListeners {
            get {
                return ResourceManager.GetString("lblStatus_RemoveTraceListeners", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ready.
        /// </summary>
        public static string lblStatus_Start {
            get {
                return ResourceManager.GetString("lblStatus_Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting Services.
        /// </summary>
        public static string lblStatus_StartingService {
            get {
                return ResourceManager.GetString("lblStatus_StartingService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stopping Services.
        /// </summary>
        public static string lblStatus_StoppingService {
            get {
                return ResourceManager.GetString("lblStatus_StoppingService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backup Logs and Delete Current.
        /// </summary>
        public static string rbBackupDelete_Text {
            get {
                return ResourceManager.GetString("rbBackupDelete_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backup Only current Logs.
        /// </summary>
        public static string rbBackupOnly_Text {
            get {
                return ResourceManager.GetString("rbBackupOnly_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Debug Logs.
        /// </summary>
        public static string rbDebug_Text {
            get {
                return ResourceManager.GetString("rbDebug_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Logs.
        /// </summary>
        public static string rbDelete_Text {
            get {
                return ResourceManager.GetString("rbDelete_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Debug Logs.
        /// </summary>
        public static string rbDisable_Text {
            get {
                return ResourceManager.GetString("rbDisable_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Debug Logs.
        /// </summary>
        public static string rbEnable_Text {
            get {
                return ResourceManager.GetString("rbEnable_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string rbNone_Text {
            get {
                return ResourceManager.GetString("rbNone_Text", resourceCulture);
            }
        }
    }
}
