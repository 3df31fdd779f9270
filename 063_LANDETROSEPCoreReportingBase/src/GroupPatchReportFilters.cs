/*
 * Holds report filters that select by groups and a date range, always searching on scan date, and
 * moves them to and from XML. An instance comes either from the full constructor or from an XML
 * string. The XML string is deserialized into a temporary object, whose fields are then copied
 * onto this one, since a constructor cannot replace the object it builds. ToString renders the
 * groups and both dates as parameter text.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    [DataContract]
    [KnownType( typeof( GroupPatchReportFilters ) )]
    [KnownType( typeof( UpdatesBySeverityFilter ) )]
    [KnownType( typeof( ComputersSummaryFilter ) )]
    [KnownType( typeof( AssetByGroupFilter ) )]
    [KnownType( typeof( SoftwareByCategoryFilter ) )]
    [KnownType( typeof( HardwareByCategoryFilter ) )]
    public class GroupPatchReportFilters : GroupsReportFilters
    {
        /// <summary>
        /// Fixes the search field to ScanDate. Groups come before the originator GUID in the base
        /// call, the reverse of this constructor's parameter order.
        /// </summary>
        public GroupPatchReportFilters( ReportType reportType, System.DateTime fromDate, System.DateTime toDate, string reportOriginatorGuid, IEnumerable<string> groups ):
            base( reportType, SearchDateField.ScanDate, fromDate, toDate, groups, reportOriginatorGuid )
        {
        }

        public GroupPatchReportFilters( string xmlSource )
        {
            LoadFromXmlString( xmlSource );
        }

        protected GroupPatchReportFilters(){}

        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString( this );
        }

        /// <summary>
        /// Being sealed, this is the method the XML constructor runs for this type and for any
        /// subclass. A null result copies nothing and leaves the object as the parameterless
        /// constructor left it.
        /// </summary>
        public sealed override void LoadFromXmlString( string xmlSource )
        {
            GroupPatchReportFilters filter = Utilities.ReadObjectFromXmlString<GroupPatchReportFilters>( xmlSource );
            if ( filter != null )
            {
                this.FromDate = filter.FromDate;
                this.ToDate = filter.ToDate;
                this.DeviceHostNames = filter.DeviceHostNames;
                this.ReportOriginatorGuid = filter.ReportOriginatorGuid;
                this.ReportType = filter.ReportType;
                this.Groups = filter.Groups;
            }
        }

        public override string ToString()
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder( "" );
            str.Append( Utilities.GetGroupsParamString( this.Groups ) );
            str.Append( Utilities.GetFromDateParamString( this.FromDate ) );
            str.Append( Utilities.GetToDateParamString( this.ToDate ) );
            return str.ToString();
        }
    }
}
