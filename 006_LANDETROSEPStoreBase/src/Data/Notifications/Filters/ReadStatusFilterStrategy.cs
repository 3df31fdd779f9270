using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base.Filters;
using LANDETRO.SEP.Store.Base.Utility;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace LANDETRO.SEP.Store.Base.Data.Notifications.Filters
{
    /// <summary>
    /// Represents the read status filter.
    /// </summary>
    public class ReadStatusFilterStrategy : IFilterStrategy<NotificationDetails>
    {
        private ReadStatusFilter filter;
        /// <summary>
        /// Constructs the notification read status filter.
        /// </summary>
        /// <param name="filter">The filter which determines the filter data like read status for rows returned.</param>
        public ReadStatusFilterStrategy(ReadStatusFilter filter)
        {
            this.filter = filter;
        }
        /// <summary>
        /// Returns the expression on the source based on filter.
        /// </summary>
        /// <param name="source"> The Queryable Source on which filter expression needs to be applied.</param>
        /// <returns>Expression<Func<NotificationDetails, Boolean>></returns>
        public Expression<Func<NotificationDetails, Boolean>> GetFilterExpression(IQueryable<NotificationDetails> source)
        {
            // A null filter gives null, so both read and unread rows are returned.
            if (this.filter == null)
            {
                return null;
            }

            // The property is found by name at runtime; renaming IsRead without updating this
            // string breaks the filter only when it runs.
            string isReadPropertyName= "IsRead";
            var param = Expression.Parameter(typeof(NotificationDetails));
            var propExpression = ExpressionUtils.CreateNestedAccessExpression(param, isReadPropertyName);
            // Status is turned into a bool, so the test is IsRead == true or IsRead == false.
            var constant = Expression.Constant(NotificationExtension.ToBoolean(filter.Status));
            return Expression.Lambda<Func<NotificationDetails,Boolean>>(Expression.Equal(propExpression,constant),param);
           
        }
    }
}
