/*
 * Job types for activity rows; ActivityRowModel.Type holds one, and its TypeStr looks up display
 * text under "ActivityJobTypeModel_" plus the member name, so renaming a member needs a matching
 * resource key.
 */
namespace LANDETRO.SEP.UI.Models.Activity
{
    /// <summary>
    /// Activity job types.
    /// </summary>
    public enum ActivityJobTypeModel
    {
        /// <summary>
        /// RunPolicy is 0 and each later member takes the previous value plus one, so inserting or
        /// reordering members shifts the numbers of all that follow.
        /// </summary>
        RunPolicy = 0,
        StartScan,
        ChangePatch,
        ChangeAgent,
        ChangeSubAgent,
        NotificationCreate,
        SendMessage,
        RebootDevice,
        ShutDownDevice,
        InstallSubagentWithAgent,
        GenerateReport,
        GenerateReportSchedule,
        NotificationCreateReport,
        GenerateReportConfig,
        AVQuickScanStart,
        AVFullScanStart,
        AVDefinitionUpdateStart,
        AssetTrackingScanStart,
        AVRestore,
        AVDelete,
        AVRescan,
        AVRunPolicyQuickScan,
        AVRunPolicyFullScan,
        InstallAgent,
        UninstallAgent,
        InstallSubAgent,
        UninstallSubAgent,
        CheckAgent,
        /// <summary>
        /// Unknown sits at 28, in the middle of the list rather than at its end.
        /// </summary>
        Unknown,
        Debug,
        QuickScan,
        FullScan,
        UpdateDefinitions,
        Install,
        Uninstall,
        InstallPatch,
        UninstallPatch,
        Shutdown,
        CopyFiles,
        RunProcess,
        Check,
        CheckConfig,
        Scan,
        Reboot,
        TriggerReboot,
        DeleteFilesOrFolders,
        InstallService,
        AVRescanThreat,
        AVDeleteThreat,
        AVRestoreFile,
        AVQuarantineFileForBackend,
        PatchManagementCopyPatches,
        PatchManagementServiceBroadcast,
        CheckAgentDevice,
        /// <summary>
        /// Invalid is 54; UpdateInstall and UpdateUninstall follow as 55 and 56.
        /// </summary>
        Invalid,
        UpdateInstall,
        UpdateUninstall
    }
}
