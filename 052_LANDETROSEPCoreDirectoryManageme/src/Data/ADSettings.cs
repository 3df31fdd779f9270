using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace LANDETRO.SEP.Core.DirectoryManagement.Base.Data
{
    /// <summary>
    /// These settings are kept as XML through XmlSerializer, so the type needs a public
    /// parameterless constructor.
    /// </summary>
    [Serializable]
    public class ADSettings
    {
        public ADSettings()
        {
        }

        /// <summary>
        /// Read the xml file directly using the file path
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static ADSettings Read(string filePath)
        {
            ADSettings o = null;
            var serializer = new XmlSerializer(typeof(ADSettings));

            try
            {
                using (StreamReader reader = new StreamReader(filePath))
                using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    o = (ADSettings)serializer.Deserialize(xmlReader);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return o;
        }

        /// <summary>
        /// Write / save the settings in the file directly using the file path, overwrites the existing data
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="filePath"></param>
        public static void Write(ADSettings settings, string filePath)
        {
            if (settings != null)
            {
                var serializer = new XmlSerializer(typeof(ADSettings));
                using (StreamWriter writer = new StreamWriter(filePath))
                {
                    serializer.Serialize(writer, settings);
                }
            }
        }
    }
}
