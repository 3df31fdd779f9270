/*
 * Holds group-based update filters by severity together with a patch status, and serves as the
 * base of the installed and missing variants. The XML constructor calls LoadFromXmlString through
 * a private helper. Since that method is virtual, a derived class's override does the loading when
 * this constructor runs for that class.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    [DataContract]
    [KnownType( typeof( InstalledUpdatesBySeverityFilter ) )]
    [KnownType( typeof( MissingUpdatesBySeverityFilter ) )]
    public class UpdatesBySeverityFilter : GroupsReportFilters
    {        
        [DataMember]
        public PatchStatus PatchStatus { get; set; }

        /// <summary>
        /// The caller chooses the report type, search field and status. The base receives the
        /// groups ahead of the originator GUID.
        /// </summary>
        public UpdatesBySeverityFilter( ReportType reportType, SearchDateField searchDateField, PatchStatus patchStatus, System.DateTime fromDate, System.DateTime toDate, string reportOriginatorGuid, IEnumerable<string> groups )
            : base( reportType, searchDateField, fromDate, toDate, groups, reportOriginatorGuid )
        {            
            this.PatchStatus = patchStatus;
        }

        public UpdatesBySeverityFilter( string xmlSource )
        {
            this.InitializeWithXml( xmlSource );
        }

        private void InitializeWithXml( string xmlSource )
        {
            this.LoadFromXmlString( xmlSource );
        }

        protected UpdatesBySeverityFilter(){}

        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString( this );
        }

        /// <summary>
        /// Copies the dates, originator GUID, report type, search field, status and groups from the
        /// deserialized object; a null result leaves this instance unchanged.
        /// </summary>
        public override void LoadFromXmlString( string xmlSource )
        {
            UpdatesBySeverityFilter filter = Utilities.ReadObjectFromXmlString<UpdatesBySeverityFilter>( xmlSource );
            if ( filter != null )
            {
                this.FromDate = filter.FromDate;
                this.ToDate = filter.ToDate;
                this.ReportOriginatorGuid = filter.ReportOriginatorGuid;
                this.ReportType = filter.ReportType;
                this.SearchDateField = filter.SearchDateField;
                this.PatchStatus = filter.PatchStatus;
                this.Groups = filter.Groups;
            }
        }

        /// <summary>
        /// Unlike the installed and missing variants, this also emits the host names, between the
        /// groups and the dates.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder( "" );
            str.Append( Utilities.GetGroupsParamString( this.Groups ) );
            str.Append( Utilities.GetDevicesParamString( this.DeviceHostNames ) );
            str.Append( Utilities.GetFromDateParamString( this.FromDate ) );
            str.Append( Utilities.GetToDateParamString( this.ToDate ) );
            return str.ToString();
        }
    }
}
