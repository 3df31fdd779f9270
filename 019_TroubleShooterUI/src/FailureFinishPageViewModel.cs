/*
 * Backs the page shown when automatic upload fails and gives the customer what is needed to send
 * the archive by hand. UpdateView reads the shared generator's product model once. It copies the
 * target folder, the archive's file name and the manual FTP server, port, user and password into
 * bindable properties, each of which raises a change notification. Commands open the output folder
 * in Windows Explorer, move forward to the warnings page through the shared navigation view model,
 * or shut the application down.
 */
using System.Windows;
using System.Windows.Input;
using LANDETRO.Common.WPF.MVVM;

namespace TroubleShooter.UI
{
    public class FailureFinishPageViewModel : SimpleViewModelBase
    {
        #region | Fields |

        /// <summary>
        /// Fields start empty or zero, so bound fields show blanks until UpdateView fills them.
        /// </summary>
        private string targetFolder = string.Empty;
        private string archiveName = string.Empty;
        private string ftpServer = string.Empty;
        private int ftpPort = 0;
        private string ftpUsername = string.Empty;
        private string ftpPassword = string.Empty;
        private string httpServer = string.Empty;
        private int httpPort = 0;
        private string httpUsername = string.Empty;
        private string httpPassword = string.Empty;

        #endregion

        #region | Constructor |

        /// <summary>
        /// Error Finish Page Constructor.
        /// </summary>
        public FailureFinishPageViewModel() { }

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
            else
            {
                return;
            }

            // Path.GetFileName drops the directory, so C:\Logs\Out\case.zip becomes case.zip, the
            // name of the file to send.
            ArchiveName = System.IO.Path.GetFileName(WizardStatics.GENERATOR.ProductModel.Archive);
            // These values come from the manual FTP settings of the upload configuration, so the
            // archive can be sent by hand.
            FtpServer = WizardStatics.GENERATOR.ProductModel.Upload.ManualFTP.Server;
            FtpPort = WizardStatics.GENERATOR.ProductModel.Upload.ManualFTP.Port;
            FtpUsername = WizardStatics.GENERATOR.ProductModel.Upload.ManualFTP.User;
            FtpPassword = WizardStatics.GENERATOR.ProductModel.Upload.ManualFTP.Password;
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

        /// <summary>
        /// The name of the archive
        /// </summary>
        public string ArchiveName
        {
            get { return this.archiveName; }
            set 
            {
                this.archiveName = value; 
                OnPropertyChanged("ArchiveName"); 
            }
        }

        /// <summary>
        /// Gets/sets the FTP Server
        /// </summary>
        public string FtpServer
        {
            get { return this.ftpServer; }
            set 
            {
                this.ftpServer = value; 
                OnPropertyChanged("FtpServer"); 
            }
        }

        /// <summary>
        /// Gets/sets the HTTP Server
        /// </summary>
        public string HttpServer
        {
            get { return this.httpServer; }
            set 
            {
                this.httpServer = value; 
                OnPropertyChanged("HttpServer"); 
            }
        }

        /// <summary>
        /// Gets/sets the FTP port
        /// </summary>
        public int FtpPort
        {
            get { return this.ftpPort; }
            set 
            { 
                this.ftpPort = value; 
                OnPropertyChanged("FtpPort"); 
            }
        }

        /// <summary>
        /// Gets/sets the HTTP port
        /// </summary>
        public int HttpPort
        {
            get { return this.httpPort; }
            set 
            { 
                this.httpPort = value; 
                OnPropertyChanged("HttpPort"); 
            }
        }

        /// <summary>
        /// The FTP Username
        /// </summary>
        public string FtpUsername
        {
            get { return this.ftpUsername; }
            set 
            { 
                this.ftpUsername = value; 
                OnPropertyChanged("FtpUsername"); 
            }
        }

        /// <summary>
        /// The HTTP Username
        /// </summary>
        public string HttpUsername
        {
            get { return this.httpUsername; }
            set 
            { 
                this.httpUsername = value; 
                OnPropertyChanged("HttpUsername"); 
            }
        }

        /// <summary>
        /// The FTP Password
        /// </summary>
        public string FtpPassword
        {
            get { return this.ftpPassword; }
            set 
            { 
                this.ftpPassword = value; 
                OnPropertyChanged("FtpPassword"); 
            }
        }

        /// <summary>
        /// The HTTP Password
        /// </summary>
        public string HttpPassword
        {
            get { return this.httpPassword; }
            set 
            { 
                this.httpPassword = value; 
                OnPropertyChanged("HttpPassword"); 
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

        public ICommand WarningsHyperLink
        {
            get
            {
                return new DelegateCommand<object>(this.WarningsHyperLinkMethod);
            }
        }

        /// <summary>
        /// Adds a new warnings page after the current page and moves to it. That page builds its
        /// text from the same shared model as it is constructed.
        /// </summary>
        private void WarningsHyperLinkMethod(object sender)
        {
            try
            {
                WizardStatics.MAINREGION_VM.AddNextEntry(new Pages.WarningsPage());
                WizardStatics.MAINREGION_VM.Next();
            }
            catch { }
        }
    }
}
