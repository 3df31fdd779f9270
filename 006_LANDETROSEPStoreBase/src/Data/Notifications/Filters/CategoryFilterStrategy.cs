using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base.Filters;
using LANDETRO.SEP.Store.Base.Utility;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace LANDETRO.SEP.Store.Base.Data.Notifications.Filters
{
    /// <summary>
    /// Represents a category filter.
    /// </summary>
    public class CategoryFilterStrategy : IFilterStrategy<NotificationDetails>
    {
        private CategoryFilter filter;
        /// <summary>
        /// Constructs the notification category filter.
        /// </summary>
        /// <param name="filter">The filter which determines the inclusion and exclusion filter on category data for rows returned.</param>
        public CategoryFilterStrategy(CategoryFilter filter)
        {
            this.filter = filter;
        }

        /// <summary>
        /// Returns the expression for category based on filter in the source.
        /// </summary>
        /// <param name="source">Queryable Source on which filter needs to applied based on filter data.</param>
        /// <returns>Expression<Func<NotificationDetails, Boolean>></returns>
        public Expression<Func<NotificationDetails, Boolean>> GetFilterExpression(IQueryable<NotificationDetails> source)
        {
            // A null filter or null inclusion list gives null, so every category is kept.
            if (this.filter == null || this.filter.InclusionList == null)
            {
                return null;
            }

            // Matches on Notification.Category in the same way as the source filter.
            return ExpressionUtils.GetFilterExpressionForInclusionFilter(filter.InclusionList, false, source, nd => nd.Notification.Category);
        }
    }
}
