namespace LANDETRO.Common.WPF.Localization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;

    /// <summary>
    /// The registered dictionaries of an application. Switching to one sets the UI culture of the
    /// calling (UI) thread and of new threads, so resource lookups follow it.
    /// </summary>
    public static class LocalizationCore
    {
        private static readonly Dictionary<CultureInfo, ResourcesSatelliteLocalizationDictionary> dictionaries = new Dictionary<CultureInfo, ResourcesSatelliteLocalizationDictionary>();

        public static void RegisterDictionary(CultureInfo language, ResourcesSatelliteLocalizationDictionary resources)
        {
            lock (dictionaries)
            {
                dictionaries[language] = resources;
            }
        }

        /// <summary>
        /// Makes the dictionary of a culture the current one; a culture not registered is an error.
        /// </summary>
        public static void SwitchDictionary(CultureInfo language)
        {
            lock (dictionaries)
            {
                if (!dictionaries.ContainsKey(language))
                {
                    throw new ArgumentException("No dictionary registered for " + language.Name, "language");
                }
            }
            Thread.CurrentThread.CurrentUICulture = language;
            CultureInfo.DefaultThreadCurrentUICulture = language;
        }
    }
}
