/*
 * One report row for a device access on a machine. The raw DeviceCategory, DateTime and Status
 * values are stored, and the _Str and AccessStatus properties turn them into display text through
 * the BaseEPCModel converters on every read.
 */
using System;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class AllHardwareDevicesByDeviceTableData : BaseEPCModel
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
                // A default (unset) DateTime shows as "N/A" instead of a formatted time.
                return this.ConvertDateTimeToString(this.DateTime, "MM/dd/yyyy hh:mm tt");
            }
        }

        public string AccessStatus
        {
            get
            {
                return this.ConvertAccessStatusToString(this.Status);
            }
        }

        public AccessStatus Status { get; set; }

        public string UserName { get; set; }
        #endregion
    }
}
