namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Daldario ID filter.
    /// </summary>
    [DataContract]
    public class DaldarioIdFilter : InclusionFilter<string>, IWildcardFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DaldarioIdFilter" /> class.
        /// </summary>
        public DaldarioIdFilter() : base()
        {
        }

        /// <summary>
        /// Gets the filter type.
        /// </summary>
        [DataMember]
        public override AntivirusEntryType FilterType
        {
            // The type is fixed by the class, so the contract always reports DaldarioId no matter
            // what value arrives on the wire.
            get { return AntivirusEntryType.DaldarioId; }
            // The setter is empty so DataContract serialization has a setter to call, and any
            // incoming value is discarded.
            protected set { }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use wildcard matching.
        /// </summary>
        [DataMember]
        public bool UseWildcardMatching
        {
            // The strategy passes this flag straight through with the inclusion list to choose the
            // matching mode.
            get;
            set;
        }
    }
}
