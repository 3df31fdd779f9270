namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a filter on a field with a finite set of values using an inclusion-match pattern.
    /// </summary>
    [DataContract]
    public abstract class InclusionFilter<T> : AntivirusFilterBase
    {
        /// <summary>
        /// The private set itself is the serialized member, so duplicates never reach the wire; the
        /// public list is derived from it.
        /// </summary>
        [DataMember]
        private HashSet<T> inclusionList;

        /// <summary>
        /// Initializes a new instance of the <see cref="InclusionFilter{T}" /> class.
        /// </summary>
        public InclusionFilter()
            : base()
        {
            // Because the set starts empty, adding no values leaves an empty inclusion list rather
            // than a null one.
            this.inclusionList = new HashSet<T>();
        }

        /// <summary>
        /// Gets the list of included items.
        /// </summary>
        public List<T> InclusionList
        {
            // Each read returns a new list, so changes made to the returned list never affect the
            // filter; use Add or Remove instead.
            get { return this.inclusionList.ToList(); }
        }

        /// <summary>
        /// Adds a value that will be used to search for other values.
        /// </summary>
        /// <param name="inclusion">The value to add to the search</param>
        public virtual void Add(T inclusion)
        {
            // Adding a value that is already present is a no-op; for example, adding "a" twice
            // still leaves one entry.
            this.inclusionList.Add(inclusion);
        }

        /// <summary>
        /// Adds a collection of values that will be used to search for other values.
        /// </summary>
        /// <param name="inclusions">The values to add to the search</param>
        public virtual void AddRange(IEnumerable<T> inclusions)
        {
            // Passing a null sequence throws when the loop starts, and any items added before an
            // exception stay in the set.
            foreach (T inclusion in inclusions)
            {
                this.inclusionList.Add(inclusion);
            }
        }

        /// <summary>
        /// Removes a value that would have been used to search for other values.
        /// </summary>
        /// <param name="inclusion">The value to remove from the search</param>
        public virtual void Remove(T inclusion)
        {
            // Removing a value that is absent does nothing and throws nothing.
            this.inclusionList.Remove(inclusion);
        }
    }
}
