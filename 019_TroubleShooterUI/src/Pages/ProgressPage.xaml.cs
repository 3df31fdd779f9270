using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using LANDETRO.Common.WPF.Navigation;
using TroubleShooter.UI;
using TroubleShooter.Core;

namespace TroubleShooter.UI.Pages
{
	/// <summary>
	/// Interaction logic for ProgressPage.xaml
	/// </summary>
    public partial class ProgressPage : Page, INavigateable, IDisposable
    {

        /// ViewModel instance
        ProgressPageViewModel vm;

        /// <summary>
        /// Constructor
        /// </summary>
        public ProgressPage()
        {
            InitializeComponent();
            DataContext = vm = new ProgressPageViewModel();
        }


        /// <summary>
        /// Handler for INavigateable implementation from MainPage
        /// </summary>
        /// <param name="vmm">NavigationViewModel referennce</param>
        /// <returns>True if next button is enabled</returns>
        public bool CanNavigate(NavigationViewModel vmm)
        {
            return true;
        }

        /// <summary>
        /// Handler for INavigateable implementation from MainPage
        /// </summary>
        /// <returns>Reference to this</returns>
        public FrameworkElement GetUIElement()
        {
            return this;
        }

        /// <summary>
        /// Handler for INavigateable implementation from MainPage
        /// Method called when page has navigated
        /// </summary>
        /// <param name="vmm">NavigationViewModel reference</param>
        public void Navigated(NavigationViewModel vmm)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // View model refresh, status labels and the save are queued together so they run
                // on the UI thread after navigation.
                vm.UpdateView();

                /// Disable Navigation buttons
                vmm.DisableNavigator = true;

                /// Evaluate event, should have been set earlier but to be safe
                WizardStatics.EvaluateEvent();

                /// Update UI Labels
                UpdateToStatus();

                /// Save CustomerData to Output Folder
                SaveCustomerData();

            }));


            /// Hook up handler from the generator to know when Progress has changed
            WizardStatics.GENERATOR.ProgressChanged += ProgressChanged;

            /// Hook up handler from the generator to know when Actions has been complete
            WizardStatics.GENERATOR.ActionsCompleted += ActionsCompleted;

            /// Hook up handler from the generator to know when Compression has been complete
            WizardStatics.GENERATOR.CompressionCompleted += CompressionCompleted;

            /// Hook up handler from the generator to know when Upload has been complete
            WizardStatics.GENERATOR.UploadCompleted += UploadCompleted;

            /// Hook up handler from the generator to know when Cancel has been called
            WizardStatics.GENERATOR.ProcessCancelled += ProcessCancelled;

            /// Hook up handler from the generator to know when Cancel is Finish
            WizardStatics.GENERATOR.ProcessCancelledCompleted += ProcessFinish;

            /// Hook up handler from the generator to know when Upload is cancelled
            WizardStatics.GENERATOR.UploadCancelled += ProcessFinish;

            /// Hook up handler from the generator to know when Compression is cancelled
            WizardStatics.GENERATOR.CompressionCancelled += ProcessFinish;

            /// Hook up handler from the generator to know when processing has failed
            WizardStatics.GENERATOR.ProcessFailed += ProcessFinish;

            /// Hook up handler from the generator to know when processing has complete
            WizardStatics.GENERATOR.ProcessCompleted += ProcessFinish;
        }

        /// <summary>
        /// Update the progressbar control to its original status. This event occurs when user hits finish and navigates to the page before
        /// this to see the status of the troubleshooter process.
        /// </summary>
        private void UpdateToStatus()
        {
            // Replays the current stage so that returning to this page shows the same state.
            // Handlers given null arguments must not use sender or e.
            switch (Statics.GLOBAL_STATUS)
            {
                case STATUS.PROGRESS:
                    ProgressChanged(null, null);
                    break;
                case STATUS.ACTIONS:
                    ActionsCompleted(null, null);
                    break;
                case STATUS.COMPRESS:
                    CompressionCompleted(null, null);
                    break;
                // All final states go straight on to the finish page.
                case STATUS.FAIL:
                case STATUS.SUCCESS:
                case STATUS.CANCEL_FINISH:
                    ProcessFinish(null, null);
                    break;
                default:
                    ProgressChanged(null, null);
                    break;
            }
        }

        /// <summary>
        /// Handler to respond when Progress has changed. Update the UI progress elements
        ///  to their new value
        /// </summary>
        /// <param name="sender">Reference of the object triggering the event</param>
        /// <param name="e">EventArgs of the event</param>
        void ProgressChanged(object sender, EventArgs e)
        {

            // Progress ticks change the bar only in the PROGRESS state, so late ticks cannot pull
            // the bar back after a later stage has moved it.
            if (Statics.GLOBAL_STATUS == STATUS.PROGRESS)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ProgressBar.Value = WizardStatics.GENERATOR.Progress;
                    this.LabelProgessBar.Content = WizardStatics.PROGRESSBAR_LABEL =
                        String.Format(Properties.Resources.ProgessBar_ExecutingTasks,
                            WizardStatics.GENERATOR.ActiveTroubleshootingTasks);

                }));
            }
        }
        /// <summary>
        /// Handler to respond when Actions per task have been completed. To better acknowledge the progress process
        /// update the progress bar with an artificial increment,an equal amount of progress after Actions have been completed. 
        /// Because it has been assumed 50% of the process is on executing actions. 25% on Compression,
        /// 25% on Upload.
        /// </summary>
        /// <param name="sender">Reference of the object triggering the event</param>
        /// <param name="e">EventArgs of the event</param>
        void ActionsCompleted(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (WizardStatics.GENERATOR.Progress < 100)
                {
                    // Half of the remaining gap is added, for example 40 becomes 70. This stage
                    // can raise the bar but never reach 100.
                    ProgressBar.Value = ((100 - ProgressBar.Value) / 2) + ProgressBar.Value;
                }
                this.LabelProgessBar.Content = WizardStatics.PROGRESSBAR_LABEL =
                    Properties.Resources.ProgessBar_Compressing;

            }));
        }
        /// <summary>
        /// Handler to respond when Compression of the output folder has completed. 
        /// Update the UI to nearly 100%. Left a remaining of 25% just in case of upload
        /// process. To be updated later ontop 
        /// </summary>
        /// <param name="sender">Reference of the object triggering the event</param>
        /// <param name="e">EventArgs of the event</param>
        void CompressionCompleted(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (WizardStatics.GENERATOR.Progress < 100)
                {
                    // Another half of the remaining gap, for example 70 becomes 85. Only
                    // UploadCompleted sets 100.
                    ProgressBar.Value = ((100 - ProgressBar.Value) / 2) + ProgressBar.Value;
                }
                this.LabelProgessBar.Content = WizardStatics.PROGRESSBAR_LABEL =
                       Properties.Resources.ProgessBar_Uploading;
            }));
        }
        /// <summary>
        /// Handler to respond when Upload of zip file to the server has completed. 
        /// Update the UI to full completion, where progress is 100%
        /// </summary>
        /// <param name="sender">Reference of the object triggering the event</param>
        /// <param name="e">EventArgs of the event</param>
        void UploadCompleted(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                /// 100% Progress
                ProgressBar.Value = 100;
                this.LabelProgessBar.Content = WizardStatics.PROGRESSBAR_LABEL =
                     Properties.Resources.ProgessBar_Completed;
                // The cancel button is hidden once the upload is done, because nothing is left to
                // cancel.
                this.ButtonCancel.Visibility = Visibility.Hidden;
            }));
        }
        /// <summary>
        /// Handler to respond when Cancel has been pressed.
        /// </summary>
        /// <param name="sender">Reference of the object triggering the event</param>
        /// <param name="e">EventArgs of the event</param>
        void ProcessCancelled(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.LabelProgessBar.Content = WizardStatics.PROGRESSBAR_LABEL =
                    Properties.Resources.ProgessBar_Cancelling;

                // Hidden so Cancel cannot be pressed again while cancelling is under way.
                this.ButtonCancel.Visibility = Visibility.Hidden;

            }));
        }
        /// <summary>
        /// To response when upload, compression, cancel or process is done. 
        /// This function prepares the view for the Finish page using the current view using VM entries
        /// </summary>
        /// <param name="sender">Reference of the object triggering the event</param>
        /// <param name="e">EventArgs of the event</param>
        void ProcessFinish(object sender, EventArgs e)
        {
            // Shared by all end events: cancel-finished, upload or compression cancelled, failed
            // and completed.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                FinishPageNavigate();
            }));

        }

        /// <summary>
        /// Prepare the navigation view for Finish page.
        /// </summary>
        void FinishPageNavigate()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                /// Disable Navigation buttons, should not be able to 
                /// navigate back or foward
                WizardStatics.MAINREGION_VM.DisableNavigator = true;

                /// Setup the next page
                if (Statics.GLOBAL_STATUS == STATUS.SUCCESS)
                {
                    WizardStatics.MAINREGION_VM.AddNextEntry(new SuccessFinishPage());
                }
                else if (Statics.GLOBAL_STATUS == STATUS.CANCEL_FINISH)
                {
                    WizardStatics.MAINREGION_VM.AddNextEntry(new CancelledFinishPage());
                }
                else if (Statics.GLOBAL_STATUS == STATUS.FAIL)
                {
                    WizardStatics.MAINREGION_VM.AddNextEntry(new FailureFinishPage());
                }

                /// Navigate
                WizardStatics.MAINREGION_VM.Next();
            }));
        }

        void SaveCustomerData()
        {
            // Writing the file runs on a worker thread, so the UI thread is never blocked by file
            // access.
            Thread t = new Thread(new ThreadStart(LaunchSaveCustomerData));
            t.Start();
        }

        void LaunchSaveCustomerData()
        {
            // info.xml goes into the target folder so it is packed with the logs.
            string infoPath = Path.Combine(WizardStatics.GENERATOR.ProductModel.TargetFolder, "info.xml");

            /// Setup the customer email for the archive which will be use when zipping
            Core.Archive.CUSTOMER = WizardStatics.CUSTOMER.Email;

            /// Append the case prefix to case number
            if (!String.IsNullOrWhiteSpace(WizardStatics.CUSTOMER.CaseNumber))
            {
                // The prefix is added to the shared CUSTOMER object itself, so running this a
                // second time would add it twice.
                WizardStatics.CUSTOMER.CaseNumber = String.Format("LANDETRO-{0}", WizardStatics.CUSTOMER.CaseNumber);
            }

            /// Fill up the rest of the customer data not yet populated in the UI
            WizardStatics.CUSTOMER.ProductID = WizardStatics.GENERATOR.ProductModel.ProductID;
            // Language is always EN, whatever the interface language.
            WizardStatics.CUSTOMER.Language = Languages.EN;

            /// Save all to file
            WizardStatics.GENERATOR.SaveInfoXml(WizardStatics.CUSTOMER, typeof(CustomerData), infoPath);

            /// Change Status to allow compression
            WizardStatics.GENERATOR.AllowCompressUpload();
        }

        /// <summary>
        /// Dispose pattern
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
