/*
 * Carries the text for the role permissions page as string properties. A top block holds the
 * title, PermissionsFor and the allow and deny headers. Each permission area that follows has a
 * header string and then one string per permission.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.RolesPermissions.Page
{
    [ExcludeFromCodeCoverage]
    public class PermissionsViewModel : LocalizableModel
    {
        #region Top
        public string Title { get; set; }
        public string PermissionsFor { get; set; }
        public string AllowHeader { get; set; }
        public string DenyHeader { get; set; }
        #endregion

        #region Group management
        /// <summary>
        /// Group management region: GroupsHeader plus AddGrps, ModifyGrps and ViewGrps.
        /// </summary>
        public string GroupsHeader { get; set; }
        public string AddGrps { get; set; }
        public string ModifyGrps { get; set; }
        public string ViewGrps { get; set; }
        #endregion

        #region Reports
        /// <summary>
        /// Reports region: header plus GenReports and ShareReports.
        /// </summary>
        public string ReportsHeader { get; set; }
        public string GenReports { get; set; }
        public string ShareReports { get; set; }
        #endregion

        #region Devices
        /// <summary>
        /// Devices region: header plus MovDevs, DelDevs and MngOpsDevs.
        /// </summary>
        public string DevicesHeader { get; set; }
        public string MovDevs { get; set; }
        public string DelDevs { get; set; }
        public string MngOpsDevs { get; set; }
        #endregion

        #region Policies
        /// <summary>
        /// Policies region: header plus ModPolicySett, DefPolicySett and DelPolicySett.
        /// </summary>
        public string PoliciesHeader { get; set; }
        public string ModPolicySett { get; set; }
        public string DefPolicySett { get; set; }
        public string DelPolicySett { get; set; }
        #endregion

        #region Settings
        /// <summary>
        /// Settings region: header plus CfgSettings and CfgRolesPerm.
        /// </summary>
        public string SettingsHeader { get; set; }
        public string CfgSettings { get; set; }
        public string CfgRolesPerm { get; set; }
        #endregion

        #region Auditing
        /// <summary>
        /// Auditing region: header plus CfgAuditing and GenAuditReports.
        /// </summary>
        public string AuditingHeader { get; set; }
        public string CfgAuditing { get; set; }
        public string GenAuditReports { get; set; }
        #endregion

        #region Services
        /// <summary>
        /// Services region: header plus ManagePM, ManageAV and ManageEC.
        /// </summary>
        public string ServicesHeader { get; set; }
        public string ManagePM { get; set; }        
        public string ManageAV { get; set; }
        public string ManageEC { get; set; }
        #endregion

        #region Activity
        /// <summary>
        /// Activity region: header plus ViewActivityMonitor and ManageActivityJobs.
        /// </summary>
        public string ActivityHeader { get; set; }
        public string ViewActivityMonitor { get; set; }
        public string ManageActivityJobs { get; set; }
        #endregion
    }
}
