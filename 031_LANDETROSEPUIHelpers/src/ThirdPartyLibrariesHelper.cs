/*
 * Loads the list of third-party components from Settings/ThirdPartyLibraries.xml under the web
 * application's physical root and deserializes it with XmlSerializer. The result is kept in a
 * static field, and every later access in the process returns that field.
 */
using System.IO;
using System.Web;
using System.Xml.Serialization;
using LANDETRO.SEP.UI.Models.Misc;

namespace LANDETRO.SEP.UI.Helpers
{
    public class ThirdPartyLibrariesHelper : HelperBase
    {

        /// <summary>
        /// Shared across all requests. Because it is internal, code in the same assembly can clear
        /// it to force a reload on the next read.
        /// </summary>
        internal static ThirdPartyComponents _thirdPartyLibraries;
        public static ThirdPartyComponents ThirdPartyLibraries
        {
            get
            {
                if (_thirdPartyLibraries != null)
                    return _thirdPartyLibraries;

                // The path is built from the current HTTP request, so the first successful access
                // must run while HttpContext.Current is set. Once the cache is filled, later reads
                // return before reaching this line.
                string settingsDir = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
                string path = Path.Combine(settingsDir, "ThirdPartyLibraries.xml");

                var serializer = new XmlSerializer(typeof(ThirdPartyComponents));
                using (var streamReader = new StreamReader(path))
                {
                    // If Deserialize throws, the reader is still disposed and the cache stays null,
                    // so the next access retries the read.
                    _thirdPartyLibraries = (ThirdPartyComponents)serializer.Deserialize(streamReader);
                    streamReader.Close();
                }
                return _thirdPartyLibraries;
            }
        }

    }
}
