using System;
using System.Windows;
using System.Windows.Controls;
using LANDETRO.Common.WPF.Navigation;
using TroubleShooter.UI;
using TroubleShooter.Core;

namespace TroubleShooter.UI.Pages
{
	/// <summary>
	/// Interaction logic for SuccessFinishPage.xaml
	/// </summary>
    public partial class SuccessFinishPage : Page, INavigateable, IDisposable
    {
        /// ViewModel instance
        SuccessFinishPageViewModel vm;

        /// <summary>
        /// Constructor
        /// </summary>
        public SuccessFinishPage()
        {
            InitializeComponent();
            DataContext = vm = new SuccessFinishPageViewModel();
        }

        /// <summary>
        /// Handler for INavigateable implementation from MainPage
        /// </summary>
        /// <param name="vmm">NavigationViewModel referennce</param>
        /// <returns>True if Finish Button is enabled</returns>
        public bool CanNavigate(NavigationViewModel vmm)
        {
            // The success page always allows navigation; the buttons are locked in Navigated.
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
