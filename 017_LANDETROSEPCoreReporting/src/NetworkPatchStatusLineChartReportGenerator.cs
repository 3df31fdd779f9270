namespace LANDETRO.SEP.Core.Reporting
{
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.WCF.Client;
    using System;
    using System.Collections.Generic;
    using LANDETRO.SEP.Store.Base.Utility;
    using LANDETRO.SEP.Store.API;
    using LANDETRO.SEP.Store.Base;
    using System.Globalization;

    /// <summary>
    /// Class that generates the data required for the Network Status Report.
    /// </summary>
    public class NetworkPatchStatusLineChartReportGenerator : ReportGeneratorBase<PatchSummary>
    {
        /// <summary>
        /// Constructor of the report
        /// </summary>
        /// <param name="configurationData">
        /// Object storing all the relevant data for generating the report.
        /// </param>
        public NetworkPatchStatusLineChartReportGenerator(ReportConfigData configurationData)
            : base(configurationData)
        {
            // ReportMaxMonths is negative, so this is "now minus six months"; a start date earlier
            // than that is rejected.
            if (DateTime.UtcNow.AddMonths(ReportMaxMonths) > configurationData.ReportFilters.FromDate.Value)
            {
                // The message formats the negative constant, so it reads "-6 months ago".
                throw new SEPReportingServiceException(
                     ReportingServiceErrorType.FilterDateOutOfRange,
                     new ArgumentException(
                         string.Format(
                             CultureInfo.InvariantCulture,
                             "Starting date cannot be more than {0} months ago.",
                             ReportMaxMonths)));
            }
        }

        /// <summary>
        /// Generates the report information.
        /// </summary>
        /// <returns>
        /// Returns a Dictionary containing the report source 
        /// and the value being the list of graph element data to be generated
        /// </returns>
        public override Dictionary<string, List<PatchSummary>> GenerateReportInfo()
        {            
            List<PatchSummary> patchSummaries = null;

            // This date filter is built but never passed on; the summary call takes only the
            // tenant name.
            List<SearchDateFilter> searchDateFilters = new List<SearchDateFilter>();
            searchDateFilters.Add(
                new SearchDateFilter(
                        base.ConfigurationData.ReportFilters.SearchDateField,
                   base.ConfigurationData.ReportFilters.FromDate.Value,
                   base.ConfigurationData.ReportFilters.ToDate.Value));

            using (WCFClient<IPatchReporting, SEPFormsInspector> client = new WCFClient<IPatchReporting, SEPFormsInspector>(Authentication.Forms))
            {
                patchSummaries = client.Client.GetPatchesSummary(base.ConfigurationData.TenantName);
            }

            // A null result from the service becomes an empty dictionary instead of a missing key.
            if (patchSummaries == null)
            {
                return new Dictionary<string, List<PatchSummary>>();
            }

            // Sorted oldest first so a line chart draws the points in time order.
            patchSummaries.Sort((PatchSummary ps1, PatchSummary ps2) => ps1.Date.CompareTo(ps2.Date));

            // The single key "PatchSummaries" is the name under which the whole series is
            // returned.
            return new Dictionary<string, List<PatchSummary>> { { "PatchSummaries", patchSummaries } };
        }

        /// <summary>
        /// Kept negative so it can be passed straight to AddMonths to go back in time.
        /// </summary>
        private static readonly int ReportMaxMonths = -6;
    }
}
