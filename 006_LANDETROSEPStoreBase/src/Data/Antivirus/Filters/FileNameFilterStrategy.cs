namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using LANDETRO.SEP.Store.Base.Filters;
    using LANDETRO.SEP.Store.Base.Utility;

    /// <summary>
    /// Strategy for the <see cref="FileNameFilter"/>.
    /// </summary>
    public class FileNameFilterStrategy : IFilterStrategy<AntivirusEntry>
    {
        /// <summary>
        /// This field is set once in the constructor and is only read afterwards.
        /// </summary>
        private FileNameFilter filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileNameFilterStrategy" /> class.
        /// </summary>
        /// <param name="filter">The filter to be converted to an expression.</param>
        public FileNameFilterStrategy(FileNameFilter filter)
        {
            this.filter = filter;
        }

        /// <summary>
        /// Creates a filter expression from the filter data.
        /// </summary>
        /// <param name="source">The source collection.</param>
        /// <returns>An <see cref="Expression" /> that contains the filter predicate.</returns>
        public Expression<Func<AntivirusEntry, bool>> GetFilterExpression(IQueryable<AntivirusEntry> source)
        {
            // A null filter gives a null expression, which callers must treat as meaning no
            // restriction on file name.
            if (this.filter == null)
            {
                return null;
            }

            // InclusionList returns a fresh copy of the set, so the helper works on a snapshot
            // taken at this call.
            return ExpressionUtils.GetFilterExpressionForInclusionFilter(this.filter.InclusionList, this.filter.UseWildcardMatching, source, entry => entry.FileName);
        }
    }
}
