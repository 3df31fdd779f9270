/*
 * Carries a group's patch-management policy: permission flags, enablement, inheritance, a scan
 * schedule, vendor and application approval actions, and alert and digest settings. PatchMgmtModel
 * nests a list of VendorModel, each with its own three approval actions plus a list of
 * ApplicationModel carrying the same three actions. Only the PatchMgmtModel constructor makes
 * assignments. Every other list stays null, and every enum starts at its zero value until set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    [ExcludeFromCodeCoverage]
    public class PatchMgmtModel : BaseReturnModel
    {
        public PatchMgmtModel()
        {
            this.RegisterTrial = false;
            // ChildGroupGuids is the only list created here; WeeklyDaysOfWeek, Vendors,
            // AlertEmailRecipients and DigestEmailRecipients are null on a new instance, so code
            // that adds to them must create them first.
            this.ChildGroupGuids = new List<string>();
        }

        // part that return the permissions
        public Boolean UserAllowedToModify { get; set; }
        public Boolean UserAllowedToDisable { get; set; }
        public Boolean UserAllowedToDefineExceptions { get; set; }

        //part that combine ext service enablement with gui enablement
        public Boolean Enabled { get; set; }
        /// <summary>
        /// Both flags are stored independently, and this class computes no combined value from
        /// them.
        /// </summary>
        public Boolean ServiceEnabled { get; set; }

        public Boolean RegisterTrial { get; set; }
        /// <summary>
        /// A plain flag; nothing in this model applies it to the groups listed in ChildGroupGuids.
        /// </summary>
        public Boolean ApplyGroupPolicyEnabledToChildren { get; set; }

        public Services.ServiceLicenseStatusEnumModel ServiceLicenseStatus { get; set; }

        public List<String> ChildGroupGuids { get; set; }

        /// <summary>
        /// The inherit flag and the parent's name and Guid are separate properties, and nothing
        /// here keeps them consistent when the flag is false.
        /// </summary>
        public Boolean InheritFromParent { get; set; }
        public String InheritFromParentName { get; set; }
        public String InheritFromParentGuid { get; set; }
        public String GroupGuid { get; set; }
        /// <summary>
        /// Guid and GroupGuid are distinct properties, and this class does not relate them.
        /// </summary>
        public String Guid { get; set; }
        public String Name { get; set; }
        public String ServiceType { get; set; }

        
        public DateTime Date { get; set; }
        /// <summary>
        /// All three day fields are stored whatever Occurrence holds; nothing here clears the ones
        /// a given occurrence does not use.
        /// </summary>
        public DayOfMonthEnumModel DayOfMonth { get; set; }
        public DayOfWeekEnumModel MonthlyDayOfWeek { get; set; }
        public List<DayOfWeekEnumModel> WeeklyDaysOfWeek { get; set; }
        public ScanOccurrenceEnumModel Occurrence { get; set; }
        /// <summary>
        /// Time and ImmediateScanTime are strings, so this model checks no time format.
        /// </summary>
        public String Time { get; set; }

        // patch approvals
        public Boolean EnableAutoApprovals { get; set; }
        public List<VendorModel> Vendors { get; set; }

        public Boolean EnableAlerts { get; set; }
        public List<String> AlertEmailRecipients { get; set; }

        public Boolean AutoReboot { get; set; }
        public Boolean AutoScan { get; set; }

        //  nested section of the alert section
        public DigestFrequencyEnumModel DigestFrequency { get; set; }
        public List<String> DigestEmailRecipients { get; set; }
        public Boolean ForwardAlertsToAllAdmins { get; set; }
        public Boolean ForwardDigestToAllAdmins { get; set; }

        public Boolean ImmediateInstallIfMissed { get; set; }
        public Boolean ImmediateScanOnNewDefs { get; set; }
        public String ImmediateScanTime { get; set; }
        public Boolean NotifyNewPatches { get; set; }
        public Boolean NotifyNonSecurityUpdates { get; set; }
        public Boolean NotifyPatchFailure { get; set; }
        public Boolean NotifyPatchSuccess { get; set; }
        public Boolean NotifySecurityUpdates { get; set; }
        public Boolean NotifyServicePacks { get; set; }
        public Boolean SendAlertOnFailedPatchInstall { get; set; }
        public Boolean SendEmailDigest { get; set; }
    }
    [ExcludeFromCodeCoverage]
    public class VendorModel
    {
        public VendorModel() { }

        public string Guid { get; set; }
        public string Name { get; set; }

        public ApprovalActionEnumModel NonSecurityUpdatesAction { get; set; }
        public ApprovalActionEnumModel SecurityUpdatesAction { get; set; }
        public ApprovalActionEnumModel ServicePacksAction { get; set; }

        /// <summary>
        /// Applz is null on a new VendorModel, and its ApplicationModel entries carry the same
        /// three action properties as the vendor; this class does not resolve one against the
        /// other.
        /// </summary>
        public List<ApplicationModel> Applz { get; set; }
    }
    [ExcludeFromCodeCoverage]
    public class ApplicationModel
    {
        public ApplicationModel() { }

        public string Guid { get; set; }
        public string Name { get; set; }

        public ApprovalActionEnumModel NonSecurityUpdatesAction { get; set; }
        public ApprovalActionEnumModel SecurityUpdatesAction { get; set; }
        public ApprovalActionEnumModel ServicePacksAction { get; set; }
    }
}
