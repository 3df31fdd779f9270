using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.PEU.Base
{
    // NOTE: Do not modify these values, or injected SEPJobs will not be recognized
    // when behaviors call them to Rollback.

    [DataContract]
    public enum SEPJobStatus
    {
        /// <summary>
        /// Job has been queued. Waiting for Agent client to start executing the job.
        /// </summary>
        [EnumMember]
        Submitted = 0, 

        /// <summary>
        /// Agent client has started executing the job.
        /// </summary>
        [EnumMember]
        Dequeued = 1,

        /// <summary>
        /// Job has failed. Failure reason can be retrieved in the jobLog table.
        /// </summary>
        [EnumMember]
        Failed = 2, 

        /// <summary>
        /// Job has successfully completed.
        /// </summary>
        [EnumMember]
        Completed = 3,

        /// <summary>
        /// Job not valid anymore due to existing job already queued.
        /// </summary>
        [EnumMember]
        Invalid = 31, 

        /// <summary>
        /// Agent client is starting agent installation process.
        /// </summary>
        [EnumMember]
        InstallingAgent = 4, 

        /// <summary>
        /// Agent client is starting agent uninstallation process.
        /// </summary>
        [EnumMember]
        UninstallingAgent = 10, 

        /// <summary>
        /// Agent client is sending data to Controller. These can contain  deployment process 
        /// updates or task results.
        /// </summary>
        [EnumMember]
        SendingMessage = 16, 

        /// <summary>
        /// Agent client is starting reboot process.
        /// </summary>
        [EnumMember]
        RebootDevice = 17, 

        /// <summary>
        /// Agent client is shutting down the device.
        /// </summary>
        [EnumMember]
        ShutdownDevice = 18,  

        /// <summary>
        /// Agent client is starting the antivirus installation process.
        /// </summary>
        [EnumMember]
        InstallingAntivirus = 23, 

        /// <summary>
        /// Agent client is starting the antivirus uninstallation process.
        /// </summary>
        [EnumMember]
        UninstallingAntivirus = 24, 

        /// <summary>
        /// Agent client is starting the patch mangement installation process.
        /// </summary>
        [EnumMember]
        InstallingPatchManagement = 25, 

        /// <summary>
        /// Agent client is starting the patch managment uninstallation process.
        /// </summary>
        [EnumMember]
        UninstallingPatchManagement = 26,

        /// <summary>
        /// Checking status of agent
        /// </summary>
        [EnumMember]
        CheckingAgentInstallation = 37,

        /// <summary>
        /// Agent client is deploying end point control or gaining control
        /// </summary>
        [EnumMember]
        InstallingEndPointControl = 38,

        /// <summary>
        /// Agent client is undeploying end point control or releasing control
        /// </summary>
        [EnumMember]
        UnInstallingEndPointControl = 39,

        /// <summary>
        /// Agent client is deploying Asset Tracking
        /// </summary>
        [EnumMember]
        InstallingAssetTracking = 40,

        /// <summary>
        /// Agent client is undeploying Asset Tracking
        /// </summary>
        [EnumMember]
        UninstallingAssetTracking = 41,

        /// <summary>
        /// Starting to retrieve definition files.
        /// </summary>
        [EnumMember]
        UpdatingDefinitions = 6, 

        /// <summary>
        /// Starting scanning process.
        /// </summary>
        [EnumMember]
        PerformingScan = 7,  

        /// <summary>
        /// Starting to store scan results in the database.
        /// </summary>
        [EnumMember]
        StoringScanResults = 8,  

        /// <summary>
        /// Starting to retrieve and apply missing patches.
        /// </summary>
        [EnumMember]
        InstallingMissingPatches = 9,  

        /// <summary>
        /// Starting to uninstall a patch. 
        /// </summary>
        [EnumMember]
        UninstallingPatch = 12, 

        /// <summary>
        /// Notification is creating
        /// </summary>
        [EnumMember]
        NotificationCreating = 13, 

        /// <summary>
        /// Notification status is reading
        /// </summary>
        [EnumMember]
        NotificationSettingReadStatus = 14, 

        /// <summary>
        /// Notification is being marked as delete
        /// </summary>
        [EnumMember]
        NotificationMarkingAsDelete = 15, 

        /// <summary>
        /// Notification report is creating
        /// </summary>
        [EnumMember]
        NotificationReportCreating = 21, 

        /// <summary>
        /// Creating report
        /// </summary>
        [EnumMember]
        ReportCreating = 19, 

        /// <summary>
        /// Scheduling report
        /// </summary>
        [EnumMember]
        ReportScheduled = 20, 

        /// <summary>
        /// Creating report configuration
        /// </summary>
        [EnumMember]
        ReportConfigurationCreated = 22,

        /// <summary>
        /// Starting daldario quick scan
        /// </summary>
        [EnumMember]
        DaldarioQuickScanStarted= 27,

        /// <summary>
        /// Scheduling daldario quick scan
        /// </summary>
        [EnumMember]
        DaldarioQuickScanScheduled = 28,

        /// <summary>
        /// Scheduling daldario full scan
        /// </summary>
        [EnumMember]
        DaldarioFullScanScheduled = 29,

        /// <summary>
        /// Starting daldario full scan
        /// </summary>
        [EnumMember]
        DaldarioFullScanStarted= 30,

        /// <summary>
        /// Starting to update Daldario definitions on the device.
        /// </summary>
        [EnumMember]
        DaldarioDefinitionsUpdateStarted = 32,

        /// <summary>
        /// The values are not in declaration order and have gaps filled elsewhere, such as Invalid
        /// at 31, so a new status must take a number not used anywhere in this list.
        /// </summary>
        [EnumMember]
        StoringAssetTrackingResults = 33,

        /// <summary>
        /// Explicit values must stay fixed, since the note above says stored jobs are recognized by
        /// them on rollback.
        /// </summary>
        [EnumMember]
        StartingRescan = 34,

        [EnumMember]
        Restoring = 35,

        [EnumMember]
        Deleting = 36,

        // The names the job queue, the picker and the facades give these states.
        [EnumMember]
        New = Submitted,
        [EnumMember]
        Picked = Dequeued,
        [EnumMember]
        Complete = Completed,
        [EnumMember]
        Succeeded = Completed,
        [EnumMember]
        Error = Invalid,
        [EnumMember]
        Completed_Failed = Invalid,
        [EnumMember]
        CheckingAgent = CheckingAgentInstallation,
        [EnumMember]
        InstallingController = InstallingAgent,
        [EnumMember]
        UninstallingController = UninstallingAgent,
        [EnumMember]
        QueuedForMessageToDevice = SendingMessage,
        [EnumMember]
        QueuedForRebootingDevice = RebootDevice,
        [EnumMember]
        QueuedForShuttingDownDevice = ShutdownDevice,
        [EnumMember]
        InstallingAV = InstallingAntivirus,
        [EnumMember]
        UninstallingAV = UninstallingAntivirus,
        [EnumMember]
        InstallingEndpointControl = InstallingEndPointControl,
        [EnumMember]
        UninstallingEndpointControl = UnInstallingEndPointControl,
        [EnumMember]
        InstallingAssetTrancking = InstallingAssetTracking,
        [EnumMember]
        Scanning = PerformingScan,
        [EnumMember]
        ExecutingSavingResults = StoringScanResults,
        [EnumMember]
        DeployingUpdates = InstallingMissingPatches,
        [EnumMember]
        UninstallingUpdates = UninstallingPatch,
        [EnumMember]
        CreatingNotification = NotificationCreating,
        [EnumMember]
        CreatingNotificationForReporting = NotificationReportCreating,
        [EnumMember]
        Generating = ReportCreating,
        [EnumMember]
        ANTIVIRUSQUICKSCAN = DaldarioQuickScanStarted,
        [EnumMember]
        ANTIVIRUSFULLSCAN = DaldarioFullScanStarted,
        [EnumMember]
        ANTIVIRUSUPDATEDEFINITIONS = DaldarioDefinitionsUpdateStarted,
        [EnumMember]
        ANTIVIRUSRESCAN = StartingRescan,
        [EnumMember]
        ANTIVIRUSRESTORE = Restoring,
        [EnumMember]
        ANTIVIRUSDELETE = Deleting,
        [EnumMember]
        PartialComplete = 42,
        [EnumMember]
        Canceled = 43,
        [EnumMember]
        Remediated = 44,
        [EnumMember]
        EnableAntivirusFailed = 45,
        [EnumMember]
        EnablePatchManagementFailed = 46,
        [EnumMember]
        EnableAssetTrackingFailed = 47,
        [EnumMember]
        EnableEndPointControlFailed = 48,
        [EnumMember]
        ProcessingAV = 49,
        [EnumMember]
        ProcessingPM = 50,
        [EnumMember]
        ProcessingPMPres = 51,
        [EnumMember]
        ProcessingPresStart = 52,
        [EnumMember]
        ProcessingAVFix = 53,
        [EnumMember]
        ProcessingAVFixFull = 54,
        [EnumMember]
        ProcessingAVFixRetry = 55,
        [EnumMember]
        ProcessingAVFixRetryFull = 56,
        [EnumMember]
        ProcessingAVPres = 57,
        [EnumMember]
        ProcessingAVPresFix = 58,
        [EnumMember]
        ProcessingAVPresFixFull = 59,
        [EnumMember]
        ProcessingAVPresFixUpdate = 60,
        [EnumMember]
        ProcessingAVPresStart = 61,
        [EnumMember]
        ProcessingAVPresUpdate = 62,
        [EnumMember]
        ProcessingFailed = 63,
        [EnumMember]
        ProcessingPMCheck = 64,
        [EnumMember]
        ProcessingPMFailed = 65,
        [EnumMember]
        ProcessingInstallServer = 66,
        [EnumMember]
        ProcessingPMInstallClient = 67,
        [EnumMember]
        ProcessingPMInstallServer = 68,
        [EnumMember]
        ProcessingPMPatchCopy = 69,
        [EnumMember]
        ProcessingPMPatchInstall = 70,
        [EnumMember]
        ProcessingPMPatchUninstall = 71,
        [EnumMember]
        ProcessingPMRescan = 72,
        [EnumMember]
        ProcessingPMReboot1 = 73,
        [EnumMember]
        ProcessingPMReboot2 = 74,
        [EnumMember]
        ProcessingPMUpdate = 75,
        [EnumMember]
        RetryAfterFailure = 76,
        [EnumMember]
        WaitForFileCopyComplete = 77,
        [EnumMember]
        WaitForInstallToComplete = 78,
        [EnumMember]
        WaitingForPMInstall1 = 79,
        [EnumMember]
        WaitingForPMInstall2 = 80,
        [EnumMember]
        WaitingForPMInstallComplete = 81,
        [EnumMember]
        WaitingForPMInstallAfterFailedPush = 82,
        [EnumMember]
        WaitingForPMPatchCopyComplete = 83,
        [EnumMember]
        WaitingForPMPatchInstallComplete = 84
    }
}
