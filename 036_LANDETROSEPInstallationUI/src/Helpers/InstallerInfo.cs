/*
 * Holds the installer state the wizard shows: overall and per-package progress, the package being
 * processed, busy, installing and uninstalling flags, a status message and the current wizard
 * pane. Every setter stores its value and then passes the property name to OnPropertiesChanged,
 * inherited from BaseBAObject. The one public field, InstallType, raises no notification.
 */
using LANDETRO.SEP.Installation.UI.Wizard;
using System;
using WixWPF;

namespace LANDETRO.SEP.Installation.UI.Helpers
{
    /// <summary>
    /// The kind of run under way, kept in InstallerInfo.InstallType.
    /// </summary>
    public enum OperationInProcess
    {
        Installing,
        Uninstalling,
        Changing
    }

    public class InstallerInfo : BaseBAObject
    {
        private bool _isInstalled;
        private bool _isBusy;
        private int _progress;
        private int _packageprogress;
        private WizardPane _wizard;
        private bool _isInstalling;
        private bool _isUninstalling;

        public OperationInProcess InstallType;

        private string _message = string.Empty;

        /// <summary>
        /// Passes propertyName straight to OnPropertiesChanged.
        /// </summary>
        public void RaisePropertiesChanged(string propertyName)
        {
            OnPropertiesChanged(propertyName);
        }

        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertiesChanged("Progress");
            }
        }

        public string Package
        {
            get { return _package; }
            set
            {
                _package = value;
                OnPropertiesChanged("Package");
            }
        }

        public int PackageProgress
        {
            get { return _packageprogress; }
            set
            {
                _packageprogress = value;
                OnPropertiesChanged("PackageProgress");
            }
        }

        /// <summary>
        /// Starts as the platform package ID, matching InstallationHelper.CPlatformPackageID.
        /// </summary>
        private string _package = "PlatformPackage";

        public WizardPane Wizard
        {
            get
            {
                return _wizard;
            }
            set
            {
                _wizard = value;
                OnPropertiesChanged("Wizard");
            }
        }

        public bool IsInstalling
        {
            get { return _isInstalling; }
            set
            {
                _isInstalling = value;
                OnPropertiesChanged("IsInstalling");
            }
        }

        public bool IsUninstalling
        {
            get { return _isUninstalling; }
            set
            {
                _isUninstalling = value;
                OnPropertiesChanged("IsUninstalling");
            }
        }

        /// <summary>
        /// CanInstall and CanUninstall have no fields of their own; they are always the negation
        /// and the copy of IsInstalled.
        /// </summary>
        public bool CanInstall
        {
            get { return !IsInstalled; }
        }

        public bool CanUninstall
        {
            get { return IsInstalled; }
        }

        public bool IsInstalled
        {
            get { return _isInstalled; }
            set
            {
                _isInstalled = value;
                // The derived CanInstall and CanUninstall names are raised too, since they change
                // along with IsInstalled.
                OnPropertiesChanged("IsInstalled", "CanInstall", "CanUninstall");
            }
        }


        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertiesChanged("IsBusy");
            }
        }


        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertiesChanged("Message");
            }
        }

        /// <summary>
        /// A pane built with a null argument and a plain BaseViewModel is put in place, so Wizard
        /// isn't null before a real pane is assigned.
        /// </summary>
        public InstallerInfo()
        {
            _wizard = new WizardPane(null);
            _wizard._model = new ViewModels.BaseViewModel();

        }
    }
}
