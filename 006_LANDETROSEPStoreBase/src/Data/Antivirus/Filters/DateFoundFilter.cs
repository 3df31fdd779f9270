namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Date found filter.
    /// </summary>
    [DataContract]
    public class DateFoundFilter : AntivirusFilterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DateFoundFilter" /> class.
        /// </summary>
        public DateFoundFilter() : base()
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
            // The type is fixed by the class and always reports DateFound for this filter.
            get { return AntivirusEntryType.DateFound; }
            // The setter is empty so deserialization has a target, and the incoming value is
            // dropped in favour of the fixed type.
            protected set { }
        }
    }
}
