using LANDETRO.SEP.Installation.UI.Localization;
using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;

namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    /// Interaction logic for LaunchPostInstallWizardView.xaml
    /// </summary>
    public partial class LaunchPostInstallWizardView : WizardPane, IWizardPane
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mainUIHanlders">A reference to the main UI handlers.</param>
        public LaunchPostInstallWizardView(MainUIHandlers mainUIHanlders) : base(mainUIHanlders)
        {
            // This pane has no content of its own; its Next action always succeeds.
            InitializeComponent();
        }

        #region WizardPane<LicenseAgreementViewModel>

        /// <summary>
        /// Gets the flag that determines how the changing of pages is locked. A true value will disable back,cancel and finish.
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// Called just before the pane is visibly initialsied.
        /// </summary>
        public void InitialiseWizardPane()
        {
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
            // Nothing needs checking before the wizard moves on.
            return true;
        }
        #endregion
    }
}
