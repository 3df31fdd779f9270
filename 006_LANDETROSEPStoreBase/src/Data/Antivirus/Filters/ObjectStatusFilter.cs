namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Object status filter.
    /// </summary>
    [DataContract]
    public class ObjectStatusFilter : InclusionFilter<ObjectStatus>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectStatusFilter" /> class.
        /// </summary>
        public ObjectStatusFilter() : base()
        {
        }

        /// <summary>
        /// Gets the filter type.
        /// </summary>
        [DataMember]
        public override AntivirusEntryType FilterType
        {
            // The type is fixed by the class and always reports ObjectStatus for this filter.
            get { return AntivirusEntryType.ObjectStatus; }
            // The setter is empty so deserialization has a target, and the incoming value is
            // ignored.
            protected set { }
        }
    }
}
