using System;
using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;
using System.Windows.Navigation;
using System.Diagnostics;

namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    /// Interaction logic for NewBuildDetectedPane.xaml
    /// </summary>
    public partial class NewBuildDetectedPane : WizardPane, IWizardPane
    {
        /// <summary>
        /// The two links are stored in the model before InitializeComponent, so the hyperlink
        /// NavigateUri bindings resolve when the XAML loads.
        /// </summary>
        public NewBuildDetectedPane(MainUIHandlers mainUIHanlders, string downloadLink, string moreInfoLink)
            : base(mainUIHanlders)
        {
            this.Model = new NewBuildDetectedViewModel()
            {
                 DownloadUrl = downloadLink,
                 MoreInfoUrl = moreInfoLink
            };
            InitializeComponent();
        }
        #region WizardPane<LaunchPostInstallationWizard>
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


        private void Hyperlink_RequestNavigate(System.Object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Opens the absolute URI with the shell's default handler, normally the browser.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marks the event handled so WPF does not attempt its own navigation as well.
            e.Handled = true;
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
            // This pane is informational only, so Next always continues.
            return true;
        }
        #endregion
    }
}
