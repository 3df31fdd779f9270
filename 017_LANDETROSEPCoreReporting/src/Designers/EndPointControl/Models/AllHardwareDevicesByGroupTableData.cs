/*
 * Row type used by the group report, with the same fields and conversions as the by-device row.
 * Raw category, time and status values are stored and rendered as text on each read through
 * BaseEPCModel.
 */
using System;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class AllHardwareDevicesByGroupTableData : BaseEPCModel
    {

        #region :: Props ::

        public string MachineName { get; set; }

        public string DeviceCategory_Str
        {
            get
            {
                return this.ConvertDeviceCategoryString(this.DeviceCategory);
            }
        }
        public DeviceCategory DeviceCategory { get; set; }

        public DateTime DateTime { get; set; }

        public string DateTime_Str
        {
            get
            {
                return this.ConvertDateTimeToString(this.DateTime, "MM/dd/yyyy hh:mm tt");
            }
        }

        public string AccessStatus
        {
            get
            {
                // Any status other than Allow, including undefined values, is shown as "Block".
                return this.ConvertAccessStatusToString(this.Status);
            }
        }

        public AccessStatus Status { get; set; }

        public string UserName { get; set; }
        #endregion
    }
}
