using LANDETRO.SEP.WCF.Base;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Wrapper for service result, invoked by callback
    /// </summary>
    /// <remarks>
    /// This class is used instead of the generic SEPEventArgs because the 'Result' property
    /// will called be called after the 'CompletionNotify' event happens causing the service result to be null
    /// when getting the callback.
    /// </remarks>
    public partial class ReportingEventArgs
    {
        /// <summary>
        /// The information of the report
        /// </summary>
        public Report Report { get; set; }

        /// <summary>
        /// The configuration reference
        /// </summary>
        public string ConfigurationGuid { get; set; }

        /// <summary>
        /// The schedule configuration information
        /// </summary>
        public ScheduledReportConfigData ScheduleConfiguration { get; set; }
    }
}
