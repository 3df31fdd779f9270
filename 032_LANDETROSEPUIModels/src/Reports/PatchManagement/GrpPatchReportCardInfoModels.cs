/*
 * Report card settings models for patch management reports, scoped by group pairs or device names.
 * Only the detailed group card and the two device cards create their lists in constructors. The
 * group summary card and both severity cards leave Groups null until it is assigned, and
 * NetworkPatchStatusCardInfoModel adds nothing to the base settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Reports.PatchManagement
{
    [ExcludeFromCodeCoverage]
    public class GrpPatchReportDetailedCardInfoModel : ReportCardInfoModel
    {
        public GrpPatchReportDetailedCardInfoModel()
        {
            Groups = new List<Tuple<string, string>>();
        }

        public List<Tuple<string, string>> Groups { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class GrpPatchReportSummaryCardInfoModel : ReportCardInfoModel
    {
        /// <summary>
        /// This class has no constructor, so Groups starts null and must be set before items are
        /// added.
        /// </summary>
        public List<Tuple<string, string>> Groups { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class InstalledUpdatedBySevCardInfoModel : ReportCardInfoModel
    {
        /// <summary>
        /// Also null until assigned, as in the summary card.
        /// </summary>
        public List<Tuple<string, string>> Groups { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class InstalledUpdatesByDevCardInfoModel : ReportCardInfoModel
    {
        public InstalledUpdatesByDevCardInfoModel()
        {
            Devices = new List<string>();
        }

        public List<string> Devices { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class MissingUpdatedByDevCardInfoModel : ReportCardInfoModel
    {
        public MissingUpdatedByDevCardInfoModel()
        {
            Devices = new List<string>();
        }

        public List<string> Devices { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class MissingUpdatedBySevCardInfoModel : ReportCardInfoModel
    {
        /// <summary>
        /// Null until assigned, like the other severity card.
        /// </summary>
        public List<Tuple<string, string>> Groups { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class NetworkPatchStatusCardInfoModel : ReportCardInfoModel
    {
    }
}
