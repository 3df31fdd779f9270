namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Virus name filter.
    /// </summary>
    [DataContract]
    public class VirusNameFilter : AntivirusFilterBase, IWildcardFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VirusNameFilter" /> class.
        /// </summary>
        public VirusNameFilter() : base()
        {
        }

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        [DataMember]
        public string SearchText { get; set; }

        /// <summary>
        /// Gets the filter type.
        /// </summary>
        [DataMember]
        public override AntivirusEntryType FilterType
        {
            // The type is fixed by the class and always reports VirusName for this filter.
            get { return AntivirusEntryType.VirusName; }
            // The setter is empty so deserialization has a target, and the incoming value is
            // ignored.
            protected set { }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use wildcard matching.
        /// </summary>
        [DataMember]
        public bool UseWildcardMatching
        {
            // This flag is carried in the contract for clients to set and read.
            get;
            set;
        }
    }
}
