using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;
using System.Windows.Threading;

namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    /// Interaction logic for SetupProgressPane.xaml
    /// </summary>
    public partial class SetupProgressPane : WizardPane, IWizardPane
    {
        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="mainUIHanlders">A reference to main UIHandlers.</param>
        public SetupProgressPane(MainUIHandlers mainUIHanlders)
            : base(mainUIHanlders)
        {
            // Cancel is requested once, when the pane is built, so it is available for the whole
            // install.
            InitializeComponent();
            FireShowCancel();
        }
        #region WizardPane<ViewModels.InstallationStatusViewModel>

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
            // Next is not expected to be used during progress; it reports success unconditionally.
            return true;
        }
        #endregion
    }
}
