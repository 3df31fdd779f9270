/*
 * Holds network patch status report filters: a date range and device host names, searched by scan
 * date, with the report type fixed to NetworkPatchStatus by the full constructor. The XML
 * constructor deserializes a temporary instance and copies its fields onto this one, because a
 * constructor cannot swap in another object. ToString emits only the two dates.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    [DataContract]
    public class NetworkPatchReportFilters : ReportFilters
    {
        public NetworkPatchReportFilters( System.DateTime fromDate, System.DateTime toDate, IEnumerable<string> deviceHostNames, string reportOriginatorGuid ):
            base( ReportType.NetworkPatchStatus, SearchDateField.ScanDate, fromDate, toDate, deviceHostNames, reportOriginatorGuid )
        {
        }

        public NetworkPatchReportFilters( string xmlSource )
        {
            LoadFromXmlString( xmlSource );
        }

        protected NetworkPatchReportFilters(){}

        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString( this );
        }

        /// <summary>
        /// Sealed, so the XML constructor runs this method even for a subclass. If deserialization
        /// yields null, nothing is copied and DeviceHostNames keeps the null left by the
        /// parameterless base constructor.
        /// </summary>
        public sealed override void LoadFromXmlString( string xmlSource )
        {
            NetworkPatchReportFilters filter = Utilities.ReadObjectFromXmlString<NetworkPatchReportFilters>( xmlSource );
            if ( filter != null )
            {
                this.FromDate = filter.FromDate;
                this.ToDate = filter.ToDate;
                this.DeviceHostNames = filter.DeviceHostNames;
                this.ReportOriginatorGuid = filter.ReportOriginatorGuid;
                this.ReportType = filter.ReportType;
            }
        }

        public override string ToString()
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder( "" );
            str.Append( Utilities.GetFromDateParamString( this.FromDate ) );
            str.Append( Utilities.GetToDateParamString( this.ToDate ) );
            return str.ToString();
        }
    }
}
