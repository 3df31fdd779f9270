/*
 * Builds a slash-separated path of element names from the given element up to its root, then
 * reverses it so the path reads top-down. The climb stops before any element named "_", so the
 * wrapper root added by ReadTelemetry is left out.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace LANDETRO.SEP.Core.Telemetry.Extensions
{
    /// <summary>
    /// XElement Extenstions class
    /// </summary>
    public static class XElementExtensions
    {
        /// <summary>
        /// From Element to Top of hierarchy
        /// </summary>
        /// <param name="element">Element</param>
        /// <returns>Path</returns>
        public static string PathToRoot(this XElement element)
        {
            XElement targetElement = element;
            List<string> path = new List<string>();

            // A null element gives an empty string. For example, c inside b inside a gives
            // "a/b/c".
            while (targetElement != null && targetElement.Name != "_")
            {
                path.Add(targetElement.Name.ToString());
                targetElement = targetElement.Parent;
            }

            path.Reverse();

            return string.Join("/", path);
        }
    }
}
