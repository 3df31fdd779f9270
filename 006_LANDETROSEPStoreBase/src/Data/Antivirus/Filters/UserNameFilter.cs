namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System.Runtime.Serialization;

    /// <summary>
    /// User name filter.
    /// </summary>
    [DataContract]
    public class UserNameFilter : InclusionFilter<string>, IWildcardFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserNameFilter" /> class.
        /// </summary>
        public UserNameFilter() : base()
        {
        }

        /// <summary>
        /// Gets the filter type.
        /// </summary>
        [DataMember]
        public override AntivirusEntryType FilterType
        {
            // The type is fixed by the class and always reports UserName for this filter.
            get { return AntivirusEntryType.UserName; }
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
            // The strategy forwards this flag with the user name list to choose the matching mode.
            get;
            set;
        }
    }
}
