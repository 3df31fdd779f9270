/*
 * Code-behind for the device-selection page between the customer page and the progress page. It
 * binds a ControllerViewModel and hands the password box's secure password to the helper's shared
 * ControllerData, which the view model reads. Leaving the page by Next needs a sign-in with a
 * device list; leaving it by Skip does not, and then no controller or agent logs are collected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LANDETRO.Common.WPF.Navigation;

namespace TroubleShooter.UI.Pages
{
    /// <summary>
    /// Interaction logic for ControllerPage.xaml
    /// </summary>
    public partial class ControllerPage : Page, INavigateable, IDisposable
    {
        /// ViewModel instance
        ControllerViewModel vm;

        /// <summary>
        /// True once the collection of the chosen devices is handed to the generator, so a second
        /// Next after Back adds no second task.
        /// </summary>
        bool taskAdded;

        public ControllerPage()
        {
            InitializeComponent();
            DataContext = vm = new ControllerViewModel();
        }

        public bool CanNavigate(NavigationViewModel vmm)
        {
            if (!vm.SkipCalled && (!vm.IsAuthenticated || vm.Devices == null))
            {
                return false;
            }
            if (!vm.CanNavigate())
            {
                return false;
            }
            if (!vm.SkipCalled && !taskAdded)
            {
                vm.AddAlraDexCustomTask();
                taskAdded = true;
            }
            return true;
        }

        public FrameworkElement GetUIElement()
        {
            return this;
        }

        public void Navigated(NavigationViewModel vmm)
        {
            // As on the customer page: the event first, then the next page of the flow.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                WizardStatics.EvaluateEvent();
                WizardStatics.MAINREGION_VM.AddNextEntry(
                    WizardStatics.GetNextPage());
            }));
        }

        void PasswordBoxPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            vm.GetAlraDexHelper().Data.SecurePassword = this.PasswordBoxPassword.SecurePassword;
        }

        public void Dispose()
        {
        }
    }
}
