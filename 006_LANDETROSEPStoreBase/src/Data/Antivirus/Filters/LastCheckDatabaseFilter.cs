namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Last Check Database filter.
    /// </summary>
    [DataContract]
    public class LastCheckDatabaseFilter : AntivirusFilterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LastCheckDatabaseFilter" /> class.
        /// </summary>
        public LastCheckDatabaseFilter() : base()
        {
        }

        /// <summary>
        /// Gets or sets the start of the date range.
        /// </summary>
        [DataMember]
        public DateTime? FromDate { get; set; }

        /// <summary>
        /// Gets or sets the end of the date range.
        /// </summary>
        [DataMember]
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Gets the filter type.
        /// </summary>
        [DataMember]
        public override AntivirusEntryType FilterType
        {
            // The type is fixed by the class and always reports LastCheckDb for this filter.
            get { return AntivirusEntryType.LastCheckDb; }
            // The setter is empty so deserialization has a target, and the incoming value is
            // dropped in favour of the fixed type.
            protected set { }
        }
    }
}
