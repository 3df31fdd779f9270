/*
 * Combines a group list with the shared report filter values. The filter is written to XML as a
 * whole, and LoadFromXmlString fills this instance from a newly read one instead of returning it.
 * ToString produces the groups, then the from and to dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl
{
    /// <summary>
    /// Filter of the hardware device usage summary report: the groups.
    /// </summary>
    [DataContract]
    public class HardwareDeviceUsageSummaryFilter : Reporting.Base.ReportFilters
    {
        /// <summary>
        /// Gets or sets the groups for which the report is generated; empty means all groups.
        /// </summary>
        [DataMember]
        public List<string> Groups { get; set; }

        /// <summary>
        /// The empty constructor leaves Groups null until a load or an assignment sets it.
        /// </summary>
        public HardwareDeviceUsageSummaryFilter()
        {
        }

        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString(this);
        }

        public override void LoadFromXmlString(string xmlSource)
        {
            HardwareDeviceUsageSummaryFilter filter = Utilities.ReadObjectFromXmlString<HardwareDeviceUsageSummaryFilter>(xmlSource);
            // When the read returns null, no property is touched.
            if (filter != null)
            {
                FromDate = filter.FromDate;
                ToDate = filter.ToDate;
                DeviceHostNames = filter.DeviceHostNames;
                ReportOriginatorGuid = filter.ReportOriginatorGuid;
                ReportType = filter.ReportType;
                SearchDateField = filter.SearchDateField;
                // The list is taken over by reference.
                Groups = filter.Groups;
            }
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            // Building the set removes repeated group names, and null is passed on unchanged.
            str.Append(Utilities.GetGroupsParamString(Groups != null ? new HashSet<string>(Groups) : null));
            str.Append(Utilities.GetFromDateParamString(FromDate));
            str.Append(Utilities.GetToDateParamString(ToDate));
            return str.ToString();
        }
    }
}
