/*
 * Declares patch update filters in two families. One is per-device filters, built on ReportFilters
 * and carrying a patch status; the other is the installed and missing variants of the severity
 * filter, which select by groups. Each concrete class fixes its report type, search date field and
 * patch status in its public constructor. Each reloads from XML by deserializing a temporary
 * object of its own type and copying the fields onto itself. The XML constructors of the derived
 * classes pass through the base constructor, whose virtual LoadFromXmlString call reaches the
 * derived override.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    [DataContract]
    [KnownType( typeof( MissingUpdatesByDeviceFilter ) )]
    [KnownType( typeof( InstalledUpdatesByDeviceFilter ) )]
    public class UpdatesByDeviceFilter : ReportFilters
    {
        /// <summary>
        /// Indicates which patch state the report covers; the missing-updates subclass passes
        /// PatchStatus.Missing.
        /// </summary>
        [DataMember]
        public PatchStatus PatchStatus { get; set; }

        public UpdatesByDeviceFilter( ReportType reportType, SearchDateField searchDateField, PatchStatus patchStatus, DateTime fromDate, DateTime toDate, IEnumerable<string> deviceHostNames, string reportOriginatorGuid )
            : base( reportType, searchDateField, fromDate, toDate, deviceHostNames, reportOriginatorGuid )
        {
            this.PatchStatus = patchStatus;
        }

        public UpdatesByDeviceFilter( string xmlSource )
        {
            // LoadFromXmlString is virtual. When this runs as the base constructor of a subclass,
            // the subclass override does the loading, before the subclass constructor body runs.
            this.InitializeWithXml( xmlSource );
        }

        private void InitializeWithXml( string xmlSource )
        {
            this.LoadFromXmlString( xmlSource );
        }

        protected UpdatesByDeviceFilter() { }

        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString( this );
        }

        /// <summary>
        /// PatchStatus is copied from the XML along with the other fields.
        /// </summary>
        public override void LoadFromXmlString( string xmlSource )
        {
            UpdatesByDeviceFilter filter = Utilities.ReadObjectFromXmlString<UpdatesByDeviceFilter>( xmlSource );
            // On a null result nothing changes, and the object keeps the defaults of the
            // parameterless base constructor, including a null DeviceHostNames.
            if ( filter != null )
            {
                this.PatchStatus = filter.PatchStatus;
                this.FromDate = filter.FromDate;
                this.ToDate = filter.ToDate;
                this.DeviceHostNames = filter.DeviceHostNames;
                this.ReportOriginatorGuid = filter.ReportOriginatorGuid;
                this.ReportType = filter.ReportType;
                this.SearchDateField = filter.SearchDateField;
            }
        }

        /// <summary>
        /// Renders the devices, then the start date, then the end date; PatchStatus and ReportType
        /// are not part of the text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder( "" );
            str.Append( Utilities.GetDevicesParamString( this.DeviceHostNames ) );
            str.Append( Utilities.GetFromDateParamString( this.FromDate ) );
            str.Append( Utilities.GetToDateParamString( this.ToDate ) );
            return str.ToString();
        }
    }

    [DataContract]
    public class MissingUpdatesByDeviceFilter : UpdatesByDeviceFilter
    {
        /// <summary>
        /// Fixes the report type to MissingUpdatesByDevice, searching by scan date with
        /// PatchStatus.Missing. The host names come last in this constructor but before the
        /// originator GUID in the base call.
        /// </summary>
        public MissingUpdatesByDeviceFilter( DateTime startDate, DateTime endDate, string reportOriginatorGuid, IEnumerable<string> hostNames ) :
            base( ReportType.MissingUpdatesByDevice, SearchDateField.ScanDate, PatchStatus.Missing, startDate, endDate, hostNames, reportOriginatorGuid ) { }
        /// <summary>
        /// Reaches the base XML constructor, whose virtual call runs the override below, so the XML
        /// is read as a MissingUpdatesByDeviceFilter.
        /// </summary>
        public MissingUpdatesByDeviceFilter( string xmlSource ) : base( xmlSource ) { }
        protected MissingUpdatesByDeviceFilter() { }

        public override void LoadFromXmlString( string xmlSource )
        {
            MissingUpdatesByDeviceFilter filter = Utilities.ReadObjectFromXmlString<MissingUpdatesByDeviceFilter>( xmlSource );
            if ( filter != null )
            {
                this.FromDate = filter.FromDate;
                this.ToDate = filter.ToDate;
                this.DeviceHostNames = filter.DeviceHostNames;
                this.ReportOriginatorGuid = filter.ReportOriginatorGuid;
                this.ReportType = filter.ReportType;
                this.SearchDateField = filter.SearchDateField;
            }
        }

        /// <summary>
        /// Uses the same output order as the base class: devices, then start date, then end date.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder( "" );            
            str.Append( Utilities.GetDevicesParamString( this.DeviceHostNames ) );
            str.Append( Utilities.GetFromDateParamString( this.FromDate ) );
            str.Append( Utilities.GetToDateParamString( this.ToDate ) );
            return str.ToString();
        }
    }

    [DataContract]
    public class InstalledUpdatesBySeverityFilter : UpdatesBySeverityFilter
    {
        /// <summary>
        /// Differs from the missing variant below by searching on the installed date rather than
        /// the scan date, and by using PatchStatus.Installed.
        /// </summary>
        public InstalledUpdatesBySeverityFilter( DateTime startingDate, DateTime endingDate, string reportOriginatorGuid, IEnumerable<string> groups ):
            base( ReportType.InstalledUpdatesBySeverity, SearchDateField.InstalledDate, PatchStatus.Installed, startingDate, endingDate, reportOriginatorGuid, groups ) { }
        /// <summary>
        /// Goes through the XML constructor of UpdatesBySeverityFilter, whose virtual call lands in
        /// the override below.
        /// </summary>
        public InstalledUpdatesBySeverityFilter( string xmlSource ) : base( xmlSource ) { }
        protected InstalledUpdatesBySeverityFilter() { }

        /// <summary>
        /// This override also copies DeviceHostNames and PatchStatus.
        /// </summary>
        public override void LoadFromXmlString( string xmlSource )
        {
            InstalledUpdatesBySeverityFilter filter = Utilities.ReadObjectFromXmlString<InstalledUpdatesBySeverityFilter>( xmlSource );
            if ( filter != null )
            {
                this.FromDate = filter.FromDate;
                this.ToDate = filter.ToDate;
                this.DeviceHostNames = filter.DeviceHostNames;
                this.ReportOriginatorGuid = filter.ReportOriginatorGuid;
                this.ReportType = filter.ReportType;
                this.SearchDateField = filter.SearchDateField;
                this.PatchStatus = filter.PatchStatus;
                this.Groups = filter.Groups;
            }
        }

        /// <summary>
        /// Emits the groups, start date and end date; host names and patch status are left out.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder( "" );
            str.Append( Utilities.GetGroupsParamString( this.Groups ) );
            str.Append( Utilities.GetFromDateParamString( this.FromDate ) );
            str.Append( Utilities.GetToDateParamString( this.ToDate ) );
            return str.ToString();
        }
    }

    [DataContract]
    public class MissingUpdatesBySeverityFilter : UpdatesBySeverityFilter
    {
        /// <summary>
        /// Fixes the report type to MissingUpdatesBySeverity, with scan date and
        /// PatchStatus.Missing. The groups are forwarded as the base constructor's last argument.
        /// </summary>
        public MissingUpdatesBySeverityFilter( DateTime startingDate, DateTime endingDate, string reportOriginatorGuid, IEnumerable<string> groups ) :
            base( ReportType.MissingUpdatesBySeverity, SearchDateField.ScanDate, PatchStatus.Missing, startingDate, endingDate, reportOriginatorGuid, groups ) { }
        /// <summary>
        /// As with the installed variant, the base XML constructor dispatches to this class's
        /// LoadFromXmlString.
        /// </summary>
        public MissingUpdatesBySeverityFilter( string xmlSource ) : base( xmlSource ) { }
        protected MissingUpdatesBySeverityFilter() { }

        /// <summary>
        /// PatchStatus is restored here along with the other fields.
        /// </summary>
        public override void LoadFromXmlString( string xmlSource )
        {
            MissingUpdatesBySeverityFilter filter = Utilities.ReadObjectFromXmlString<MissingUpdatesBySeverityFilter>( xmlSource );
            if ( filter != null )
            {
                this.PatchStatus = filter.PatchStatus;
                this.FromDate = filter.FromDate;
                this.ToDate = filter.ToDate;
                this.DeviceHostNames = filter.DeviceHostNames;
                this.ReportOriginatorGuid = filter.ReportOriginatorGuid;
                this.ReportType = filter.ReportType;
                this.SearchDateField = filter.SearchDateField;
                this.Groups = filter.Groups;
            }
        }

        /// <summary>
        /// Gives the same output as the installed variant: groups, then start date, then end date.
        /// </summary>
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
