namespace TroubleShooter.Core
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// Configuration loading and the user's language.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Reads an XML configuration file into an object of the given type.
        /// </summary>
        /// <param name="type">Type of the root object.</param>
        /// <param name="file">The file name.</param>
        /// <param name="applicationFolder">True when the file name is relative to the application folder.</param>
        /// <returns>The object read.</returns>
        public static object Load(Type type, string file, bool applicationFolder)
        {
            string path = applicationFolder ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file) : file;
            using (var stream = File.OpenRead(path))
            {
                return new XmlSerializer(type).Deserialize(stream);
            }
        }

        /// <summary>
        /// The user's interface language as a two-letter upper-case code, e.g. "DE".
        /// </summary>
        public static string GetLanguage()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpperInvariant();
        }
    }
}
