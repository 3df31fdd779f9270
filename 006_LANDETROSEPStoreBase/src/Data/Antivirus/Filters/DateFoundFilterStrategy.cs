namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using LANDETRO.SEP.Store.Base.Filters;
    using LANDETRO.SEP.Store.Base.Utility;

    /// <summary>
    /// Strategy for the <see cref="DateFoundFilter"/>.
    /// </summary>
    public class DateFoundFilterStrategy : IFilterStrategy<AntivirusEntry>
    {
        /// <summary>
        /// This field is set once in the constructor and is only read afterwards.
        /// </summary>
        private DateFoundFilter filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="DateFoundFilterStrategy" /> class.
        /// </summary>
        /// <param name="filter">The filter to be converted to an expression.</param>
        public DateFoundFilterStrategy(DateFoundFilter filter)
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
            // Either end of the range may be null, and the helper receives both ends together with
            // the DateFound selector.
            return ExpressionUtils.GetFilterExpressionForDateRange(source, this.filter.FromDate, this.filter.ToDate, entry => entry.DateFound);
        }
    }
}
