/*
 * Holds one public delegate per reporting call, so any code holding this object can replace a
 * call's result or effect by assigning a new lambda. The constructor gives every delegate but one
 * a harmless default. Single-item lookups return null, list and dictionary lookups return a new
 * empty collection, counts return 0, and actions do nothing. The custom report configuration
 * lookup is the exception and starts as null.
 */
using System;
using System.Collections.Generic;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// Has no behaviour of its own; every outcome comes from whatever the fields hold when they are
    /// invoked.
    /// </summary>
    public class MockRemoteReporting
    {
        /// <summary>
        /// Fields are public and mutable, so a replacement assigned after construction overrides
        /// the default for every later invocation through this instance.
        /// </summary>
        public Func<SEPJobTicket> MockGenerateReport;
        public Action MockAddCustomReportConfiguration;
        public Action MockUpdateCustomReportConfiguration;
        public Action MockSetCustomConfigFavouriteStatus;
        public Action MockDeleteCustomReportConfiguration;
        public Func<IEnumerable<Report>> MockGetReports;
        public Func<Report> MockGetReport;
        public Func<IEnumerable<Report>> MockGetReportsByType;
        public Action MockDeleteReport;
        public Func<ReportInfo> MockGetReportInfo;
        public Func<IEnumerable<CustomReportConfigData>> MockGetAllCustomReportConfigsForUser;
        public Func<IEnumerable<CustomReportConfigData>> MockGetAllFavouriteReportConfigsForUser;
        public Func<IEnumerable<Report>> MockGetAllGeneratedReportsForUser;
        public Func<IEnumerable<Report>> MockGetAllSharedReportsForUser;
        public Func<CustomReportConfigData> MockGetCustomReportConfiguration;
        public Func<IEnumerable<CustomReportConfigData>> MockGetCustomReportConfigurations;
        public Func<Dictionary<ReportConfigurationTypes, int>> MockGetReportCounts;
        public Func<int> MockGetReportGeneratedCount;
        public Func<ScheduledReportConfigData> MockGetReportScheduleConfiguration;
        public Func<IEnumerable<ScheduledReportConfigData>> MockGetAllReportScheduleConfigurations;
        public Func<IEnumerable<ScheduledReportConfigData>> MockGetAllReportScheduleConfigurationsByOccurrence;
        public Func<IEnumerable<ScheduledReportConfigData>> MockGetAllReportScheduleConfigurationsByType;
        public Func<IEnumerable<ScheduledReportConfigData>> MockGetAllScheduleConfigsForUser;
        public Func<int> MockGetReportScheduleConfigurationCount;
        public Action MockAddReportScheduleConfiguration;
        public Action MockUpdateReportScheduleConfiguration;
        public Action MockDeleteReportScheduleConfiguration;

        /// <summary>
        /// Defaults are set here, so assigning a field after construction simply overwrites its
        /// default.
        /// </summary>
        public MockRemoteReporting()
        {
            // A null job ticket is the default, so a caller that dereferences the result without a
            // null check throws until a real ticket is supplied.
            MockGenerateReport = () => { return null; };
            MockAddCustomReportConfiguration = () => { };
            MockUpdateCustomReportConfiguration = () => { };
            MockSetCustomConfigFavouriteStatus = () => { };
            MockDeleteCustomReportConfiguration = () => { };
            // Each invocation creates a new empty list, so a caller that adds to the result does
            // not change what later calls return.
            MockGetReports = () => { return new List<Report>(); };
            MockGetReport = () => { return null; };
            MockGetReportsByType = () => { return new List<Report>(); };
            MockDeleteReport = () => { };
            MockGetReportInfo = () => { return null; };
            MockGetAllCustomReportConfigsForUser = () => { return new List<CustomReportConfigData>(); };
            MockGetAllFavouriteReportConfigsForUser = () => { return new List<CustomReportConfigData>(); };
            MockGetAllGeneratedReportsForUser = () => { return new List<Report>(); };
            MockGetAllSharedReportsForUser = () => { return new List<Report>(); };
            // Left null rather than given a default, so invoking this delegate before assigning
            // one throws NullReferenceException.
            MockGetCustomReportConfiguration = null;
            MockGetCustomReportConfigurations = () => { return new List<CustomReportConfigData>(); };
            // The empty dictionary holds no configuration type, so indexing it by key throws
            // KeyNotFoundException, while TryGetValue returns false.
            MockGetReportCounts = () => { return new Dictionary<ReportConfigurationTypes, int>(); };
            MockGetReportGeneratedCount = () => { return 0; };
            MockGetReportScheduleConfiguration = () => { return null; };
            MockGetAllReportScheduleConfigurations = () => { return new List<ScheduledReportConfigData>(); };
            MockGetAllReportScheduleConfigurationsByOccurrence = () => { return new List<ScheduledReportConfigData>(); };
            MockGetAllReportScheduleConfigurationsByType = () => { return new List<ScheduledReportConfigData>(); };
            MockGetAllScheduleConfigsForUser = () => { return new List<ScheduledReportConfigData>(); };
            MockGetReportScheduleConfigurationCount = () => { return 0; };
            MockAddReportScheduleConfiguration = () => { };
            MockUpdateReportScheduleConfiguration = () => { };
            MockDeleteReportScheduleConfiguration = () => { };
           
        }
    }
}
