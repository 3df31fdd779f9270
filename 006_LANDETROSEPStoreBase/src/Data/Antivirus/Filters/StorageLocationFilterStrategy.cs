namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using LANDETRO.SEP.Store.Base.Filters;
    using LANDETRO.SEP.Store.Base.Utility;

    /// <summary>
    /// Strategy for the <see cref="StorageLocationFilter"/>.
    /// </summary>
    public class StorageLocationFilterStrategy : IFilterStrategy<AntivirusEntry>
    {
        /// <summary>
        /// This field is set once in the constructor and is only read afterwards.
        /// </summary>
        private StorageLocationFilter filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="StorageLocationFilterStrategy" /> class.
        /// </summary>
        /// <param name="filter">The filter to be converted to an expression.</param>
        public StorageLocationFilterStrategy(StorageLocationFilter filter)
        {
            this.filter = filter;
        }

        /// <summary>
        /// Creates a filter expression from the filter data.
        /// </summary>
        /// <param name="source">The source collection.</param>
        /// <returns>An <see cref="Expression" /> that contains the filter predicate.</returns>
        public Expression<Func<AntivirusEntry, bool>> GetFilterExpression(IQueryable<AntivirusEntry> source)
        {
            // A null filter gives a null expression, which callers must treat as meaning no
            // restriction on location.
            if (this.filter == null)
            {
                return null;
            }

            // Wildcard matching is always false here because locations are enum members and must
            // be compared for exact equality.
            return ExpressionUtils.GetFilterExpressionForInclusionFilter(this.filter.InclusionList, false, source, entry => entry.StorageLocation);
        }
    }
}
