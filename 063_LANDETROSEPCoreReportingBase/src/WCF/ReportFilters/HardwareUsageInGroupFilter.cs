/*
 * Extends GroupsReportFilters, so the group list is inherited here rather than declared, and this
 * class adds an access control type and a device category. The filter is written to and read from
 * XML as a whole object. ToString gives the groups and the date range only.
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
    /// Filter of the hardware device usage in group report: the groups, the device category and the access type.
    /// </summary>
    [DataContract]
    public class HardwareUsageInGroupFilter : GroupsReportFilters
    {

        [DataMember]
        public AccessControlType AccessControlType { get; set; }

        [DataMember]
        public DeviceCategory DeviceCategory { get; set; }

        public HardwareUsageInGroupFilter()
        {
        }

        /// <summary>
        /// The arguments are reordered for the base constructor and the search date field is left
        /// at its default value. Groups fill the slot that EPCDetailedReportFilter fills with
        /// device host names.
        /// </summary>
        public HardwareUsageInGroupFilter(ReportType reportType, DateTime fromDate, DateTime toDate, string reportOriginatorGuid, IEnumerable<string> groups)
            : base(reportType, default(SearchDateField), fromDate, toDate, groups, reportOriginatorGuid)
        {
        }

        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString(this);
        }

        public override void LoadFromXmlString(string xmlSource)
        {
            HardwareUsageInGroupFilter filter = Utilities.ReadObjectFromXmlString<HardwareUsageInGroupFilter>(xmlSource);
            // If the read yields null, this instance is left untouched.
            if (filter != null)
            {
                FromDate = filter.FromDate;
                ToDate = filter.ToDate;
                DeviceHostNames = filter.DeviceHostNames;
                ReportOriginatorGuid = filter.ReportOriginatorGuid;
                ReportType = filter.ReportType;
                SearchDateField = filter.SearchDateField;
                // Groups is the inherited property, taken by reference from the read object.
                Groups = filter.Groups;
                AccessControlType = filter.AccessControlType;
                DeviceCategory = filter.DeviceCategory;
            }
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            // Groups goes through without being turned into a set, so duplicates are not removed
            // here as they are in the other group filters.
            str.Append(Utilities.GetGroupsParamString(Groups));
            str.Append(Utilities.GetFromDateParamString(FromDate));
            str.Append(Utilities.GetToDateParamString(ToDate));
            return str.ToString();
        }
    }
}
