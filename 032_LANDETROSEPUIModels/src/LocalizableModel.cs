using System.Text;
using System.Reflection;
using LANDETRO.SEP.UI.Localization;

namespace LANDETRO.SEP.UI.Models
{
    /// <summary>
    /// The constructor uses reflection to fill each public string property that has a setter. The
    /// key is the runtime type name, an underscore and the property name, for example
    /// DevicesPageModel_Search.
    /// </summary>
    public class LocalizableModel
    {
        public const string ProductName = "LANDETRO AlraDex";

        private StringsProvider strProvider;

        public LocalizableModel()
        {
            strProvider = new StringsProvider();
            // BeginInit is called before any lookup.
            strProvider.BeginInit();
            // GetType gives the most derived type, so subclasses get their own key prefix, not
            // LocalizableModel.
            string strModelName = this.GetType().Name;
            foreach (var property in this.GetType().GetProperties())
            {
                // Only string properties are filled; bools, ints and child models are left as they
                // are.
                if (property.PropertyType == typeof (string))
                {
                    // Read-only string properties such as computed ones are skipped so SetValue
                    // does not throw.
                    if (property.SetMethod != null)
                    {
                        property.SetValue(this, this.strProvider.GetString(string.Format("{0}_{1}", strModelName, property.Name)), null);
                    }
                }
            }
        }

        /// <summary>
        /// Add this here since some properties will call a method that will need to localize hence
        /// accessing through the extended class will not work as expected when referencing LocalizableModel
        /// instead of an extended class of it, hence ... 
        /// </summary>
        /// <returns></returns>
        public virtual string GetString(string key)
        {
            // The provider created in the constructor is reused, so calls made after construction
            // do not build a new one.
            return this.strProvider.GetString(key);
        }
    }
}
