using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base.Filters;
using LANDETRO.SEP.Store.Base.Utility;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace LANDETRO.SEP.Store.Base.Data.Notifications.Filters
{
    /// <summary>
    /// Represents the Deleted status filter.
    /// </summary>
    public class DeletedStatusFilterStrategy : IFilterStrategy<NotificationDetails>
    {
        private DeletedStatusFilter filter;
        /// <summary>
        /// Constructs the notification Deleted status filter.
        /// </summary>
        /// <param name="filter">The filter which determines the filter data like Deleted status for rows returned.</param>
        public DeletedStatusFilterStrategy(DeletedStatusFilter filter)
        {
            this.filter = filter;
        }
        /// <summary>
        /// Returns the expression on the source based on filter.
        /// </summary>
        /// <param name="source"> The source on which expression needs to be applied.</param>
        /// <returns>Expression<Func<NotificationDetails, Boolean>></returns>
        public Expression<Func<NotificationDetails, Boolean>> GetFilterExpression(IQueryable<NotificationDetails> source)
        {
            // A null filter gives null, so deleted rows are not filtered here.
            if (this.filter == null)
            {
                return null;
            }
            // Looked up by name; must match the IsDeleted property exactly.
            string propertyName = "IsDeleted";
            var param = Expression.Parameter(typeof(NotificationDetails));
            var propExpression = ExpressionUtils.CreateNestedAccessExpression(param, propertyName);
            // Builds IsDeleted == ToBoolean(Status).
            var constant = Expression.Constant(NotificationExtension.ToBoolean(filter.Status));
            return Expression.Lambda<Func<NotificationDetails, bool>>(Expression.Equal(propExpression, constant), param);
        }
    }
}
