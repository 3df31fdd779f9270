namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Storage location filter.
    /// </summary>
    [DataContract]
    public class StorageLocationFilter : InclusionFilter<StorageLocation>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StorageLocationFilter" /> class.
        /// </summary>
        public StorageLocationFilter() : base()
        {
        }

        /// <summary>
        /// Gets the filter type.
        /// </summary>
        [DataMember]
        public override AntivirusEntryType FilterType
        {
            // The type is fixed by the class and always reports StorageLocation for this filter.
            get { return AntivirusEntryType.StorageLocation; }
            // The setter is empty so deserialization has a target, and the incoming value is
            // ignored.
            protected set { }
        }
    }
}
