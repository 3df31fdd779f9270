using System;
using System.Windows;
using System.Windows.Controls;
using LANDETRO.Common.WPF.Navigation;
using TroubleShooter.UI;
using TroubleShooter.Core;

namespace TroubleShooter.UI.Pages
{
	/// <summary>
	/// Interaction logic for FailureFinishPage.xaml
	/// </summary>
    public partial class FailureFinishPage : Page, INavigateable, IDisposable
    {
        /// ViewModel instance
        FailureFinishPageViewModel vm;

        /// <summary>
        /// Constructor
        /// </summary>
        public FailureFinishPage()
        {
            InitializeComponent();
            DataContext = vm = new FailureFinishPageViewModel();
        }

        /// <summary>
        /// Handler for INavigateable implementation from MainPage
        /// </summary>
        /// <param name="vmm">NavigationViewModel referennce</param>
        /// <returns>True if Finish Button is enabled</returns>
        public bool CanNavigate(NavigationViewModel vmm)
        {
            // The finish page always allows navigation; the navigator itself is disabled in
            // Navigated.
            return true;
        }

        /// <summary>
        /// Handler for INavigateable implementation from MainPage
        /// </summary>
        /// <returns>Reference to this</returns>
        public FrameworkElement GetUIElement()
        {
            return this;
        }

        /// <summary>
        /// Handler for INavigateable implementation from MainPage
        /// Method called when page has navigated
        /// </summary>
        /// <param name="vmm">NavigationViewModel reference</param>
        public void Navigated(NavigationViewModel vmm)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                vm.UpdateView();

                /// Disable Navigation buttons
                WizardStatics.MAINREGION_VM.DisableNavigator = true;

            }));
        }

        /// <summary>
        /// Dispose pattern
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
