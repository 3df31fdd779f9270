namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using LANDETRO.SEP.Store.Base.Filters;
    using LANDETRO.SEP.Store.Base.Utility;

    /// <summary>
    /// Strategy for the <see cref="DescriptionFilter"/>.
    /// </summary>
    public class DescriptionFilterStrategy : IFilterStrategy<AntivirusEntry>
    {
        /// <summary>
        /// This field is set once in the constructor and is only read afterwards.
        /// </summary>
        private DescriptionFilter filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptionFilterStrategy" /> class.
        /// </summary>
        /// <param name="filter">The filter to be converted to an expression.</param>
        public DescriptionFilterStrategy(DescriptionFilter filter)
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
            // restriction on description.
            if (this.filter == null)
            {
                return null;
            }

            // The wildcard flag chooses between a substring search and a whole-string comparison.
            if (this.filter.UseWildcardMatching)
            {
                return ExpressionUtils.GetFilterExpressionForSubstringSearch(source, this.filter.SearchText, entry => entry.Description);
            }

            // This branch runs only when wildcard matching is off, so the description must match
            // the search text as a whole.
            return ExpressionUtils.GetFilterExpressionForStringMatch(source, this.filter.SearchText, entry => entry.Description);
        }
    }
}
