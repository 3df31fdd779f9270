using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base.Filters;
using LANDETRO.SEP.Store.Base.Utility;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace LANDETRO.SEP.Store.Base.Data.Notifications.Filters
{
    /// <summary>
    /// Represents a group filter.
    /// </summary>
    public class GroupFilterStrategy : IFilterStrategy<NotificationDetails>
    {
        private GroupFilter filter;
        /// <summary>
        /// Constructs the notification source filter.
        /// </summary>
        /// <param name="filter">The filter which determines the filter data like group inclusion and exclusion for rows returned.</param>
        public GroupFilterStrategy(GroupFilter filter)
        {
            this.filter = filter;
        }

        /// <summary>
        /// Returns the expression for on the source based on filter.
        /// </summary>
        /// <param name="source">Queryable Source on which filter needs to applied based on filter data.</param>
        /// <returns>Expression<Func<NotificationDetails, Boolean>></returns>
        public Expression<Func<NotificationDetails, Boolean>> GetFilterExpression(IQueryable<NotificationDetails> source)
        {
            // A null filter or null inclusion list gives null, so every group is kept.
            if (this.filter == null || this.filter.InclusionList == null)
            {
                return null;
            }

            // Matches on DeviceGroupGuid, so the list must hold group GUIDs.
            return ExpressionUtils.GetFilterExpressionForInclusionFilter(filter.InclusionList, false, source, nd => nd.Notification.DeviceGroupGuid);
        }
    }
}
