using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;
using System.Diagnostics;
using System.Windows;
using System.IO;

namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    /// Interaction logic for SetupFailedPane.xaml
    /// </summary>
    public partial class SetupFailedPane : WizardPane, IWizardPane
    {
        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="mainUIHanlders">A reference to main UIHandlers.</param>
        public SetupFailedPane(MainUIHandlers mainUIHanlders)
            : base(mainUIHanlders)
        {
            // This pane shows the failure message and a link to the logs folder.
            InitializeComponent();
        }

        #region WizardPane<SetupFailedViewModel>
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
            // No recovery happens here; Next only closes or advances the wizard.
            return true;
        }
        #endregion

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Opens the current user's temp folder in the shell, which is where the pane text says
            // the setup logs are kept.
            Process.Start(Path.GetTempPath());
        }
    }
}
