/*
 * Wizard pane that shows a downgrade warning. Its constructor calls the base FireShowFinish right
 * after InitializeComponent, and it has no state to check.
 */
using System.Windows;
using System.Windows.Controls;

using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;

namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    /// Interaction logic for DowngradeWarningPane.xaml
    /// </summary>
    public partial class DowngradeWarningPane : WizardPane, IWizardPane
    {
        public DowngradeWarningPane(MainUIHandlers mainUIHanlders):base(mainUIHanlders)
        {
            InitializeComponent();
            FireShowFinish();
        }
        #region IWizardPane Members

        public bool Locked
        {
            get;
            set;
        }

        public void InitialiseWizardPane()
        {
        }

        public bool NextAction()
        {
            // Nothing is validated here, so Next is accepted every time.
            return true;
            
        }

        #endregion
    }
}
