/*
 * Extends a patch table row with the detail the patch card shows: bulletin, Q number, host, link,
 * description, affected software, scan date and a status donut.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.PatchManagement
{
    [ExcludeFromCodeCoverage]
    public class PatchCardDataModel : PatchUpdateTableRowModel
    {
        public PatchCardDataModel()
        {
        }

        public string BulletinID { get; set; }
        public string QNumber { get; set; }
        public string Hostname { get; set; }
        public string LocationURL { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Nothing creates this list, so it stays null until set, whereas StatusDonutModel starts
        /// as an empty donut.
        /// </summary>
        public List<string> AffectedSoftware { get; set; }
        public DateTime ScanDate { get; set; }

        /// <summary>
        /// Formats ScanDate with the current culture's short date
        /// pattern.
        /// </summary>
        public string ScanDate_Str { get { return ScanDate.ToString("d"); } }
        public PatchStatusesDonutModel StatusDonutModel = new PatchStatusesDonutModel();
    }
}
