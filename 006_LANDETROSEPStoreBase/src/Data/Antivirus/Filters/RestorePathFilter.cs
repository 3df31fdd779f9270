namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Restore path filter.
    /// </summary>
    [DataContract]
    public class RestorePathFilter : InclusionFilter<string>, IWildcardFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RestorePathFilter" /> class.
        /// </summary>
        public RestorePathFilter() : base()
        {
        }

        /// <summary>
        /// Gets the filter type.
        /// </summary>
        [DataMember]
        public override AntivirusEntryType FilterType
        {
            // The type is fixed by the class and always reports RestorePath for this filter.
            get { return AntivirusEntryType.RestorePath; }
            // The setter is empty so the serializer has a setter to call, and the incoming value
            // is discarded.
            protected set { }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use wildcard matching.
        /// </summary>
        [DataMember]
        public bool UseWildcardMatching
        {
            // The strategy forwards this flag with the restore path list to choose the matching
            // mode.
            get;
            set;
        }
    }
}
