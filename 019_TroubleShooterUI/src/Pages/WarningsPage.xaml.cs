/*
 * Code-behind for the warnings page. It binds its view model and, on arrival, allows Back but not
 * Next.
 */
using System.Windows.Controls;
using LANDETRO.Common.WPF.Navigation;

namespace TroubleShooter.UI.Pages
{
    public partial class WarningsPage : Page, INavigateable, System.IDisposable
    {
        WarningsPageViewModel vm;
        public WarningsPage()
        {
            InitializeComponent();

            this.DataContext = vm = new WarningsPageViewModel();
        }


        #region INavigateable Members

        public bool CanNavigate(NavigationViewModel vmm)
        {
            return true;
        }

        public System.Windows.FrameworkElement GetUIElement()
        {
            return this;
        }

        public void Navigated(NavigationViewModel vmm)
        {
            // Uses the shared MAINREGION_VM rather than the vmm passed in, and queues the change
            // on the dispatcher so that it runs on the UI thread.
            this.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                WizardStatics.MAINREGION_VM.NextAllowed = false;
                WizardStatics.MAINREGION_VM.BackAllowed = true;
            }));
        }

        #endregion

        #region IDisposable Members
        public void Dispose()
        {
        }

        #endregion
    }
}
