/*
 * Adds a Devices list to the shared report filter values and carries them through XML and a
 * parameter string. LoadFromXmlString reads a separate instance and copies its values, Devices
 * included, onto this one. ToString writes the devices, then the from and to dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl
{
    /// <summary>
    /// Filter of the all hardware devices by device report: the devices.
    /// </summary>
    [DataContract]
    public class AllHardwareDevicesByDeviceFilter : Reporting.Base.ReportFilters
    {
        /// <summary>
        /// Gets or sets the host names of the devices reported.
        /// </summary>
        [DataMember]
        public List<string> Devices { get; set; }
        public AllHardwareDevicesByDeviceFilter()
        {
        }

        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString(this);
        }

        public override void LoadFromXmlString(string xmlSource)
        {
            AllHardwareDevicesByDeviceFilter filter = Utilities.ReadObjectFromXmlString<AllHardwareDevicesByDeviceFilter>(xmlSource);
            // When the read yields null, the filter keeps its current values.
            if (filter != null)
            {
                FromDate = filter.FromDate;
                ToDate = filter.ToDate;
                DeviceHostNames = filter.DeviceHostNames;
                ReportOriginatorGuid = filter.ReportOriginatorGuid;
                ReportType = filter.ReportType;
                SearchDateField = filter.SearchDateField;
                // The list is taken by reference from the read object, which is not kept
                // afterwards.
                Devices = filter.Devices;
            }
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            // The list becomes a set, so a host name given twice is written once, and a null list
            // is passed on as null. The base DeviceHostNames is not used in this string.
            str.Append(Utilities.GetDevicesParamString(Devices != null ? new HashSet<string>(Devices) : null));
            str.Append(Utilities.GetFromDateParamString(FromDate));
            str.Append(Utilities.GetToDateParamString(ToDate));
            return str.ToString();
        }
    }
}
