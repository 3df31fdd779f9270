/*
 * Serves the reports screen of the web UI: a partial view for the page, JSON endpoints to read and
 * change user settings, report cards, favourites, sharing, counts and deletions, a raw file
 * response, and a family of save endpoints. Each action is a thin shell that forwards its bound
 * arguments to ReportsHelper or ProfileBagHelper and returns JSON whose result field is JSON_OK.
 * Every action except Reports and GetReportFile runs its work inside a delegate given to the
 * inherited CallHandlingJsonException, so that wrapper decides what the client receives when a
 * helper call throws. The numbered SaveReport_ actions differ only in the model type that the MVC
 * binder builds from the request, and all of them pass it to the one private SaveReport.
 */
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Helpers.WebProfile;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.Reports;
using LANDETRO.SEP.UI.Models.Reports.AntiVirus;
using LANDETRO.SEP.UI.Models.Reports.AssetTracking;
using LANDETRO.SEP.UI.Models.Reports.EndPointControl;
using LANDETRO.SEP.UI.Models.Reports.Page;
using LANDETRO.SEP.UI.Models.Reports.PatchManagement;
using LANDETRO.SEP.UI.Models.UserSettings;
using System.Web.Mvc;

namespace LANDETRO.SEP.UI.Controllers
{
    /// <summary>
    /// Inherits CallHandlingJsonException and the JSON_OK value from AuthorizationController, since
    /// neither is declared in this class.
    /// </summary>
    public class ReportsController : AuthorizationController
    {
        /// <summary>
        /// Authorize requires a signed-in user before ALRADEXAuthorize runs, and ALRADEXAuthorize
        /// here gets null plus Create and Modify, the same pair used by the read and settings
        /// actions.
        /// </summary>
        [Authorize]
        [ALRADEXAuthorize(null, new[] { UIPermissionType.Create, UIPermissionType.Modify })]
        public ActionResult Reports()
        {
            ReportsViewModel model = ReportsHelper.InitialiseReportsViewModelInfo();
            // Replaces whatever sidebar list the initialiser set with DefaultReports, so this
            // assignment must follow InitialiseReportsViewModelInfo or it would be overwritten.
            model.Sidebar.ReportCategoryItems = ReportsHelper.DefaultReports;
            return PartialView("Reports", model);
        }

        [Authorize]
        [HttpPost]
        [ALRADEXAuthorize(null, new[] { UIPermissionType.Create, UIPermissionType.Modify })]
        public ActionResult GetUserSettings()
        {
            return CallHandlingJsonException(() =>
            {
                // Settings come from the user's profile through ProfileBagHelper and are sent back
                // under data, next to the status.
                return Json(new { result = JSON_OK, data = ProfileBagHelper.GetReportsUserSettings() }, JsonRequestBehavior.AllowGet);
            });
        }

        [Authorize]
        [HttpPost]
        [ALRADEXAuthorize(null, new[] { UIPermissionType.Create, UIPermissionType.Modify })]
        public ActionResult SaveUserSettings(ReportsUserSettingsModel settings)
        {
            return CallHandlingJsonException(() =>
            {
                // The binder fills ReportsUserSettingsModel from the posted values and hands it to
                // the profile helper as it is, so the reply carries only the status.
                ProfileBagHelper.UpdateReportsUserSettings(settings);
                return Json(new { result = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        [Authorize]
        [ALRADEXAuthorize(null, new[] { UIPermissionType.Create, UIPermissionType.Modify })]
        public ActionResult GetTemplateReports(string templateCategory)
        {
            return CallHandlingJsonException(() =>
            {
                // templateCategory is passed straight through, and
                // ReportsHelper.GetTemplateReports decides what an empty or unknown category
                // returns.
                return Json(new { result = JSON_OK, data = ReportsHelper.GetTemplateReports(templateCategory) },
                    JsonRequestBehavior.AllowGet);
            });
        }

        [Authorize]
        [ALRADEXAuthorize(null, new[] { UIPermissionType.Create, UIPermissionType.Modify })]
        public ActionResult GetReportOptionsView(string partialView)
        {
            return CallHandlingJsonException(() =>
            {
                // Renders the partial view whose name the client sends, with no model, so the name
                // must match a view that the view engine can find under this controller's folder
                // or the shared folder, or rendering fails.
                return PartialView(partialView);
            });
        }

        [Authorize]
        [ALRADEXAuthorize(null, new[] { UIPermissionType.Create, UIPermissionType.Modify })]
        public ActionResult GetReportCardInfo(string reportConfigId, string reportId, int reportTypeId)
        {
            return CallHandlingJsonException(() =>
            {
                // reportTypeId is a non-nullable int, so a request without it makes MVC throw
                // while binding, before this delegate runs.
                return Json(new { result = JSON_OK, data = ReportsHelper.GetReportInfo(reportConfigId, reportId, reportTypeId) }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The delete actions list only Create, while the read and favourite actions accept Create
        /// or Modify.
        /// </summary>
        [Authorize]
        [ALRADEXAuthorize(null, new[] { UIPermissionType.Create })]
        public ActionResult DeleteReport(string reportGuid)
        {
            return CallHandlingJsonException(() =>
            {
                ReportsHelper.DeleteReport(reportGuid);
                // Json is called here without AllowGet, so MVC writes this reply only for non-GET
                // requests and throws when the result executes for a GET.
                return Json(new { result = JSON_OK });
            });
        }

        [Authorize]
        [ALRADEXAuthorize(null, new[] { UIPermissionType.Create })]
        public ActionResult DeleteReportCustomConfiguration(string reportGuid)
        {
            return CallHandlingJsonException(() =>
            {
                // Goes through a separate helper from DeleteReport and removes only the custom
                // configuration tied to reportGuid.
                ReportsHelper.DeleteReportCustomConfig(reportGuid);
                return Json(new { result = JSON_OK });
            });
        }

        [Authorize]
        [ALRADEXAuthorize(null, new[] { UIPermissionType.Create })]
        public ActionResult DeleteReportConfiguration(string reportConfigId)
        {
            return CallHandlingJsonException(() =>
            {
                // Keyed by the configuration id rather than a report guid, and routed to the
                // schedule-configuration delete.
                ReportsHelper.DeleteReportScheduleConfig(reportConfigId);
                return Json(new { result = JSON_OK });
            });
        }

        [Authorize]
        [ALRADEXAuthorize(null, new[] { UIPermissionType.Create, UIPermissionType.Modify })]
        public ActionResult EditReportFavourite(string reportConfigId, bool favourite)
        {
            // favourite arrives as a bool bound from the request, so a missing or non-boolean
            // value fails binding before the helper is reached.
            return CallHandlingJsonException(() =>
            {
                ReportsHelper.EditReportFavourite(reportConfigId, favourite);
                return Json(new { result = JSON_OK }, JsonRequestBehavior.AllowGet);
            });     
        }

        /// <summary>
        /// Only Modify is listed here, unlike the favourite toggle, and sharedType is bound into
        /// the ReportAccessibility enum from either its name or its number.
        /// </summary>
        [Authorize]
        [ALRADEXAuthorize(null, new[] { UIPermissionType.Modify })]
        public ActionResult EditReportShared(string reportConfigId, ReportAccessibility sharedType)
        {
            return CallHandlingJsonException(() =>
            {
                ReportsHelper.EditReportShare(reportConfigId, sharedType);
                return Json(new { result = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        [Authorize]
        [ALRADEXAuthorize(null, new[] { UIPermissionType.Create, UIPermissionType.Modify })]
        public ActionResult GetReportCounts()
        {
            return CallHandlingJsonException(() =>
            {        
                // The counts object from ReportsHelper goes out unchanged under data.
                return Json(new { result = JSON_OK, data = ReportsHelper.GetReportCounts() }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Returns a stored report as raw bytes, and download chooses whether the browser saves the
        /// file or shows it.
        /// </summary>
        public FileContentResult GetReportFile(string reportGuid, bool download)
        {
            string behaviour = "";
            // For example, download=true with a stored name of report.pdf gives the header value
            // attachment; filename=report.pdf, which browsers save to disk, while false gives
            // inline, which they try to display.
            if (download)
            {
                behaviour = "attachment";
            }
            else
            {
                behaviour = "inline";
            }

            // The returned model supplies the file name for the header and the bytes and MIME type
            // for the body below.
            ReportFileInfoModel fileModel = ReportsHelper.GetReportFile(reportGuid);

            // The Content-Disposition header is added only when reportGuid has non-whitespace
            // text, and otherwise the bytes go out with only their MIME type.
            if (!string.IsNullOrWhiteSpace(reportGuid))
            { Response.AppendHeader("Content-Disposition", string.Format("{0}; filename={1}", behaviour, fileModel.FileName)); }
            // File with a content type produces a FileContentResult whose Content-Type comes from
            // MimeType, not from the file name.
            return File(fileModel.Bytes, fileModel.MimeType);
        }

        /// <summary>
        /// Each SaveReport_ action exists so that the MVC binder builds one specific card model
        /// from the request, which then reaches the shared SaveReport typed as ReportCardInfoModel
        /// while keeping its runtime type for ReportsHelper.
        /// </summary>
        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_2(ReportCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_3(InstalledUpdatedBySevCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_4(MissingUpdatedBySevCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_5(InstalledUpdatesByDevCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_6(MissingUpdatedByDevCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_7(GrpPatchReportSummaryCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_8(GrpPatchReportDetailedCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_9(HardwareByGrpCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_10(SoftwareByGrpCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_11(HardwareByDevCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_12(SoftwareByDevCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_13(HardwareByCategoryCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_14(SoftwareByCategoryCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_15(ComputersSummaryCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        /// <summary>
        /// This and the next few model types drop the CardInfo suffix, but each must still convert
        /// to ReportCardInfoModel for the call below to compile.
        /// </summary>
        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_16(LastScanDateInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_17(DeviceMalwareInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_18(DetectedMalwareInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_19(MalwareInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_20(HardwareDeviceUsageSummaryInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_21(AllHardwareDevicesByDeviceInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        /// <summary>
        /// The suffixes run 23, 25, then 24 in this file, and routing matches on the action name,
        /// so each suffix has to match the action name the client posts to, whatever its position
        /// here.
        /// </summary>
        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_23(HardwareDeviceUsageInGroupCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_25(AllHardwareDvcsByGrpCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_24(HardwareDeviceUsageByDeviceInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        /// <summary>
        /// Like the other save actions, this one requires only Create, through the single-argument
        /// ALRADEXAuthorize constructor.
        /// </summary>
        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_26(EPCDetailedReportCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_27(EncryptionAlertsByDevCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.Create)]
        public ActionResult SaveReport_28(EncryptionAlertsAttachedToGroupCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return SaveReport(reportOptions, operation);
        }

        /// <summary>
        /// MVC never routes to this method directly because it is private; it is reached only
        /// through the numbered actions above, which have already bound the concrete model.
        /// </summary>
        private ActionResult SaveReport(ReportCardInfoModel reportOptions, SaveReportOperation operation)
        {
            return CallHandlingJsonException(() =>
            {
                // operation is passed through unchanged, so ReportsHelper alone decides how each
                // SaveReportOperation value treats the report, and the reply carries only the
                // status.
                ReportsHelper.SaveReport(reportOptions, operation);
                return Json(new { result = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

    }
}
