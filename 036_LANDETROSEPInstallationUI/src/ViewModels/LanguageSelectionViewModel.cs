/*
 * Backs the language and licence page. It offers four installer languages, defaults the selection
 * to the first, and ties the Next button to acceptance of the licence agreement. Each
 * InstallerLanguage takes its display and native names from the .NET culture named by its code,
 * and takes its flag image path from the same code.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace LANDETRO.SEP.Installation.UI.ViewModels
{
    public class LanguageSelectionViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private readonly ObservableCollection<InstallerLanguage> _languages = new ObservableCollection<InstallerLanguage>
            {
                new InstallerLanguage("en","english"),
                new InstallerLanguage("de","german"),
                new InstallerLanguage("es","spanish"),
                new InstallerLanguage("it","italian"),
            };

        private bool _agreedToLicense;
        private InstallerLanguage _selectedLanguage;

        public ObservableCollection<InstallerLanguage> Languages
        {
            get { return _languages; }
        }

        public bool AgreedToLicense
        {
            get { return _agreedToLicense; }
            set
            {
                _agreedToLicense = value;
                // Next follows the agreement checkbox, and the warning's visibility is re-raised
                // along with it.
                NextButtonEnabled = value;

                OnPropertyChanged("AgreedToLicense");
                OnPropertyChanged("AcceptAgreementWarningVisibility");
                OnPropertyChanged("NextButtonEnabled");
            }
        }

        public string AcceptAgreementWarningVisibility
        {
            get
            {
                if (AgreedToLicense)
                    return "Hidden";

                return "Visible";
            }
        }

        /// <summary>
        /// Falls back to the first language ("en") when it is first read while unset. The setter
        /// raises no change notification.
        /// </summary>
        public InstallerLanguage SelectedLanguage
        {
            get
            {
                if (_selectedLanguage == null)
                {
                    _selectedLanguage = _languages.FirstOrDefault();
                }
                return _selectedLanguage;
            }
            set
            {
                _selectedLanguage = value;
            }
        }
    }

    public class InstallerLanguage
    {
        private string _culture;

        public InstallerLanguage()
        {
        }

        public InstallerLanguage(string cultureId, string internalId)
        {
            Culture = cultureId;
            InternalId = internalId;
        }

        public string DisplayName { get; private set; }

        public string NativeName { get; private set; }

        /// <summary>
        /// The .NET culture is looked up as soon as a code is set. GetCultureInfo throws
        /// CultureNotFoundException for an unknown code and ArgumentNullException for null.
        /// </summary>
        public string Culture
        {
            get { return _culture; }
            set
            {
                _culture = value;

                var culture = CultureInfo.GetCultureInfo(_culture);
                DisplayName = culture.DisplayName;
                NativeName = culture.NativeName;
            }
        }

        /// <summary>
        /// Builds a pack resource path from the culture code, so "de" gives
        /// .../Images/langicons/de.png.
        /// </summary>
        public string Image
        {
            get
            {
                return string.Format(@"/LANDETRO.SEP.Installation.UI;component/Images/langicons/{0}.png", _culture);
            }
        }

        public string InternalId { get; set; }
    }
}
