// Stand-in for WixWPF's BaseBAObject (third-party WiX/WPF bridge): the base of bindable installer
// state.
namespace WixWPF
{
    using System.ComponentModel;

    public abstract class BaseBAObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertiesChanged(params string[] propertyNames)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                foreach (string name in propertyNames)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            }
        }
    }
}
