/*
 * Code-behind for the cancelled-finish page. It binds a fresh view model and, once the navigator
 * reports arrival, updates the view and locks navigation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LANDETRO.Common.WPF.Navigation;
using System.Windows.Resources;
using TroubleShooter.UI.Pages;

namespace TroubleShooter.UI.Pages
{
    /// <summary>
    /// Interaction logic for CancelledFinishPage.xaml
    /// </summary>
    public partial class CancelledFinishPage : Page, INavigateable, IDisposable
    {
        CancelledFinishPageViewModel vm;
        public CancelledFinishPage()
        {
            InitializeComponent();

            this.DataContext = vm = new CancelledFinishPageViewModel();
        }

        /// <summary>
        /// Places no condition on navigation.
        /// </summary>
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
            // Queued on the page's dispatcher, so the view model update and the navigator change
            // run on the UI thread whichever thread called Navigated.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                
                vm.UpdateView();
                vmm.DisableNavigator = true;
            }));
        }


        #region IDisposable Members
        public void Dispose()
        {
        }

        #endregion
    }
}
