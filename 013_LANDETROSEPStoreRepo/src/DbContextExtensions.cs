using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;

namespace LANDETRO.SEP.Store.Repo
{
    /// <summary>
    /// Gives the ObjectContext under a DbContext, for the refresh calls of the repositories.
    /// </summary>
    public static class DbContextExtensions
    {
        public static ObjectContext ObjectContext(this DbContext context)
        {
            return ((IObjectContextAdapter)context).ObjectContext;
        }
    }
}
