using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.Data;

namespace LANDETRO.SEP.Core.Reporting.Dal
{
    /// <summary>
    /// Encapsulates all the information required for a specific generated report which is retrieved
    /// from the database
    /// </summary>
    [DataContractAttribute]
    [Table("GeneratedReports")]
    public class ReportDocument : Entity
    {
        #region Properties

        /// <summary>
        /// Gets the guid of this report. This value will be assigned from the report configuration
        /// guid.
        /// </summary>
        [DataMember]
        public string Guid { get; set; }

        /// <summary>
        /// Gets/Sets the date that this report was generated
        /// </summary>
        [DataMember]
        public DateTime DateGenerated { get; set; }

        /// <summary>
        /// Gets/Sets the full path to this report, including the file name of the report
        /// </summary>
        [DataMember]
        public string FilePath { get; set; }
         

        /// <summary>
        /// Gets/sets the report configuration that is associated to this report
        /// </summary>
        [DataMember]
        public ReportConfiguration ReportConfiguration { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new report entity
        /// </summary>
        /// <param name="guid">Report guid</param>
        /// <param name="filePath">Path to report file</param>
        public ReportDocument(string guid, string filePath, ReportConfiguration reportCongfig)
        {
            // The caller supplies the guid; it is not checked against reportCongfig.Guid.
            this.Guid = guid;
            // Local server time, not UTC, so comparing with UTC schedule values needs a
            // conversion.
            this.DateGenerated = DateTime.Now;
            // Stored as given.
            this.FilePath = filePath;
            // May be null, which the private constructor passes and which makes AsReport throw.
            this.ReportConfiguration = reportCongfig;
        }



        /// <summary>
        /// Recreate this report from the data transfer object for this report
        /// </summary>
        /// <param name="source"></param>
        public ReportDocument(Report source)
        {
            // Null input is reported as a creation failure instead of a NullReferenceException.
            if (source == null)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.CreateReportObjectFailed);
            }

            // The source's timestamp is kept instead of taking the current time.
            this.DateGenerated = source.DateGenerated;
            // Stored as given.
            this.FilePath = source.FilePath;
            // Stored as given.
            this.Guid = source.Guid;
            // Throws CastingReportConfigDataFailed if the source has no configuration.
            this.ReportConfiguration = new ReportConfiguration(source.ReportConfiguration);
        }

        /// <summary>
        /// Do not remove, This is used by the entity framework, we need to define the values here
        /// in order to avid null pointer exception
        /// </summary>
        private ReportDocument() : this(string.Empty, string.Empty, null) { }


        #endregion Constructors  

        #region Methods
        /// <summary>
        /// Converts this report entity into a data transfer object
        /// </summary>
        /// <returns>The report data transfer object</returns>
        public Report AsReport()
        {
            // Throws NullReferenceException when ReportConfiguration is null.
            return new Report(
                    ReportConfiguration.AsReportConfigData(),
                    Guid,
                    FilePath,
                    DateGenerated);
        }

        #endregion Public Methods
    }
}
