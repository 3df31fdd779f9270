using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.Antivirus
{
    /// <summary>
    /// Filter of the last scan date report: the groups and the kind of scan.
    /// </summary>
    [DataContract]
    public class LastScanDateFilter : Reporting.Base.ReportFilters
    {
        /// <summary>
        /// Gets or sets the groups for which the report is generated; empty means all groups.
        /// </summary>
        [DataMember]
        public List<string> Groups { get; set; }

        /// <summary>
        /// Gets or sets whether the last quick scan (true) or full scan (false) is reported.
        /// </summary>
        [DataMember]
        public bool QuickScan { get; set; }
        public LastScanDateFilter()
        {
        }

        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString(this);
        }

        public override void LoadFromXmlString(string xmlSource)
        {
            LastScanDateFilter filter = Utilities.ReadObjectFromXmlString<LastScanDateFilter>(xmlSource);
            if (filter != null)
            {
                FromDate = filter.FromDate;
                ToDate = filter.ToDate;
                DeviceHostNames = filter.DeviceHostNames;
                ReportOriginatorGuid = filter.ReportOriginatorGuid;
                ReportType = filter.ReportType;
                SearchDateField = filter.SearchDateField;
                Groups = filter.Groups;
                QuickScan = filter.QuickScan;
            }
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            str.Append(Utilities.GetGroupsParamString(Groups != null ? new HashSet<string>(Groups) : null));
            str.Append(Utilities.GetQuickScanParamString(QuickScan));
            str.Append(Utilities.GetFromDateParamString(FromDate));
            str.Append(Utilities.GetToDateParamString(ToDate));
            return str.ToString();
        }
    }
}
