using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;

namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    /// Interaction logic for MaintenancePane.xaml
    /// </summary>
    public partial class MaintenancePane : WizardPane, IWizardPane
    {
        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="mainUIHanlders">A reference to main UIHandlers.</param>
        public MaintenancePane(MainUIHandlers mainUIHanlders)
            : base(mainUIHanlders)
        {
            // This pane only shows static text; Next always proceeds.
            InitializeComponent();
        }
        #region WizardPane<MaintenanceViewModel>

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
            // No input is collected here, so there is nothing to validate.
            return true;
        }
        #endregion

    

      
    }
}
