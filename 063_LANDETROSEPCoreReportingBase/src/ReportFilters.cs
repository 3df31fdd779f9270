/*
 * Abstract base for every report filter. It stores the report type, the date field to search, an
 * optional date range, a set of device host names and the GUID of whoever originated the report.
 * The known type list names the derived filters, so the data contract serializer can write and
 * read them wherever a ReportFilters is declared. Subclasses supply the XML round trip through
 * AsXmlString and LoadFromXmlString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.Antivirus;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    [DataContract]
    [KnownType( typeof( NetworkPatchReportFilters ) )]
    [KnownType( typeof( UpdatesByDeviceFilter ) )]
    [KnownType( typeof(AssetByDeviceFilter))]
    [KnownType( typeof(LastScanDateFilter) )]
    [KnownType( typeof(MalwareFilter))]
    [KnownType( typeof(DeviceMalwareFilter) )]
    [KnownType( typeof(DetectedMalwareFilter) )]
    [KnownType( typeof(HardwareDeviceUsageSummaryFilter) )]
    [KnownType( typeof(AllHardwareDevicesByDeviceFilter) )]
    [KnownType( typeof(HardwareUsageInGroupFilter) )]
    [KnownType( typeof( HardwareDeviceUsageInDeviceFilter ) )]
    [KnownType( typeof(AllHardwareDevicesByGroupFilter) )]
    [KnownType( typeof(EncryptionAlertsByDeviceFilter) )]
    [KnownType( typeof(EncryptionAlertsAttachedToGroupFilter) )]
    [KnownType( typeof(EPCDetailedReportFilter) )]
    [KnownType( typeof( GroupsReportFilters ) )]
    public abstract class ReportFilters
    {
        public abstract string AsXmlString();
        public abstract void LoadFromXmlString( string xmlSource );

        [DataMember]
        public SearchDateField SearchDateField { get; set; }

        [DataMember]
        public ReportType ReportType { get; set; }

        [DataMember]
        public DateTime? FromDate { get; set; }

        [DataMember]
        public DateTime? ToDate { get; set; }

        [DataMember]
        public HashSet<string> DeviceHostNames { get; set; }

        [DataMember]
        public string ReportOriginatorGuid { get; set; }

        /// <summary>
        /// Rejects a null or empty originator GUID before assigning anything. Host names go into an
        /// ordinal, case-sensitive set, so ["pc1", "PC1", "pc1"] becomes two entries. Null host
        /// names give an empty set instead.
        /// </summary>
        public ReportFilters( ReportType reportType, SearchDateField searchDateField, DateTime? fromDate, DateTime? toDate, IEnumerable<string> deviceHostNames, string reportOriginatorGuid )
        {            
            if ( string.IsNullOrEmpty( reportOriginatorGuid ) )
                throw new SEPReportingServiceException( ReportingServiceErrorType.InvalidOriginatorGuid );

            this.ReportType = reportType;
            this.SearchDateField = searchDateField;
            this.FromDate = fromDate;
            this.ToDate = toDate;
            this.ReportOriginatorGuid = reportOriginatorGuid;
            this.DeviceHostNames = deviceHostNames != null ?
                                   new HashSet<string>( deviceHostNames, StringComparer.Ordinal ) :
                                   new HashSet<string>( StringComparer.Ordinal );
        }

        /// <summary>
        /// Overload for filters with no date range: both dates become null.
        /// </summary>
        public ReportFilters( ReportType reportType, SearchDateField searchDateField, IEnumerable<string> deviceHostNames, string reportOriginatorGuid ):
            this( reportType, searchDateField, null, null, deviceHostNames, reportOriginatorGuid ){}

        /// <summary>
        /// Also leaves both dates null, and starts with an empty host name set.
        /// </summary>
        public ReportFilters( ReportType reportType, SearchDateField searchDateField, string reportOriginatorGuid ) :
            this( reportType, searchDateField, null, null, Enumerable.Empty<string>(), reportOriginatorGuid ) { }

        /// <summary>
        /// Used by the XML constructors of subclasses. It skips the GUID check and leaves
        /// DeviceHostNames null until the fields are loaded.
        /// </summary>
        protected ReportFilters() {}
    }
}
