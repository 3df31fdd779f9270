/*
 * Backs the web server page with the discovered sites, the chosen site and the configuration
 * virtual directory. It also decides whether the ASP.NET warning is shown. The selection defaults
 * to the first site when it is first read.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace LANDETRO.SEP.Installation.UI.ViewModels
{
    public class WebServerSetupViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private readonly ObservableCollection<InstallerWebsite> _websites = new ObservableCollection<InstallerWebsite>();

        private InstallerWebsite _selectedWebsite;

        public ObservableCollection<InstallerWebsite> WebSites
        {
            get { return _websites; }
        }

        public string ConfigurationVirtualDirectory { get; set; }

        public string WebsiteId { get; set; }

        public InstallerWebsite SelectedWebsite
        {
            get
            {
                if (_selectedWebsite == null)
                {
                    _selectedWebsite = _websites.FirstOrDefault();
                }
                return _selectedWebsite;
            }
            set
            {
                // Only ShowAspNetWarning is announced; SelectedWebsite itself raises no change.
                _selectedWebsite = value;
                OnPropertyChanged("ShowAspNetWarning");
            }
        }

        public bool ShowAspNetWarning
        {
            // Reads SelectedWebsite; with an empty site list there is no site, so no warning is shown.
            get { return SelectedWebsite != null && !SelectedWebsite.ASPNetInstalled; }
        }
    }

    public class InstallerWebsite
    {
        public InstallerWebsite()
        {
        }

        /// <summary>
        /// id receives whatever identifier the caller supplies; the web server pane passes the
        /// site's port.
        /// </summary>
        public InstallerWebsite(string displayName, string id, bool aspNetInstalled)
        {
            ID = id;
            DisplayName = displayName;

            ASPNetInstalled = aspNetInstalled;
        }

        public string DisplayName { get; private set; }

        public string ID { get; private set; }

        public bool ASPNetInstalled { get; set; }
    }
}
