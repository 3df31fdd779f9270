namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Description filter.
    /// </summary>
    [DataContract]
    public class DescriptionFilter : AntivirusFilterBase, IWildcardFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptionFilter" /> class.
        /// </summary>
        public DescriptionFilter() : base()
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
            // The type is fixed by the class and always reports Description for this filter.
            get { return AntivirusEntryType.Description; }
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
            // When this is true the strategy runs a substring search on SearchText; when false it
            // runs a whole-string match.
            get;
            set;
        }
    }
}
