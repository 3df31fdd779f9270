using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Encapsulates all the reporting event argument passed
    /// when the report scheduler fires a notification event.
    ///
    /// This class provides the multitenant context which
    /// might contain the report configuration needed when sending
    /// email immediately.
    /// </summary>
    [DataContract]
    public partial class ReportingEventArgs : EventArgs
    {
        /// <summary>
        /// The private fields carry DataMember, so serialization uses the fields and not the
        /// properties. Renaming a field changes the wire contract.
        /// </summary>
        [DataMember]
        private string reportGuid;

        [DataMember]
        private string tenantName;

        /// <summary>
        /// This can be null when the two-argument constructor is used. Receivers must handle a
        /// missing configuration.
        /// </summary>
        [DataMember]
        private CustomReportConfigData reportData;

        /// <summary>
        /// The Report Guid.
        /// </summary>
        public string ReportGuid
        {
            get
            {
                return this.reportGuid;
            }

            set
            {
                this.reportGuid = value;
            }
        }

        public string TenantName
        {
            get
            {
                return this.tenantName;
            }

            set
            {
                this.tenantName = value;
            }
        }

        public CustomReportConfigData ReportData
        {
            get
            {
                return this.reportData;
            }

            set
            {
                this.reportData = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportingEventArgs"/> class.
        /// </summary>
        /// <param name="reportGuid">The report unique identifier.</param>
        /// <param name="tenantName">Name of the tenant.</param>
        public ReportingEventArgs(string reportGuid, string tenantName)
            : this(reportGuid, tenantName, reportConfigData: null)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportingEventArgs"/> class.
        /// </summary>
        /// <param name="reportGuid">The report unique identifier.</param>
        /// <param name="tenantName">Name of the tenant.</param>
        /// <param name="reportConfigData">The report configuration.</param>
        public ReportingEventArgs(string reportGuid, string tenantName, CustomReportConfigData reportConfigData)
        {
            // This goes through the property setters, which only store the value. No null or
            // format checks are made.
            this.ReportGuid = reportGuid;
            this.TenantName = tenantName;
            this.ReportData = reportConfigData;
        }
    }
}
