using LANDETRO.SEP.Store.Base.Filters;
using LANDETRO.SEP.Store.Base.Utility;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace LANDETRO.SEP.Store.Base.Data.Notifications.Filters
{
    /// <summary>
    /// This filter is used to filter entries which are deleted
    /// </summary>
    internal class DeletedFilterStrategy : IFilterStrategy<NotificationDetails>
    {
        /// <summary>
        /// Get filter expression for NotificationDetails which are not deleted
        /// </summary>
        /// <param name="source">Source filter on which it is applied</param>
        /// <returns>Filter Expression of Notification</returns>
        public Expression<Func<NotificationDetails, bool>> GetFilterExpression(IQueryable<NotificationDetails> source)
        {
            // Always keeps only rows where IsDeleted is false; unlike DeletedStatusFilterStrategy,
            // it takes no filter object.
            var param = Expression.Parameter(source.ElementType, "param");
            var member = ExpressionUtils.CreateNestedAccessExpression(param, "IsDeleted");
            var constant = Expression.Constant(false);
            return Expression.Lambda<Func<NotificationDetails, bool>>(Expression.Equal(member, constant), param);
        }
    }
}
