using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;
using System;
using System.Windows;

namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    /// Interaction logic for ReadyToInstallPane.xaml
    /// </summary>
    public partial class ReadyToInstallPane : WizardPane, IWizardPane
    {
        /// <summary>
        /// The delegate for the event StartInstall.
        /// </summary>
        /// <param name="sender">The pane that raised the event.</param>
        /// <param name="e">The event arguments.</param>
        public delegate void StartInstallHandler(object sender, EventArgs e);

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="StartInstallHandler">A delegate method that starts the installation.</param>
        /// <param name="mainUIHanlders">A reference to main UIHandlers.</param>
        public ReadyToInstallPane(StartInstallHandler StartInstallHandler, MainUIHandlers mainUIHanlders)
            : base(mainUIHanlders)
        {
            // The supplied delegate is raised from NextAction, so the install begins when the user
            // clicks Install.
            StartInstall += new StartInstallHandler(StartInstallHandler);

            InitializeComponent();
        }
        #region WizardPane<ReadyToInstallViewModel>

        /// <summary>
        /// Gets the flag that determines how the changing of pages is locked. A true value will disable back,cancel and finish.
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// Called just before the pane is visibly initialsied.
        /// </summary>
        public void InitialiseWizardPane()
        {
            // Changes the Next caption to "Install" each time the pane is shown.
            Model.NextText = "Install";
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
            // The event is raised synchronously before true is returned, so the handler runs
            // before the wizard moves on.
            if (StartInstall != null)
                StartInstall(this, null);

            return true;
        }
        #endregion

        public event StartInstallHandler StartInstall; 
    }
}
