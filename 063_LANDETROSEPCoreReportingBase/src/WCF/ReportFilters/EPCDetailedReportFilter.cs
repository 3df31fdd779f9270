/*
 * Moves the report's filter values between callers in two forms: an XML string written from the
 * whole object, and a parameter string of devices and date range built by ToString.
 * LoadFromXmlString refills the current instance in place instead of returning a new one, so an
 * existing object can be loaded from stored XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters
{
    /// <summary>
    /// Filter of the endpoint control detailed report: the devices (DeviceHostNames).
    /// </summary>
    [DataContract]
    public class EPCDetailedReportFilter : Reporting.Base.ReportFilters
    {

        public EPCDetailedReportFilter()
        {
        }

        /// <summary>
        /// The arguments come in a different order than the base constructor takes them, and the
        /// search date field is always left at its default value.
        /// </summary>
        public EPCDetailedReportFilter(ReportType reportType, DateTime fromDate, DateTime toDate, string reportOriginatorGuid, IEnumerable<string> deviceHostNames)
            : base(reportType, default(SearchDateField), fromDate, toDate, deviceHostNames, reportOriginatorGuid)
        {
        }

        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString(this);
        }

        public override void LoadFromXmlString(string xmlSource)
        {
            EPCDetailedReportFilter filter = Utilities.ReadObjectFromXmlString<EPCDetailedReportFilter>(xmlSource);
            // If nothing could be read, every property keeps its current value.
            if (filter != null)
            {
                // Values are copied one by one into this instance; any list is taken by reference
                // from the freshly read object.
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
            str.Append(Utilities.GetDevicesParamString(DeviceHostNames));
            str.Append(Utilities.GetFromDateParamString(FromDate));
            str.Append(Utilities.GetToDateParamString(ToDate));
            return str.ToString();
        }
    }
}
