using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base.Filters;
using LANDETRO.SEP.Store.Base.Utility;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace LANDETRO.SEP.Store.Base.Data.Notifications.Filters
{
    /// <summary>
    /// Represents a device filter.
    /// </summary>
    public class DeviceFilterStrategy : IFilterStrategy<NotificationDetails>
    {
        private DeviceFilter filter;
        /// <summary>
        /// Constructs the notification source filter.
        /// </summary>
        /// <param name="filter">The filter which determines the filter data like device inclusion and exclusion for rows returned.</param>
        public DeviceFilterStrategy(DeviceFilter filter)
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
            // A null filter or null inclusion list gives null, so every device is kept.
            if (this.filter == null || this.filter.InclusionList == null)
            {
                return null;
            }

            // Matches on the device name string, not on a device id.
            return ExpressionUtils.GetFilterExpressionForInclusionFilter(filter.InclusionList, false, source, nd => nd.Notification.DeviceName);
        }
    }
}
