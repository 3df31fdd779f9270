using System.Linq;
using System.Runtime.Serialization;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.Data;

namespace LANDETRO.SEP.Core.Reporting.Dal
{
    /// <summary>
    /// Stores configuration for a report including the report parameters that this report is generated with
    /// and a list of recipients with which the report should be emailed
    /// </summary>
    [DataContractAttribute, KnownType(typeof(ReportScheduleConfiguration))]
    public class CustomReportConfiguration : Entity
    {
        #region Public Properties

        /// <summary>
        /// Gets/sets the report configuration
        /// </summary>
        [DataMember]
        public ReportConfiguration ReportConfiguration { get; set; }

        #endregion

        #region Constructors
        
        /// <summary>
        /// Create report configuration data from a dto
        /// </summary>
        /// <param name="reportConfiguration" type="ReportConfiguration">
        ///     <para>
        ///        The transfer object
        ///     </para>
        /// </param>
        public CustomReportConfiguration(ReportConfiguration reportConfiguration)
        {
            // The entity is stored as given, with no copy and no null check.
            this.ReportConfiguration = reportConfiguration;
        }

        /// <summary>
        /// Create report config data from the custom report config data transfer object
        /// </summary>
        /// <param name="customConfiguration"></param>
        public CustomReportConfiguration(CustomReportConfigData customConfiguration)
        {
            //make self data from the source
            this.ReportConfiguration = new ReportConfiguration(customConfiguration.ReportConfiguration);
        }

        /// <summary>
        /// Do not delete, this is used by the entity framework
        /// </summary>
        private CustomReportConfiguration() { }
        #endregion

       
        #region Methods
        /// <summary>
        /// Converts this report entity into a data transfer object
        /// </summary>
        /// <returns>The report data transfer object</returns>
        public CustomReportConfigData AsCustomReportConfigData()
        {
            // Throws NullReferenceException if ReportConfiguration is null, which is the state the
            // private parameterless constructor leaves.
            return new CustomReportConfigData(ReportConfiguration.AsReportConfigData());
        }

        #endregion Public Methods
    }
}
