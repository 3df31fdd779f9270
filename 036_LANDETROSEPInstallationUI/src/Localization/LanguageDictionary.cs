/*
 * A table of translated UI strings for one culture. Dictionaries are registered by culture; the
 * current one is the dictionary the LanguageContext has loaded. A culture without a dictionary of
 * its own uses its parent culture's (de-AT uses de), else the dictionary registered first.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LANDETRO.SEP.Installation.UI.Localization
{
    public abstract class LanguageDictionary
    {
        private static readonly List<KeyValuePair<CultureInfo, LanguageDictionary>> registered = new List<KeyValuePair<CultureInfo, LanguageDictionary>>();

        /// <summary>
        /// The dictionary of the current language context.
        /// </summary>
        public static LanguageDictionary Current
        {
            get { return LanguageContext.Instance.Dictionary; }
        }

        public static void RegisterDictionary(CultureInfo culture, LanguageDictionary dictionary)
        {
            lock (registered)
            {
                registered.RemoveAll(p => p.Key.Equals(culture));
                registered.Add(new KeyValuePair<CultureInfo, LanguageDictionary>(culture, dictionary));
            }
        }

        public static LanguageDictionary GetDictionary(CultureInfo culture)
        {
            lock (registered)
            {
                for (var c = culture; !c.Equals(CultureInfo.InvariantCulture); c = c.Parent)
                {
                    var found = registered.FirstOrDefault(p => p.Key.Equals(c));
                    if (found.Value != null)
                    {
                        return found.Value;
                    }
                }
                return registered.First().Value;
            }
        }

        public abstract void Load();

        public abstract void Unload();

        /// <summary>
        /// The translation of a key, or defaultValue when the dictionary has none.
        /// </summary>
        public abstract string Translate(string key, string defaultValue);
    }
}
