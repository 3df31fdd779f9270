/*
 * Translates between the core job service's enums and the UI activity models, and sends job
 * requests to the remote job manager after checking the current user's permissions on each
 * device's parent group. The activity page calls GetActivityInfo, which fetches every detailed job
 * and builds a row for each through CreateActivityRowModel. It then counts totals and applies the
 * category filter in UpdateTotalsAndStatuses, and finally sets result fields in
 * UpdateProgressAndMessages. Most action methods share one pattern: load CSDevices from
 * RemoteConfiguration, check permission on the device's ParentGuid, send the job inside
 * GlobalTryCatch, clear the patch cache after patch work, and turn gateway JobAlreadyExists errors
 * into UIInternalException keys. The only shared state is static read-only data: the
 * failure-to-resource dictionary and two constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using LANDETRO.SEP.UI.Helpers.WebProfile;
using LANDETRO.SEP.UI.Models.Activity;
using LANDETRO.SEP.UI.Gateway.Communication;

using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Base.Antivirus;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Gateway;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base;



using LANDETRO.SEP.UI.Models.Dashboard.PatchManagement;
using Activity = LANDETRO.SEP.UI.Models.Activity;
using Dashboard = LANDETRO.SEP.UI.Models.Dashboard;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Helpers are classes containing possible verbose tasks that can be used to act upon Models and perform actions between the Models and Views. 
    /// For instance, convert Core Services data types into data types used by the Models.
    /// </summary>
    
    public class JobManagerHelper : HelperBase
    {
        /// <summary>
        /// Logging category passed to every LogInfo, LogError and Logger.LogSInfo call in this
        /// class, so all of its log lines can be filtered together.
        /// </summary>
        private const string CAT = "JobManagerHelper";
        /// <summary>
        /// Age limit in minutes that UpdateTotalsAndStatuses uses to split rows into recently added
        /// and older. A job created at 10:00 and queried at 10:15 is 15 minutes old, and since 15
        /// &lt;= 15 it counts as added. Queried at 10:16, the same job counts as older.
        /// </summary>
        private const int MaxMinutesForRecentlyAdded = 15;
        #region Conversions

        /// <summary>
        /// Dictionary used to store SEP JobFailure to UI string pairs
        /// </summary>
        private static Dictionary<SEPJobFailureType, string> SepJobFailure2Message = new Dictionary<SEPJobFailureType, string>
        {
            {SEPJobFailureType.Aborted,                     "SEPJobFailureAborted_Tooltip"},
            {SEPJobFailureType.AgentNotInstalled,           "SEPJobFailureAgentNotInstalled_Tooltip"},
            {SEPJobFailureType.AlreadyExists,               "SEPJobFailureAlreadyExists_Tooltip"},
            {SEPJobFailureType.AlreadyStarted,              "SEPJobFailureAlreadyStarted_Tooltip"},
            {SEPJobFailureType.CheckFailed,                 "SEPJobFailureCheckFailed_Tooltip"},
            {SEPJobFailureType.ComputerNotFound,            "SEPJobFailureComputerNotFound_Tooltip"},
            {SEPJobFailureType.ConnectFailed,            "SEPJobFailureConnectFailed_Tooltip"},
            {SEPJobFailureType.CopyFilesFailed,             "SEPJobFailureCopyFilesFailed_Tooltip"},
            {SEPJobFailureType.DatabaseFailure,             "SEPJobFailureDatabaseFailure_Tooltip"},
            {SEPJobFailureType.DebugFailed,                 "SEPJobFailureDebugFailed_Tooltip"},
            {SEPJobFailureType.DeploymentError,             "SEPJobFailureDeploymentError_Tooltip"},
            {SEPJobFailureType.DeviceNotFound,              "SEPJobFailureDeviceNotFound_Tooltip"},
            {SEPJobFailureType.DeviceNotManaged,          "SEPJobFailureDeviceNotManaged_Tooltip"},
            {SEPJobFailureType.FileDigestNotFound,          "SEPJobFailureFileDigestNotFound_Tooltip"},
            {SEPJobFailureType.InstallFailed,               "SEPJobFailureInstallFailed_Tooltip"},
            {SEPJobFailureType.InstallServiceFailed,        "SEPJobFailureInstallServiceFailed_Tooltip"},
            {SEPJobFailureType.InstallTimeout,         "SEPJobFailureInstallTimeout_Tooltip"},
            {SEPJobFailureType.ProxyServerFailed,           "SEPJobFailureProxyServerFailed_Tooltip"},
            {SEPJobFailureType.ScanFailed,                  "SEPJobFailureScanFailed_Tooltip"},
            {SEPJobFailureType.ServiceNotEnabledForDevice,  "SEPJobFailureServiceNotEnabledForDevice_Tooltip"},
            {SEPJobFailureType.ServiceNotEnabledForGroup,   "SEPJobFailureServiceNotEnabledForGroup_Tooltip"},
            {SEPJobFailureType.ServiceNotFound,             "SEPJobFailureServiceNotFound_Tooltip"},
            {SEPJobFailureType.SubAgentNotInstalled,        "SEPJobFailureSubAgentNotInstalled_Tooltip"},
            {SEPJobFailureType.SubagentDeploymentFailed,    "SEPJobFailureSubagentDeploymentFailed_Tooltip"},
            {SEPJobFailureType.SuccessRequireReboot,        "SEPJobFailureSuccessRequireReboot_Tooltip"},
            {SEPJobFailureType.UninstallablePatch,          "SEPJobFailureUninstallablePatch_Tooltip"},
            {SEPJobFailureType.UpdateFailed,                "SEPJobFailureUpdateFailed_Tooltip"},
            {SEPJobFailureType.NoInteractiveLogin,          "SEPJobFailureNoInteractiveLogin_Tooltip"},
            {SEPJobFailureType.ProductLicenseNotValid,      "SEPJobFailureProductLicenseNotValid_Tooltip"},
            {SEPJobFailureType.ServiceLicenseNotValid,      "SEPJobFailureServiceLicenseNotValid_Tooltip"},
            {SEPJobFailureType.RestartRequired,             "SEPJobFailureRestartRequired_Tooltip"},
            {SEPJobFailureType.ControllerNotAvailable,      "SEPJobFailureControllerNotAvailable_Tooltip"},
        };

        /// <summary>
        /// Converts to localized string the given SEPJobFailure
        /// </summary>
        /// <param name="jobFailure">SEP Job Failure to convert to string. Cannot be null</param>
        /// <returns>Localized string</returns>
        private static string ToLocalizedString(SEPJobFailure jobFailure)
        {
            // The failure is dereferenced straight away, so a null argument throws here.
            // UpdateProgressAndMessages, the only caller shown, checks JobFailure for null before
            // it calls this method.
            LogInfo("ToLocalizedString jobFAilureType=" + jobFailure.JobFailureType.ToString(), CAT);

            // The dictionary holds resource keys, not text. GetString resolves the key at call
            // time, so the tooltip follows the current UI culture.
            string localizedMessage;
            // UnknownError has no entry in SepJobFailure2Message, so it always takes the fallback
            // branch, as does any enum value added later.
            if (SepJobFailure2Message.ContainsKey(jobFailure.JobFailureType))
            {
                // A mapped failure type shows only its localized resource text. The core
                // Description is dropped in this branch.
                localizedMessage = GetString(SepJobFailure2Message[jobFailure.JobFailureType]);
            }
            else
            {
                // Fallback: the generic unknown-error text, then a newline, then the raw
                // Description from the core. For example, UnknownError with Description "disk
                // full" gives the localized unknown text, a line break and "disk full". Appending
                // a null Description adds nothing after the newline.
                localizedMessage = GetString("SEPJobFailureUnknownError_Tooltip");
                localizedMessage += "\n";
                localizedMessage += jobFailure.Description;
            }
            
            return localizedMessage;
        }
        
        /// <summary>
        /// Converts the Core Job Status to Activity Status.
        /// </summary>
        /// <param name="csStatus">The Core Service Job Status</param>
        /// <returns>The Activity Status</returns>
        public static LANDETRO.SEP.UI.Models.Activity.ActivityJobStatusModel Convert(SEPJobStatus csStatus)
        {
            // Maps core job statuses to UI statuses. Almost every case keeps the same member name;
            // the two exceptions are Submitted, which becomes Pending, and Dequeued, which becomes
            // ProcessingStart. Any unlisted core status becomes None. The reverse
            // Convert(ActivityJobStatusModel) undoes each named case, so a status survives the
            // round trip through an activity row id.
            switch (csStatus)
            {
                case SEPJobStatus.ProcessingAV:
                    return Activity.ActivityJobStatusModel.ProcessingAV;
                case SEPJobStatus.ProcessingPM:
                    return Activity.ActivityJobStatusModel.ProcessingPM;
                case SEPJobStatus.Completed:
                    return Activity.ActivityJobStatusModel.Completed;
                case SEPJobStatus.Failed:
                    return Activity.ActivityJobStatusModel.Failed;
                // Submitted is shown as Pending. The reverse converter maps Pending back to
                // Submitted, so a ticket rebuilt by ConvertActivityToTicket carries the core name
                // again.
                case SEPJobStatus.Submitted:
                    return Activity.ActivityJobStatusModel.Pending;
                case SEPJobStatus.ProcessingPMPres:
                    return Activity.ActivityJobStatusModel.ProcessingPMPres;
                case SEPJobStatus.ProcessingPresStart:
                    return Activity.ActivityJobStatusModel.ProcessingPresStart;
                // A dequeued job becomes ProcessingStart. UpdateTotalsAndStatuses counts it with
                // Pending jobs rather than with in-progress ones.
                case SEPJobStatus.Dequeued:
                    return Activity.ActivityJobStatusModel.ProcessingStart;
                case SEPJobStatus.ProcessingAVFix:
                    return Activity.ActivityJobStatusModel.ProcessingAVFix;
                case SEPJobStatus.ProcessingAVFixFull:
                    return Activity.ActivityJobStatusModel.ProcessingAVFixFull;
                case SEPJobStatus.ProcessingAVFixRetry:
                    return Activity.ActivityJobStatusModel.ProcessingAVFixRetry;
                case SEPJobStatus.ProcessingAVFixRetryFull:
                    return Activity.ActivityJobStatusModel.ProcessingAVFixRetryFull;
                case SEPJobStatus.ProcessingAVPres:
                    return Activity.ActivityJobStatusModel.ProcessingAVPres;
                case SEPJobStatus.ProcessingAVPresFix:
                    return Activity.ActivityJobStatusModel.ProcessingAVPresFix;
                case SEPJobStatus.ProcessingAVPresFixFull:
                    return Activity.ActivityJobStatusModel.ProcessingAVPresFixFull;
                case SEPJobStatus.ProcessingAVPresFixUpdate:
                    return Activity.ActivityJobStatusModel.ProcessingAVPresFixUpdate;
                case SEPJobStatus.ProcessingAVPresStart:
                    return Activity.ActivityJobStatusModel.ProcessingAVPresStart;
                case SEPJobStatus.ProcessingAVPresUpdate:
                    return Activity.ActivityJobStatusModel.ProcessingAVPresUpdate;
                case SEPJobStatus.ProcessingFailed:
                    return Activity.ActivityJobStatusModel.ProcessingFailed;
                case SEPJobStatus.ProcessingPMCheck:
                    return Activity.ActivityJobStatusModel.ProcessingPMCheck;
                case SEPJobStatus.ProcessingPMFailed:
                    return Activity.ActivityJobStatusModel.ProcessingPMFailed;
                case SEPJobStatus.ProcessingInstallServer:
                    return Activity.ActivityJobStatusModel.ProcessingInstallServer;
                case SEPJobStatus.ProcessingPMInstallClient:
                    return Activity.ActivityJobStatusModel.ProcessingPMInstallClient;
                case SEPJobStatus.ProcessingPMInstallServer:
                    return Activity.ActivityJobStatusModel.ProcessingPMInstallServer;
                case SEPJobStatus.ProcessingPMPatchCopy:
                    return Activity.ActivityJobStatusModel.ProcessingPMPatchCopy;
                case SEPJobStatus.ProcessingPMPatchInstall:
                    return Activity.ActivityJobStatusModel.ProcessingPMPatchInstall;
                case SEPJobStatus.ProcessingPMPatchUninstall:
                    return Activity.ActivityJobStatusModel.ProcessingPMPatchUninstall;
                case SEPJobStatus.ProcessingPMRescan:
                    return Activity.ActivityJobStatusModel.ProcessingPMRescan;
                case SEPJobStatus.ProcessingPMReboot1:
                    return Activity.ActivityJobStatusModel.ProcessingPMReboot1;
                case SEPJobStatus.ProcessingPMReboot2:
                    return Activity.ActivityJobStatusModel.ProcessingPMReboot2;
                case SEPJobStatus.ProcessingPMUpdate:
                    return Activity.ActivityJobStatusModel.ProcessingPMUpdate;
                case SEPJobStatus.RetryAfterFailure:
                    return Activity.ActivityJobStatusModel.RetryAfterFailure;
                case SEPJobStatus.WaitForFileCopyComplete:
                    return Activity.ActivityJobStatusModel.WaitForFileCopyComplete;
                case SEPJobStatus.WaitForInstallToComplete:
                    return Activity.ActivityJobStatusModel.WaitForInstallToComplete;
                case SEPJobStatus.WaitingForPMInstall1:
                    return Activity.ActivityJobStatusModel.WaitingForPMInstall1;
                case SEPJobStatus.WaitingForPMInstall2:
                    return Activity.ActivityJobStatusModel.WaitingForPMInstall2;
                case SEPJobStatus.WaitingForPMInstallComplete:
                    return Activity.ActivityJobStatusModel.WaitingForPMInstallComplete;
                case SEPJobStatus.WaitingForPMInstallAfterFailedPush:
                    return Activity.ActivityJobStatusModel.WaitingForPMInstallAfterFailedPush;
                case SEPJobStatus.WaitingForPMPatchCopyComplete:
                    return Activity.ActivityJobStatusModel.WaitingForPMPatchCopyComplete;
                case SEPJobStatus.WaitingForPMPatchInstallComplete:
                    return Activity.ActivityJobStatusModel.WaitingForPMPatchInstallComplete;
                // None is the result for any status without a case. UpdateTotalsAndStatuses has no
                // case for None, so such a row adds only to the age totals. The reverse converter
                // turns None into Completed.
                default:
                    return Activity.ActivityJobStatusModel.None;
            }
        }

        /// <summary>
        /// Converts the Core Job Type to Activity Type.
        /// </summary>
        /// <param name="csStatus">The Core Service Job Type</param>
        /// <param name="jobDetail">The Core Service Job Details</param>
        /// <returns>The Activity Type</returns>
        public static LANDETRO.SEP.UI.Models.Activity.ActivityJobTypeModel Convert(SEPJobType csStatus, SEPJob jobDetail)
        {
            // Maps a core job type to a UI activity type. jobDetail is read only for the two
            // patch-install types, whose arguments say whether the job installs or removes. Those
            // two cases cast JobArguments to SEPJobChangeArgs, so for them the arguments must be
            // of that type, or the cast throws InvalidCastException.
            switch (csStatus)
            {
                case SEPJobType.AVDebug:
                    return ActivityJobTypeModel.Debug;
                case SEPJobType.AVQuickScan:
                    return ActivityJobTypeModel.QuickScan;
                case SEPJobType.AVFullScan:
                    return ActivityJobTypeModel.FullScan;
                case SEPJobType.AVUpdateDefinitions:
                    return ActivityJobTypeModel.UpdateDefinitions;
                case SEPJobType.PatchManagementInstall:
                    // The single core type PatchManagementInstall splits into two UI types by the
                    // Install flag. For example, Install=false gives Uninstall.
                    return ((SEPJobChangeArgs)jobDetail.JobArguments).Install ? ActivityJobTypeModel.Install : ActivityJobTypeModel.Uninstall;
                case SEPJobType.PatchManagementInstallPatch:
                    // Same split for single-patch jobs: Install=true gives InstallPatch and false
                    // gives UninstallPatch.
                    return ((SEPJobChangeArgs)jobDetail.JobArguments).Install ? ActivityJobTypeModel.InstallPatch : ActivityJobTypeModel.UninstallPatch;
                case SEPJobType.TriggerShutdown:
                    return ActivityJobTypeModel.Shutdown;
                case SEPJobType.CopyFiles:
                    return ActivityJobTypeModel.CopyFiles;
                case SEPJobType.RunProcess:
                    return ActivityJobTypeModel.RunProcess;
                case SEPJobType.PatchManagementCheck:
                    return ActivityJobTypeModel.Check;
                case SEPJobType.PatchManagementCheckConfig:
                    return ActivityJobTypeModel.CheckConfig;
                case SEPJobType.PatchManagementScan:
                    return ActivityJobTypeModel.Scan;
                case SEPJobType.PatchManagementReboot:
                    return ActivityJobTypeModel.Reboot;
                case SEPJobType.TriggerReboot:
                    return ActivityJobTypeModel.TriggerReboot;
                case SEPJobType.SendMessage:
                    return ActivityJobTypeModel.SendMessage;
                case SEPJobType.DeleteFilesOrFolders:
                    return ActivityJobTypeModel.DeleteFilesOrFolders;
                case SEPJobType.PatchManagementInstallService:
                    return ActivityJobTypeModel.InstallService;
                case SEPJobType.AVRescanThreat:
                    return ActivityJobTypeModel.AVRescanThreat;
                case SEPJobType.AVDeleteThreat:
                    return ActivityJobTypeModel.AVDeleteThreat;
                case SEPJobType.AVRestoreFile:
                    return ActivityJobTypeModel.AVRestoreFile;
                case SEPJobType.AVQuarantineFileForBackend:
                    return ActivityJobTypeModel.AVQuarantineFileForBackend;
                case SEPJobType.PatchManagementCopyPatches:
                    return ActivityJobTypeModel.PatchManagementCopyPatches;
                case SEPJobType.PatchManagementServiceBroadcast:
                    return ActivityJobTypeModel.PatchManagementServiceBroadcast;
                case SEPJobType.CheckAgentDevice:
                    return ActivityJobTypeModel.CheckAgentDevice;
                // Unlisted core types become Invalid rather than throwing, so a row is still built
                // for an unknown job type.
                default:
                    return ActivityJobTypeModel.Invalid;
            }
        }

        /// <summary>
        /// Converts the Activity Job Type to Core Job Type.
        /// </summary>
        /// <param name="type">The Activity Job Type</param>
        /// <returns>The Core Service Job Type</returns>
        public static SEPJobType Convert(Activity.ActivityJobTypeModel type)
        {
            // Reverse of the job type mapping, used when an activity row id is turned back into a
            // ticket. It is many-to-one, so the install or uninstall direction is not carried by
            // the ticket's job type.
            switch (type)
            {
                case ActivityJobTypeModel.Debug:
                    return SEPJobType.AVDebug;
                case ActivityJobTypeModel.QuickScan:
                    return SEPJobType.AVQuickScan;
                case ActivityJobTypeModel.FullScan:
                    return SEPJobType.AVFullScan;
                case ActivityJobTypeModel.UpdateDefinitions:
                    return SEPJobType.AVUpdateDefinitions;
                // Install, Uninstall and UpdateInstall all map to PatchManagementInstall.
                // Converting PatchManagementInstall forward again uses the job's Install flag, not
                // this UI value.
                case ActivityJobTypeModel.Install:
                case ActivityJobTypeModel.Uninstall:
                case ActivityJobTypeModel.UpdateInstall:
                    return SEPJobType.PatchManagementInstall;
                // InstallPatch, UninstallPatch and UpdateUninstall all collapse to
                // PatchManagementInstallPatch.
                case ActivityJobTypeModel.InstallPatch:
                case ActivityJobTypeModel.UninstallPatch:
                case ActivityJobTypeModel.UpdateUninstall:
                    return SEPJobType.PatchManagementInstallPatch;
                case ActivityJobTypeModel.Shutdown:
                    return SEPJobType.TriggerShutdown;
                case ActivityJobTypeModel.CopyFiles:
                    return SEPJobType.CopyFiles;
                case ActivityJobTypeModel.RunProcess:
                    return SEPJobType.RunProcess;
                case ActivityJobTypeModel.Check:
                    return SEPJobType.PatchManagementCheck;
                case ActivityJobTypeModel.CheckConfig:
                    return SEPJobType.PatchManagementCheckConfig;
                case ActivityJobTypeModel.Scan:
                    return SEPJobType.PatchManagementScan;
                case ActivityJobTypeModel.Reboot:
                    return SEPJobType.PatchManagementReboot;
                case ActivityJobTypeModel.TriggerReboot:
                    return SEPJobType.TriggerReboot;
                case ActivityJobTypeModel.SendMessage:
                    return SEPJobType.SendMessage;
                case ActivityJobTypeModel.InstallService:
                    return SEPJobType.PatchManagementInstallService;
                case ActivityJobTypeModel.DeleteFilesOrFolders:
                    return SEPJobType.DeleteFilesOrFolders;
                case ActivityJobTypeModel.AVDeleteThreat:
                    return SEPJobType.AVDeleteThreat;
                case ActivityJobTypeModel.AVRescanThreat:
                    return SEPJobType.AVRescanThreat;
                case ActivityJobTypeModel.AVRestoreFile:
                    return SEPJobType.AVRestoreFile;
                case ActivityJobTypeModel.AVQuarantineFileForBackend:
                    return SEPJobType.AVQuarantineFileForBackend;
                case ActivityJobTypeModel.PatchManagementCopyPatches:
                    return SEPJobType.PatchManagementCopyPatches;
                case ActivityJobTypeModel.PatchManagementServiceBroadcast:
                    return SEPJobType.PatchManagementServiceBroadcast;
                case ActivityJobTypeModel.CheckAgentDevice:
                    return SEPJobType.CheckAgentDevice;
                // Any unlisted UI type, Invalid included, becomes PatchManagementInstallPatch.
                // This is also the initial job type in ConvertActivityToTicket.
                default:
                    return SEPJobType.PatchManagementInstallPatch;
            }
        }

        /// <summary>
        /// Converts the Activity Job Status to Core Job Status.
        /// </summary>
        /// <param name="status">The Activity Job Status</param>
        /// <returns>The Core Service Job Status</returns>
        public static SEPJobStatus Convert(Activity.ActivityJobStatusModel status)
        {
            // Reverse of the status mapping above. Each named UI status returns the core status it
            // came from; None and any unlisted value return Completed.
            switch (status)
            {
                case Activity.ActivityJobStatusModel.ProcessingAV:
                    return SEPJobStatus.ProcessingAV;
                case Activity.ActivityJobStatusModel.ProcessingPM:
                    return SEPJobStatus.ProcessingPM;
                case Activity.ActivityJobStatusModel.Completed:
                    return SEPJobStatus.Completed;
                case Activity.ActivityJobStatusModel.Failed:
                    return SEPJobStatus.Failed;
                case Activity.ActivityJobStatusModel.Pending:
                    // Pending goes back to Submitted, matching the forward mapping Submitted to
                    // Pending.
                    return SEPJobStatus.Submitted;
                case Activity.ActivityJobStatusModel.ProcessingPMPres:
                    return SEPJobStatus.ProcessingPMPres;
                case Activity.ActivityJobStatusModel.ProcessingPresStart:
                    return SEPJobStatus.ProcessingPresStart;
                case Activity.ActivityJobStatusModel.ProcessingStart:
                    // ProcessingStart goes back to Dequeued, matching the forward mapping.
                    return SEPJobStatus.Dequeued;
                case Activity.ActivityJobStatusModel.ProcessingAVFix:
                    return SEPJobStatus.ProcessingAVFix;
                case Activity.ActivityJobStatusModel.ProcessingAVFixFull:
                    return SEPJobStatus.ProcessingAVFixFull;
                case Activity.ActivityJobStatusModel.ProcessingAVFixRetry:
                    return SEPJobStatus.ProcessingAVFixRetry;
                case Activity.ActivityJobStatusModel.ProcessingAVFixRetryFull:
                    return SEPJobStatus.ProcessingAVFixRetryFull;
                case Activity.ActivityJobStatusModel.ProcessingAVPres:
                    return SEPJobStatus.ProcessingAVPres;
                case Activity.ActivityJobStatusModel.ProcessingAVPresFix:
                    return SEPJobStatus.ProcessingAVPresFix;
                case Activity.ActivityJobStatusModel.ProcessingAVPresFixFull:
                    return SEPJobStatus.ProcessingAVPresFixFull;
                case Activity.ActivityJobStatusModel.ProcessingAVPresFixUpdate:
                    return SEPJobStatus.ProcessingAVPresFixUpdate;
                case Activity.ActivityJobStatusModel.ProcessingAVPresStart:
                    return SEPJobStatus.ProcessingAVPresStart;
                case Activity.ActivityJobStatusModel.ProcessingAVPresUpdate:
                    return SEPJobStatus.ProcessingAVPresUpdate;
                case Activity.ActivityJobStatusModel.ProcessingFailed:
                    return SEPJobStatus.ProcessingFailed;
                case Activity.ActivityJobStatusModel.ProcessingPMCheck:
                    return SEPJobStatus.ProcessingPMCheck;
                case Activity.ActivityJobStatusModel.ProcessingPMFailed:
                    return SEPJobStatus.ProcessingPMFailed;
                case Activity.ActivityJobStatusModel.ProcessingInstallServer:
                    return SEPJobStatus.ProcessingInstallServer;
                case Activity.ActivityJobStatusModel.ProcessingPMInstallClient:
                    return SEPJobStatus.ProcessingPMInstallClient;
                case Activity.ActivityJobStatusModel.ProcessingPMInstallServer:
                    return SEPJobStatus.ProcessingPMInstallServer;
                case Activity.ActivityJobStatusModel.ProcessingPMPatchCopy:
                    return SEPJobStatus.ProcessingPMPatchCopy;
                case Activity.ActivityJobStatusModel.ProcessingPMPatchInstall:
                    return SEPJobStatus.ProcessingPMPatchInstall;
                case Activity.ActivityJobStatusModel.ProcessingPMPatchUninstall:
                    return SEPJobStatus.ProcessingPMPatchUninstall;
                // None is sent back as Completed. A row that showed None therefore produces a
                // ticket with Completed status when it is deleted.
                case Activity.ActivityJobStatusModel.None:
                    return SEPJobStatus.Completed;
                case Activity.ActivityJobStatusModel.ProcessingPMRescan:
                    return SEPJobStatus.ProcessingPMRescan;
                case Activity.ActivityJobStatusModel.ProcessingPMReboot1:
                    return SEPJobStatus.ProcessingPMReboot1;
                case Activity.ActivityJobStatusModel.ProcessingPMReboot2:
                    return SEPJobStatus.ProcessingPMReboot2;
                case Activity.ActivityJobStatusModel.ProcessingPMUpdate:
                    return SEPJobStatus.ProcessingPMUpdate;
                case Activity.ActivityJobStatusModel.RetryAfterFailure:
                    return SEPJobStatus.RetryAfterFailure;
                case Activity.ActivityJobStatusModel.WaitForFileCopyComplete:
                    return SEPJobStatus.WaitForFileCopyComplete;
                case Activity.ActivityJobStatusModel.WaitForInstallToComplete:
                    return SEPJobStatus.WaitForInstallToComplete;
                case Activity.ActivityJobStatusModel.WaitingForPMInstall1:
                    return SEPJobStatus.WaitingForPMInstall1;
                case Activity.ActivityJobStatusModel.WaitingForPMInstall2:
                    return SEPJobStatus.WaitingForPMInstall2;
                case Activity.ActivityJobStatusModel.WaitingForPMInstallComplete:
                    return SEPJobStatus.WaitingForPMInstallComplete;
                case Activity.ActivityJobStatusModel.WaitingForPMInstallAfterFailedPush:
                    return SEPJobStatus.WaitingForPMInstallAfterFailedPush;
                case Activity.ActivityJobStatusModel.WaitingForPMPatchCopyComplete:
                    return SEPJobStatus.WaitingForPMPatchCopyComplete;
                case Activity.ActivityJobStatusModel.WaitingForPMPatchInstallComplete:
                    return SEPJobStatus.WaitingForPMPatchInstallComplete;
                default:
                    // Unlisted UI statuses also fall back to Completed, the same value as None.
                    return SEPJobStatus.Completed;
            }
        }

        /// <summary>
        /// Converts the Core Job Failure Type to Activity Job Failure Type.
        /// </summary>
        /// <param name="jobFailureTypes">The Core Service Job Failure Type</param>
        /// <returns>The Activity Job Failure Type</returns>
        public static SEPJobFailureTypeModel Convert(SEPJobFailureType jobFailureTypes)
        {
            // Maps core failure types to UI failure types. Every type listed in
            // SepJobFailure2Message, plus UnknownError, has its own case with the same name;
            // anything else becomes UnknownError.
            switch (jobFailureTypes)
            {
                case SEPJobFailureType.Aborted:
                    return SEPJobFailureTypeModel.Aborted;
                case SEPJobFailureType.AgentNotInstalled:
                    return SEPJobFailureTypeModel.AgentNotInstalled;
                case SEPJobFailureType.AlreadyExists:
                    return SEPJobFailureTypeModel.AlreadyExists;
                case SEPJobFailureType.AlreadyStarted:
                    return SEPJobFailureTypeModel.AlreadyStarted;
                case SEPJobFailureType.CheckFailed:
                    return SEPJobFailureTypeModel.CheckFailed;
                case SEPJobFailureType.ComputerNotFound:
                    return SEPJobFailureTypeModel.ComputerNotFound;
                case SEPJobFailureType.ConnectFailed:
                    return SEPJobFailureTypeModel.ConnectFailed;
                case SEPJobFailureType.CopyFilesFailed:
                    return SEPJobFailureTypeModel.CopyFilesFailed;
                case SEPJobFailureType.DatabaseFailure:
                    return SEPJobFailureTypeModel.DatabaseFailure;
                case SEPJobFailureType.DebugFailed:
                    return SEPJobFailureTypeModel.DebugFailed;
                case SEPJobFailureType.DeploymentError:
                    return SEPJobFailureTypeModel.DeploymentError;
                case SEPJobFailureType.DeviceNotFound:
                    return SEPJobFailureTypeModel.DeviceNotFound;
                case SEPJobFailureType.FileDigestNotFound:
                    return SEPJobFailureTypeModel.FileDigestNotFound;
                case SEPJobFailureType.InstallFailed:
                    return SEPJobFailureTypeModel.InstallFailed;
                case SEPJobFailureType.InstallServiceFailed:
                    return SEPJobFailureTypeModel.InstallServiceFailed;
                case SEPJobFailureType.InstallTimeout:
                    return SEPJobFailureTypeModel.InstallTimeout;
                case SEPJobFailureType.ProxyServerFailed:
                    return SEPJobFailureTypeModel.ProxyServerFailed;
                case SEPJobFailureType.ScanFailed:
                    return SEPJobFailureTypeModel.ScanFailed;
                case SEPJobFailureType.ServiceNotEnabledForDevice:
                    return SEPJobFailureTypeModel.ServiceNotEnabledForDevice;
                case SEPJobFailureType.ServiceNotEnabledForGroup:
                    return SEPJobFailureTypeModel.ServiceNotEnabledForGroup;
                case SEPJobFailureType.ServiceNotFound:
                    return SEPJobFailureTypeModel.ServiceNotFound;
                case SEPJobFailureType.SubAgentNotInstalled:
                    return SEPJobFailureTypeModel.SubAgentNotInstalled;
                case SEPJobFailureType.SubagentDeploymentFailed:
                    return SEPJobFailureTypeModel.SubagentDeploymentFailed;
                case SEPJobFailureType.SuccessRequireReboot:
                    return SEPJobFailureTypeModel.SuccessRequireReboot;
                case SEPJobFailureType.UninstallablePatch:
                    return SEPJobFailureTypeModel.UninstallablePatch;
                case SEPJobFailureType.UnknownError:
                    return SEPJobFailureTypeModel.UnknownError;
                case SEPJobFailureType.UpdateFailed:
                    return SEPJobFailureTypeModel.UpdateFailed;
                case SEPJobFailureType.DeviceNotManaged:
                    return Activity.SEPJobFailureTypeModel.DeviceNotManaged;
                case SEPJobFailureType.NoInteractiveLogin:
                    return Activity.SEPJobFailureTypeModel.NoInteractiveLogin;
                case SEPJobFailureType.ProductLicenseNotValid:
                    return Activity.SEPJobFailureTypeModel.ProductLicenseNotValid;
                case SEPJobFailureType.ServiceLicenseNotValid:
                    return Activity.SEPJobFailureTypeModel.ServiceLicenseNotValid;
                case SEPJobFailureType.RestartRequired:
                    return Activity.SEPJobFailureTypeModel.RestartRequired;
                case SEPJobFailureType.ControllerNotAvailable:
                    return Activity.SEPJobFailureTypeModel.ControllerNotAvailable;
                default:
                    // Unmapped failure types show as UnknownError in the row's JobResultType.
                    // ToLocalizedString handles them separately through its fallback branch.
                    return SEPJobFailureTypeModel.UnknownError;
            }
        }
        /// <summary>
        /// Maps the dashboard threat status to the AVType sent with the AV delete, rescan and
        /// restore jobs: Undetected gives Allow, Deleted gives Delete, Blocked gives Block and Idle
        /// gives Repair.
        /// </summary>
        public static AVType Convert(Dashboard.AntiVirus.ThreatStatusEnumModel model)
        {
            // Starts at Allow, so any threat status without a case (the default branch) is sent as
            // Allow.
            AVType result = AVType.Allow;
            switch (model)
            {
                case Dashboard.AntiVirus.ThreatStatusEnumModel.Undetected:
                    result = AVType.Allow;
                    break;
                case Dashboard.AntiVirus.ThreatStatusEnumModel.Deleted:
                    result = AVType.Delete;
                    break;
                case Dashboard.AntiVirus.ThreatStatusEnumModel.Blocked:
                    result = AVType.Block;
                    break;
                case Dashboard.AntiVirus.ThreatStatusEnumModel.Idle:
                    // Idle is the only status that maps to Repair.
                    result = AVType.Repair;
                    break;
                default:
                    break;
            }
            return result;
        }
        #endregion

        #region Actions

        /// <summary>
        /// Calls JobManagement 'ConvertActivityToTicket' method
        /// </summary>
        /// <param name="uniqueRowId">Activity ID</param>
        /// <returns>Activity Id as an SEP Job Ticket</returns>
        /// <exception cref="System.Exception">Throws exception if any error occurred. This exception must be handled by Controller</exception>
        public static SEPJobTicket ConvertActivityToTicket(string uniqueRowId)
        {
            // An activity row id is expected as four underscore-separated parts: id, UI job type
            // name, UI status name and a delayed flag. For example, "42_QuickScan_Pending_True"
            // gives id "42", type AVQuickScan, status Submitted and delayed true. The id part must
            // contain no underscore, because the parts are read by position.
            string[] ticketDetails = uniqueRowId.Split('_');
            string id = string.Empty;
            // Initial values; they are replaced before use, because any parse failure ends the
            // method by throwing.
            SEPJobType jobType = SEPJobType.PatchManagementInstallPatch;
            SEPJobStatus jobStatus = SEPJobStatus.ProcessingAVPresStart;
            Boolean isDelayedJob = false;

            try
            {
                // Fewer than four parts makes one of these index reads throw
                // IndexOutOfRangeException. Enum.Parse throws ArgumentException for a name that is
                // not a member and, in this overload, compares names case-sensitively.
                id = ticketDetails[0];
                // The parsed UI type goes back through Convert(ActivityJobTypeModel). Install and
                // Uninstall rows both yield PatchManagementInstall here.
                jobType = Convert((ActivityJobTypeModel)System.Enum.Parse(typeof(ActivityJobTypeModel), ticketDetails[1]));
                jobStatus = Convert((ActivityJobStatusModel)System.Enum.Parse(typeof(ActivityJobStatusModel), ticketDetails[2]));
                // Only "true" in any letter case sets the flag; every other string, "1" included,
                // gives false.
                isDelayedJob = ticketDetails[3].ToLower() == "true";
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

                // The ticket is bound to the tenant that is currently active for the signed-in
                // user, not to a tenant taken from the id string.
                return new SEPJobTicket(id, jobType, jobStatus, AuthenticationHelper.ActiveTenant, isDelayedJob);
        }
        
        /// <summary>
        /// Converts Activity ID to SEP Job Ticket
        /// </summary>
        /// <param name="uniqueRowIds">List of Activity Ids</param>
        /// <returns>List of SEP Job Tickets</returns>
        /// <exception cref="System.Exception">Throws exception if any error occurred. This exception must be handled by Controller</exception>
        public static List<SEPJobTicket> ConvertActivityToTicket(List<string> uniqueRowIds)
        {
            // Converts ids one by one and keeps their input order. The first malformed id throws
            // and ends the whole conversion, so callers get either every ticket or none.
            var jobTickets = new List<SEPJobTicket>();
            uniqueRowIds.ForEach((id) =>
            {
                jobTickets.Add(ConvertActivityToTicket(id));
            });

            return jobTickets;
        }


        /// <summary>
        /// Calls JobManagement 'RunAVDeleteThreat' method
        /// </summary>
        /// <param name="deviceName">Device Name</param>
        /// <param name="threatId">Threat Id</param>
        /// <param name="avType">Threat AV Type</param>
        /// <exception cref="LANDETRO.SEP.UI.Helpers.Exceptions.UIInternalException">Throws exception if any error occurred. This exception must be handled by Controller</exception>
        public static void RunAVDeleteThreat(string deviceName, string threatId, Dashboard.AntiVirus.ThreatStatusEnumModel avType)
        {
            // The permission check comes before any job call. An unknown device name makes the
            // check false, and the user gets AccessDenied rather than a missing-device error.
            if (IsUserAllowedToManageAVForDevice(deviceName))
            {
                // The threat status is converted to AVType by Convert above before it goes to the
                // job manager together with the threat id and the active tenant.
                RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).AvDelete(deviceName, threatId, Convert(avType), AuthenticationHelper.ActiveTenant);
            }
            else
            {
                throw new UIInternalException("AccessDenied");
            }
        }

        /// <summary>
        /// Calls JobManagement 'RunAVRescanThreat' method
        /// </summary>
        /// <param name="deviceName">Device name</param>
        /// <param name="threatId">Threat Id</param>
        /// <param name="avType">Threat AV Type</param>
        /// <exception cref="LANDETRO.SEP.UI.Helpers.Exceptions.UIInternalException">Throws exception if any error occurred. This exception must be handled by Controller</exception>
        public static void RunAVRescanThreat(string deviceName, string threatId, Dashboard.AntiVirus.ThreatStatusEnumModel avType)
        {
            // Same guard as the delete path: only a device that is found and whose group grants AV
            // management gets a rescan job.
            if (IsUserAllowedToManageAVForDevice(deviceName))
            {
                RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).AvRescan(deviceName, threatId, Convert(avType), AuthenticationHelper.ActiveTenant);

            }
            else
            {
                throw new UIInternalException("AccessDenied");
            }
        }

        /// <summary>
        /// Calls JobManagement 'RunAVRestoreFile' method
        /// </summary>
        /// <param name="deviceName">Device name</param>
        /// <param name="threatId">Threat Id</param>
        /// <param name="avType">Threat AV Type</param>
        /// <exception cref="LANDETRO.SEP.UI.Helpers.Exceptions.UIInternalException">Throws exception if any error occurred. This exception must be handled by Controller</exception>
        public static void RunAVRestoreFile(string deviceName, string threatId, Dashboard.AntiVirus.ThreatStatusEnumModel avType)
        { 
            // Restore follows the same gate and conversion as delete and rescan; only the job
            // manager method differs.
            if(IsUserAllowedToManageAVForDevice(deviceName))
            {
                RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).AvRestore(deviceName, threatId, Convert(avType), AuthenticationHelper.ActiveTenant);
            }
            else
            {
                throw new UIInternalException("AccessDenied");
            }
        }

        /// <summary>
        /// Checks whether the user may manage antivirus on the group of the given device
        /// </summary>
        /// <param name="deviceName">Device name</param>
        /// <returns>True if the device exists and the user may manage antivirus for its group</returns>
        private static bool IsUserAllowedToManageAVForDevice(string deviceName)
        {
            // Looks the device up by name in the current tenant's configuration. A missing device
            // returns false at the null check, so ParentGuid is never read on null.
            var device = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices.FindDeviceByName(deviceName);
            return device != null && PermissionsHelper.IsUserAllowedToManageAV(device.ParentGuid);
        }

        /// <summary>
        /// Start scan for all groups from the appropriate report
        /// </summary>
        public static void StartGroupScan()
        {
            // Group-wide patch scan. It first requires some patch management permission, then
            // visits every group except the unclassified one. For each group whose PatchManagement
            // policy relation is enabled, it starts a scan on every device the user may manage
            // that also has patch management enabled.
            if (PermissionsHelper.IsUserAllowedToAnyManagePM())
            {
                var allGroups = GroupsHelper.GetAllGroupGuids();
                // Devices and policies are loaded once before the loop and reused for every group.
                var allDevices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                int ticketCount = 0;
                // Stays true until some group has patch management enabled in its policy relation;
                // it decides which error is thrown after the loop.
                bool noGrpWithPM = true;
                var patchMgmtService = LANDETRO.SEP.Core.ConfigurationService.Base.Service.PatchManagement;
                CSPolicies csPolicies = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;
                GroupPolicyRelation selGrpPolRel = null;
                allGroups.ForEach(grpGuid =>
                {
                    // The unclassified group is skipped here with a case-insensitive comparison.
                    if (!grpGuid.Equals(GroupsHelper.UnClassifiedGroupID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The group's PatchManagement policy relation is read directly, so every
                        // group visited is expected to have one.
                        selGrpPolRel = csPolicies.FindGroupPolicyRelation(grpGuid, patchMgmtService);
                        if (selGrpPolRel.Enabled && noGrpWithPM)
                        {
                            noGrpWithPM = false;
                        }
                        // The device loop for a group runs inside GlobalTryCatch as a unit. The
                        // ticket counter rises only after StartScan has returned for that device.
                        GlobalTryCatch(() =>
                        {
                            if (selGrpPolRel.Enabled)
                            {
                                foreach (var item in allDevices.GetDevicesForGroup(grpGuid))
                                {
                                    // Each device's own ParentGuid is checked, along with whether
                                    // patch management is enabled for that device by name.
                                    if (PermissionsHelper.IsUserAllowedToManagePM(item.ParentGuid) && DevicesHelper.IsPMEnabledForDevice(item.FriendlyName))
                                    {
                                        RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).StartScan(item.FriendlyName, AuthenticationHelper.ActiveTenant);
                                        ticketCount++;
                                    }
                                }
                            }

                        });
                    }
                });

                // Checked before ticketCount, so when no group has patch management enabled the
                // error is NoEnabledPMNoGroupScan even though no tickets were made either.
                if (noGrpWithPM)
                {
                    throw new UIInternalException("NoEnabledPMNoGroupScan");
                }

                // Example: two groups are enabled, but none of their devices is both permitted and
                // PM-enabled, so ticketCount stays 0 and NoDevicesNoGroupScan is thrown.
                if (ticketCount == 0)
                {
                    throw new UIInternalException("NoDevicesNoGroupScan");
                }
                // The patch cache is cleared only when at least one scan was started; both error
                // paths above leave it untouched.
                PatchManagementDashboardHelper.ClearPatchMgmtCache();
            }
            else
            {
                throw new UIInternalException("AccessDenied");
            }
        }

        /// <summary>
        /// Calls JobManagement 'RunPatchScan' method
        /// </summary>
        /// <param name="deviceName">Device names List</param>
        /// <exception cref="LANDETRO.SEP.UI.Helpers.Exceptions.UIInternalException">Throws exception if any error occurred. This exception must be handled by Controller</exception>
        public static void RunPatchScan(List<string> deviceName)
        {
            // Starts patch scans on the named devices. Devices the user may not manage, or that
            // lack patch management, are skipped silently. AccessDenied is thrown only when no
            // named device qualified.
            try
            {
                var devices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                bool atLeastAProcessWasAllowed = false;
                deviceName.ForEach((device) =>
                {
                    // The looked-up device's ParentGuid is read without a null check, so every
                    // name in the list is expected to exist in CSDevices.
                    var dev = devices.FindDeviceByName(device);
                    if (PermissionsHelper.IsUserAllowedToManagePM(dev.ParentGuid) && DevicesHelper.IsPMEnabledForDevice(dev.FriendlyName))
                    {
                        // Set before the scan is sent, so a device counts as allowed even if its
                        // StartScan call fails inside GlobalTryCatch.
                        atLeastAProcessWasAllowed = true;
                        GlobalTryCatch(() =>
                        {
                            RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).StartScan(device, AuthenticationHelper.ActiveTenant);
                        });
                        PatchManagementDashboardHelper.ClearPatchMgmtCache();
                    }
                });
                // Example: for ["a", "b"] where only b is permitted and PM-enabled, b is scanned
                // and no exception is thrown. When neither qualifies, the result is AccessDenied.
                if (atLeastAProcessWasAllowed)
                {
                    PatchManagementDashboardHelper.ClearPatchMgmtCache();
                }
                else
                {
                    throw new UIInternalException("AccessDenied");
                }

            }
            catch (SEPGWException ex)
            {
                // A gateway error saying the job already exists becomes the UI key
                // JobAlreadyExists. Any other gateway error is rethrown with throw;, which keeps
                // its stack trace.
                if (ex.ErrorCode == SEPUIError.JobAlreadyExists)
                {
                    throw new UIInternalException("JobAlreadyExists");
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Calls JobManagement 'RunAVQuickScan' method
        /// </summary>
        /// <param name="deviceName">Device names List</param>
        /// <exception cref="LANDETRO.SEP.UI.Helpers.Exceptions.UIInternalException">Throws exception if any error occurred. This exception must be handled by Controller</exception>
        public static void RunAVQuickScan(List<string> deviceName) {
            // Starts AV quick scans. A first entry of "*" means every device in the tenant,
            // filtered silently by permission and AV state. Otherwise each named device is handled
            // in order.
            try
            {
                var devices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;

                // Only the first entry is checked for the wildcard, so ["*", "pc1"] still scans
                // all devices and ignores "pc1".
                if (deviceName.Count > 0 && deviceName[0] == "*")
                {
                    foreach (var device in devices.Devices)
                    {
                        // In wildcard mode, devices without permission or without AV enabled are
                        // skipped, not reported.
                        if (PermissionsHelper.IsUserAllowedToManageAV(device.ParentGuid) && DevicesHelper.IsAVEnabledForDevice(device.FriendlyName))
                        {
                            RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).StartAVQuickScan(device.FriendlyName, AuthenticationHelper.ActiveTenant);
                        }
                    }
                }
                else
                {
                    deviceName.ForEach((device) =>
                    {
                        var dev = devices.FindDeviceByName(device);
                        // With named devices, a device that is permitted but has AV disabled is
                        // skipped silently.
                        if (PermissionsHelper.IsUserAllowedToManageAV(dev.ParentGuid))
                        {
                            if(DevicesHelper.IsAVEnabledForDevice(dev.FriendlyName))
                                RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).StartAVQuickScan(device, AuthenticationHelper.ActiveTenant);
                        }
                        else
                        {
                            // A device the user may not manage throws AccessDenied from inside the
                            // ForEach callback. This ends the loop, and devices earlier in the
                            // list have already been sent their scans.
                            throw new UIInternalException("AccessDenied");
                        }
                    });
                }
            }
            catch (SEPGWException ex)
            {
                if (ex.ErrorCode == SEPUIError.JobAlreadyExists)
                {
                    throw new UIInternalException("JobAlreadyExists");
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Calls JobManagement 'RunAVFullScan' method
        /// </summary>
        /// <param name="deviceName">Device names List</param>
        /// <exception cref="LANDETRO.SEP.UI.Helpers.Exceptions.UIInternalException">Throws exception if any error occurred. This exception must be handled by Controller</exception>
        public static void RunAVFullScan(List<string> deviceName)
        {
            // Same structure as the quick scan (wildcard, then named devices) but calls
            // StartAVFullScan. Scan calls here are not wrapped in GlobalTryCatch, so their
            // exceptions go straight to the catch below.
            try
            {
                var devices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;

                // The "*" wildcard is again recognised only in the first entry.
                if (deviceName.Count > 0 && deviceName[0] == "*")
                {
                    foreach (var device in devices.Devices)
                    {
                        if (PermissionsHelper.IsUserAllowedToManageAV(device.ParentGuid) && DevicesHelper.IsAVEnabledForDevice(device.FriendlyName))
                        {
                            RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).StartAVFullScan(device.FriendlyName, AuthenticationHelper.ActiveTenant);
                        }
                    }
                }
                else {
                    deviceName.ForEach((device) => {

                        var dev = devices.FindDeviceByName(device);
                        if (PermissionsHelper.IsUserAllowedToManageAV(dev.ParentGuid))
                        {
                            if(DevicesHelper.IsAVEnabledForDevice(dev.FriendlyName))
                                RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).StartAVFullScan(device, AuthenticationHelper.ActiveTenant);
                        }
                        else
                        {
                            // An unpermitted named device stops the loop partway through, as in
                            // the quick scan.
                            throw new UIInternalException("AccessDenied");
                        }
                    });
                }
            }
            catch (SEPGWException ex)
            {
                if (ex.ErrorCode == SEPUIError.JobAlreadyExists)
                {
                    throw new UIInternalException("JobAlreadyExists");
                }
                else
                {
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Calls JobManagement 'RunAVUpdateDefinitions' method
        /// </summary>
        /// <param name="deviceName">Device names List</param>
        /// <exception cref="LANDETRO.SEP.UI.Helpers.Exceptions.UIInternalException">Throws exception if any error occurred. This exception must be handled by Controller</exception>
        public static void UpdateAVDefinitions(List<string> deviceName)
        {
            // Requests AV definition updates for the named devices. There is no wildcard form. A
            // permitted device with AV disabled is skipped; an unpermitted one throws AccessDenied
            // and ends the loop.
            try
            {
                var devices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                deviceName.ForEach((device) =>
                {
                    var dev = devices.FindDeviceByName(device);
                    if (PermissionsHelper.IsUserAllowedToManageAV(dev.ParentGuid))
                    {
                        if(DevicesHelper.IsAVEnabledForDevice(dev.FriendlyName))
                            RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).AvUpdateDefinitions(device, AuthenticationHelper.ActiveTenant);
                    }
                    else
                    {
                        // Devices processed before the unpermitted one have already had their
                        // update jobs queued.
                        throw new UIInternalException("AccessDenied");
                    }
                });

            }
            catch (SEPGWException ex)
            {
                if (ex.ErrorCode == SEPUIError.JobAlreadyExists)
                {
                    throw new UIInternalException("JobAlreadyExists");
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Call job manager to delete activity job(s).
        /// </summary>
        /// <param name="activityIDs">ID of the activity job</param>
        /// <exception cref="Exception">any error while processing the action</exception>
        public static void DeleteActivityJob(IEnumerable<string> activityIDs)
        {
            // Every activity id is converted to a ticket before the single DeleteJobs call. A
            // malformed id therefore fails during conversion, and no deletion is requested for any
            // of the ids.
            try
            {
                GlobalTryCatch(() =>
                {
                    // ToList materialises the enumerable once, so a deferred query passed by the
                    // caller is enumerated a single time.
                    RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).DeleteJobs(ConvertActivityToTicket(activityIDs.ToList()));
                });

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Get the number of pending and active activity. user's activity goes here.
        /// </summary>
        /// <returns>Number of pending active activities</returns>
        public static int GetPendingActiveActivityCount()
        {
            // Counts the tickets from GetAllJobs whose core status is Submitted, Dequeued or one
            // of the listed AV, PM or presence processing states.
            List<SEPJobTicket> activityJobs = null;
            GlobalTryCatch(() =>
            {
                activityJobs = RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAllJobs();
            });

            // This set differs from the in-progress set in UpdateTotalsAndStatuses. For example,
            // Submitted, Completed and ProcessingPMCheck tickets give a count of 1, because
            // ProcessingPMCheck and the waiting states are not counted here.
            return activityJobs.Count(rowModel =>
                {
                    switch (rowModel.JobStatus)
                    {
                        case SEPJobStatus.Submitted:
                        case SEPJobStatus.ProcessingAV:
                        case SEPJobStatus.ProcessingPM:
                        case SEPJobStatus.Dequeued:
                        case SEPJobStatus.ProcessingAVFix:
                        case SEPJobStatus.ProcessingAVFixFull:
                        case SEPJobStatus.ProcessingAVFixRetry:
                        case SEPJobStatus.ProcessingAVFixRetryFull:
                        case SEPJobStatus.ProcessingPMPres:
                        case SEPJobStatus.ProcessingPMRescan:
                        case SEPJobStatus.ProcessingPMUpdate:
                        case SEPJobStatus.ProcessingPresStart:
                        case SEPJobStatus.ProcessingAVPres:
                        case SEPJobStatus.ProcessingAVPresFix:
                        case SEPJobStatus.ProcessingAVPresFixFull:
                        case SEPJobStatus.ProcessingAVPresFixUpdate:
                        case SEPJobStatus.ProcessingAVPresStart:
                        case SEPJobStatus.ProcessingAVPresUpdate:
                            return true;
                        default:
                            return false;
                    }
                });


        }



        /// <summary>
        /// Gets the activity detail status depending on the filter category
        /// </summary>
        /// <param name="category">Category filter for the query</param>
        /// <returns>Activity Monitor row model</returns>
        public static ActivityMonitorInfoModel GetActivityInfo(ActivityCategoryModel category)
        {
            // Builds the activity monitor model: totals over all jobs, plus the rows that match
            // the requested category.
            ActivityMonitorInfoModel output = new ActivityMonitorInfoModel();

            // The user's saved activity settings are attached so the view can restore them.
            output.ActivityUserSettings = ProfileBagHelper.GetActivityUserSettings();

            // Taken once before the loop, so every row's age is measured against the same instant
            // in local time.
            DateTime startDateTime = DateTime.Now;
            Dictionary<SEPJobTicket, SEPJob> jobFullDetails = null;
            GlobalTryCatch(() =>
                {
                    // Returns a map from ticket to detailed job; the ticket supplies the id, the
                    // status and the delayed flag.
                    jobFullDetails = RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAllDetailedJobs();
                });

            // Devices are loaded once and passed to every row, so permission lookups do not reload
            // the configuration.
            CSDevices allDevices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;

            foreach (var fullDetails in jobFullDetails)
            {
                SEPJobTicket jobTicket = fullDetails.Key;
                SEPJob jobDetail = fullDetails.Value;

                // Jobs without details are skipped before TotalAll is counted, so none of the
                // totals includes them.
                if(jobDetail == null)
                {
                    continue;
                }

                output.TotalAll++;
                // The row's status comes from the ticket; the type, device text and dates come
                // from the detail.
                ActivityRowModel rowModel = CreateActivityRowModel(jobTicket, jobDetail, allDevices);

                //Update the Totals, status and get flag if this should be included based on the category.

                if (UpdateTotalsAndStatuses(rowModel, output, category, startDateTime) || category == ActivityCategoryModel.All)
                {
                    // A row reaches this point when its status or age matches the category, or
                    // when the category is All. UpdateTotalsAndStatuses is on the left of the ||,
                    // so it runs for every job and the totals are complete even for All.
                    UpdateProgressAndMessages(rowModel, jobDetail);

                    output.ActivityRows.Add(rowModel);
                }
                
            }
 
            return output;
        }

        /// <summary>
        /// Updates a confirmed activity row with its progress and messages
        /// </summary>
        /// <param name="rowModel">The row to be updated</param>
        /// <param name="jobDetail">The job details of the activity</param>
        private static void UpdateProgressAndMessages(ActivityRowModel rowModel, SEPJob jobDetail)
        {
            //Update the activity Job failure reason, if any exists.
            if (rowModel.Status == Activity.ActivityJobStatusModel.Failed
                || rowModel.Status == Activity.ActivityJobStatusModel.ProcessingPMFailed
                )
            {
                // A failed row with a failure record gets the converted failure type, a localized
                // tooltip and the job's retry count.
                if (jobDetail.JobFailure != null)
                {
                    rowModel.JobResultStat = Activity.ActivityJobResultTypeModel.Error;
                    rowModel.JobResultType = JobManagerHelper.Convert(jobDetail.JobFailure.JobFailureType);
                    rowModel.JobFailureTooltip = ToLocalizedString(jobDetail.JobFailure);
                    rowModel.RetryCount = jobDetail.Retries;
                }
                else
                {
                    // With no failure record the row still shows Error, with UnknownError and zero
                    // retries, and no tooltip is set.
                    rowModel.JobResultStat = Activity.ActivityJobResultTypeModel.Error;
                    rowModel.JobResultType = Activity.SEPJobFailureTypeModel.UnknownError;
                    rowModel.RetryCount = 0;
                }

            }
            else {
                // Every status other than the two failed ones, in-progress and pending included,
                // is marked Success here.
                rowModel.JobResultType = SEPJobFailureTypeModel.Success;
                rowModel.JobResultStat = ActivityJobResultTypeModel.Success;
            }
            
        }

        /// <summary>
        /// Creates an activity row with status information that should be included in the returned query for the category.
        /// </summary>
        /// <param name="rowModel">The row to be updated with the status.</param>
        /// <param name="activityMonitorInfoModel">The activity monitor model containing the totals.</param>
        /// <param name="category">The category to filter by</param>
        /// <param name="startDateTime">The current date and time the query is processed</param>
        /// <returns>true if this job information should be included in the query; false otherwise</returns>
        private static bool UpdateTotalsAndStatuses(ActivityRowModel rowModel, ActivityMonitorInfoModel activityMonitorInfoModel, ActivityCategoryModel category, DateTime startDateTime)
        {
            // Each row adds to at most one status total and to exactly one age total. include
            // first reflects whether the status group matches the category; the age check can then
            // switch it on for the Added or Older categories.
            var include = false;
            // Statuses with no case below, such as ProcessingPMReboot1, WaitForFileCopyComplete or
            // None, add to no status total and set no status flag; only the age block counts them.
            switch (rowModel.Status)
            {
                case Activity.ActivityJobStatusModel.Pending:
                case Activity.ActivityJobStatusModel.ProcessingStart:
                    {
                        activityMonitorInfoModel.TotalPending++;
                        // Pending and ProcessingStart rows are selected by the PendingDelayed
                        // category.
                        include = category == ActivityCategoryModel.PendingDelayed;
                        rowModel.Pending = true;
                        break;
                    }
                case Activity.ActivityJobStatusModel.Failed:
                case Activity.ActivityJobStatusModel.ProcessingPMFailed:
                    {
                        activityMonitorInfoModel.TotalFailed++;
                        // ProcessingPMFailed counts as failed together with Failed, matching the
                        // two statuses UpdateProgressAndMessages treats as errors.
                        include = category == ActivityCategoryModel.Failed;
                        rowModel.Failed = true;
                        break;
                    }
                case Activity.ActivityJobStatusModel.Completed:
                    {
                        activityMonitorInfoModel.TotalComplete++;
                        include = category == ActivityCategoryModel.Complete;
                        rowModel.Completed = true;
                        break;
                    }

                case Activity.ActivityJobStatusModel.ProcessingAV:
                case Activity.ActivityJobStatusModel.ProcessingPM:
                case Activity.ActivityJobStatusModel.WaitingForPMInstall1:
                case Activity.ActivityJobStatusModel.WaitingForPMInstall2:
                case Activity.ActivityJobStatusModel.WaitingForPMInstallComplete:
                case Activity.ActivityJobStatusModel.RetryAfterFailure:
                case Activity.ActivityJobStatusModel.ProcessingAVFix:
                case Activity.ActivityJobStatusModel.ProcessingAVFixFull:
                case Activity.ActivityJobStatusModel.ProcessingAVFixRetry:
                case Activity.ActivityJobStatusModel.ProcessingAVFixRetryFull:
                case Activity.ActivityJobStatusModel.ProcessingPMPres:
                case Activity.ActivityJobStatusModel.ProcessingPMCheck:
                case Activity.ActivityJobStatusModel.ProcessingPMInstallClient:
                case Activity.ActivityJobStatusModel.ProcessingPMInstallServer:
                case Activity.ActivityJobStatusModel.ProcessingInstallServer:
                case Activity.ActivityJobStatusModel.ProcessingPMPatchCopy:
                case Activity.ActivityJobStatusModel.ProcessingPMPatchInstall:
                case Activity.ActivityJobStatusModel.ProcessingPMPatchUninstall:
                case Activity.ActivityJobStatusModel.ProcessingPMRescan:
                case Activity.ActivityJobStatusModel.ProcessingPMUpdate:
                case Activity.ActivityJobStatusModel.ProcessingPresStart:
                case Activity.ActivityJobStatusModel.ProcessingAVPres:
                case Activity.ActivityJobStatusModel.ProcessingAVPresFix:
                case Activity.ActivityJobStatusModel.ProcessingAVPresFixFull:
                case Activity.ActivityJobStatusModel.ProcessingAVPresFixUpdate:
                case Activity.ActivityJobStatusModel.ProcessingAVPresStart:
                case Activity.ActivityJobStatusModel.ProcessingAVPresUpdate:
                // ProcessingFailed is counted as in progress, not as failed.
                case Activity.ActivityJobStatusModel.ProcessingFailed:
                    {
                        activityMonitorInfoModel.TotalProgress++;
                        include = category == ActivityCategoryModel.InProgress;
                        rowModel.InProgress = true;
                        break;
                    }
            }

            // DateCreated is converted to local time to match startDateTime. An unset creation
            // date was replaced by DateTime.MaxValue, which gives a negative age, so such rows
            // count as recently added. Example: created 10:04, queried 10:20 gives 16 minutes, so
            // the row is older.
            if ((startDateTime - rowModel.DateCreated.ToLocalTime()).TotalMinutes <= MaxMinutesForRecentlyAdded)
            {
                if (!include)
                {
                    // Example: the category is Added and the status is Completed. The status
                    // switch left include false, so a Completed job created within the last 15
                    // minutes is still included.
                    include = category == ActivityCategoryModel.Added;
                }
                activityMonitorInfoModel.TotalAdded++;
                rowModel.RecentlyAdded = true;
            }
            else
            {
                if (!include)
                {
                    // Rows older than the limit are selected by the Older category unless their
                    // status already matched the category.
                    include = category == ActivityCategoryModel.Older;
                }
                activityMonitorInfoModel.TotalOlder++;
                rowModel.Older = true;
            }

            return include;
        }

        /// <summary>
        /// Creates an activity row model base on the job ticket, details and available devices for can manage jobs
        /// </summary>
        /// <param name="jobTicket">The job ticket</param>
        /// <param name="jobDetail">The job details</param>
        /// <param name="devices">The devices available</param>
        /// <returns>A created activity row</returns>
        private static ActivityRowModel CreateActivityRowModel(SEPJobTicket jobTicket, SEPJob jobDetail, CSDevices devices)
        {
            // JobArguments.DeviceName is read here, before the row is built, so every job detail
            // must carry arguments.
            Logger.LogSInfo("jobDetail.JobArguments.DeviceName: {0}", CAT, jobDetail.JobArguments.DeviceName);
            // A DatePicked or DateCreated equal to MinValue, meaning not set, is replaced by
            // MaxValue; this affects the age check later. The status is converted from the
            // ticket's JobStatus, not from the job detail.
            ActivityRowModel rowModel = new ActivityRowModel()
            {
                Id = jobTicket.Id,
                Type = JobManagerHelper.Convert(jobDetail.JobType, jobDetail),
                DeviceseStr = GetDeviceDescriptionForActivity(jobDetail.JobArguments.DeviceName),
                StartTime = jobDetail.DatePicked.Equals(DateTime.MinValue) ? DateTime.MaxValue : jobDetail.DatePicked,
                DateCreated = jobDetail.DateCreated.Equals(DateTime.MinValue) ? DateTime.MaxValue : jobDetail.DateCreated,
                Status = JobManagerHelper.Convert(jobTicket.JobStatus),
                IsDelayed = jobTicket.IsDelayedJob,
                CanManageJobs = CanManageJobsForDevice(devices, jobDetail.JobArguments.DeviceName)
            };

            Logger.LogSInfo("rowModel.DeviceseStr: {0}", CAT, rowModel.DeviceseStr);

            // These log lines run before UpdateTotalsAndStatuses, so the logged Completed flag is
            // still its initial value.
            LogInfo(string.Format("GetActivityInfo jobStatus={0}", jobTicket.JobStatus), CAT);
            LogInfo(string.Format("GetActivityInfo rowModel: type={0}, status={1}, completed={2}", rowModel.Type, rowModel.Status, rowModel.Completed), CAT);
            return rowModel;
        }
        

        /// <summary>
        /// Calls a method to validate if the user can do desired actions for a given device
        /// </summary>
        /// <param name="devices">CSDevices to do a search filter</param>
        /// <param name="deviceName">Name of device to be validated</param>
        /// <returns>True or False depending on user permissions to manage the job for said device</returns>
        private static bool CanManageJobsForDevice(LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects.CSDevices devices, string deviceName)
        {
            // Decides whether the row offers job management. An unknown device, a device with no
            // parent group and a device in the unclassified group all return true. Otherwise the
            // result is the group's job-management permission, and any exception is logged and
            // gives false.
            bool canManageJobs;

            try
            {
                var device = devices.FindDeviceByName(deviceName);
                if (device==null)
                {
                    return true;
                }
                if (string.IsNullOrWhiteSpace(device.ParentGuid))
                {
                    return true;
                }
                // This unclassified check uses the default string comparison, which is
                // case-sensitive, unlike the case-insensitive one in StartGroupScan.
                if (device.ParentGuid.Equals(GroupsHelper.UnClassifiedGroupID))
                {
                    return true;
                }
                canManageJobs = PermissionsHelper.IsUserAllowedToManageJobs(device.ParentGuid);
            }
            catch (Exception ex)
            {
                // A lookup or permission failure does not break the row; the row only hides job
                // management.
                JobManagerHelper.LogError(ex, CAT, "Failed getting if user is allowed to delete job");
                canManageJobs = false;
            }
            return canManageJobs;
        }

        /// <summary>
        /// Gets the device description shown for an activity
        /// </summary>
        /// <param name="deviceName">device name or all-devices/all-groups placeholder</param>
        /// <returns>Localized text for the placeholders, otherwise the device name</returns>
        private static string GetDeviceDescriptionForActivity(string deviceName)
        {
            // The two placeholders must match exactly, case included, to be replaced by localized
            // text; any other value, null included, is returned unchanged.
            if ("[ALL_DEVICES_PLACEHOLDER]".Equals(deviceName))
            {
                return GetString("ActivityRowModel_AllDevices");
            }
            if ("[ALL_GROUPS_PLACEHOLDER]".Equals(deviceName))
            {
                return GetString("ActivityRowModel_AllGroups");
            }
            // just return device name
            return deviceName;
        }

        #endregion

        /// <summary>
        /// Calls JobManagement 'InstallPatchUpdateForDevices' method
        /// </summary>
        /// <param name="encodedPids">List of Encoded Pids of patches to be installed</param>
        /// <param name="deviceHostNames">List of Device Names</param>
        /// <param name="language">Patch language</param>
        /// <param name="status">Installed status of patch</param>
        /// <returns>PatchActionResult</returns>
        /// <exception cref="LANDETRO.SEP.UI.Helpers.Exceptions.UIInternalException">Throws exception if any error occurred. This exception must be handled by Controller</exception>
        public static PatchActionResult InstallPatchUpdateForDevices(List<string> encodedPids, List<string> deviceHostNames, string language, PatchStatusModel status)
        {
            // Installs each patch on a set of devices. When devices are given, the same list is
            // used for every patch. When none are given, the dashboard helper returns, through its
            // out parameter, the hosts that should get that patch.
            try
            {
                var result = new PatchActionResult();
                var devices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                // Counts allowed device and patch pairs, not groups. Example: two patches on three
                // permitted devices give 6.
                int totalGroupAllowed = 0;
                // A null patch list throws NoPatches through the else branch. An empty list only
                // skips the loop.
                if (encodedPids != null)
                {
                    encodedPids.ForEach(encodedPid =>
                    {

                        PatchUpdateTableRowModel currentPatch = null;
                        // Starts as an alias of the caller's list and is replaced by the helper's
                        // out list only when no devices were given.
                        List<string> patchHostNames = deviceHostNames;
                        // if no device is available, we install the patch on all devices that don't have it installed.
                        if (deviceHostNames == null || deviceHostNames.Count == 0) {
                            currentPatch = PatchManagementDashboardHelper.GetPatchByIdAndHostNames(PatchAction.Install, encodedPid, language, status, out patchHostNames);
                            // DevicesCount grows once per patch. Example: two patches and three
                            // given devices make DevicesCount 6.
                            result.DevicesCount += patchHostNames.Count;
                        } else {
                            currentPatch = PatchManagementDashboardHelper.GetPatchById(encodedPid, language);
                            result.DevicesCount += deviceHostNames.Count;
                        }

                        // adding the name of the patch to the result
                        result.PatchTitles.Add(currentPatch.Title);
                        // sending the installation order to each device.
                        patchHostNames.ForEach(deviceName =>
                        {
                            // Each device's group permission is checked separately for each patch,
                            // and a device name must exist in CSDevices because ParentGuid is read
                            // at once.
                            if (PermissionsHelper.IsUserAllowedToManagePM(devices.FindDeviceByName(deviceName).ParentGuid))
                            {
                                totalGroupAllowed++;
                                GlobalTryCatch(() =>
                                {
                                    RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).InstallPatch(currentPatch.PatchDigest, currentPatch.Title, currentPatch.Date, deviceName, AuthenticationHelper.ActiveTenant);
                                });
                            }
                        });
                    });
                }
                else
                {
                    throw new UIInternalException("NoPatches");
                }
                // AccessDenied only when some device was targeted and no pair was allowed. If the
                // helper resolved no hosts and none were given, DevicesCount is 0 and the result
                // is returned without error.
                if (totalGroupAllowed == 0 && (result.DevicesCount > 0 || (deviceHostNames != null && deviceHostNames.Count > 0)))
                {
                    throw new UIInternalException("AccessDenied");
                }
                
                // The patch cache is cleared only after a successful pass, so later dashboard
                // reads fetch fresh status.
                PatchManagementDashboardHelper.ClearPatchMgmtCache();
                return result;
            }
            catch (SEPGWException ex)
            {
                if (ex.ErrorCode == SEPUIError.JobAlreadyExists)
                {
                    throw new UIInternalException("JobAlreadyExists");
                }
                else
                {
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Calls JobManagement 'InstallPatchUpdatesForGroups' method
        /// </summary>
        /// <param name="encodedPids">List of Patch Encoded Pids</param>
        /// <param name="groupGuids">List of Group Guids to be updated</param>
        /// <exception cref="LANDETRO.SEP.UI.Helpers.Exceptions.UIInternalException">Throws exception if any error occurred. This exception must be handled by Controller</exception>
        public static void InstallPatchUpdatesForGroups(List<string> encodedPids, List<string> groupGuids)
        {
            // if no group is selected, we install the patches on all the groups.
            if (groupGuids == null || groupGuids.Count == 0) {
                // An empty or null group list means every group. Unlike
                // InstallPatchUpdateForGroups, this method does not skip the unclassified group.
                groupGuids = GroupsHelper.GetAllGroupGuids();
            }

            try
            {
                // All devices are fetched once and filtered by ParentGuid for each group.
                List<Device> devices = DevicesHelper.GetAllDevices();
                var deviceNames = new List<string>();
                int totalGroupAllowed = 0;
                groupGuids.ForEach(grpGuid =>
                {
                    if (PermissionsHelper.IsUserAllowedToManagePM(grpGuid))
                    {
                        totalGroupAllowed++;
                        // The shared name list is cleared for each permitted group, so one group's
                        // devices are never mixed into the next group's intersection.
                        deviceNames.Clear();
                        // creates the list of device names for the group
                        devices.Where(x => x.ParentGuid == grpGuid).ToList().ForEach(device =>
                        {
                            deviceNames.Add(device.FriendlyName);
                        });

                        // For each patch, only devices that both belong to the group and appear in
                        // the patch's device list get a job. Intersect also drops duplicate names.
                        encodedPids.ForEach(encodedPid =>
                        {
                            // For each encoded Pid, take the group's devices that have the patch
                            PatchManagementDashboardHelper.GetDevicesByPatchId(encodedPid)
                                .Intersect(deviceNames)
                                    .ToList()
                                        .ForEach(dev =>
                                        {
                                            // Lookup and send failures for one device are
                                            // swallowed by the empty catch, so the remaining
                                            // devices and patches are still processed.
                                            try
                                            {
                                                PatchUpdateTableRowModel currentPatch = PatchManagementDashboardHelper.GetPatchByIdAndHostName(encodedPid, dev);
                                                GlobalTryCatch(() =>
                                                {
                                                    // Devices where the patch is already Installed get
                                                    // no job.
                                                    if (currentPatch.Status != Dashboard.PatchManagement.PatchStatusModel.Installed)
                                                    {
                                                        RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).InstallPatch(currentPatch.PatchDigest, currentPatch.Title, currentPatch.Date, dev, AuthenticationHelper.ActiveTenant);
                                                    }
                                                });
                                            }
                                            catch {/*do nothing*/}
                                        });
                        });
                    }
                });
                // AccessDenied only when the user may manage none of the groups. If the all-groups
                // list is empty, nothing is done and no exception is thrown.
                if (totalGroupAllowed == 0 && groupGuids.Count > 0)
                {
                    throw new UIInternalException("AccessDenied");
                }        
                PatchManagementDashboardHelper.ClearPatchMgmtCache();
            }
            catch (SEPGWException ex)
            {
                if (ex.ErrorCode == SEPUIError.JobAlreadyExists)
                {
                    throw new UIInternalException("JobAlreadyExists");
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Calls JobManagement 'InstallPatchUpdateForGroups' method
        /// </summary>
        /// <param name="patchDigest"></param>
        /// <param name="patchTitle"></param>
        /// <param name="patchDate"></param>
        /// <param name="groupGuids"></param>
        /// <exception cref="LANDETRO.SEP.UI.Helpers.Exceptions.UIInternalException">Throws exception if any error occurred. This exception must be handled by Controller</exception>
        public static void InstallPatchUpdateForGroups(string patchDigest, string patchTitle, DateTime patchDate, List<string> groupGuids)
        {
            // if no group is selected, we install the patches on all the groups.
            if (groupGuids == null || groupGuids.Count == 0) {
                // Sends one group-level install job per permitted group rather than one job per
                // device. Empty or null input means all groups.
                groupGuids = GroupsHelper.GetAllGroupGuids();
            }

            int totalGroupAllowed = 0;
            groupGuids.ForEach(grpGuid =>
            {
                // The unclassified group is skipped using a case-sensitive comparison, so it never
                // gets a group install and does not count as allowed.
                if (!grpGuid.Equals(GroupsHelper.UnClassifiedGroupID) && PermissionsHelper.IsUserAllowedToManagePM(grpGuid))
                {
                    totalGroupAllowed++;
                    GlobalTryCatch(() =>
                    {
                        RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).InstallPatchForGroup(patchDigest, patchTitle, patchDate, grpGuid, AuthenticationHelper.ActiveTenant);
                    });
                }
            });
            // Example: all the groups passed in are either unclassified or unpermitted, so the
            // count stays 0 and AccessDenied is thrown.
            if (totalGroupAllowed == 0 && groupGuids.Count > 0)
            {
                throw new UIInternalException("AccessDenied");
            }
            PatchManagementDashboardHelper.ClearPatchMgmtCache();
        }

        /// <summary>
        /// Calls JobManagement 'UninstallPatchUpdate' method
        /// </summary>
        /// <param name="patchDigest"></param>
        /// <param name="patchTitle"></param>
        /// <param name="patchDate"></param>
        /// <param name="deviceHostNames"></param>
        /// <exception cref="LANDETRO.SEP.UI.Helpers.Exceptions.UIInternalException">Throws exception if any error occurred. This exception must be handled by Controller</exception>
        public static void UninstallPatchUpdate(string patchDigest, string patchTitle, DateTime patchDate, List<string> deviceHostNames)
        {
            // Uninstalls one patch from the named devices. There is no all-devices fallback, so
            // the list must be non-null, and an empty list sends nothing and still clears the
            // cache.
            var devices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
            int totalGroupAllowed = 0;
            deviceHostNames.ForEach(deviceName =>
            {
                // Each device's group permission is checked on its own. Unpermitted devices are
                // skipped, and AccessDenied follows only if every device was skipped.
                if (PermissionsHelper.IsUserAllowedToManagePM(devices.FindDeviceByName(deviceName).ParentGuid))
                {
                    totalGroupAllowed++;
                    GlobalTryCatch(() =>
                    {
                        RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).UninstallPatch(patchDigest, patchTitle, patchDate, deviceName, AuthenticationHelper.ActiveTenant);
                    });
                }
            });
            if (totalGroupAllowed == 0 && deviceHostNames.Count > 0)
            {
                throw new UIInternalException("AccessDenied");
            }
            PatchManagementDashboardHelper.ClearPatchMgmtCache();
        }

        /// <summary>
        /// Calls JobManagement 'UninstallPatchUpdateForGroups' method
        /// </summary>
        /// <param name="patchDigest"></param>
        /// <param name="patchTitle"></param>
        /// <param name="patchDate"></param>
        /// <param name="groupGuids"></param>
        /// <exception cref="LANDETRO.SEP.UI.Helpers.Exceptions.UIInternalException">Throws exception if any error occurred. This exception must be handled by Controller</exception>
        public static void UninstallPatchUpdateForGroups(string patchDigest, string patchTitle, DateTime patchDate, List<string> groupGuids)
        {
            // if no group is selected, we uninstall the patches on all the groups.
            if (groupGuids == null || groupGuids.Count == 0) {
                // Mirrors InstallPatchUpdateForGroups for removal: empty or null input means all
                // groups, the unclassified group is skipped, and one group-level uninstall job is
                // sent per permitted group.
                groupGuids = GroupsHelper.GetAllGroupGuids();
            }

            int totalGroupAllowed = 0;
            groupGuids.ForEach(grpGuid =>
            {
                if (!grpGuid.Equals(GroupsHelper.UnClassifiedGroupID) && PermissionsHelper.IsUserAllowedToManagePM(grpGuid))
                {
                    totalGroupAllowed++;
                    GlobalTryCatch(() =>
                    {
                        RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).UninstallPatchForGroup(patchDigest, patchTitle, patchDate, grpGuid, AuthenticationHelper.ActiveTenant);
                    });
                }
            });
            // As with group install, the cache is cleared only when at least one group was
            // permitted or the list was empty.
            if (totalGroupAllowed == 0 && groupGuids.Count > 0)
            {
                throw new UIInternalException("AccessDenied");
            }
            PatchManagementDashboardHelper.ClearPatchMgmtCache();
        }

        /// <summary>
        /// Calls patch management to check if the user can do the action or not based on the patch management permission.
        /// </summary>
        /// <param name="deviceName">Device name to be filtered by the patch management permission.</param>
        /// <param name="devices">Non mandatory: CSDevices to do a search filter</param>
        /// <exception cref="Exceptions.UIInternalException">Exception thrown if user cannot do specified action for a device.</exception>
        public static void ThrowExIfDeviceCannotManagePM(string deviceName, CSDevices devices = null)
        {
            // Callers in loops can pass the CSDevices they already loaded to avoid a reload for
            // each device. The device must exist, since its ParentGuid is read directly.
            if (devices == null)
            {
                devices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
            }
            if (!PermissionsHelper.IsUserAllowedToManagePM(devices.FindDeviceByName(deviceName).ParentGuid))
            {
                throw new UIInternalException("AccessDenied");
            }
        }
        /// <summary>
        /// Calls devices operations management to check if the user can do the action or not based on the devices operations permission.
        /// </summary>
        /// <param name="deviceName">Device name to be filtered by the devices operations management permission.</param>
        /// <param name="devices">Non mandatory: CSDevices to do a search filter</param>
        /// <exception cref="Exceptions.UIInternalException">Exception thrown if user cannot do specified action for a device.</exception>
        public static void ThrowExIfDeviceCannotManageDevicesOps(string deviceName, CSDevices devices = null)
        {
            // Used before each message, shutdown, reboot and agent check. When it throws partway
            // through a list, jobs for the earlier devices have already been sent.
            if(devices == null)
            {
                devices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
            }

            if (!PermissionsHelper.IsUserAllowedToManageDevicesOperations(devices.FindDeviceByName(deviceName).ParentGuid))
            {
                throw new UIInternalException("AccessDenied");
            }
        }
        /// <summary>
        /// Returns a boolean instead of throwing, with the same lookup and the same patch
        /// management permission as ThrowExIfDeviceCannotManagePM.
        /// </summary>
        public static bool ValidateIfDeviceCanManagePM(string deviceName, CSDevices devices = null)
        {
            if (devices == null)
            {
                devices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
            }

            return PermissionsHelper.IsUserAllowedToManagePM(devices.FindDeviceByName(deviceName).ParentGuid);
        }
        /// <summary>
        /// Returns the FriendlyName of each device in the group, in the order GetDevicesForGroup
        /// gives them; the group-wide message, shutdown and reboot paths use these names.
        /// </summary>
        public static List<string> GetDeviceNamesForGroup(CSDevices devices, string groupGuid)
        {
            return devices.GetDevicesForGroup(groupGuid).Select(x => x.FriendlyName).ToList<string>();
        }

        /// <summary>
        /// Calls job manager to send a message to device(s).
        /// </summary>
        /// <param name="deviceNames">device names to sent message to</param>
        /// <param name="message">the message to be sent</param>
        /// <param name="sendMessageToAllDevices">if message has to be sent to all devices of a group</param>
        /// <exception cref="Exception">if any error occurred</exception>
        public static void SendMessageToDevice(List<string> deviceNames, string message, bool sendMessageToAllDevices)
        {
            // Sends a message to each device. Gateway JobAlreadyExists errors and other failures
            // are counted separately, and one exception is thrown after every device has been
            // tried.
            var devices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;

            int failedForDevicesAlreadyExists = 0;
            int failedForDevices = 0;
            // In group mode the first entry holds a one-character prefix followed by the group
            // guid. Substring(1) drops the prefix, for example "xG1" gives "G1", and the other
            // entries are ignored.
            if (sendMessageToAllDevices && deviceNames.Count > 0)
            {
                deviceNames = GetDeviceNamesForGroup(devices, deviceNames[0].Substring(1));
            }

            deviceNames.ForEach(device => {
                // The permission check runs outside GlobalTryCatch, so an unpermitted device ends
                // the loop with AccessDenied.
                ThrowExIfDeviceCannotManageDevicesOps(device, devices);

                GlobalTryCatch(() =>
                {
                    try
                    {
                        RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).SendMessageToDevice(device, message, AuthenticationHelper.ActiveTenant);
                    }
                    catch (SEPGWException sepGwEx)
                    {
                        // Gateway errors are logged before they are sorted into already-exists or
                        // other.
                        LogError(sepGwEx, CAT, "Failed while sending message(s) device. sepGwEx: " + sepGwEx);
                        if (sepGwEx.ErrorCode == SEPUIError.JobAlreadyExists)
                        {
                            failedForDevicesAlreadyExists++;
                        }
                        else
                        {
                            // This exception is raised inside a catch block, so the sibling catch
                            // below does not handle it. It leaves the inner try and goes to
                            // GlobalTryCatch.
                            throw new Exception(sepGwEx.ErrorCode.ToString());
                        }
                    }
                    catch (System.Exception exd)
                    {
                        LogError(exd, CAT, "Failed while sending message(s) device");
                        // Non-gateway failures are counted so the loop can continue with the next
                        // device.
                        failedForDevices++;
                    }
                });
            });

            if (failedForDevicesAlreadyExists > 0)
            {
                // Duplicates take precedence: IdenticalJobs is thrown whenever any device already
                // had the job, even if other devices failed too.
                throw new UIInternalException("IdenticalJobs", failedForDevicesAlreadyExists.ToString());
            }
            if (failedForDevices > 0)
            {
                // Reached only when the already-exists count is 0, so the number reported equals
                // failedForDevices. Example: 2 failures give "SomeJobsFailed" with "2".
                throw new UIInternalException("SomeJobsFailed", (failedForDevicesAlreadyExists + failedForDevices).ToString());
            }
        }

        /// <summary>
        /// call job manager to check remote agent.
        /// </summary>
        /// <param name="deviceNames">device names where agent has to be checked</param>
        /// <exception cref="Exception">if any error occurred</exception>
        public static void CheckAgentDevice(List<string> deviceNames)
        {
            // Requests an agent check on each device. Every exception from the call is logged and
            // counted, with no special case for existing jobs.
            var devices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
            int failedForDevices = 0;

            deviceNames.ForEach(device => {
                ThrowExIfDeviceCannotManageDevicesOps(device, devices);
                GlobalTryCatch(() =>
                {
                    try
                    {
                        RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CheckAgent(device, AuthenticationHelper.ActiveTenant);
                    }
                    catch (Exception ex)
                    {
                        LogError(ex, CAT, string.Format("Failed while performing check agent for device: {0}", device));
                        failedForDevices++;
                    }
                });
            });

            // Example: 3 devices where 1 check throws gives "SomeJobsFailed" with "1" after all
            // three have been tried.
            if (failedForDevices > 0)
            {
                throw new UIInternalException("SomeJobsFailed", failedForDevices.ToString());
            }

        }

        /// <summary>
        /// call job manager to perform shutdown.
        /// </summary>
        /// <param name="deviceNames">device names where shutdown are to be performed</param>
        /// <param name="time">Time in minutes</param>
        /// <param name="shutDownAllDevices">to shut down all devices of a group</param>
        /// <exception cref="Exception">if any error occurred</exception>
        public static void ShutdownDevice(List<string> deviceNames, int time, bool shutDownAllDevices)
        {
            // Shuts down each device after the given delay in minutes. The job is sent with the
            // flag true and a fixed title and message for the user; counting works as in
            // SendMessageToDevice.
            var devices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;

            int failedForDevicesAlreadyExists = 0;
            int failedForDevices = 0;
            // Group mode reads the group guid from the first entry after its one-character prefix,
            // as in SendMessageToDevice.
            if (shutDownAllDevices && deviceNames.Count > 0)
            {
                deviceNames = GetDeviceNamesForGroup(devices, deviceNames[0].Substring(1));
            }

            deviceNames.ForEach(device => {
                ThrowExIfDeviceCannotManageDevicesOps(device, devices);
                GlobalTryCatch(() =>
                {
                    try
                    {
                        // Arguments in order: device name, true, delay in minutes, dialog title,
                        // dialog text, active tenant.
                        RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).ShutdownDevice(device, true, time, "Shutdown required", "LANDETRO AlraDex needs to shutdown your machine to complete the installation of important updates. Please make sure to save all your work before restarting.", AuthenticationHelper.ActiveTenant);
                    }
                    catch (SEPGWException sepGwEx)
                    {
                        if (sepGwEx.ErrorCode == SEPUIError.JobAlreadyExists)
                        {
                            failedForDevicesAlreadyExists++;
                        }
                        else
                        {
                            // Raised from inside a catch block, so the sibling catch (Exception)
                            // below does not count it; it goes to GlobalTryCatch.
                            throw new Exception(sepGwEx.ErrorCode.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError(ex, CAT, "Failed while performing shutdown of device");
                        failedForDevices++;
                    }
                });
            });

            // Unlike SendMessageToDevice, duplicates and other failures are reported together.
            // Example: 1 existing job and 2 failures give "SomeJobsFailed" with "3".
            if (failedForDevicesAlreadyExists > 0 || failedForDevices > 0)
            {
                throw new UIInternalException("SomeJobsFailed", (failedForDevicesAlreadyExists + failedForDevices).ToString());
            }

        }

        /// <summary>
        /// call job manager to perform reboot.
        /// </summary>
        /// <param name="deviceNames">devices where reboot are to be performed</param>
        /// <param name="time">Time in minutes</param>
        /// <param name="rebootAllDevices">to reboot all devices of a group</param>
        /// <exception cref="Exception">if any error occurred</exception>
        public static void RebootDevice(List<string> deviceNames, int time, bool rebootAllDevices)
        {
            // Same flow as ShutdownDevice, including group mode, permission checks and counting,
            // but calls RebootDevice.
            var devices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;

            int failedForDevicesAlreadyExists = 0;
            int failedForDevices = 0;
            if (rebootAllDevices && deviceNames.Count > 0)
            {
                deviceNames = GetDeviceNamesForGroup(devices, deviceNames[0].Substring(1));
            }

            deviceNames.ForEach(device => {
                ThrowExIfDeviceCannotManageDevicesOps(device, devices);
                GlobalTryCatch(() =>
                {
                    try
                    {
                        // Title and text are passed as null, unlike the shutdown job, which
                        // supplies both.
                        RemoteJobManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).RebootDevice(device, true, time, null, null, AuthenticationHelper.ActiveTenant);
                    }
                    catch (SEPGWException sepGwEx)
                    {
                        if (sepGwEx.ErrorCode == SEPUIError.JobAlreadyExists)
                        {
                            failedForDevicesAlreadyExists++;
                        }
                        else
                        {
                            throw new Exception(sepGwEx.ErrorCode.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError(ex, CAT, "Failed while rebooting device");
                        failedForDevices++;
                    }
                });
            });

            // Duplicates and failures are summed into one SomeJobsFailed exception after every
            // device has been tried.
            if (failedForDevicesAlreadyExists > 0 || failedForDevices > 0)
            {
                throw new UIInternalException("SomeJobsFailed", (failedForDevicesAlreadyExists + failedForDevices).ToString());
            }
        }
    }

}
