/*
 * One detailed event row. Identifiers, user, machine, port, vendor, process and path are held as
 * strings. Date, DeviceCategory and AccessType stay raw and are turned into text by BaseEPCModel
 * converters each time the _Str or AccessRequest properties are read.
 */
using System;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class EPCDetailedReportTableData : BaseEPCModel
    {

        #region :: Props ::

        public string EventId { get; set; }

        public DateTime Date { get; set; }

        public string Date_Str
        {
            get
            {
                // A default Date prints as "N/A".
                return this.ConvertDateTimeToString(this.Date, "MM/dd/yyyy hh:mm tt");
            }
        }

        public string EventType { get; set; }

        public string Description { get; set; }

        public string UserName { get; set; }

        public string MachineName { get; set; }


        public DeviceCategory DeviceCategory { get; set; }

        public string DeviceCategory_Str
        {
            get
            {
                // Unlisted categories show as "Others".
                return this.ConvertDeviceCategoryString(this.DeviceCategory);
            }
        }

        public string ConnectivityPort { get; set; }

        public string VendorName { get; set; }

        public string AccessRequest
        {
            get
            {
                // This yields only "Full" or "Read"; any AccessType other than Full becomes
                // "Read".
                return this.ConvertAccessRequestTypeToString(this.AccessType);
            }
        }

        public AccessType AccessType { get; set; }


        public string ProcessId { get; set; }

        public string ProcessName { get; set; }

        public string AccessPath { get; set; }

        public string RealFileType { get; set; }

        #endregion
    }
}
