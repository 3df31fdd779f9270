/*
 * Backs the page shown after a collection is cancelled. It shows the output folder, opens that
 * folder in Windows Explorer and closes the application. UpdateView copies the target folder from
 * the shared generator's product model into TargetFolder, which raises a change notification for
 * the bound view. The hyperlink command later reads that value on a background task.
 */
using System.Diagnostics;
using System.Windows.Input;
using LANDETRO.Common.WPF.MVVM;

namespace TroubleShooter.UI
{
    public class CancelledFinishPageViewModel : SimpleViewModelBase
    {
        private string targetFolder = string.Empty;

        #region | Constructor |

        /// <summary>
        /// Cancelled Finish Page View Model Default Constructor
        /// </summary>
        public CancelledFinishPageViewModel() { }

        #endregion

        #region | Methods |
        /// <summary>
        /// Will execute UI updates.
        /// </summary>
        public void UpdateView()
        {
            if (WizardStatics.GENERATOR.ProductModel != null)
            {
                this.TargetFolder = WizardStatics.GENERATOR.ProductModel.TargetFolder;
            }
        }

        #endregion

        #region ICommands

        public ICommand HyperLink
        {
            get
            {
                return new DelegateCommand<object>(this.HyperLinkClicked);
            }
        }

        private void HyperLinkClicked(object sender)
        {
            // Runs on a thread-pool task so that starting Explorer doesn't hold up the UI thread.
            System.Threading.Tasks.Task
                .Factory.StartNew(() => HyperLinkMethod());
        }

        private void HyperLinkMethod()
        {
            try
            {
                // The /select switch opens the parent folder with the target highlighted. For
                // example, C:\Logs\Out becomes /select, "C:\Logs\Out", which opens C:\Logs with
                // Out selected. The quotes keep paths that contain spaces intact.
                var param = string.Format(@"/select, ""{0}""", this.TargetFolder);
                var startInfo = new ProcessStartInfo("Explorer.exe", param) { UseShellExecute = true };
                Process.Start(startInfo);
            }
            catch { }
        }

        #endregion

        #region | Properties |

        public string TargetFolder
        {
            get { return this.targetFolder; }
            set
            {
                this.targetFolder = value;
                OnPropertyChanged("TargetFolder");
            }
        }

        #region | UI Methods |

        private void LaunchHyperlink(string link)
        {
            try
            {
                var param = string.Format(@"/select, ""{0}""", this.TargetFolder);
                var startInfo = new ProcessStartInfo("Explorer.exe", param) { UseShellExecute = true };
                Process.Start(startInfo);
            }
            catch { }
        }

        #endregion

        #endregion

        public ICommand Finish
        {
            get
            {
                return new DelegateCommand<object>(this.FinishMethod);
            }
        }

        private void FinishMethod(object sender)
        {
            // Ends the whole application, which runs App.OnExit and its mutex release.
            System.Windows.Application.Current.Shutdown();
        }
    }
}
