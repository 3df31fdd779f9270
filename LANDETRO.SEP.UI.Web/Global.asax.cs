using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace LANDETRO.SEP.UI.Web
{
    /// <summary>
    /// The web console application: registers the routes on start.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            Route.RegisterRoutes(RouteTable.Routes);
        }
    }

    /// <summary>
    /// Routes of the console. Every URL carries the values controller, action and company:
    /// ~/{company}/{controller}/{action} inside a tenant, ~/{company} for a tenant's home page, and
    /// ~/{controller}/{action} with an empty company otherwise (the sign-in pages, setup). A single
    /// segment that names a controller (~/PostInstall, ~/Upgrade) is never read as a company.
    /// </summary>
    public static class Route
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            routes.MapRoute(
                "Company",
                "{company}/{controller}/{action}");

            routes.MapRoute(
                "CompanyHome",
                "{company}",
                new { controller = "Home", action = "Index" },
                new { company = new NotAControllerConstraint() });

            routes.MapRoute(
                "Default",
                "{controller}/{action}",
                new { controller = "Home", action = "Index", company = string.Empty });
        }

        /// <summary>
        /// Matches a company segment only when no controller of that name is loaded.
        /// </summary>
        private class NotAControllerConstraint : IRouteConstraint
        {
            public bool Match(HttpContextBase httpContext, System.Web.Routing.Route route, string parameterName, RouteValueDictionary values, RouteDirection routeDirection)
            {
                string name = Convert.ToString(values[parameterName]) + "Controller";
                return !AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => !a.IsDynamic)
                    .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .Where(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase))
                    .Any(t => typeof(IController).IsAssignableFrom(t) && !t.IsAbstract);
            }
        }
    }
}
