namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using LANDETRO.SEP.Store.Base.Filters;
    using LANDETRO.SEP.Store.Base.Utility;

    /// <summary>
    /// Strategy for the <see cref="LastCheckDatabaseFilter"/>.
    /// </summary>
    public class LastCheckDatabaseFilterStrategy : IFilterStrategy<AntivirusEntry>
    {
        /// <summary>
        /// This field is set once in the constructor and is only read afterwards.
        /// </summary>
        private LastCheckDatabaseFilter filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="LastCheckDatabaseFilterStrategy" /> class.
        /// </summary>
        /// <param name="filter">The filter to be converted to an expression.</param>
        public LastCheckDatabaseFilterStrategy(LastCheckDatabaseFilter filter)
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
            // restriction on last check date.
            if (this.filter == null)
            {
                return null;
            }

            // Either end of the range may be null, and the helper receives both ends together with
            // the LastCheckDatabase selector.
            return ExpressionUtils.GetFilterExpressionForDateRange(source, this.filter.FromDate, this.filter.ToDate, entry => entry.LastCheckDatabase);
        }
    }
}
