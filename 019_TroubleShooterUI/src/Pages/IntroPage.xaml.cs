using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using LANDETRO.Common.WPF.Navigation;
using TroubleShooter.UI;
using TroubleShooter.Core;

namespace TroubleShooter.UI.Pages
{
	/// <summary>
	/// Interaction logic for IntroPage.xaml
	/// </summary>
    public partial class IntroPage : Page, INavigateable, IDisposable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IntroPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handler for INavigateable implementation from MainPage
        /// </summary>
        /// <param name="vmm">NavigationViewModel referennce</param>
        /// <returns>True if next button is enabled</returns>
        public bool CanNavigate(NavigationViewModel vmm)
        {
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
                // The same next-page setup as on the customer page: the event is evaluated before
                // GetNextPage uses it.
                WizardStatics.EvaluateEvent();
                WizardStatics.MAINREGION_VM.AddNextEntry(
                    WizardStatics.GetNextPage());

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
