/*
 * Turns a set of antivirus entry filters into one predicate applied to an IQueryable of
 * AntivirusEntry, and sorts such queries by a chosen column. Filter walks each filter object and
 * maps it by its FilterType to a strategy through GetStrategyForFilter. It asks that strategy for
 * a predicate and AND-combines every non-null predicate onto a start value that accepts all
 * entries. The combined predicate is wrapped in a Queryable.Where call built on the source's own
 * expression, so the result stays a deferred query of the same provider. OrderBy maps the same
 * enum onto a key selector, with one switch per sort direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using LANDETRO.SEP.Store.Base.Data.Antivirus.Filters;
using LANDETRO.SEP.Store.Base.Filters;
using LANDETRO.SEP.Store.Base.Data;
namespace LANDETRO.SEP.Store.Base.Utility
{
    /// <summary>
    /// This class has extensions methods to filter and sort a IQueryable of AntivirusEntry
    /// </summary>
    public static class AntivirusExtension
    {
        /// <summary>
        /// It will return the IFilterStrategy to use depending on the filter passed in the paramater
        /// </summary>
        /// <param name="filter"></param>
        /// <returns>A type of IFilterStrategy</returns>
        internal static IFilterStrategy<AntivirusEntry> GetStrategyForFilter(AntivirusFilterBase filter)
        {
            // Each case pairs an enum value with its filter subclass; the as cast gives null when
            // the object's runtime type is not that subclass, and that null is what the strategy
            // constructor receives.
            switch (filter.FilterType)
            {
                case AntivirusEntryType.DaldarioId:
                    return new DaldarioIdFilterStrategy(filter as DaldarioIdFilter);
                case AntivirusEntryType.DateFound:
                    return new DateFoundFilterStrategy(filter as DateFoundFilter);
                case AntivirusEntryType.Description:
                    return new DescriptionFilterStrategy(filter as DescriptionFilter);
                case AntivirusEntryType.FileName:
                    return new FileNameFilterStrategy(filter as FileNameFilter);
                case AntivirusEntryType.HostName:
                    return new HostNameFilterStrategy(filter as HostNameFilter);
                case AntivirusEntryType.LastCheckDb:
                    return new LastCheckDatabaseFilterStrategy(filter as LastCheckDatabaseFilter);
                case AntivirusEntryType.ObjectStatus:
                    return new ObjectStatusFilterStrategy(filter as ObjectStatusFilter);
                case AntivirusEntryType.RestorePath:
                    return new RestorePathFilterStrategy(filter as RestorePathFilter);
                case AntivirusEntryType.StorageLocation:
                    return new StorageLocationFilterStrategy(filter as StorageLocationFilter);
                case AntivirusEntryType.UserName:
                    return new UserNameFilterStrategy(filter as UserNameFilter);
                case AntivirusEntryType.VirusName:
                    return new VirusNameFilterStrategy(filter as VirusNameFilter);
                // Unmapped types yield null, which Filter treats as adding no condition and skips.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Sortby the enumated type
        /// </summary>
        /// <param name="source">Source to sort</param>
        /// <param name="type">User preference</param>
        /// <param name="ascending">If not set this will set to ascending by default</param>
        /// <returns>Returns an ordered queryable of details</returns>
        public static IOrderedQueryable<AntivirusEntry> OrderBy(this IQueryable<AntivirusEntry> source, AntivirusEntryType type, bool ascending)
        {
            // The two branches mirror each other case by case, so a type given a key in one branch
            // needs the same key in the other for both directions to sort on the same column.
            if (ascending)
            {
                switch (type)
                {
                    case AntivirusEntryType.DateFound:
                        // This call passes a single lambda, so it binds to Queryable.OrderBy
                        // rather than recursing into this three-parameter extension.
                        return source.OrderBy(entry => entry.DateFound);
                    case AntivirusEntryType.Description:
                        return source.OrderBy(entry => entry.Description);
                    case AntivirusEntryType.FileName:
                        return source.OrderBy(entry => entry.FileName);
                    case AntivirusEntryType.HostName:
                        return source.OrderBy(entry => entry.HostName);
                    case AntivirusEntryType.DaldarioId:
                        return source.OrderBy(entry => entry.DaldarioId);
                    case AntivirusEntryType.LastCheckDb:
                        return source.OrderBy(entry => entry.LastCheckDatabase);
                    case AntivirusEntryType.ObjectStatus:
                        return source.OrderBy(entry => entry.ObjectStatus);
                    case AntivirusEntryType.RestorePath:
                        return source.OrderBy(entry => entry.RestorePath);
                    case AntivirusEntryType.StorageLocation:
                        return source.OrderBy(entry => entry.StorageLocation);
                    case AntivirusEntryType.UserName:
                        return source.OrderBy(entry => entry.UserName);
                    case AntivirusEntryType.VirusName:
                        return source.OrderBy(entry => entry.VirusName);
                    // Any type without a case, including integers cast to the enum outside its
                    // defined values, falls back to Id, so the result is still ordered.
                    default:
                        return source.OrderBy(entry => entry.Id);
                }
            }
            else
            {
                switch (type)
                {
                    case AntivirusEntryType.DateFound:
                        return source.OrderByDescending(entry => entry.DateFound);
                    case AntivirusEntryType.Description:
                        return source.OrderByDescending(entry => entry.Description);
                    case AntivirusEntryType.FileName:
                        return source.OrderByDescending(entry => entry.FileName);
                    case AntivirusEntryType.HostName:
                        return source.OrderByDescending(entry => entry.HostName);
                    case AntivirusEntryType.DaldarioId:
                        return source.OrderByDescending(entry => entry.DaldarioId);
                    case AntivirusEntryType.LastCheckDb:
                        return source.OrderByDescending(entry => entry.LastCheckDatabase);
                    case AntivirusEntryType.ObjectStatus:
                        return source.OrderByDescending(entry => entry.ObjectStatus);
                    case AntivirusEntryType.RestorePath:
                        return source.OrderByDescending(entry => entry.RestorePath);
                    case AntivirusEntryType.StorageLocation:
                        return source.OrderByDescending(entry => entry.StorageLocation);
                    case AntivirusEntryType.UserName:
                        return source.OrderByDescending(entry => entry.UserName);
                    case AntivirusEntryType.VirusName:
                        return source.OrderByDescending(entry => entry.VirusName);
                    default:
                        return source.OrderByDescending(entry => entry.Id);
                }
            }
        }

        /// <summary>
        /// Filters the list of AntivirusEntry
        /// </summary>
        /// <param name="entries">Entries to filter</param>
        /// <param name="filter">AntivirusFilter.</param>
        /// <returns>Returns a query of filtered AntivirusEntries.</returns>
        public static IQueryable<AntivirusEntry> Filter(this IQueryable<AntivirusEntry> entries, AntivirusFilter filter)
        {
            var source = entries;
            var expressions = new List<Expression<Func<AntivirusEntry, bool>>>();
            // Seed predicate that accepts every entry; with a null filter or no usable strategies
            // it stands alone, so the query returns all rows unfiltered.
            Expression<Func<AntivirusEntry, bool>> finalExpression = entry => true;

            if (filter != null)
            {
                foreach (AntivirusFilterBase filterType in filter)
                {
                    // A null strategy or a null predicate adds no condition instead of failing the
                    // whole filter.
                    var strategy = GetStrategyForFilter(filterType);
                    if (strategy != null)
                    {
                        // The strategy receives the query itself so it can build its predicate
                        // against that source.
                        var expressionFilter = strategy.GetFilterExpression(source);
                        if (expressionFilter != null)
                        {
                            expressions.Add(expressionFilter);
                        }
                    }
                }
            }

            foreach (var exp in expressions)
            {
                // CombineWithAndAlso rewrites exp's parameter to the seed's parameter and joins
                // the bodies with AndAlso; for filters A and B the result is entry => (true && A)
                // && B, evaluated left to right.
                finalExpression = finalExpression.CombineWithAndAlso<AntivirusEntry>(exp);
            } 

            if (finalExpression == null)
                return entries;

            // Builds Queryable.Where<AntivirusEntry>(source.Expression, finalExpression) by hand
            // and gives it to the source's provider, which has the same effect as
            // source.Where(finalExpression) and keeps execution deferred.
            var callExpression = Expression.Call(typeof(Queryable), "Where", new Type[] { source.ElementType }, source.Expression, finalExpression);
            return source.Provider.CreateQuery<AntivirusEntry>(callExpression);
        }

    }
}
