/*
 * Tracks which components to install and whether the typical or the advanced setup is chosen.
 * While Typical is true, InstallPlatform and InstallController report true whatever was stored.
 * The stored choices are kept, so they come back once Typical is cleared. Both stored choices
 * start true.
 */
using System.ComponentModel;

namespace LANDETRO.SEP.Installation.UI.ViewModels
{
    public class ComponentsSelectionViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private bool _advanced;
        private bool _typical;

        private bool _installController = true;
        private bool _installPlatform = true;

        public ComponentsSelectionViewModel()
        {
        }

        public bool InstallPlatform
        {
            get
            {
                if (Typical)
                    return true;

                return _installPlatform;
            }
            set
            {
                _installPlatform = value;
                OnPropertyChanged("InstallPlatform");
            }
        }

        public bool InstallController
        {
            get
            {
                if (Typical)
                    return true;
                return _installController;
            }
            set
            {
                _installController = value;

                OnPropertyChanged("InstallController");
            }
        }

        public bool Typical
        {
            get { return _typical; }
            // Only Typical's own change is raised, so bindings on InstallPlatform and
            // InstallController are not told that their reported value may have changed.
            set
            {
                _typical = value;

                OnPropertyChanged("Typical");
            }
        }

        public bool Advanced
        {
            get { return _advanced; }
            set
            {
                _advanced = value;

                OnPropertyChanged("Advanced");
                OnPropertyChanged("AdvancedVisibility");
            }
        }

        /// <summary>
        /// Returns Visibility names as strings, which WPF converts when they are bound to a
        /// Visibility property. The Advanced setter raises this property's change.
        /// </summary>
        public string AdvancedVisibility
        {
            get
            {
                if (Advanced)
                    return "Visible";

                return "Hidden";
            }
        }
    }
}
