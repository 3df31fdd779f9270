using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base.Filters;
using LANDETRO.SEP.Store.Base.Utility;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace LANDETRO.SEP.Store.Base.Data.Notifications.Filters
{
    /// <summary>
    /// Represents  the description filter.
    /// </summary>
    public class DescriptionFilterStrategy : IFilterStrategy<NotificationDetails>
    {
        DescriptionFilter filter;
        /// <summary>
        /// Constructs the notification description filter.
        /// </summary>
        /// <param name="filter">The filter which determines the filter search text for rows returned.</param>
        public DescriptionFilterStrategy(DescriptionFilter filter)
        {
            this.filter = filter;
        }

        /// <summary>
        /// Returns the expression to check if description contains filter searchtext or not.
        /// </summary>
        /// <param name="source"> The source on which expression needs to be applied.</param>
        /// <returns>Expression<Func<NotificationDetails, Boolean>></returns>
        public Expression<Func<NotificationDetails, Boolean>> GetFilterExpression(IQueryable<NotificationDetails> source)
        {
            // Only a null filter skips this. A non-null filter passes SearchText on to the helper
            // as it is.
            if (this.filter == null)
            {
                return null;
            }

            // Matches when the search text appears as a substring of Text.
            return ExpressionUtils.GetFilterExpressionForSubstringSearch(source, filter.SearchText, nd => nd.Text);
        }
    }
}
