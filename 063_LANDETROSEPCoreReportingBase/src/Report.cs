using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Report starts the regeneration of the database when the data contracts are moved to another dll, 
    /// prevent this regeneration just add the new types you are using to the known types
    /// <seealso cref="ScheduledReportConfigData"/>
    /// </summary>
    [DataContract]
    [KnownType(typeof(ScheduledReportConfigData))]
    public class CustomReportConfigData
    {
        [DataMember]
        public ReportConfigData ReportConfiguration { get; set; }

        public CustomReportConfigData(ReportConfigData reportConfigData)
        {
            ReportConfiguration = reportConfigData;
        }

        /// <summary>
        /// Used only for serialization; it leaves ReportConfiguration null until the member is
        /// read.
        /// </summary>
        private CustomReportConfigData()
            : this(null)
        {
        }
    }

    [DataContract]
    public class DailyScheduleData
    {
        [DataMember]
        public DayOfWeek DayOfWeek {get;set;}

        [DataMember]
        public DateTime Time { get; set; }

        public DailyScheduleData(DayOfWeek dayOfWeek,DateTime time)
        {
            DayOfWeek = dayOfWeek;
            Time = time;
        }

        /// <summary>
        /// Equality and the hash use only DayOfWeek, so two schedules on the same day with
        /// different times count as equal and collapse to one entry in a set or dictionary.
        /// </summary>
        public override bool Equals(object obj)
        {
            DailyScheduleData otherData = obj as DailyScheduleData;
            if (otherData != null)
            {
                return otherData.DayOfWeek.Equals(this.DayOfWeek);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Must stay consistent with Equals: hashing Time as well would let equal objects land
            // in different buckets.
            return DayOfWeek.GetHashCode();
        }
    }

    [DataContract]
    public class GenerateReportResult
    {
        /// <summary>
        /// The private setters still let the data contract serializer fill these members on the
        /// receiving side.
        /// </summary>
        [DataMember]
        public string Guid { get; private set; }

        [DataMember]
        public int ReportTypeId { get; private set; }

        [DataMember]
        public ReportDocumentType ReportDocumentType { get; private set; }

        public GenerateReportResult(string guid, int reportTypeId, ReportDocumentType reportDocumentType)
        {
            Guid = guid;
            ReportTypeId = reportTypeId;
            ReportDocumentType = reportDocumentType;
        }
    }



    /// <summary>
    /// A report filter for asset reports by device.
    /// </summary>
    [DataContract]
    [KnownType(typeof(HardwareByDeviceFilter))]
    [KnownType(typeof(SoftwareByDeviceFilter))]
    public class AssetByDeviceFilter : ReportFilters
    {

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="xmlSource">The filter XML string source to be inflated into an instance of <see cref="AssetByDeviceFilter"/></param>
        public AssetByDeviceFilter(string xmlSource)
        {
            // Calling the virtual LoadFromXmlString from this constructor dispatches to the
            // most-derived override, so a subclass built from XML reads the XML as its own type
            // before its own constructor body runs.
            InitializeWithXml(xmlSource);
        }

        /// <summary>
        /// Helper method for init.
        /// </summary>
        /// <param name="xmlSource">The filter XML string source to be inflated into an instance of <see cref="AssetByDeviceFilter"/></param>
        private void InitializeWithXml(string xmlSource)
        {
            // Virtual dispatch: for HardwareByDeviceFilter or SoftwareByDeviceFilter this runs the
            // subclass override, not the one below.
            LoadFromXmlString(xmlSource);
        }

        /// <summary>
        /// Creates a new empty instance of <see cref="AssetByDeviceFilter"/>
        /// </summary>
        protected AssetByDeviceFilter()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="reportType">The asset report type.</param>
        /// <param name="deviceHostNames">The list of host names used for filtering.</param>
        /// <param name="reportGeneratorGuid">The report generator guid (User's guid)</param>
        protected AssetByDeviceFilter(ReportType reportType, IEnumerable<string> deviceHostNames, string reportGeneratorGuid)
            : base(reportType, default(Store.Base.SearchDateField), deviceHostNames, reportGeneratorGuid)
        {
        }



        /// <summary>
        /// <see cref="ReportFilters.AsXmlString"/>
        /// </summary>
        public override string AsXmlString()
        {
            // Serializes using the runtime type, so a subclass instance writes its own XML root
            // and members, not the base ones.
            return Utilities.WriteObjectAsXmlString(this);
        }

        public override void LoadFromXmlString(string xmlSource)
        {
            // The XML is read as this exact type, so a document written by a subclass or for
            // another report type fails to deserialize here rather than loading partially.
            AssetByDeviceFilter IncomingDataContract = Utilities.ReadObjectFromXmlString<AssetByDeviceFilter>(xmlSource);
            // When the read yields null, every current value stays as it was, so the instance
            // keeps whatever the base constructor set.
            if (IncomingDataContract != null)
            {
                FromDate = IncomingDataContract.FromDate;
                ToDate = IncomingDataContract.ToDate;
                // The set is taken by reference, not copied, so this filter and the deserialized
                // instance share one set.
                DeviceHostNames = IncomingDataContract.DeviceHostNames;
                ReportOriginatorGuid = IncomingDataContract.ReportOriginatorGuid;
                ReportType = IncomingDataContract.ReportType;
                SearchDateField = IncomingDataContract.SearchDateField;
            }
        }

        /// <summary>
        /// Each helper appends one line ending in a newline, so this yields three lines in the
        /// order devices, from-date, to-date.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            str.Append(Utilities.GetDevicesParamString(DeviceHostNames));
            str.Append(Utilities.GetFromDateParamString(FromDate));
            str.Append(Utilities.GetToDateParamString(ToDate));
            return str.ToString();
        }
    }

    /// <summary>
    /// A report filter for asset reports by group.
    /// </summary>
    [DataContract]
    [KnownType(typeof(HardwareByGroupFilter))]
    [KnownType(typeof(SoftwareByGroupFilter))]
    public class AssetByGroupFilter : GroupsReportFilters
    {

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="xmlSource">The filter XML string source to be inflated into an instance of <see cref="AssetByGroupFilter"/></param>
        public AssetByGroupFilter(string xmlSource)
        {
            // Virtual dispatch as in AssetByDeviceFilter: subclasses parse the XML as their own
            // type here.
            InitializeWithXml(xmlSource);
        }

        /// <summary>
        /// Helper method for init.
        /// </summary>
        /// <param name="xmlSource">The filter XML string source to be inflated into an instance of <see cref="AssetByGroupFilter"/></param>
        private void InitializeWithXml(string xmlSource)
        {
            LoadFromXmlString(xmlSource);
        }

        /// <summary>
        /// Creates a new empty instance of <see cref="AssetByGroupFilter"/>
        /// </summary>
        protected AssetByGroupFilter()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="reportType">The asset report type.</param>
        /// <param name="groupNames">The list of group guids used for filtering.</param>
        /// <param name="reportGeneratorGuid">The report generator guid (User's guid)</param>
        protected AssetByGroupFilter(ReportType reportType, IEnumerable<string> groupNames, string reportGeneratorGuid)
            : base(reportType, default(Store.Base.SearchDateField), null, null, groupNames, reportGeneratorGuid)
        {
        }



        /// <summary>
        /// <see cref="ReportFilters.AsXmlString"/>
        /// </summary>
        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString(this);
        }

        public override void LoadFromXmlString(string xmlSource)
        {
            // Groups is copied only in the group-based filters; the device-based ones leave it
            // untouched.
            AssetByGroupFilter IncomingDataContract = Utilities.ReadObjectFromXmlString<AssetByGroupFilter>(xmlSource);
            if (IncomingDataContract != null)
            {
                FromDate = IncomingDataContract.FromDate;
                ToDate = IncomingDataContract.ToDate;
                DeviceHostNames = IncomingDataContract.DeviceHostNames;
                ReportOriginatorGuid = IncomingDataContract.ReportOriginatorGuid;
                ReportType = IncomingDataContract.ReportType;
                SearchDateField = IncomingDataContract.SearchDateField;
                Groups = IncomingDataContract.Groups;
            }
        }

        /// <summary>
        /// Groups are resolved to display names through CsClient, so building this string may call
        /// out to the configuration service.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            str.Append(Utilities.GetGroupsParamString(Groups));
            str.Append(Utilities.GetFromDateParamString(FromDate));
            str.Append(Utilities.GetToDateParamString(ToDate));
            return str.ToString();
        }
    }

    /// <summary>
    /// A report filter for the computers summary report.
    /// </summary>
    [DataContract]
    public class ComputersSummaryFilter : GroupsReportFilters
    {

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="xmlSource">The filter XML string source to be inflated into an instance of <see cref="ComputersSummaryFilter"/></param>
        public ComputersSummaryFilter(string xmlSource)
        {
            // LoadFromXmlString is sealed here, so calling it from the constructor cannot reach a
            // further override.
            LoadFromXmlString(xmlSource);
        }

        /// <summary>
        /// Creates a new empty instance of <see cref="ComputersSummaryFilter"/>
        /// </summary>
        protected ComputersSummaryFilter()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="reportType">The report type.</param>
        /// <param name="groupNames">The list of group guids used for filtering.</param>
        /// <param name="reportGeneratorGuid">The report generator guid (User's guid)</param>
        public ComputersSummaryFilter(ReportType reportType, IEnumerable<string> groupNames, string reportGeneratorGuid)
            : base(reportType, default(Store.Base.SearchDateField), null, null, groupNames, reportGeneratorGuid)
        {
        }



        /// <summary>
        /// <see cref="ReportFilters.AsXmlString"/>
        /// </summary>
        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString(this);
        }

        public sealed override void LoadFromXmlString(string xmlSource)
        {
            ComputersSummaryFilter IncomingDataContract = Utilities.ReadObjectFromXmlString<ComputersSummaryFilter>(xmlSource);
            if (IncomingDataContract != null)
            {
                FromDate = IncomingDataContract.FromDate;
                ToDate = IncomingDataContract.ToDate;
                DeviceHostNames = IncomingDataContract.DeviceHostNames;
                ReportOriginatorGuid = IncomingDataContract.ReportOriginatorGuid;
                ReportType = IncomingDataContract.ReportType;
                SearchDateField = IncomingDataContract.SearchDateField;
                Groups = IncomingDataContract.Groups;
            }
        }

        /// <summary>
        /// Only the groups line is written; dates are loaded but left out of the text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            str.Append(Utilities.GetGroupsParamString(Groups));
            return str.ToString();
        }
    }

    /// <summary>
    /// A report filter for hardware reports by category.
    /// </summary>
    [DataContract]
    public class HardwareByCategoryFilter : GroupsReportFilters
    {

        /// <summary>
        /// Gets or sets the hardware category used for filtering.
        /// </summary>
        [DataMember]
        public HardwareCategories HardwareCategory { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xmlSource">The filter XML string source to be inflated into an instance of <see cref="HardwareByCategoryFilter"/></param>
        public HardwareByCategoryFilter(string xmlSource)
        {
            LoadFromXmlString(xmlSource);
        }

        /// <summary>
        /// Creates a new empty instance of <see cref="HardwareByCategoryFilter"/>
        /// </summary>
        protected HardwareByCategoryFilter()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="groupNames">The list of group guids used for filtering.</param>
        /// <param name="reportGeneratorGuid">The report generator guid (User's guid)</param>
        /// <param name="hardwareCategory">The hardware category used for filtering.</param>
        public HardwareByCategoryFilter(IEnumerable<string> groupNames, string reportGeneratorGuid, HardwareCategories hardwareCategory)
            : base(ReportType.HardwareByCategory, default(Store.Base.SearchDateField), null, null, groupNames, reportGeneratorGuid)
        {
            HardwareCategory = hardwareCategory;
        }



        /// <summary>
        /// <see cref="ReportFilters.AsXmlString"/>
        /// </summary>
        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString(this);
        }

        public sealed override void LoadFromXmlString(string xmlSource)
        {
            HardwareByCategoryFilter IncomingDataContract = Utilities.ReadObjectFromXmlString<HardwareByCategoryFilter>(xmlSource);
            if (IncomingDataContract != null)
            {
                FromDate = IncomingDataContract.FromDate;
                ToDate = IncomingDataContract.ToDate;
                DeviceHostNames = IncomingDataContract.DeviceHostNames;
                ReportOriginatorGuid = IncomingDataContract.ReportOriginatorGuid;
                ReportType = IncomingDataContract.ReportType;
                SearchDateField = IncomingDataContract.SearchDateField;
                Groups = IncomingDataContract.Groups;
                // The category is copied along with the shared fields; leaving it out would reset
                // a reloaded filter to the default enum value.
                HardwareCategory = IncomingDataContract.HardwareCategory;
            }
        }

        /// <summary>
        /// Two lines: groups, then the hardware category display name, which is empty for values
        /// not in the mapping.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            str.Append(Utilities.GetGroupsParamString(Groups));
            str.Append(Utilities.GetHardwareCategoryParamString(HardwareCategory));
            return str.ToString();
        }
    }

    /// <summary>
    /// A report filter for software reports by category.
    /// </summary>
    [DataContract]
    public class SoftwareByCategoryFilter : GroupsReportFilters
    {

        /// <summary>
        /// Gets or sets the software category used for filtering.
        /// </summary>
        [DataMember]
        public SoftwareCategories SoftwareCategory { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xmlSource">The filter XML string source to be inflated into an instance of <see cref="SoftwareByCategoryFilter"/></param>
        public SoftwareByCategoryFilter(string xmlSource)
        {
            LoadFromXmlString(xmlSource);
        }

        /// <summary>
        /// Creates a new empty instance of <see cref="SoftwareByCategoryFilter"/>
        /// </summary>
        protected SoftwareByCategoryFilter()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="groupNames">The list of group guids used for filtering.</param>
        /// <param name="reportGeneratorGuid">The report generator guid (User's guid)</param>
        /// <param name="softwareCategory">The software category used for filtering.</param>
        public SoftwareByCategoryFilter(IEnumerable<string> groupNames, string reportGeneratorGuid, SoftwareCategories softwareCategory)
            : base(ReportType.SoftwareByCategory, default(Store.Base.SearchDateField), null, null, groupNames, reportGeneratorGuid)
        {
            SoftwareCategory = softwareCategory;
        }



        /// <summary>
        /// <see cref="ReportFilters.AsXmlString"/>
        /// </summary>
        public override string AsXmlString()
        {
            return Utilities.WriteObjectAsXmlString(this);
        }

        public sealed override void LoadFromXmlString(string xmlSource)
        {
            SoftwareByCategoryFilter IncomingDataContract = Utilities.ReadObjectFromXmlString<SoftwareByCategoryFilter>(xmlSource);
            if (IncomingDataContract != null)
            {
                FromDate = IncomingDataContract.FromDate;
                ToDate = IncomingDataContract.ToDate;
                DeviceHostNames = IncomingDataContract.DeviceHostNames;
                ReportOriginatorGuid = IncomingDataContract.ReportOriginatorGuid;
                ReportType = IncomingDataContract.ReportType;
                SearchDateField = IncomingDataContract.SearchDateField;
                Groups = IncomingDataContract.Groups;
                // Same as the hardware filter: the category must be copied or it is lost on
                // reload.
                SoftwareCategory = IncomingDataContract.SoftwareCategory;
            }
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            str.Append(Utilities.GetGroupsParamString(Groups));
            str.Append(Utilities.GetSoftwareCategoryParamString(SoftwareCategory));
            return str.ToString();
        }
    }

    /// <summary>
    /// A report filter for hardware reports by device.
    /// </summary>
    [DataContract]
    public class HardwareByDeviceFilter : AssetByDeviceFilter
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceHostNames">The list of host names used for filtering.</param>
        /// <param name="reportGeneratorGuid">The report generator guid (User's guid)</param>
        public HardwareByDeviceFilter(IEnumerable<string> deviceHostNames, string reportGeneratorGuid)
            : base(ReportType.HardwareByDevice, deviceHostNames, reportGeneratorGuid)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="xmlSource">The filter XML string source to be inflated into an instance of <see cref="HardwareByDeviceFilter"/></param>
        public HardwareByDeviceFilter(string xmlSource)
            : base(xmlSource)
        {
        }

        /// <summary>
        /// Creates a new empty instance of <see cref="HardwareByDeviceFilter"/>
        /// </summary>
        protected HardwareByDeviceFilter()
            : base()
        {
        }



        /// <summary>
        /// Overrides the base load so the XML is read as HardwareByDeviceFilter, matching the root
        /// that AsXmlString writes for this type.
        /// </summary>
        public override void LoadFromXmlString(string xmlSource)
        {
            HardwareByDeviceFilter IncomingDataContract = Utilities.ReadObjectFromXmlString<HardwareByDeviceFilter>(xmlSource);
            if (IncomingDataContract != null)
            {
                FromDate = IncomingDataContract.FromDate;
                ToDate = IncomingDataContract.ToDate;
                DeviceHostNames = IncomingDataContract.DeviceHostNames;
                ReportOriginatorGuid = IncomingDataContract.ReportOriginatorGuid;
                ReportType = IncomingDataContract.ReportType;
                SearchDateField = IncomingDataContract.SearchDateField;
            }
        }

        /// <summary>
        /// Unlike the base class, only the devices line is written; the dates are left out.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            str.Append(Utilities.GetDevicesParamString(DeviceHostNames));
            return str.ToString();
        }
    }

    /// <summary>
    /// A report filter for hardware reports by group.
    /// </summary>
    [DataContract]
    public class HardwareByGroupFilter : AssetByGroupFilter
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="groupNames">The list of groups used for filtering.</param>
        /// <param name="reportGeneratorGuid">The report generator guid (User's guid)</param>
        public HardwareByGroupFilter(IEnumerable<string> groupNames, string reportGeneratorGuid)
            : base(ReportType.HardwareByGroup, groupNames, reportGeneratorGuid)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="xmlSource">The filter XML string source to be inflated into an instance of <see cref="HardwareByGroupFilter"/></param>
        public HardwareByGroupFilter(string xmlSource)
            : base(xmlSource)
        {
        }

        /// <summary>
        /// Creates a new empty instance of <see cref="HardwareByGroupFilter"/>
        /// </summary>
        protected HardwareByGroupFilter()
            : base()
        {
        }



        /// <summary>
        /// Reads the XML as HardwareByGroupFilter, matching the root this subclass writes.
        /// </summary>
        public override void LoadFromXmlString(string xmlSource)
        {
            HardwareByGroupFilter IncomingDataContract = Utilities.ReadObjectFromXmlString<HardwareByGroupFilter>(xmlSource);
            if (IncomingDataContract != null)
            {
                FromDate = IncomingDataContract.FromDate;
                ToDate = IncomingDataContract.ToDate;
                DeviceHostNames = IncomingDataContract.DeviceHostNames;
                ReportOriginatorGuid = IncomingDataContract.ReportOriginatorGuid;
                ReportType = IncomingDataContract.ReportType;
                SearchDateField = IncomingDataContract.SearchDateField;
                Groups = IncomingDataContract.Groups;
            }
        }

        /// <summary>
        /// Only the groups line; the base class also adds date lines.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            str.Append(Utilities.GetGroupsParamString(Groups));
            return str.ToString();
        }
    }

    /// <summary>
    /// A report filter for software reports by device.
    /// </summary>
    [DataContract]
    public class SoftwareByDeviceFilter : AssetByDeviceFilter
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceHostNames">The list of host names used for filtering.</param>
        /// <param name="reportGeneratorGuid">The report generator guid (User's guid)</param>
        public SoftwareByDeviceFilter(IEnumerable<string> deviceHostNames, string reportGeneratorGuid)
            : base(ReportType.SoftwareByDevice, deviceHostNames, reportGeneratorGuid)
        {
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="xmlSource">The filter XML string source to be inflated into an instance of <see cref="SoftwareByDeviceFilter"/></param>
        public SoftwareByDeviceFilter(string xmlSource)
            : base(xmlSource)
        {
        }

        /// <summary>
        /// Creates a new empty instance of <see cref="SoftwareByDeviceFilter"/>
        /// </summary>
        protected SoftwareByDeviceFilter()
            : base()
        {
        }



        /// <summary>
        /// Reads the XML as SoftwareByDeviceFilter, matching the root this subclass writes.
        /// </summary>
        public override void LoadFromXmlString(string xmlSource)
        {
            SoftwareByDeviceFilter IncomingDataContract = Utilities.ReadObjectFromXmlString<SoftwareByDeviceFilter>(xmlSource);
            if (IncomingDataContract != null)
            {
                FromDate = IncomingDataContract.FromDate;
                ToDate = IncomingDataContract.ToDate;
                DeviceHostNames = IncomingDataContract.DeviceHostNames;
                ReportOriginatorGuid = IncomingDataContract.ReportOriginatorGuid;
                ReportType = IncomingDataContract.ReportType;
                SearchDateField = IncomingDataContract.SearchDateField;
            }
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            str.Append(Utilities.GetDevicesParamString(DeviceHostNames));
            return str.ToString();
        }
    }

    /// <summary>
    /// A report filter for software reports by group.
    /// </summary>
    [DataContract]
    public class SoftwareByGroupFilter : AssetByGroupFilter
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="groupNames">The list of groups used for filtering.</param>
        /// <param name="reportGeneratorGuid">The report generator guid (User's guid)</param>
        public SoftwareByGroupFilter(IEnumerable<string> groupNames, string reportGeneratorGuid)
            : base(ReportType.SoftwareByGroup, groupNames, reportGeneratorGuid)
        {
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="xmlSource">The filter XML string source to be inflated into an instance of <see cref="SoftwareByGroupFilter"/></param>
        public SoftwareByGroupFilter(string xmlSource)
            : base(xmlSource)
        {
        }

        /// <summary>
        /// Creates a new empty instance of <see cref="SoftwareByGroupFilter"/>
        /// </summary>
        protected SoftwareByGroupFilter()
            : base()
        {
        }



        /// <summary>
        /// Reads the XML as SoftwareByGroupFilter, matching the root this subclass writes.
        /// </summary>
        public override void LoadFromXmlString(string xmlSource)
        {
            SoftwareByGroupFilter IncomingDataContract = Utilities.ReadObjectFromXmlString<SoftwareByGroupFilter>(xmlSource);
            if (IncomingDataContract != null)
            {
                FromDate = IncomingDataContract.FromDate;
                ToDate = IncomingDataContract.ToDate;
                DeviceHostNames = IncomingDataContract.DeviceHostNames;
                ReportOriginatorGuid = IncomingDataContract.ReportOriginatorGuid;
                ReportType = IncomingDataContract.ReportType;
                SearchDateField = IncomingDataContract.SearchDateField;
                Groups = IncomingDataContract.Groups;
            }
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            str.Append(Utilities.GetGroupsParamString(Groups));
            return str.ToString();
        }
    }


 

    /// <summary>
    /// An updates report filter specific to installed updates only.
    /// </summary>
    [DataContract]
    public class InstalledUpdatesByDeviceFilter : UpdatesByDeviceFilter
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="startDate">The start date used for filtering.</param>
        /// <param name="endDate">The end date used for filtering.</param>
        /// <param name="reportOriginatorGuid">The unique identifier of the user creating the report.</param>
        /// <param name="hostNames">The device or list of host names used for filtering.</param>
        public InstalledUpdatesByDeviceFilter(DateTime startDate, DateTime endDate, String reportOriginatorGuid, IEnumerable<String> hostNames)
            : base(ReportType.InstalledUpdatesByDevice, Store.Base.SearchDateField.InstalledDate, Store.Base.PatchStatus.Installed, startDate, endDate, hostNames, reportOriginatorGuid)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="xmlSource">The filter XML string source to be inflated into an instance of <see cref="InstalledUpdatesByDeviceFilter"/></param>
        public InstalledUpdatesByDeviceFilter(string xmlSource)
            : base(xmlSource)
        {
        }

        /// <summary>
        /// Creates a new empty instance of <see cref="InstalledUpdatesByDeviceFilter"/>
        /// </summary>
        protected InstalledUpdatesByDeviceFilter()
            : base()
        {
        }



        /// <summary>
        /// Reads the XML as InstalledUpdatesByDeviceFilter; only these seven shared fields are copied
        /// across.
        /// </summary>
        public override void LoadFromXmlString(string xmlSource)
        {
            InstalledUpdatesByDeviceFilter IncomingDataContract = Utilities.ReadObjectFromXmlString<InstalledUpdatesByDeviceFilter>(xmlSource);
            if (IncomingDataContract != null)
            {
                PatchStatus = IncomingDataContract.PatchStatus;
                FromDate = IncomingDataContract.FromDate;
                ToDate = IncomingDataContract.ToDate;
                DeviceHostNames = IncomingDataContract.DeviceHostNames;
                ReportOriginatorGuid = IncomingDataContract.ReportOriginatorGuid;
                ReportType = IncomingDataContract.ReportType;
                SearchDateField = IncomingDataContract.SearchDateField;
            }
        }

        /// <summary>
        /// Three lines: devices, from-date, to-date, each ending in a newline.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder(string.Empty);
            str.Append(Utilities.GetDevicesParamString(DeviceHostNames));
            str.Append(Utilities.GetFromDateParamString(FromDate));
            str.Append(Utilities.GetToDateParamString(ToDate));
            return str.ToString();
        }
    }


    [DataContract]
    public class ReportInfo
    {
        /// <summary>
        /// Gets or sets the Report Document Type
        /// </summary>
        [DataMember]
        public ReportDocumentType ReportDocumentType { get; set; }

        /// <summary>
        /// Gets the size of the report in bytes.
        /// </summary>
        public long SizeInBytes
        {
            // Throws NullReferenceException when Report is null; it is not a DataMember, so it is
            // recomputed from the byte array on each side of the wire.
            get
            {
                return Report.Length;
            }
        }

        /// <summary>
        /// Gets or sets a byte array containing the report
        /// </summary>
        [DataMember]
        public byte[] Report { get; set; }

        /// <summary>
        /// Gets or sets the report type
        /// </summary>
        [DataMember]
        public ReportType ReportType { get; set; }

        /// <summary>
        /// Gets or sets the date of the report was generated
        /// </summary>
        [DataMember]
        public DateTime DateGenerated { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="reportDocumentType"></param>
        /// <param name="report"></param>
        public ReportInfo(ReportDocumentType reportDocumentType, byte[] report)
        {
            ReportDocumentType = reportDocumentType;
            Report = report;
        }
    }

    [DataContract]
    public class Report
    {
        [DataMember]
        public string Guid { get; set; }

        [DataMember]
        public DateTime DateGenerated { get; set; }

        [DataMember]
        public string FilePath { get; set; }

        [DataMember]
        public ReportConfigData ReportConfiguration { get; set; }

        public Report(ReportConfigData reportConfig, string reportGuid, string filePath, DateTime dateGenerated)
        {
            Guid = reportGuid;
            DateGenerated = dateGenerated;
            FilePath = filePath;
            ReportConfiguration = reportConfig;
        }

        /// <summary>
        /// Parameterless constructor for serialization; it starts with a null configuration, empty
        /// strings and DateTime.MinValue until members are filled in.
        /// </summary>
        private Report()
            : this(null, string.Empty, string.Empty, DateTime.MinValue)
        {

        }
    }
}
