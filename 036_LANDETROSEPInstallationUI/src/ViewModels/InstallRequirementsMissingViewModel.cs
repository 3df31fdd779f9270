/*
 * Holds the list of missing prerequisites shown to the user, each as one line of display text.
 * Replacing the whole collection raises a change notification, while additions are announced by
 * the ObservableCollection itself. Entries do not notify when their text changes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace LANDETRO.SEP.Installation.UI.ViewModels
{
    public class InstallRequirementsMissingViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private ObservableCollection<MissingInstallRequirementViewModel>
            _missingRequirements = new ObservableCollection<MissingInstallRequirementViewModel>();

        public ObservableCollection<MissingInstallRequirementViewModel> MissingRequirements
        {
            get { return _missingRequirements; }
            set
            {
                _missingRequirements = value;
                OnPropertyChanged("MissingRequirements");
            }
        }
    }

    public class MissingInstallRequirementViewModel
    {
        private string _displayText;

        public string DisplayText
        {
            get { return _displayText; }
            set
            {
                _displayText = value;
            }
        }
    }
}
