/*
 * Holds the strings for a patch-management group-policy tab: general settings with inheritance, a
 * scan schedule with daily, weekly and monthly wording, patch approvals by vendor and update kind,
 * failure alerts, and a digest report. Every member is an auto-property with no logic that stays
 * null until set. Schedule and approval values with similar names live in PatchMgmtModel, which
 * this class does not reference.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group.Policies.Page
{
    [ExcludeFromCodeCoverage]
    public class PatchMgmtGrpTabViewModel : LocalizableModel
    {
        public String GeneralSettings { get; set; }
        public String GeneralSettingsDesc { get; set; }
        public String Policy { get; set; }
        public String EnablePMForPolicy { get; set; }
        public String Inherit { get; set; }
        public String PoliyInheritedForGrp { get; set; }
        public String ImportPolicy { get; set; }
        public String ExportPolicy { get; set; }

        public String PatchScanning { get; set; }
        public String PatchScanningDescription { get; set; }
        public String Occurance { get; set; }

        /// <summary>
        /// These schedule strings match AssetTrackingGrpTabViewModel member for member but are
        /// declared again, so updating one class does not update the other.
        /// </summary>
        public String Daily { get; set; }
        public String Weekly { get; set; }
        public String Monthly { get; set; }
        public String Day { get; set; }
        public String Sun { get; set; }
        public String Mon { get; set; }
        public String Tue { get; set; }
        public String Wed { get; set; }
        public String Thu { get; set; }
        public String Fri { get; set; }
        public String Sat { get; set; }
        public String First { get; set; }
        public String Last { get; set; }
        public String Time { get; set; }
        public String OfTheMonth { get; set; }
        public String RunScanImmediate { get; set; }
        public String At { get; set; }
        public String InstallPatchesImmediately { get; set; }
        public String RestartDevices { get; set; }

        // patch approvals
        public String PatchApprovals { get; set; }
        public String PatchApprovalsDescription { get; set; }
        public String AutoApprovals { get; set; }
        public String EnableAutoApprovals { get; set; }
        public String ChooseAction { get; set; }
        public String PatchApprovalActions { get; set; }
        /// <summary>
        /// Ignore, ManualInstall and Approve are text only, while VendorModel stores actions as
        /// ApprovalActionEnumModel values; nothing here maps one to the other.
        /// </summary>
        public String Ignore { get; set; }
        public String ManualInstall { get; set; }
        public String Approve { get; set; }
        public String SearchVendors { get; set; }
        public String Vendors { get; set; }
        /// <summary>
        /// These three update-kind labels line up by name with the three Action members of
        /// VendorModel and ApplicationModel, and with nothing else.
        /// </summary>
        public String SecurityUpdates { get; set; }
        public String NonSecurityUpdates { get; set; }
        public String ServicePacks { get; set; }
        public String AllVendors { get; set; }
        public String RemainingApps { get; set; }
        public String NoVendorFound { get; set; }

        public String Notifications { get; set; }
        public String NotificationsDescription { get; set; }
        public String Alerts { get; set; }
        public String SendEmailPatchFails { get; set; }
        public String AllAdministrators { get; set; }
        public String InvalidRecipients { get; set; }

        public String PatchDigestReport { get; set; }
        public String EnablePatchDigest { get; set; }
        public String TypeOfPatchesReport { get; set; }
        public String DataIncludeDigest { get; set; }
        /// <summary>
        /// These three strings line up by name with the NotifyPatchSuccess, NotifyPatchFailure and
        /// NotifyNewPatches flags of PatchMgmtModel; no code here links them.
        /// </summary>
        public String SuccessInstalledPatches { get; set; }
        public String FailedPatchesInstall { get; set; }
        public String NewPatches { get; set; }
        public String SpecifyRecipients { get; set; }
        public String AddRecipients { get; set; }


    }
}
