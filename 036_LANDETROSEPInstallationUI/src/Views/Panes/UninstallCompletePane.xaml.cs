using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;

namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    /// Interaction logic for UninstallCompletePane.xaml
    /// </summary>
    public partial class UninstallCompletePane : WizardPane, IWizardPane
    {
        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="mainUIHanlders">A reference to main UIHandlers.</param>
        public UninstallCompletePane(MainUIHandlers mainUIHanlders)
            : base(mainUIHanlders)
        {
            // This pane only confirms that the removal finished; Next always proceeds.
            InitializeComponent();
        }
        #region WizardPane<UninstallCompleteViewModel>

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
            // Nothing remains to do after the uninstall, so Next always succeeds.
            return true;
        }
        #endregion
    }
}
