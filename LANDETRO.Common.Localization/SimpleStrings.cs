namespace LANDETRO.Common.Localization
{
    using System.ComponentModel;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Localized strings of a program, looked up by key in the SimpleStrings resource of this
    /// assembly for the current UI culture. The strings are format strings where their callers pass
    /// arguments.
    /// </summary>
    public class SimpleStrings : Component, ISupportInitialize
    {
        private ResourceManager resources;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            resources = new ResourceManager(typeof(SimpleStrings).FullName, typeof(SimpleStrings).Assembly);
        }

        /// <summary>
        /// Returns the string of the given key in the current UI culture.
        /// </summary>
        public string GetString(string key)
        {
            return resources.GetString(key, CultureInfo.CurrentUICulture);
        }
    }
}
