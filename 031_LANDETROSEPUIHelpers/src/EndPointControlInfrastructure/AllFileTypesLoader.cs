/*
 * Loads the FileTypes.xml catalogue under Content\xml into an AllFileTypes object through
 * XmlSerializer, tracing entry, exit and errors under one trace category. The XML is parsed into
 * an XmlDocument first and then deserialized from a node reader over that document.
 */
using LANDETRO.SEP.UI.Models.Group.Policies;
using System;
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Xml;
using System.Xml.Serialization;

namespace LANDETRO.SEP.UI.Helpers.EndPointControlInfrastructure
{
    public static class AllFileTypesLoader
    {
        #region Private Fields
        /// <summary>
        /// Resolved once, when the class is first used, so HttpContext.Current must be non-null at
        /// that moment or type initialization fails.
        /// </summary>
        private static string filename = HttpContext.Current.Server.MapPath(@"~\Content\xml\FileTypes.xml");
        private const string CATEGORY = "AllFileTypesLoader";
        #endregion

        #region Private Methods
        private static void LogError(string msg, Exception ex = null)
        {
            Trace.WriteLine(ex == null ? string.Format("ERROR: {0}", msg) : string.Format("ERROR: {0} - {1}", msg, ex), CATEGORY);
        }

        private static void LogInfo(string msg)
        {
            Trace.WriteLine(string.Format("Info: {0}", msg), CATEGORY);
        }
        #endregion

        #region Public Methods

        public static AllFileTypes LoadAllFileTypes()
        {
            LogInfo(">> LoadAllFileTypes: Loading all file types");

            XmlDocument doc = new XmlDocument();
            // With no resolver, the document does not fetch external DTDs or entities while
            // loading.
            doc.XmlResolver = null;
            AllFileTypes obj = null;

            try
            {
                doc.Load(filename);
                using (StringReader sr = new StringReader(doc.OuterXml))
                using (XmlReader r = new XmlNodeReader(doc))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(AllFileTypes));
                    obj = (AllFileTypes)serializer.Deserialize(r);
                }
            }
            catch (FileNotFoundException ex)
            {
                LogError(string.Format("Could not find file: {0}.", filename), ex);
            }

            LogInfo("<< LoadAllFileTypes");

            // Null when the file was not found; other load or deserialization errors are not
            // caught and reach the caller.
            return obj;
        }
        #endregion

    }
}
