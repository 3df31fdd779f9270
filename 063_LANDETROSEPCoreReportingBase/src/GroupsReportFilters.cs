using LANDETRO.SEP.Store.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Encapsulates the filters used when generating group-based reports.
    /// </summary>
    [KnownType(typeof(GroupPatchReportFilters))]
    [KnownType(typeof(UpdatesBySeverityFilter))]
    [KnownType(typeof(ComputersSummaryFilter))]
    [KnownType(typeof(AssetByGroupFilter))]
    [KnownType(typeof(SoftwareByCategoryFilter))]
    [KnownType(typeof(HardwareByCategoryFilter))]
    [DataContract]
    public abstract class GroupsReportFilters : ReportFilters
    {
        /// <summary>
        /// Gets or sets the groups for which the report will be generated.
        /// </summary>
        /// <value>
        /// The groups for which the report will be generated.
        /// </value>
        [DataMember]
        public HashSet<string> Groups { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupsReportFilters"/> class.
        /// </summary>
        /// <param name="reportType">Type of the report.</param>
        /// <param name="searchDateField">The search date field.</param>
        /// <param name="fromDate">The FROM date.</param>
        /// <param name="toDate">The TO date.</param>
        /// <param name="groupNames">A list of group names for which to generate the report.</param>
        /// <param name="reportOriginatorGuid">The report originator unique identifier.</param>
        public GroupsReportFilters(ReportType reportType, SearchDateField searchDateField, DateTime? fromDate, DateTime? toDate, IEnumerable<string> groupNames, string reportOriginatorGuid)
            : base(reportType, searchDateField, fromDate, toDate, Enumerable.Empty<string>(), reportOriginatorGuid)
        {
            // Groups is never null after this constructor. Comparison is ordinal, so group names
            // that differ only in case stay separate. Duplicate names collapse to one. The base
            // class receives an empty device list, because these reports select by group.
            this.Groups = groupNames != null ? new HashSet<string>(groupNames, StringComparer.Ordinal) :
                new HashSet<string>(StringComparer.Ordinal);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupsReportFilters"/> class.
        /// </summary>
        protected GroupsReportFilters()
        {
        }
    }
}
