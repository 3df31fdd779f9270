namespace LANDETRO.Common.Utilities.TemplateResolver
{
    using System.Collections.Generic;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Fills the placeholders of a notification template. A placeholder is written in the template
    /// exactly as its key, brackets included (for example [DEVICENAME]), and every occurrence of it
    /// is replaced by its value.
    /// </summary>
    public static class TemplateValuesResolver
    {
        public static void ResolveTemplateValues(StringBuilder text, Dictionary<string, string> values)
        {
            if (text == null || values == null)
            {
                return;
            }

            foreach (KeyValuePair<string, string> pair in values)
            {
                if (!string.IsNullOrEmpty(pair.Key))
                {
                    text.Replace(pair.Key, pair.Value ?? string.Empty);
                }
            }
        }

        public static string ResolveTemplateValues(string text, Dictionary<string, string> values)
        {
            if (text == null)
            {
                return null;
            }

            StringBuilder resolved = new StringBuilder(text);
            ResolveTemplateValues(resolved, values);
            return resolved.ToString();
        }

        /// <summary>
        /// Each element of the document that holds only text gives the placeholder [NAME], NAME being
        /// the element's name, with the element's text as its value; the first element of a name wins.
        /// </summary>
        public static string ResolveTemplateValues(XmlDocument doc, string text)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (doc != null)
            {
                foreach (XmlElement element in doc.GetElementsByTagName("*"))
                {
                    string key = "[" + element.LocalName + "]";
                    if (!values.ContainsKey(key) && element.SelectSingleNode("*") == null)
                    {
                        values.Add(key, element.InnerText);
                    }
                }
            }

            return ResolveTemplateValues(text, values);
        }
    }
}
