/*
 * Describes one patch row in the patch management table and is the base of the patch card data.
 * The _Str properties turn the date and the impact, type and status enums into display text on
 * each read. TitleDateEncoded packs the title and the date into one Base64 token.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.PatchManagement
{
    [ExcludeFromCodeCoverage]
    public class PatchUpdateTableRowModel : BaseReturnModel
    {
        /// <summary>
        /// Creates both group lists so rows can be filled without null checks.
        /// </summary>
        public PatchUpdateTableRowModel()
        {
            AffectedGroupGuids = new List<string>();
            GroupCounts = new List<FilteredItemByGroup>();
        }

        public bool DuplicatePatch;
        public string ID { get; set; }
        public string PatchDigest { get; set; }
        public string Application { get; set; }
        public DateTime Date { get; set; }
        public DateTime? InstalledDate { get; set; }
        public string Date_Str { get { return Date.ToString("d"); } }
        public long Date_Ticks { get { return Date.Ticks; } }
        public PatchImpactModel Impact { get; set; }
        public string Impact_Str { get { return GetString("PatchUpdateTableRowModel_Impact_" + Impact.ToString()); } }
        /// <summary>
        /// Joins Title and the date's ticks with a bar before encoding; for example, Title KB1 with
        /// 100 ticks gives KB1|100. A null Title adds an empty string.
        /// </summary>
        public string TitleDateEncoded { get { return Base64Encode(Title + "|" + Date.Ticks); } }
        public string Title { get; set; }
        public PatchUpdateTypeModel Type { get; set; }
        public string Type_Str { get { return GetString("PatchUpdateTableRowModel_UpdateType_" + Type.ToString()); } }
        public PatchStatusModel Status { get; set; }
        public string Status_Str { get { return GetString("PatchUpdateTableRowModel_PatchStatus_" + Status.ToString()); } }
        public string Vendor { get; set; }
        public bool IsUninstallable { get; set; }
        public bool IsDeployable { get; set; }
        public int AffectedDevices { get; set; }
        public List<string> AffectedGroupGuids;
        public List<FilteredItemByGroup> GroupCounts;
    }
}
