/*
 * Holds a group list and an access control type on top of the shared report filter values. The
 * filter is written to XML and read back from it, and ToString renders it as groups plus date
 * range. Reading replaces this instance's values with those of a newly read object rather than
 * returning that object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl
{
    /// <summary>
    /// Filter of the all hardware devices by group report: the groups and the access type.
    /// </summary>
    [DataContract]
    public class AllHardwareDevicesByGroupFilter : Reporting.Base.ReportFilters
    {
        /// <summary>
        /// Gets or sets the groups for which the report is generated; empty means all groups.
        /// </summary>
        [DataMember]
        public List<string> Groups { get; set; }

        /// <summary>
        /// Travels in the XML form and is restored by LoadFromXmlString, but ToString leaves it
        /// out.
        /// </summary>
        [DataMember]
        public AccessControlType AccessControlType { get; set; }

        public AllHardwareDevicesByGroupFilter()
        {
        }

        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString(this);
        }

        public override void LoadFromXmlString(string xmlSource)
        {
            AllHardwareDevicesByGroupFilter filter = Utilities.ReadObjectFromXmlString<AllHardwareDevicesByGroupFilter>(xmlSource);
            // A null read changes nothing.
            if (filter != null)
            {
                FromDate = filter.FromDate;
                ToDate = filter.ToDate;
                DeviceHostNames = filter.DeviceHostNames;
                ReportOriginatorGuid = filter.ReportOriginatorGuid;
                ReportType = filter.ReportType;
                SearchDateField = filter.SearchDateField;
                // Groups and AccessControlType come from the same read object, so they always
                // match each other after a load.
                Groups = filter.Groups;
                AccessControlType = filter.AccessControlType;
            }
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            // Duplicates collapse in the set, so ["A", "A", "B"] is passed as two groups; a null
            // list stays null.
            str.Append(Utilities.GetGroupsParamString(Groups != null ? new HashSet<string>(Groups) : null));
            str.Append(Utilities.GetFromDateParamString(FromDate));
            str.Append(Utilities.GetToDateParamString(ToDate));
            return str.ToString();
        }
    }
}
