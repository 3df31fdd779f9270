/*
 * Tile data for one report in the reports list, with flags for its custom, scheduled, favourite
 * and generated state. Name, Description, CategoryName and ChartType each look up a localised
 * string under a fixed prefix joined to the raw value. If the lookup returns null, each falls back
 * to the raw value.
 */
using System;

namespace LANDETRO.SEP.UI.Models.Reports
{
    public class ReportTileModel : BaseReturnModel
    {
        /// <summary>
        /// Only restates the false defaults of the four state flags.
        /// </summary>
        public ReportTileModel()
        {
            IsFavourite = false;
            IsGenerated = false;
            IsScheduled = false;
            IsCustom = false;
        }

        public bool IsCustom { get; set; }

        public bool IsScheduled { get; set; }

        public bool IsFavourite { get; set; }

        public bool IsGenerated { get; set; }

        public string ReportGuid { get; set; }

        public string ReportConfigId { get; set; }

        public string CategoryNameInXML { get; set; }

        public string CategoryName
        {
            get
            {
                // For CategoryNameInXML "Patch" the key is ReportTileModel_CAT_Patch; a null
                // result returns "Patch" itself.
                var CatName = GetString("ReportTileModel_CAT_" + CategoryNameInXML);
                if (CatName == null)
                    return CategoryNameInXML;
                return CatName;
            }
        }

        public string NameInXML { get; set; }

        public string Name
        {
            get
            {
                // Same lookup pattern with the Name_ prefix and NameInXML as fallback.
                var reportName = GetString("ReportTileModel_Name_" + NameInXML);
                if (reportName == null)
                    return NameInXML;
                return reportName;
            }
        }

        public string DescriptionInXML { get; set; }

        public string Description
        {
            get
            {
                // Same lookup pattern with the Desc_ prefix and DescriptionInXML as fallback.
                var reportDesc = GetString("ReportTileModel_Desc_" + DescriptionInXML);
                if (reportDesc == null)
                    return DescriptionInXML;
                return reportDesc;
            }
        }

        public string Controller { get; set; }

        public string Action { get; set; }

        public string ChartTypeInXML { get; set; }

        public string ChartType
        {
            get
            {
                // Same lookup pattern with the ChartType_ prefix and ChartTypeInXML as fallback.
                var chartType = GetString("ReportTileModel_ChartType_" + ChartTypeInXML);
                if (chartType == null)
                    return ChartTypeInXML;
                return chartType;
            }
        }

        public string Image
        {
            get
            {
                // Returns the raw chart type, not the localised one.
                return ChartTypeInXML;
            }
        }

        public int ReportTypeId { get; set; }

        public bool NewReport { get; set; }

        public string View { get; set; }

        public DateTime LastDateGenerated { get; set; }

        public string LastDateGeneratedStr
        {
            get
            {
                // Uses the same format as ReportCardInfoModel.GeneratedOnStr: long date, a space,
                // then short time in the current culture.
                return LastDateGenerated.ToLongDateString() + " " + LastDateGenerated.ToShortTimeString();
            }
        }

        public ReportFormatModel Format { get; set; }
    }
}
