/*
 * Report card settings models for asset tracking reports, each adding a scope to
 * ReportCardInfoModel: group pairs, device names, or a hardware or software category. The
 * parameterless constructors create the lists empty, so callers can add items without a null
 * check. The copy constructors on the two category models take the base settings from another card
 * but set neither Groups nor the category.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Reports.AssetTracking
{
    [ExcludeFromCodeCoverage]
    public class ComputersSummaryCardInfoModel : ReportCardInfoModel
    {
        public ComputersSummaryCardInfoModel()
        {
            Groups = new List<Tuple<string, string>>();
        }

        public List<Tuple<string, string>> Groups { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class HardwareByCategoryCardInfoModel : ReportCardInfoModel
    {
        /// <summary>
        /// Only the base settings are copied here, so Groups stays null and must be assigned before
        /// items are added.
        /// </summary>
        public HardwareByCategoryCardInfoModel(ReportCardInfoModel model) : base(model)
        {
        }

        public HardwareByCategoryCardInfoModel()
        {
            Groups = new List<Tuple<string, string>>();
            // Starts at all hardware until a narrower category is chosen.
            HardwareCategory = HardwareCategoryModel.AllHardware;
        }

        public List<Tuple<string, string>> Groups { get; set; }
        public HardwareCategoryModel HardwareCategory { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class HardwareByDevCardInfoModel : ReportCardInfoModel
    {
        public HardwareByDevCardInfoModel()
        {
            Devices = new List<string>();
        }

        public List<string> Devices { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class HardwareByGrpCardInfoModel : ReportCardInfoModel
    {
        public HardwareByGrpCardInfoModel()
        {
            Groups = new List<Tuple<string, string>>();
        }

        public List<Tuple<string, string>> Groups { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class SoftwareByCategoryCardInfoModel : ReportCardInfoModel
    {
        /// <summary>
        /// As with the hardware variant, Groups is left null and SoftwareCategory unset by this
        /// path.
        /// </summary>
        public SoftwareByCategoryCardInfoModel(ReportCardInfoModel model) : base(model)
        {
        }

        public SoftwareByCategoryCardInfoModel()
        {
            Groups = new List<Tuple<string, string>>();
            // Starts at other applications until a category is chosen.
            SoftwareCategory = SoftwareCategoryModel.OtherApplications;
        }

        public List<Tuple<string, string>> Groups { get; set; }
        public SoftwareCategoryModel SoftwareCategory { get; set; }
    }
}
