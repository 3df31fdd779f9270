/*
 * Wizard pane where the user picks the destination folder. The constructor wraps the given default
 * path in a DestinationFolderViewModel and stores it as Model. The browse button replaces that
 * path with the folder chosen in a Windows Forms dialog. NextAction lets the wizard move on only
 * when the view model's Validated check passes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;



namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    /// Interaction logic for DestinationFolderPane.xaml
    /// </summary>
    public partial class DestinationFolderPane : WizardPane, IWizardPane
    {
        public DestinationFolderPane(string defaultDesinationFolder, MainUIHandlers mainUIHanlders ):base(mainUIHanlders)
        {
            InitializeComponent();

            DestinationFolderViewModel folder = new DestinationFolderViewModel();
            folder.DestinationFolder = defaultDesinationFolder;
            this.Model = folder;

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
            DestinationFolderViewModel oFolder = this.Model as DestinationFolderViewModel;
            // If Model holds any other type or is null, the pane returns false, so the wizard
            // cannot advance.
            if(oFolder != null)
                return oFolder.Validated();
            return false;
        }

        #endregion

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
            // Cancelling the dialog leaves the current folder unchanged.
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {  
                DestinationFolderViewModel oModel = this.Model as DestinationFolderViewModel;
                oModel.DestinationFolder =folderBrowserDialog1.SelectedPath;
            }
        }
    }
}
