namespace LANDETRO.SEP.Core.PEU.Base
{
    /// <summary>
    /// The kinds of job the PEU queue holds. The job queue keeps the numeric value in each job's
    /// file name, so a value must not be reused for another kind.
    /// The services, the job picker and the console each name the same kind in their own words;
    /// those names are aliases of one value (for example the service queues a ServiceMessage job,
    /// the picker runs it as SendMessage and the console shows it as SendMessage), so a job queued
    /// under one name is found under the others.
    /// Without DataContract, a job type is serialized by name.
    /// </summary>
    public enum SEPJobType
    {
        /// <summary>Install or uninstall the agent (SEPJobChangeArgs).</summary>
        PatchManagementInstall = 0,
        AgentChange = PatchManagementInstall,
        UpdateDevice = PatchManagementInstall,
        InstallUninstallJob = PatchManagementInstall,

        /// <summary>Install or uninstall a patch (SEPJobChangePatchArgs).</summary>
        PatchManagementInstallPatch = 1,
        PatchManagementChangePatch = PatchManagementInstallPatch,
        InstallPatch = PatchManagementInstallPatch,

        /// <summary>Shut a device down (SEPJobRebootArgs).</summary>
        TriggerShutdown = 2,
        PowerManagementShutdown = TriggerShutdown,
        ShutdownDevice = TriggerShutdown,
        DeviceShutdown = TriggerShutdown,

        /// <summary>Reboot a device (SEPJobRebootArgs).</summary>
        TriggerReboot = 3,
        PowerManagementReboot = TriggerReboot,
        RebootDevice = TriggerReboot,
        DeviceReboot = TriggerReboot,

        /// <summary>Show a message on a device (SEPJobMessageArgs).</summary>
        SendMessage = 4,
        ServiceMessage = SendMessage,
        SendMensaFailedCommand = SendMessage,

        /// <summary>Scan a device for missing patches.</summary>
        PatchManagementScan = 5,
        DetectMissingPatches = PatchManagementScan,

        /// <summary>Run a patch-management policy on a device (SEPJobPolicyArgs).</summary>
        RunPolicy = 6,

        /// <summary>Install the agent together with services (SEPJobChangeServiceArgs).</summary>
        PatchManagementInstallService = 7,
        AgentInstallAndServices = PatchManagementInstallService,
        UpdateService = PatchManagementInstallService,
        StartStopServices = PatchManagementInstallService,

        /// <summary>Install or uninstall one sub-agent (SEPJobChangeServiceArgs).</summary>
        SubAgentChange = 8,
        InstallSubagent = SubAgentChange,
        InstallUninstallSubAgent = SubAgentChange,
        AgentChangeService = SubAgentChange,

        /// <summary>Check the agent of a device.</summary>
        CheckAgentDevice = 9,
        AgentCheck = CheckAgentDevice,
        UpdateAgentSettings = CheckAgentDevice,

        PatchManagementCheck = 10,
        PatchManagementCheckConfig = 11,
        PatchManagementReboot = 12,
        PatchManagementCopyPatches = 13,
        PatchManagementServiceBroadcast = 14,
        CopyFiles = 15,
        RunProcess = 16,
        DeleteFilesOrFolders = 17,

        /// <summary>Store a notification (SEPJobCreateNotificationArgs).</summary>
        CreateNotification = 18,

        /// <summary>Store the notification of a generated report (SEPJobCreateNotificationForReportArgs).</summary>
        CreateNotificationForReportGeneration = 19,
        CreateNotificationForReporting = CreateNotificationForReportGeneration,

        /// <summary>Generate a report.</summary>
        ReportingGenerateReport = 20,
        GenerateReport = ReportingGenerateReport,

        /// <summary>Antivirus quick scan of a device.</summary>
        AVQuickScan = 21,
        QuickScan = AVQuickScan,

        /// <summary>Antivirus full scan of a device.</summary>
        AVFullScan = 22,
        FullScan = AVFullScan,

        /// <summary>Antivirus definitions update.</summary>
        AVUpdateDefinitions = 23,
        UpdateDefinitions = AVUpdateDefinitions,

        /// <summary>Rescan a threat (SEPAVJobArgs).</summary>
        AVRescanThreat = 24,
        Rescan = AVRescanThreat,

        /// <summary>Restore a file (SEPAVJobArgs).</summary>
        AVRestoreFile = 25,
        Restore = AVRestoreFile,
        AntiVirusRestore = AVRestoreFile,

        /// <summary>Delete a threat (SEPAVJobArgs).</summary>
        AVDeleteThreat = 26,
        Delete = AVDeleteThreat,
        AntiVirusDelete = AVDeleteThreat,

        /// <summary>Quick scan run by the antivirus policy.</summary>
        AntivirusQuickScan = 27,
        RunPolicyQuickScan = AntivirusQuickScan,

        /// <summary>Full scan run by the antivirus policy.</summary>
        AntivirusFullScan = 28,
        RunPolicyFullScan = AntivirusFullScan,

        AVDebug = 29,
        AVQuarantineFileForBackend = 30,

        /// <summary>Asset-tracking audit of a device.</summary>
        Audit = 31,
        GetAssetInfo = Audit,

        /// <summary>The audit that follows the asset-tracking sub-agent's installation.</summary>
        AuditInstallation = 32,

        /// <summary>Patch installs and uninstalls started by a policy rather than a user.</summary>
        AutomaticInstallPatch = 33,
        AutomaticUninstallPatch = 34
    }
}
