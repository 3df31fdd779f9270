namespace LANDETRO.SEP.UI.Models.Activity
{
    /// <summary>
    /// Activity job statuses.
    /// </summary>
    public enum ActivityJobStatusModel
    {
        /// <summary>
        /// Numbering is implicit from None = 0, so inserting a member renumbers every later one.
        /// Names form resource keys, and Completed, Failed and Invalid drive ShowProgressMessage.
        /// </summary>
        None = 0,
        Submitted,
        Dequeued,
        Failed,
        Completed,
        InstallingAgent,
        UpdatingDefinitions,
        PerformingScan,
        StoringScanResults,
        InstallingMissingPatches,
        UninstallingAgent,
        UninstallingPatch,
        NotificationCreating,
        NotificationSettingReadStatus,
        NotificationMarkingAsDelete,
        SendingMessage,
        RebootDevice,
        ShutdownDevice,
        ReportCreating,
        ReportScheduled,
        NotificationReportCreating,
        ReportConfigurationCreated,
        InstallingAntivirus,
        UninstallingAntivirus,
        InstallingPatchManagement,
        UninstallingPatchManagement,
        DaldarioQuickScanStarted,
        DaldarioQuickScanScheduled,
        DaldarioFullScanScheduled,
        DaldarioFullScanStarted,
        Invalid,
        DaldarioDefinitionsUpdateStarted,
        StoringAssetTrackingResults,
        StartingRescan,
        Restoring,
        Deleting,
        CheckingAgent,
        InstallingEndPointControl,
        UninstallingEndPointControl,
        InstallingAssetTracking,
        UninstallingAssetTracking
    }
}
