/*
 * Shared base for the wizard page view models. It holds the captions and enabled state of the Back
 * and Next buttons and implements INotifyPropertyChanged for the derived classes. Both buttons
 * start enabled, with the captions "Back" and "Next". Only the two enabled flags raise change
 * notifications, so a change to NextText or BackText is not announced to bindings.
 */
using System.ComponentModel;

namespace LANDETRO.SEP.Installation.UI.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public string _back = "Back";
        private bool _backEnabled = true;

        private string _next = "Next";

        private bool _nextEnabled = true;

        public BaseViewModel()
        {
        }

        public string NextText
        {
            get { return _next; }
            set { _next = value; }
        }

        public bool NextButtonEnabled
        {
            get { return _nextEnabled; }
            set
            {
                _nextEnabled = value;
                OnPropertyChanged("NextButtonEnabled");
            }
        }

        public string BackText
        {
            get { return _back; }
            set { _back = value; }
        }

        public bool BackButtonEnabled
        {
            get { return _backEnabled; }
            set
            {
                _backEnabled = value;
                OnPropertyChanged("BackButtonEnabled");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the event to a local before the null check, so a handler removed on another
        /// thread between the check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
