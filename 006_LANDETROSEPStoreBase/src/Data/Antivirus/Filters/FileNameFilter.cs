namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System.Runtime.Serialization;

    /// <summary>
    /// File name filter.
    /// </summary>
    [DataContract]
    public class FileNameFilter : InclusionFilter<string>, IWildcardFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileNameFilter" /> class.
        /// </summary>
        public FileNameFilter() : base()
        {
        }

        /// <summary>
        /// Gets the filter type.
        /// </summary>
        [DataMember]
        public override AntivirusEntryType FilterType
        {
            // The type is fixed by the class and always reports FileName for this filter.
            get { return AntivirusEntryType.FileName; }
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
            // The strategy forwards this flag with the file name list to choose the matching mode.
            get;
            set;
        }
    }
}
