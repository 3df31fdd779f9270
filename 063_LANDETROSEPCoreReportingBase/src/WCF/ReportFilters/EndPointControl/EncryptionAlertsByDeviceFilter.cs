/*
 * Declares no members of its own and uses the base DeviceHostNames as its device list. It moves
 * the filter values through XML and through a device-plus-date parameter string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl
{
    /// <summary>
    /// Filter of the encryption alerts by device report: the devices (DeviceHostNames).
    /// </summary>
    [DataContract]
    public class EncryptionAlertsByDeviceFilter : Reporting.Base.ReportFilters
    {

        /// <summary>
        /// The empty constructor lets the filter be created blank and then filled by
        /// LoadFromXmlString.
        /// </summary>
        public EncryptionAlertsByDeviceFilter()
        {
        }

        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString(this);
        }

        public override void LoadFromXmlString(string xmlSource)
        {
            EncryptionAlertsByDeviceFilter filter = Utilities.ReadObjectFromXmlString<EncryptionAlertsByDeviceFilter>(xmlSource);
            // A null read keeps the existing values.
            if (filter != null)
            {
                FromDate = filter.FromDate;
                ToDate = filter.ToDate;
                DeviceHostNames = filter.DeviceHostNames;
                ReportOriginatorGuid = filter.ReportOriginatorGuid;
                ReportType = filter.ReportType;
                SearchDateField = filter.SearchDateField;

            }
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            // DeviceHostNames is passed straight through; no set is built from it as in the group
            // filters, so duplicates are not removed here.
            str.Append(Utilities.GetDevicesParamString(DeviceHostNames));
            str.Append(Utilities.GetFromDateParamString(FromDate));
            str.Append(Utilities.GetToDateParamString(ToDate));
            return str.ToString();
        }
    }
}
