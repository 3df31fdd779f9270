/*
 * Keeps the single application-wide UI language: the current culture and the LanguageDictionary
 * loaded for it. Changing Culture unloads the previous culture's dictionary, switches the calling
 * thread's UI culture, loads the new dictionary and publishes it through Dictionary, so bindings
 * can refresh. LanguageProvider objects declared in XAML register a dictionary for a culture when
 * their initialisation ends.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Markup;

namespace LANDETRO.SEP.Installation.UI.Localization
{
    /// <summary>
    /// Represent the context of the current overall language.
    /// </summary>
    public sealed class LanguageContext : INotifyPropertyChanged
    {
        #region Private fields

        private CultureInfo _cultureInfo;
        private LanguageDictionary _dictionary;

        #endregion

        #region Constructor

        private LanguageContext()
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Singleton object of the LanguageContext.
        /// </summary>
        public static readonly LanguageContext Instance = new LanguageContext();

        /// <summary>
        /// Culture of the current language context.
        /// </summary>
        public CultureInfo Culture
        {
            // Until a culture is set, the thread's current UI culture is returned and remembered,
            // but no dictionary is loaded for it.
            get
            {
                if (_cultureInfo == null)
                {
                    _cultureInfo = CultureInfo.CurrentUICulture;
                }

                return _cultureInfo;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Culture must not be null");
                }

                // This is a reference comparison, so a different CultureInfo object for the same
                // culture goes through the full unload and reload.
                if (value == _cultureInfo)
                {
                    return;
                }

                // This also runs after a mere read of Culture, because the getter stores
                // CurrentUICulture. The first assignment after such a read unloads that culture's
                // dictionary.
                if (_cultureInfo != null)
                {
                    LanguageDictionary.GetDictionary(_cultureInfo).Unload();
                }

                _cultureInfo = value;

                var dictionary = LanguageDictionary.GetDictionary(_cultureInfo);

                // The thread culture is switched before Load, and Dictionary is assigned only
                // after loading, so listeners receive a dictionary that is already loaded.
                Thread.CurrentThread.CurrentUICulture = _cultureInfo;
                dictionary.Load();

                Dictionary = dictionary;
                OnPropertyChanged("Culture");
            }
        }

        /// <summary>
        /// Language dictionary of the current language context.
        /// </summary>
        public LanguageDictionary Dictionary
        {
            get { return _dictionary; }
            set
            {
                // Null and the current dictionary are ignored, and no notification is raised for
                // them.
                if ((value == null) || (value == _dictionary))
                {
                    return;
                }

                _dictionary = value;

                OnPropertyChanged("Dictionary");
            }
        }

        #endregion

        #region Auxiliar methods

        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion

        #region Public events

        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }

    /// <summary>
    /// Represents the XAML language provider.
    /// </summary>
    public sealed class LanguageProvider : ISupportInitialize
    {
        #region Private fields

        /// <summary>
        /// These are set from XAML attributes before EndInit runs, and EndInit reads all three.
        /// </summary>
        private Type _dictionaryType;
        private CultureInfo _culture;
        /// <summary>
        /// Passed as the single argument to the dictionary type's constructor, so that type needs a
        /// public constructor taking one argument even when Parameter is null. A type that is not a
        /// LanguageDictionary yields null from the cast, and that null is what RegisterDictionary
        /// receives.
        /// </summary>
        private object _parameter;

        #endregion

        #region Public properties

        /// <summary>
        /// Language dictionary type that must be registered.
        /// </summary>
        public Type DictionaryType
        {
            get { return _dictionaryType; }
            set { _dictionaryType = value; }
        }

        /// <summary>
        /// Culture of the language dictionary.
        /// </summary>
        public CultureInfo Culture
        {
            get { return _culture; }
            set { _culture = value; }
        }

        /// <summary>
        /// Parameter passed to the language dictionary.
        /// </summary>
        public object Parameter
        {
            get { return _parameter; }
            set { _parameter = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// To mark the initialization start.
        /// </summary>
        public void BeginInit()
        {
        }

        /// <summary>
        /// To mark the initialization end.
        /// </summary>
        public void EndInit()
        {
            // create the dictionary object
            var dictionary = Activator.CreateInstance(_dictionaryType, _parameter) as LanguageDictionary;

            // register into LanguageDictionary class
            LanguageDictionary.RegisterDictionary(_culture, dictionary);
        }

        #endregion
    }

    /// <summary>
    /// Represents the XAML language object.
    /// </summary>
    public sealed class Language
    {
        #region Private fields

        private Type _dictionaryType;

        #endregion
    }
}
