namespace LANDETRO.SEP.Core.Reporting
{
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.Store.Base;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class that generates the data required for the Updates by Device Report
    /// </summary>
    public class PatchesByDeviceReportGenerator : ReportGeneratorBase<PatchInfo>
    {
        /// <summary>
        /// Status filter captured from the filter payload and passed to the base query on each
        /// generation.
        /// </summary>
        private PatchStatus patchStatus;

        /// <summary>
        /// Constructor of the report
        /// </summary>
        /// <param name="configurationData">
        /// Object storing all the relevant data for generating the report.
        /// </param>
        public PatchesByDeviceReportGenerator(ReportConfigData configurationData)
            : base(configurationData)
        {
            // Only UpdatesByDeviceFilter is accepted; any other filter type fails here rather than
            // at generation time.
            if (!(configurationData.ReportFilters is UpdatesByDeviceFilter payload))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.InvalidFilterType, new ArgumentException("Unable to cast the filter provided to the one required."));
            }
            this.patchStatus = payload.PatchStatus;
        }

        /// <summary>
        /// Generates the report information.
        /// </summary>
        /// <returns>
        /// Returns a Dictionary containing the Hostname as the key
        /// and the value being the list of patches per device.
        /// </returns>
        public override Dictionary<string, List<PatchInfo>> GenerateReportInfo()
        {
            // Identify the devices where we need to check out updates based on filters
            this.Patches = this.GetPatchInfoForGenerateReport(this.patchStatus);

            // A null result from the base query yields an empty report rather than an exception.
            if (this.Patches == null)
            {
                return new Dictionary<string, List<PatchInfo>>();
            }

            var mappingDevicePatch = new Dictionary<string, List<PatchInfo>>();

            foreach (PatchInfo patchInfo in this.Patches)
            {
                var hostname = patchInfo.Hostname;

                // Groups patches by host name in the order they arrive; each host becomes one key.
                if (!mappingDevicePatch.ContainsKey(hostname))
                {
                    mappingDevicePatch.Add(hostname, new List<PatchInfo>());
                }
                mappingDevicePatch[hostname].Add(patchInfo);
            }

            return mappingDevicePatch;
        }
    }
}
