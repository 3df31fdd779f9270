namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using LANDETRO.SEP.Store.Base.Filters;
    using LANDETRO.SEP.Store.Base.Utility;

    /// <summary>
    /// Strategy for the <see cref="VirusNameFilter"/>.
    /// </summary>
    public class VirusNameFilterStrategy : IFilterStrategy<AntivirusEntry>
    {
        /// <summary>
        /// This field is set once in the constructor and is only read afterwards.
        /// </summary>
        private VirusNameFilter filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="VirusNameFilterStrategy" /> class.
        /// </summary>
        /// <param name="filter">The filter to be converted to an expression.</param>
        public VirusNameFilterStrategy(VirusNameFilter filter)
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
            // restriction on virus name.
            if (this.filter == null)
            {
                return null;
            }

            // This always runs a substring search on VirusName, regardless of the filter's
            // UseWildcardMatching value.
            return ExpressionUtils.GetFilterExpressionForSubstringSearch(source, this.filter.SearchText, entry => entry.VirusName);
        }
    }
}
