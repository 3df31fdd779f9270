/*
 * Uses the base DeviceHostNames for its devices and adds an access control type and a device
 * category. All of these go into the XML form and come back through LoadFromXmlString. ToString
 * carries only the devices and the date range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters
{
    /// <summary>
    /// Filter of the hardware device usage in device report: the devices (DeviceHostNames), the device category and the access type.
    /// </summary>
    [DataContract]
    public class HardwareDeviceUsageInDeviceFilter : Reporting.Base.ReportFilters
    {

        /// <summary>
        /// Kept in the XML form only; ToString does not write it.
        /// </summary>
        [DataMember]
        public AccessControlType AccessControlType { get; set; }

        /// <summary>
        /// Like AccessControlType, this reaches other code only through the XML string.
        /// </summary>
        [DataMember]
        public DeviceCategory DeviceCategory { get; set; }

        public HardwareDeviceUsageInDeviceFilter()
        {
        }

        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString(this);
        }

        public override void LoadFromXmlString(string xmlSource)
        {
            HardwareDeviceUsageInDeviceFilter filter = Utilities.ReadObjectFromXmlString<HardwareDeviceUsageInDeviceFilter>(xmlSource);
            // A null read keeps every current value.
            if (filter != null)
            {
                FromDate = filter.FromDate;
                ToDate = filter.ToDate;
                DeviceHostNames = filter.DeviceHostNames;
                ReportOriginatorGuid = filter.ReportOriginatorGuid;
                ReportType = filter.ReportType;
                SearchDateField = filter.SearchDateField;
                AccessControlType = filter.AccessControlType;
                DeviceCategory = filter.DeviceCategory;
            }
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            // DeviceHostNames is passed as is, with no set built from it.
            str.Append(Utilities.GetDevicesParamString(DeviceHostNames));
            str.Append(Utilities.GetFromDateParamString(FromDate));
            str.Append(Utilities.GetToDateParamString(ToDate));
            return str.ToString();
        }
    }
}
