using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace LANDETRO.SEP.Store.Base.Utility
{
    /// <summary>
    /// A utility class designed to take advantage of expression trees
    /// </summary>
    internal static class ExpressionUtils
    {
        /// <summary>
        /// Generate a member access expression from a string
        /// It supports nested accessors, such as SourceDeviceDto.DevLabel, SourceDeviceDto.DevId
        /// </summary>
        /// <param name="param">An expression parameter to apply the member accessor against</param>
        /// <param name="propertyName">The property name or chain of accessors</param>
        /// <returns>A member access expression</returns>
        public static MemberExpression CreateNestedAccessExpression(ParameterExpression param, string propertyName)
        {
            // Starts at the lambda parameter. Each dotted segment then walks one property or field
            // deeper, e.g. "Host.Name" gives param.Host.Name.
            Expression accessor = param;

            // split the accessor into a chain of accessors
            string[] names = propertyName.Split('.');

            // chain all of the accessors
            foreach (var name in names)
            {
                // PropertyOrField throws ArgumentException when a segment is not a member of the
                // current type, so a bad path fails here, not at query time.
                accessor = Expression.PropertyOrField(accessor, name);
            }

            // cast to a member expression
            return accessor as MemberExpression;
        }

        /// <summary>
        /// Generates an expression to return records from a queryable with minimum and maximum date filters
        /// </summary>
        /// <typeparam name="T">The type of the queryable records</typeparam>
        /// <param name="source">The queryable records to apply the expression to</param>
        /// <param name="fromDate">The inclusive lower date bound</param>
        /// <param name="toDate">The inclusive upper date bound</param>
        /// <param name="propertyName">The name of the field to filter on</param>
        /// <returns>An expression that performs the date range filter</returns>
        public static Expression<Func<T, bool>> GetFilterExpressionForDateRange<T>(IQueryable<T> source, DateTime? fromDate, DateTime? toDate, string propertyName)
        {
            // When both dates are null, completeExpression stays null and Expression.Lambda
            // throws. Callers must supply at least one bound.
            Expression fromDateExpression = null;
            Expression toDateExpression = null;
            Expression completeExpression = null;

            // parameter to expression
            var param = Expression.Parameter(source.ElementType, "param");

            // create a nested member access expression
            var propertyExpression = CreateNestedAccessExpression(param, propertyName);

            Expression constantExpression = null;

            // if there is a lower bound then construct the expression
            if (fromDate.HasValue)
            {
                // The constant is typed to match the property, DateTime or DateTime?, so the
                // comparison operand types agree.
                constantExpression = Expression.Constant(fromDate, propertyExpression.Type);
                // Both bounds are inclusive. From 1 Jan and to 1 Jan keeps only values exactly
                // equal to that instant, not the whole day.
                fromDateExpression = Expression.GreaterThanOrEqual(propertyExpression, constantExpression);
            }
            
            // if there is an upper bound then construct the expression
            if (toDate.HasValue)
            {
                constantExpression = Expression.Constant(toDate, propertyExpression.Type);
                toDateExpression = Expression.LessThanOrEqual(propertyExpression, constantExpression);
            }

            // combine the expressions
            if (fromDateExpression != null && toDateExpression != null)
            {
                // AndAlso short-circuits, so the upper bound is only evaluated when the lower one
                // holds. In SQL this is a plain AND.
                completeExpression = Expression.AndAlso(fromDateExpression, toDateExpression);
            }
            else if (fromDateExpression != null)
            {
                completeExpression = fromDateExpression;
            }
            else if (toDateExpression != null)
            {
                completeExpression = toDateExpression;
            }

            // lambda expression 
            return Expression.Lambda<Func<T, bool>>(completeExpression, new[] { param });
        }

        /// <summary>
        /// Generates an expression to return records from a queryable with minimum and maximum date filters
        /// </summary>
        /// <typeparam name="T">The type of the queryable records</typeparam>
        /// <param name="source">The queryable records to apply the expression to</param>
        /// <param name="fromDate">The inclusive lower date bound</param>
        /// <param name="toDate">The inclusive upper date bound</param>
        /// <param name="propertyName">The field to filter on</param>
        /// <returns>An expression that performs the date range filter</returns>
        public static Expression<Func<T, bool>> GetFilterExpressionForDateRange<T, TProperty>(IQueryable<T> source, DateTime? fromDate, DateTime? toDate, Expression<Func<T, TProperty>> propertyName)
        {
            string path;

            // attempt to get the property name from the expression, then call the other filter for date ranges
            TryParsePath(propertyName.Body, out path);
            // When the path cannot be parsed, path is null and the string overload fails on
            // null.Split, so selectors must be plain member chains.
            return GetFilterExpressionForDateRange<T>(source, fromDate, toDate, path);
        }

        /// <summary>
        /// Generates an expression to return records from a queryable where the property is found in a list 
        /// </summary>
        /// <typeparam name="T">The type of the queryable records</typeparam>
        /// <typeparam name="TInclusionType">The type of the property that is used to select records (used for the List&lt;TInclusionType&gt;.Contains(property) function)</typeparam>
        /// <param name="inclusionList">The inclusion list</param>
        /// <param name="useWildcard">Wildcard flag (not applied)</param>
        /// <param name="source">The queryable records to apply the expression to</param>
        /// <param name="inclusionProperty">The field to filter on</param>
        /// <returns>An expression that performs the filter</returns>
        public static Expression<Func<T, bool>> GetFilterExpressionForInclusionFilter<T, TInclusionType>(List<TInclusionType> inclusionList, bool useWildcard, IQueryable<T> source, string inclusionProperty)
        {
            // parameter to expression
            var param = Expression.Parameter(source.ElementType, "param");

            // create a nested member access expression
            var propertyExpression = CreateNestedAccessExpression(param, inclusionProperty);

            // Calls List.Contains on a captured constant. Entity Framework turns this into an SQL
            // IN list, and an empty list matches no rows. The useWildcard argument is not used.
            return Expression.Lambda<Func<T, bool>>(
                Expression.Call(
                    Expression.Constant(inclusionList),
                    typeof(List<TInclusionType>).GetMethod("Contains"),
                    new Expression[] { propertyExpression }),
                param);
        }

        /// <summary>
        /// Generates an expression to return records from a queryable where the property is found in a list 
        /// Honours usage of foreign keys in the navigation property - such as Host.Customer
        /// </summary>
        /// <typeparam name="T">The type of the queryable records</typeparam>
        /// <typeparam name="TInclusionType">The type of the property that is used to select records (used for the List&lt;TInclusionType&gt;.Contains(property) function)</typeparam>
        /// <param name="inclusionList">The inclusion list</param>
        /// <param name="useWildcard">Wildcard flag (not applied)</param>
        /// <param name="source">The queryable records to apply the expression to</param>
        /// <param name="inclusionProperty">The field to filter on</param>
        /// <returns>An expression that performs the filter</returns>
        public static Expression<Func<T, bool>> GetFilterExpressionForInclusionFilter<T, TInclusionType>(List<TInclusionType> inclusionList, bool useWildcard, IQueryable<T> source, Expression<Func<T, TInclusionType>> inclusionProperty)
        {
            string path;
            TryParsePath(inclusionProperty.Body, out path);
            // Same path rule as the date overload: the selector must be a member chain or a
            // two-argument Select.
            return GetFilterExpressionForInclusionFilter<T, TInclusionType>(inclusionList, useWildcard, source, path);
        }

        /// <summary>
        /// Generates an expression to return records from a queryable where the property substring matches what is specified (case insensitive)
        /// </summary>
        /// <typeparam name="T">The type of the queryable records</typeparam>
        /// <param name="source">The queryable records to apply the expression to</param>
        /// <param name="searchText">The substring to search for in the field</param>
        /// <param name="propertyName">The name of the field to filter on</param>
        /// <returns>An expression that performs the filter where any part of the string can match (excluding a wild card)</returns>
        public static Expression<Func<T, bool>> GetFilterExpressionForSubstringSearch<T>(IQueryable<T> source, string searchText, string propertyName)
        {
            // parameter to expression
            var param = Expression.Parameter(source.ElementType, "param");
            // Both sides are upper-cased so the match ignores case whatever collation the database
            // uses. E.g. "trojan" finds "Win.TROJAN.x".
            MethodInfo stringToUpper = typeof(string).GetMethod("ToUpper", Type.EmptyTypes);

            // create a nested member access expression
            MethodCallExpression propertyExpression = Expression.Call(CreateNestedAccessExpression(param, propertyName), stringToUpper);


            Expression searchValue = Expression.Constant(searchText);
            // Upper-casing the constant inside the tree keeps the parameter unchanged. A null
            // searchText makes this call throw when run in memory.
            searchValue = Expression.Call(searchValue, stringToUpper);

            // String.Contains is translated to LIKE '%text%', so any substring position matches.
            return Expression.Lambda<Func<T, bool>>(
                Expression.Call(
                    propertyExpression,
                    typeof(string).GetMethod("Contains", new Type[] { typeof(string) }),
                    new Expression[] { searchValue }),
                param);
        }

        /// <summary>
        /// Generates an expression to return records from a queryable where the specified field contains a string (case insensitive)
        /// </summary>
        /// <typeparam name="T">The type of the queryable records</typeparam>
        /// <param name="source">The queryable records to apply the expression to</param>
        /// <param name="propertyName">The field to filter on</param>
        /// <param name="searchText">The substring to search for in the field</param>
        /// <returns>An expression that performs the filter where any part of the string can match</returns>
        public static Expression<Func<T, bool>> GetFilterExpressionForSubstringSearch<T, TProperty>(IQueryable<T> source, string searchText, Expression<Func<T, TProperty>> propertyName)
        {
            string path;
            TryParsePath(propertyName.Body, out path);
            return GetFilterExpressionForSubstringSearch<T>(source, searchText, path);
        }

        /// <summary>
        /// Generates an expression to return records from a queryable where the property matches exactly what is specified (case insensitive)
        /// </summary>
        /// <typeparam name="T">The type of the queryable records</typeparam>
        /// <param name="source">The queryable records to apply the expression to</param>
        /// <param name="searchText">The string value to match</param>
        /// <param name="propertyName">The field to filter on</param>
        /// <returns>An expression that performs the filter</returns>
        public static Expression<Func<T, bool>> GetFilterExpressionForStringMatch<T>(IQueryable<T> source, string searchText, string propertyName)
        {
            // parameter to expression
            var param = Expression.Parameter(source.ElementType, "param");

            // create a nested member access expression
            var propertyExpression = CreateNestedAccessExpression(param, propertyName);

            ConstantExpression monitorBrandExpression = Expression.Constant(searchText);

            // Equals with a StringComparison is not supported by every LINQ provider. Check that
            // the target provider translates it before changing the comparison.
            ConstantExpression ignoreCaseExpression = Expression.Constant(StringComparison.InvariantCultureIgnoreCase);

            return Expression.Lambda<Func<T, bool>>(
                Expression.Call(
                    propertyExpression,
                    typeof(String).GetMethod("Equals", new Type[] { typeof(string), typeof(StringComparison) }),
                    monitorBrandExpression, ignoreCaseExpression),
                param);
        }

        /// <summary>
        /// Generates an expression to return records from a queryable where the property matches exactly what is specified (case insensitive)
        /// </summary>
        /// <typeparam name="T">The type of the queryable records</typeparam>
        /// <param name="source">The queryable records to apply the expression to</param>
        /// <param name="searchText">The string value to match</param>
        /// <param name="propertyName">The field to filter on</param>
        /// <returns>An expression that performs the filter</returns>
        public static Expression<Func<T, bool>> GetFilterExpressionForStringMatch<T, TProperty>(IQueryable<T> source, string searchText, Expression<Func<T, TProperty>> propertyName)
        {
            string path;
            TryParsePath(propertyName.Body, out path);
            return GetFilterExpressionForStringMatch<T>(source, searchText, path);
        }

        /// <summary>
        /// Parse an expression to extract a path
        /// </summary>
        /// <param name="expression">The expression to parse</param>
        /// <param name="path">The resolved path, or null if not found</param>
        /// <returns>A boolean value indicating if the function succeeded</returns>
        private static bool TryParsePath(Expression expression, out string path)
        {
            path = null;

            // Strips casts such as boxing a value type to object, so x => (object)x.Date still
            // resolves to "Date".
            expression = expression.RemoveConvert();

            MemberExpression memberExpression = expression as MemberExpression;
            MethodCallExpression methodCallExpression = expression as MethodCallExpression;

            if (memberExpression != null)
            {
                string field = memberExpression.Member.Name;
                string subpath;
                // Recursion reaches the lambda parameter last. A ParameterExpression yields null
                // with success, which makes the first member the root of the path.
                if (!TryParsePath(memberExpression.Expression, out subpath))
                    return false;

                // Parts are joined outermost-last, e.g. x.Host.Customer gives "Host.Customer".
                path = subpath == null ? field : subpath + "." + field;
            }
            else if (methodCallExpression != null)
            {
                // Only a two-argument Select with a lambda is accepted. The source path and the
                // lambda body path are joined, e.g. x.Items.Select(i => i.Name) gives
                // "Items.Name".
                if (methodCallExpression.Method.Name == "Select" && methodCallExpression.Arguments.Count == 2)
                {
                    string subpath1;
                    if (!TryParsePath(methodCallExpression.Arguments[0], out subpath1))
                        return false;

                    if (subpath1 != null)
                    {
                        LambdaExpression subpath2Arg = methodCallExpression.Arguments[1] as LambdaExpression;
                        if (subpath2Arg != null)
                        {
                            string subpath2;
                            if (!TryParsePath(subpath2Arg.Body, out subpath2))
                                return false;

                            if (subpath2 != null)
                            {
                                path = subpath1 + "." + subpath2;
                                return true;
                            }
                        }
                    }
                }

                // Any other method call, or a Select whose paths resolve to null, fails with path
                // left null.
                return false;
            }

            // Reached for parameters and other nodes. It reports success with a null path, which
            // callers read as the root.
            return true;
        }

        private static Expression RemoveConvert(this Expression expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            // Loops because nested casts can stack, e.g. a Convert of a Convert.
            while (expression != null && (expression.NodeType == ExpressionType.Convert || expression.NodeType == ExpressionType.ConvertChecked))
            {
                expression = ((UnaryExpression)expression).Operand;
            }

            return expression;
        }
    }
}
