namespace LANDETRO.Common.WPF.Localization
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// The resources of an assembly in one culture: the assembly itself for its own culture, a
    /// satellite assembly for the others.
    /// </summary>
    public class ResourcesSatelliteLocalizationDictionary
    {
        /// <summary>
        /// The dictionary made last by Create; DiscoverSatellites looks for its satellites.
        /// </summary>
        private static ResourcesSatelliteLocalizationDictionary defaultDictionary;

        private readonly Assembly assembly;

        private ResourcesSatelliteLocalizationDictionary(Assembly assembly, CultureInfo culture)
        {
            this.assembly = assembly;
            Culture = culture;
        }

        public CultureInfo Culture { get; private set; }

        /// <summary>
        /// Makes the default dictionary of an assembly.
        /// </summary>
        public static ResourcesSatelliteLocalizationDictionary Create(Assembly assembly, CultureInfo culture)
        {
            defaultDictionary = new ResourcesSatelliteLocalizationDictionary(assembly, culture);
            return defaultDictionary;
        }

        /// <summary>
        /// One dictionary per satellite assembly of the default dictionary's assembly, i.e. per
        /// culture folder beside it that holds "&lt;assembly&gt;.resources.dll".
        /// </summary>
        public static IEnumerable<ResourcesSatelliteLocalizationDictionary> DiscoverSatellites()
        {
            var found = new List<ResourcesSatelliteLocalizationDictionary>();
            if (defaultDictionary == null)
            {
                return found;
            }
            string folder = Path.GetDirectoryName(defaultDictionary.assembly.Location);
            string satellite = defaultDictionary.assembly.GetName().Name + ".resources.dll";
            foreach (string cultureFolder in Directory.GetDirectories(folder))
            {
                if (!File.Exists(Path.Combine(cultureFolder, satellite)))
                {
                    continue;
                }
                try
                {
                    var culture = CultureInfo.GetCultureInfo(Path.GetFileName(cultureFolder));
                    if (!culture.Equals(defaultDictionary.Culture))
                    {
                        found.Add(new ResourcesSatelliteLocalizationDictionary(defaultDictionary.assembly, culture));
                    }
                }
                catch (CultureNotFoundException)
                {
                }
            }
            return found;
        }
    }
}
