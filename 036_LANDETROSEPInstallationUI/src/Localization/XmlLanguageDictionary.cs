/*
 * A language dictionary read from an XML resource of the installer (a pack URI such as
 * "/LANDETRO.SEP.Installation.UI;component/Languages/de.xml"): <Value Id="key" Text="translation"/>
 * elements under the root. The file is read on Load and dropped on Unload.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;

namespace LANDETRO.SEP.Installation.UI.Localization
{
    public class XmlLanguageDictionary : LanguageDictionary
    {
        private readonly string path;
        private Dictionary<string, string> values = new Dictionary<string, string>();

        public XmlLanguageDictionary(string path)
        {
            this.path = path;
        }

        public override void Load()
        {
            var loaded = new Dictionary<string, string>();
            var document = new XmlDocument();
            using (var stream = Application.GetResourceStream(new Uri(path, UriKind.Relative)).Stream)
            {
                document.Load(stream);
            }
            foreach (XmlElement value in document.DocumentElement.SelectNodes("Value"))
            {
                loaded[value.GetAttribute("Id")] = value.GetAttribute("Text");
            }
            values = loaded;
        }

        public override void Unload()
        {
            values = new Dictionary<string, string>();
        }

        public override string Translate(string key, string defaultValue)
        {
            string text;
            return values.TryGetValue(key, out text) ? text : defaultValue;
        }
    }
}
