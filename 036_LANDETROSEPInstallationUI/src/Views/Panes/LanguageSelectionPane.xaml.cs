using LANDETRO.SEP.Installation.UI.Localization;
using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    /// Interaction logic for LanguageSelectionPane.xaml
    /// </summary>
    public partial class LanguageSelectionPane : WizardPane, IWizardPane
    {
        /// <summary>
        /// The delegate for the event ShowLicensing.
        /// </summary>
        /// <param name="sender">The pane that raised the event.</param>
        /// <param name="e">The event arguments.</param>
        public delegate void ShowLicensingHandler(object sender, EventArgs e);

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="ShowLicensingMethod">A delegate method that displays the license page.</param>
        /// <param name="mainUIHanlders">A reference to main UIHandlers.</param>
        public LanguageSelectionPane(ShowLicensingHandler ShowLicensingMethod, MainUIHandlers mainUIHanlders)
            : base(mainUIHanlders)
        {
            // Set before InitializeComponent so the button caption is in place when the XAML
            // bindings first read the model.
            Model.NextText = "Next";

            // The handler is attached once per pane instance, so the caller's method runs each
            // time the licence link is clicked.
            this.ShowLicensing += new ShowLicensingHandler(ShowLicensingMethod);

            InitializeComponent();
        }
        #region WizardPane<InstallationStatusViewModel>

        /// <summary>
        /// Gets the flag that determines how the changing of pages is locked. A true value will disable back,cancel and finish.
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// Called just before the pane is visibly initialsied.
        /// </summary>
        public void InitialiseWizardPane()
        {
            // The cast yields null when no model or a different model type was assigned; a fresh
            // view model then replaces it at the end of this method.
            LanguageSelectionViewModel viewModel = Model as LanguageSelectionViewModel;
            if (viewModel == null)
            {
                viewModel = new LanguageSelectionViewModel();
            }

            // Next starts enabled only if the licence was already accepted, for example when the
            // user returns to this pane from a later one.
            if (viewModel.AgreedToLicense == true)
            {
                FireEnableNext();
            }
            else
            {
                FireDisableNext();
            }

            // This is the first pane, so Back stays disabled whatever the licence state.
            FireDisableBack();
         
            // Assigned last, so the enable and disable calls above run before any bindings react
            // to the new model.
            Model = viewModel;
        }

        /// <summary>
        /// Called when a wizard pane's Next button is clicked.
        /// </summary>
        /// <returns>
        /// If next action was successful this method returns true.
        /// If next action fails this method returns false and the install should stop.
        /// </returns>
        public bool NextAction()
        {
            // Throws if the model is not a LanguageSelectionViewModel; InitialiseWizardPane
            // normally ensures it is one before Next can be clicked.
            return (Model as LanguageSelectionViewModel).AgreedToLicense;
        }
        #endregion

        private void ddLanguages_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void ddLanguages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes the UI culture as soon as the selection changes. SelectedLanguage.Culture
            // must be a name that CultureInfo.GetCultureInfo accepts, otherwise it throws.
            LanguageContext.Instance.Culture = CultureInfo.GetCultureInfo(((LanguageSelectionViewModel)Model).SelectedLanguage.Culture);
        }
        public event ShowLicensingHandler ShowLicensing; 

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            if (ShowLicensing != null)
            {
                // The event arguments are always null here, so handlers must not read them.
                ShowLicensing(this, null);
            }
        }

        private void cbLicenseAgreement_Click(object sender, RoutedEventArgs e)
        {
            // Throws if IsChecked is null, which can happen only if the check box is made
            // three-state.
            if (cbLicenseAgreement.IsChecked.Value == true)
            {
                AcceptAgreementWarning.Visibility = Visibility.Hidden;
                Model.NextButtonEnabled = true;
            }
            else
            {
                AcceptAgreementWarning.Visibility = Visibility.Visible;
                Model.NextButtonEnabled = false;
            }
        }

        private void cbLicenseAgreement_Click_1(object sender, RoutedEventArgs e)
        {
            // This is the handler wired in the XAML; the Next state follows the check box on every
            // click.
            if (cbLicenseAgreement.IsChecked.Value == true)
            {
                FireEnableNext();
            }
            else
            {
                FireDisableNext();
            }
        }
    }
}
