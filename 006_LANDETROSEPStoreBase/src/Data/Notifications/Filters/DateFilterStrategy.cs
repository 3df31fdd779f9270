using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base.Filters;
using LANDETRO.SEP.Store.Base.Utility;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace LANDETRO.SEP.Store.Base.Data.Notifications.Filters
{
    /// <summary>
    /// Represents a date filter.
    /// </summary>
    public class DateFilterStrategy : IFilterStrategy<NotificationDetails>
    {
        private DateFilter filter;
        /// <summary>
        /// Constructs the notification filter.
        /// </summary>
        /// <param name="filter">The filter which determines the filter data like fromDate and ToDate for rows returned.</param>
        public DateFilterStrategy(DateFilter filter)
        {
            this.filter = filter;
        }

        /// <summary>
        /// Returns the expression based on filter in the source.
        /// </summary>
        /// <param name="source">Queryable Source on which filter needs to applied based on filter data.</param>
        /// <returns>Expression<Func<NotificationDetails, Boolean>></returns>
        public Expression<Func<NotificationDetails, Boolean>> GetFilterExpression(IQueryable<NotificationDetails> source)
        {
            // With no filter, or neither bound set, it returns null, which means no restriction on
            // date.
            if (this.filter == null || (!filter.FromDate.HasValue && !filter.ToDate.HasValue))
            {
                return null;
            }

            // When only one bound is set, the range is left open on the other side.
            return ExpressionUtils.GetFilterExpressionForDateRange(source, filter.FromDate, filter.ToDate, nd => nd.Notification.Date);
        }
    }
}
