using System;
using System.Collections.Generic;
using LANDETRO.SEP.Store.Base.Data;
using System.Linq;
using System.Linq.Expressions;
using LANDETRO.SEP.Store.Base.Data.Notifications.Filters;
using LANDETRO.SEP.Store.Base.Filters;
using LANDETRO.SEP.Core.NotificationServices.Base;

namespace LANDETRO.SEP.Store.Base.Utility
{
    /// <summary>
    /// This class has extensions methods to filter and sort a IQueryable of NotificationDetails
    /// </summary>
    public static class NotificationExtension
    {
        #region Public

        /// <summary>
        /// Filters the notification details.
        /// </summary>
        /// <param name="notifications">Actual list of notification as a IQueryable <example>IQueryable of NotificationDetails</example></param>
        /// <param name="filter">Filter to apply</param>
        /// <param name="owner">Owner to filter the list</param>
        /// <returns>Returns a detailed collection (IQueryable) filtered out based on the filter.</returns>
        public static IQueryable<NotificationDetails> Filter(this IQueryable<NotificationDetails> notifications, NotificationFilter filter, string owner)
        {
            var source = notifications;
            var expressions = new List<Expression<Func<NotificationDetails, bool>>>();
            Expression<Func<NotificationDetails, bool>> finalExpression = nd => true;

            // set default
            if (filter == null || filter.DeletedStatusFilter == null)
            {
                var expressionFilterForDeleted = new DeletedFilterStrategy().GetFilterExpression(source);

                if (expressionFilterForDeleted != null)
                {
                    expressions.Add(expressionFilterForDeleted);
                }
            }

            // The owner condition is added unconditionally, so every result is limited to the
            // given owner, even with a null filter.
            var expressionFilter = new OwnerFilterStrategy(owner).GetFilterExpression(source);
            
            if (expressionFilter != null)
            {
                expressions.Add(expressionFilter);
            }

            // IsNull lets a non-null filter with no criteria skip all optional strategies. Only
            // the default deleted and owner conditions then remain.
            if (filter != null && !filter.IsNull)
            {
                if(filter.DateFilter != null)
                {
                    expressionFilter = new DateFilterStrategy(filter.DateFilter).GetFilterExpression(source);
                    if (expressionFilter != null)
                    {
                        expressions.Add(expressionFilter);
                    }
                }

                if (filter.SourceFilter != null)
                {
                    expressionFilter = new SourceFilterStrategy(filter.SourceFilter).GetFilterExpression(source);
                    if (expressionFilter != null)
                    {
                        expressions.Add(expressionFilter);
                    }
                }

                if (filter.CategoryFilter != null)
                {
                    expressionFilter = new CategoryFilterStrategy(filter.CategoryFilter).GetFilterExpression(source);
                    if (expressionFilter != null)
                    {
                        expressions.Add(expressionFilter);
                    }
                }

                if (filter.ReadStatusFilter != null)
                {
                    expressionFilter = new ReadStatusFilterStrategy(filter.ReadStatusFilter).GetFilterExpression(source);
                    if (expressionFilter != null)
                    {
                        expressions.Add(expressionFilter);
                    }
                }

                if (filter.DeviceFilter != null)
                {
                    expressionFilter = new DeviceFilterStrategy(filter.DeviceFilter).GetFilterExpression(source);
                    if (expressionFilter != null)
                    {
                        expressions.Add(expressionFilter);
                    }
                }

                if (filter.GroupFilter != null)
                {
                    expressionFilter = new GroupFilterStrategy(filter.GroupFilter).GetFilterExpression(source);
                    if (expressionFilter != null)
                    {
                        expressions.Add(expressionFilter);
                    }
                }

                if (filter.DescriptionFilter != null)
                {
                    expressionFilter = new DescriptionFilterStrategy(filter.DescriptionFilter).GetFilterExpression(source);
                    if (expressionFilter != null)
                    {
                        expressions.Add(expressionFilter);
                    }
                }

                if (filter.DeletedStatusFilter != null)
                {
                    expressionFilter = new DeletedStatusFilterStrategy(filter.DeletedStatusFilter).GetFilterExpression(source);
                    if (expressionFilter != null)
                    {
                        expressions.Add(expressionFilter);
                    }
                }
            }

            foreach (var exp in expressions)
            {
                // All conditions are combined with AND. Each added filter narrows the result and
                // never widens it.
                finalExpression = finalExpression.CombineWithAndAlso<NotificationDetails>(exp);
            }

            if (finalExpression == null)
                return notifications;

            var callExpression = Expression.Call(typeof(Queryable), "Where", new Type[] { source.ElementType }, source.Expression, finalExpression);
            return source.Provider.CreateQuery<NotificationDetails>(callExpression);
        }

        /// <summary>
        /// Combines <see cref="System.Linq.Expressions.Expression "/> using "And" operator.
        /// </summary>
        /// <typeparam name="TInput">The generic type.</typeparam>
        /// <param name="func1">Expression to combine.</param>
        /// <param name="func2">Expression to combine.</param>
        /// <returns></returns>
        public static Expression<Func<TInput, bool>> CombineWithAndAlso<TInput>(
            this Expression<Func<TInput, bool>> func1,
            Expression<Func<TInput, bool>> func2)
        {
            // func2's parameter is swapped for func1's before joining. Two lambdas each have their
            // own ParameterExpression, and a body with a foreign parameter cannot be compiled or
            // translated.
            return Expression.Lambda<Func<TInput, bool>>(
                Expression.AndAlso(func1.Body, new ExpressionParameterReplacer(func2.Parameters, func1.Parameters).Visit(func2.Body)),
                func1.Parameters);
        }

        /// <summary>
        /// Allows paging through the list.
        /// </summary>
        /// <typeparam name="T">The generic type</typeparam>
        /// <param name="items">The actual list : <seealso cref="System.Linq.IQueryable"/></param>
        /// <param name="page">The page number(starting from 1).</param>
        /// <param name="pageSize">Size per page</param>
        /// <returns></returns>
        public static IQueryable<T> Page<T>(this IQueryable<T> items, int page, int pageSize)
        {
            // Page is 1-based. Page 3 with size 20 skips 40 and takes 20. Page 0 gives a negative
            // skip, which Skip treats as zero. The source must be ordered for Entity Framework to
            // allow Skip.
            return items.Skip(pageSize * (page - 1)).Take(pageSize);
        }

        /// <summary>
        /// Convert <see cref="NotificationReadStatus"/> enum to a Boolean.
        /// </summary>
        /// <param name="status">The notification status</param>
        /// <returns></returns>
        public static bool ToBoolean(this NotificationReadStatus status)
        {
            // Any value other than Read maps to false.
            return status == NotificationReadStatus.Read ? true : false;
        }

        public static bool ToBoolean(this NotificationDeletedStatus status)
        {
            // Any value other than Deleted maps to false.
            return status == NotificationDeletedStatus.Deleted ? true : false;
        }

        #endregion Public

    }

    /// <summary>
    ///  Visitor (<see cref="System.Linq.Expressions.ExpressionVisitor"/>) pattern implementation for an Expression
    /// </summary>
    public class ExpressionParameterReplacer : ExpressionVisitor
    {
        private IDictionary<ParameterExpression, ParameterExpression> parameterReplacements;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionParameterReplacer"/> class.
        /// </summary>
        /// <param name="fromParameters">A list of <seealso cref="System.Linq.Expressions.ParameterExpression"/> from.</param>
        /// <param name="toParameters">A list of <seealso cref="System.Linq.Expressions.ParameterExpression"/> to.</param>
        public ExpressionParameterReplacer(IList<ParameterExpression> fromParameters, IList<ParameterExpression> toParameters)
        {
            // Parameter lists are paired by position, so their counts must match. A mismatch would
            // leave some parameters unreplaced.
            if (fromParameters.Count != toParameters.Count)
            {
                throw new ArgumentException("Number of parameters to replace and to be replaced must match.");
            }
            this.parameterReplacements = new Dictionary<ParameterExpression, ParameterExpression>();
            for (int i = 0; i != fromParameters.Count && i != toParameters.Count; i++)
            {
                // Add throws if the same from-parameter appears twice.
                this.parameterReplacements.Add(fromParameters[i], toParameters[i]);
            }
        }

        /// <summary>
        /// This function is called whenever the visitor bumps in a <seealso cref="System.Linq.Expressions.ParameterExpression"/> and the actual implementation
        /// of the pattern to change parameter if found in the replacements list.
        /// </summary>
        /// <param name="node">A <seealso cref="System.Linq.Expressions.ParameterExpression" /> to visit.</param>
        /// <returns></returns>
        protected override Expression VisitParameter(ParameterExpression node)
        {
            ParameterExpression replacement;
            // Parameters not in the map are left as they are, so only the listed lambda's
            // parameters are rebound.
            if (this.parameterReplacements.TryGetValue(node, out replacement))
            {
                node = replacement;
            }
            return base.VisitParameter(node);
        }
    }
}
