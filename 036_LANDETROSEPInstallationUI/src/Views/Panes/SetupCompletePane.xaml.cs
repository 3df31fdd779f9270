using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;
using System;
using System.Windows;
using System.Diagnostics;

namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    /// Interaction logic for SetupCompletePane.xaml
    /// </summary>
    public partial class SetupCompletePane : WizardPane, IWizardPane
    {
        /// <summary>
        /// Empty means no executable is started when the wizard finishes.
        /// </summary>
        string PathToControllerStatusExe = "";
        string WebsiteURL = "";
        bool ShowLaunchUI;
        bool ShowRebootWarning;

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="websiteURL">The address of the web interface.</param>
        /// <param name="pathToControllerStatusExe">The path of the executable started when the wizard finishes.</param>
        /// <param name="showLaunchUI">True if the launch UI needs to be shown.</param>
        /// <param name="showRebootWarning">True if the reboot warning needs to be shown.</param>
        /// <param name="mainUIHanlders">A reference to main UIHandlers.</param>
        public SetupCompletePane(string websiteURL, string pathToControllerStatusExe, bool showLaunchUI, bool showRebootWarning, MainUIHandlers mainUIHanlders)
            : base(mainUIHanlders)
        {
            WebsiteURL = websiteURL;
            // Rewrites the Program Files segment to the 32-bit folder when the rewritten file exists, so "C:\Program
            // Files\X\a.exe" becomes "C:\Program Files (x86)\X\a.exe". Throws if the path is null.
            string rewrittenPath = pathToControllerStatusExe.Replace(@"\Program Files\", @"\Program Files (x86)\");
            PathToControllerStatusExe = System.IO.File.Exists(rewrittenPath) ? rewrittenPath : pathToControllerStatusExe;
            ShowLaunchUI = showLaunchUI;
            ShowRebootWarning = showRebootWarning;

            //initialize XMAL
            InitializeComponent();

            // Hidden rather than collapsed, so the layout keeps its space.
            if (!ShowLaunchUI)
            {
                this.cbLaunchWebUI.Visibility = Visibility.Hidden;
            }

            if (ShowRebootWarning)
            {
                ImgWarningReboot.Visibility = Visibility.Visible;
                RebootRequired.Visibility = Visibility.Visible;
            }

            // Issued in the constructor, so the Finish and reboot buttons are requested before the
            // pane is shown.
            FireShowFinish();
            FireShowReboot();
        }

        #region WizardPane<SetupCompleteViewModel>

        /// <summary>
        /// Gets the flag that determines how the changing of pages is locked. A true value will disable back,cancel and finish.
        /// </summary>
        public bool Locked
        {
            get;
            set;
        }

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
            // The check box value is only read when it is visible, so a hidden, checked box never
            // launches the web interface.
            if (ShowLaunchUI)
            {
                if (cbLaunchWebUI.IsChecked.Value)
                {
                    Process.Start(WebsiteURL);
                }
            }

            // Runs whether or not the web interface was launched.
            if (!String.IsNullOrEmpty(PathToControllerStatusExe))
            {
                Process.Start(PathToControllerStatusExe);
            }

            return true;
        }
        #endregion
    }
}
