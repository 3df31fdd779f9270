/*
 * Produces an expression-tree predicate over T, taking the queryable source as input.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using LANDETRO.SEP.Store.Base.Data.Antivirus.Filters;

namespace LANDETRO.SEP.Store.Base.Filters
{
    interface IFilterStrategy<T> 
    {
        Expression<Func<T, bool>> GetFilterExpression(IQueryable<T> source);
    }
}
