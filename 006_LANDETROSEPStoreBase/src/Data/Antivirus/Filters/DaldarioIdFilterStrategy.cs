namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using LANDETRO.SEP.Store.Base.Filters;
    using LANDETRO.SEP.Store.Base.Utility;

    /// <summary>
    /// Strategy for the <see cref="DaldarioIdFilter"/>.
    /// </summary>
    public class DaldarioIdFilterStrategy : IFilterStrategy<AntivirusEntry>
    {
        /// <summary>
        /// This field is set once in the constructor and is only read afterwards.
        /// </summary>
        private DaldarioIdFilter filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="DaldarioIdFilterStrategy" /> class.
        /// </summary>
        /// <param name="filter">The filter to be converted to an expression.</param>
        public DaldarioIdFilterStrategy(DaldarioIdFilter filter)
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
            // restriction from this strategy.
            if (this.filter == null)
            {
                return null;
            }

            // The same shared helper is used for every string inclusion filter, so the wildcard
            // flag means the same thing for each field.
            return ExpressionUtils.GetFilterExpressionForInclusionFilter(this.filter.InclusionList, this.filter.UseWildcardMatching, source, entry => entry.DaldarioId);
        }
    }
}
