/*
 * Holds a device's patch summary and dashboard data, plus a row type that pairs a patch date with
 * a name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Models.Dashboard.PatchManagement;

namespace LANDETRO.SEP.UI.Models.Device
{
    [ExcludeFromCodeCoverage]
    public class DevicePatchMgmtInfoModel
    {
        public int PatchesPending { get; set; }
        /// <summary>
        /// This is not nullable, so an unset LastPatchRunOn holds DateTime.MinValue.
        /// </summary>
        public DateTime LastPatchRunOn { get; set; }
        public bool PolicyEnabled { get; set; }
        public PatchDashboardDataModel PatchDataForDevice= new PatchDashboardDataModel();
    }
    
    [ExcludeFromCodeCoverage]
    public class MissingPatchRow
    {
        public DateTime PatchDate { get; set; }
        public string Name { get; set; }
    }
}
