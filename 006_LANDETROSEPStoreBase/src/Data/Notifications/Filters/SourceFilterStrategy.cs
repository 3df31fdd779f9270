using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base.Filters;
using LANDETRO.SEP.Store.Base.Utility;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace LANDETRO.SEP.Store.Base.Data.Notifications.Filters
{
    /// <summary>
    /// Filters notifications by source using an inclusion list.
    /// </summary>
    public class SourceFilterStrategy : IFilterStrategy<NotificationDetails>
    {
        private SourceFilter filter;
        /// <summary>
        /// Constructs the notification source filter.
        /// </summary>
        /// <param name="filter">The filter which determines the filter data like list of inclusion and exclusion sources for rows returned.</param>
        public SourceFilterStrategy(SourceFilter filter)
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
            // A null filter or null inclusion list returns null, so no source restriction is
            // applied.
            if (this.filter == null || this.filter.InclusionList == null)
            {
                return null;
            }

            // The false argument is passed unchanged to the shared helper; the category, device
            // and group filters pass the same value.
            return ExpressionUtils.GetFilterExpressionForInclusionFilter(filter.InclusionList, false, source, nd => nd.Notification.Source);
        }
    }
}
