/*
 * Model for device usage in groups, holding group names, one DeviceCategory, and
 * HardwareDveusageInGrpTableModel rows created by the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.Reporting.Base;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class HardwareDveusageInGrpModel : BaseReportModel
    {

        #region :: Ctor ::

        public HardwareDveusageInGrpModel()
        {
            this.HardwareDveusageInGrpRowData = new List<HardwareDveusageInGrpTableModel>();
        }
        #endregion

        #region :: Props ::

        public string GroupNamesSummary
        {
            get
            {
                return string.Join(",", this.GroupNames);
            }
        }
        /// <summary>
        /// Not initialized, so set it before reading GroupNamesSummary, because string.Join throws
        /// on a null list.
        /// </summary>
        public List<string> GroupNames { get; set; }

        public DeviceCategory DeviceCategory { get; set; }

        public string HardwareDeviceCategory
        {
            get
            {
                // The category text comes from the inherited ConvertDeviceCategoryString on each
                // read.
                return this.ConvertDeviceCategoryString(this.DeviceCategory);
            }
        }
        
        public List<HardwareDveusageInGrpTableModel> HardwareDveusageInGrpRowData { get; set; }

        #endregion
    }
}
