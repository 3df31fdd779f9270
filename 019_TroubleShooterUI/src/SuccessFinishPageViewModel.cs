/*
 * Backs the page shown after a successful collection. UpdateView copies the target folder from the
 * shared generator's product model and sets the localized review text. ShowReview and
 * DisplayWarnings are read straight from shared state each time they are bound. ShowReview is true
 * when the static Archive.UPLOAD flag is false, and DisplayWarnings mirrors the product model's
 * flag of that name. Commands open the output folder, go to the warnings page or shut the
 * application down.
 */
using System.Windows;
using System.Windows.Input;
using LANDETRO.Common.WPF.MVVM;

namespace TroubleShooter.UI
{
    /// <summary>
    /// Success Finish Page View Model
    /// </summary>
    public class SuccessFinishPageViewModel : SimpleViewModelBase
    {
        #region | Fields |

        private bool showReview = false;
        private string targetFolder = string.Empty;
        private string review = string.Empty;

        #endregion

        #region | Constructor |

        /// <summary>
        /// Success Finish Page Constructor
        /// </summary>
        public SuccessFinishPageViewModel() { }

        #region | Methods |
        /// <summary>
        /// Will execute UI updates.
        /// </summary>
        public void UpdateView()
        {
            if (WizardStatics.GENERATOR.ProductModel != null)
            {
                TargetFolder = WizardStatics.GENERATOR.ProductModel.TargetFolder;
            }

            Review = TroubleShooter.UI.Properties.Resources.LabelReview;
        }

        #endregion

        #region | Properties |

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
                // The /select switch opens the folder that contains TargetFolder, with
                // TargetFolder highlighted.
                var param = string.Format(@"/select, ""{0}""", this.TargetFolder);
                var startInfo = new System.Diagnostics.ProcessStartInfo("Explorer.exe", param) { UseShellExecute = true };
                System.Diagnostics.Process.Start(startInfo);
            }
            catch { }
        }

        public string TargetFolder
        {
            get { return this.targetFolder; }
            set
            {
                this.targetFolder = value;
                OnPropertyChanged("TargetFolder");
            }
        }

        public bool ShowReview
        {
            get 
            {
                // Worked out on every read from the static flag: UPLOAD false gives true.
                return !TroubleShooter.Core.Archive.UPLOAD;
            }
            set
            {
                this.showReview = !TroubleShooter.Core.Archive.UPLOAD;
                OnPropertyChanged("ShowReview");
            }
        }
        #endregion

        #endregion

        #region ICommands

        /// <summary>
        /// ICommand to call for finalization.
        /// </summary>
        public ICommand Finish
        {
            get
            {
                return new DelegateCommand<object>(this.FinishMethod);
            }
        }

        private void FinishMethod(object sender)
        {
            // Ends the application, which triggers App.OnExit and its mutex release.
            System.Windows.Application.Current.Shutdown();
        }

        #endregion

        public string Review
        {
            get
            {
                return this.review;
            }
            set
            {
                this.review = value;
                OnPropertyChanged("Review");
            }
        }

        public bool DisplayWarnings
        {
            // Read from the model on every get with no change notification, so the binding gets
            // whatever the model holds at the time it reads.
            get { return WizardStatics.GENERATOR.ProductModel.DisplayWarnings; }
        }

        public ICommand WarningsHyperLink
        {
            get
            {
                return new DelegateCommand<object>(this.WarningsHyperLinkMethod);
            }
        }

        private void WarningsHyperLinkMethod(object sender)
        {
            try
            {
                // Adds a new warnings page after this one and moves to it. That page builds its
                // text from the shared model as it is constructed.
                WizardStatics.MAINREGION_VM.AddNextEntry(new Pages.WarningsPage());
                WizardStatics.MAINREGION_VM.Next();
            }
            catch { }
        }
    }
}
