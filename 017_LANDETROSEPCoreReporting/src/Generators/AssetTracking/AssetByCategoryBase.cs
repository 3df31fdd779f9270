using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Generators.AssetTracking;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.WCF.Client;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting.Generators.AssetTracking
{
    /// <summary>
    /// Represents the base class for reports grouped by category
    /// </summary>
    /// <typeparam name="TCategoryResult">The category type</typeparam>
    /// <typeparam name="TCategoryFilter">The filter for the category</typeparam>
    public abstract class AssetByCategoryBase<TCategoryResult, TCategoryFilter> : ReportGeneratorBase<TCategoryResult>
        where TCategoryFilter : GroupsReportFilters
    {
        /// <summary>
        /// Message when the filter is not correct
        /// </summary>
        private const string ExceptionMessage = "Unable to cast the filter provided to the one required.";

        /// <summary>
        /// Initializes a new instance with the report configuration; its filter must be a TCategoryFilter,
        /// whose groups select the devices reported.
        /// </summary>
        /// <param name="configurationData">The report configuration</param>
        protected AssetByCategoryBase(ReportConfigData configurationData)
            : base(configurationData)
        {
            var filter = configurationData.ReportFilters as TCategoryFilter;
            if (filter == null)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.UnableToCastFilter, new System.ArgumentException(ExceptionMessage));
            }

            Groups = filter.Groups;
        }

        /// <summary>
        /// Gets or sets the groups used to filter the report
        /// </summary>
        protected virtual HashSet<string> Groups { get; set; }

        /// <summary>
        /// Gets the asset tracking info.
        /// </summary>
        /// <returns>The list of asset tracking information</returns>
        protected IEnumerable<AssetTrackingInfo> GetAssetTrackingInfo()
        {

            List<AssetTrackingInfo> assetTrackingInfos = null;
            List<Store.Base.Utility.SearchDateFilter> dateSearchFilters = new List<Store.Base.Utility.SearchDateFilter>();
            // Both FromDate and ToDate must be set; Value throws InvalidOperationException on an
            // empty bound, so this report requires a closed date range.
            dateSearchFilters.Add(new Store.Base.Utility.SearchDateFilter(ConfigurationData.ReportFilters.SearchDateField, ConfigurationData.ReportFilters.FromDate.Value, ConfigurationData.ReportFilters.ToDate.Value));


            using (WCFClient<IAssetTracking, SEPFormsInspector> client = new WCFClient<IAssetTracking, SEPFormsInspector>(Authentication.Anonymous))
            {
                // The requesting user is passed with the host names, so what the store returns can
                // depend on that user.
                assetTrackingInfos = client.Client.GetAssetInfoForReporting(
                            dateSearchFilters,
                            ConfigurationData.TenantName,
                            ConfigurationData.ReportFilters.DeviceHostNames, ConfigurationData.CreatedBy)?.ToList();
            }


            // A null answer from the store becomes an empty sequence, so callers never have to
            // check for null.
            if (assetTrackingInfos == null)
            {
                return Enumerable.Empty<AssetTrackingInfo>();
            }
            return assetTrackingInfos;
        }
    }
}
