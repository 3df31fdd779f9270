/*
 * Backs the page shown while collection runs. It shows the output folder, opens that folder in
 * Windows Explorer and lets the user cancel. UpdateView copies the target folder from the shared
 * generator's product model. Cancel sets the global status to Cancelled before it calls the
 * generator's Cancel. The main window follows the same order when it closes, so its close handler
 * sees the cancellation and skips a second request.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using LANDETRO.Common.WPF.MVVM;
using BL_Core = TroubleShooter.Core;

namespace TroubleShooter.UI
{
    /// <summary>
    /// Progress Page View Model
    /// </summary>
    public class ProgressPageViewModel : SimpleViewModelBase
    {
        #region | Fields |

        private string targetFolder = string.Empty;

        #endregion

        #region | Constructors |

        /// <summary>
        /// Progress Page View Model Default Constructor.
        /// </summary>
        public ProgressPageViewModel() { }

        #endregion

        #region | Methods |

        #region | ICommands |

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
                // With the /select switch, Explorer opens the parent folder and highlights
                // TargetFolder. The quotes keep paths with spaces intact.
                var param = string.Format(@"/select, ""{0}""", this.TargetFolder);
                var startInfo = new ProcessStartInfo("Explorer.exe", param) { UseShellExecute = true };
                Process.Start(startInfo);
            }
            catch { }
        }

        #endregion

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
        /// <summary>
        /// Will execute UI updates.
        /// </summary>
        public void UpdateView()
        {
            // The folder is copied only when a product model exists; otherwise TargetFolder stays
            // empty.
            if (WizardStatics.GENERATOR.ProductModel != null)
            {
                this.TargetFolder = WizardStatics.GENERATOR.ProductModel.TargetFolder;
            }
        }

        #endregion
        #endregion

        #region ICommands

        /// <summary>
        /// ICommand to cancel the collection.
        /// </summary>
        public ICommand Cancel
        {
            get
            {
                return new DelegateCommand<object>(this.CancelMethod);
            }
        }

        private void CancelMethod(object sender)
        {
            // The status is set before Cancel, so any code that checks GLOBAL_STATUS already sees
            // Cancelled while the generator stops.
            BL_Core.Statics.GLOBAL_STATUS = BL_Core.STATUS.Cancelled;
            WizardStatics.GENERATOR.Cancel();
        }

        #endregion

        #region UI Update Delegates
        private delegate void UIUpdateProgress();
        #endregion
    }
}
