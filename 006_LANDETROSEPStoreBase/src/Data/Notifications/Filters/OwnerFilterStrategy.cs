using LANDETRO.SEP.Store.Base.Filters;
using LANDETRO.SEP.Store.Base.Utility;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace LANDETRO.SEP.Store.Base.Data.Notifications.Filters
{
    /// <summary>
    /// This filter is used to find entries with corresponding owner value
    /// </summary>
    internal class OwnerFilterStrategy : IFilterStrategy<NotificationDetails>
    {
        private string owner;
        /// <summary>
        /// Constructs a OwnerFilterStrategy
        /// </summary>
        /// <param name="owner">The owner to filter</param>
        public OwnerFilterStrategy(string owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Get filter expression for a NotificationDetails with a string match on the OwnerGuid
        /// </summary>
        /// <param name="source">Source on which it applied</param>
        /// <returns>Filter Expression of Notification</returns>
        public Expression<Func<NotificationDetails, bool>> GetFilterExpression(IQueryable<NotificationDetails> source)
        {
            // Matches on OwnerGuid as a string. The owner value is passed on to the helper without
            // any null check here.
            return ExpressionUtils.GetFilterExpressionForStringMatch<NotificationDetails, string>(source, owner, entry => entry.OwnerGuid);
        }
    }
}
