/*
 * Drives a bootstrapper installer's wizard window. Panes are pushed onto a list as the user moves
 * forward and popped on Back, and the last pane is the one shown in the content host and bound
 * through InstallerInfo. Each Next step reads the current pane's view model, writes bundle
 * variables through InstallationHelper, and picks the next pane from the selected components, the
 * upgrade action and the detected build. Starting an install or uninstall calls Plan on the
 * engine, OnPlanComplete calls Apply, and when apply reports no result OnApplyComplete runs Detect
 * again. OnDetectComplete then opens the first wizard pane, shows the completion or failure pane,
 * or starts an uninstall after a cancelled install. The package states gathered during detection
 * and the userCancelled flag are the state shared between the wizard code and the engine
 * callbacks.
 */
using System;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using LANDETRO.SEP.Installation.UI.Helpers;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using WixWPF;
using LANDETRO.SEP.Installation.UI.Wizard;
using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Views.Panes;
using Microsoft.Win32;
using System.DirectoryServices.ActiveDirectory;
using System.ComponentModel;

namespace LANDETRO.SEP.Installation.UI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : BaseBAWindow
    {
        #region constant definitions
        /// <summary>
        /// Names of bundle variables read and written through InstallationHelper; the website name
        /// and port set here are later joined into the localhost URL shown on the completion pane.
        /// </summary>
        private const string PropKeyApplicationRootDirectory = "APPLICATIONROOTDIRECTORY";
        private const string PropKeyWebSiteName = "WEBSITE_NAME";
        private const string PropKeyWebSitePort = "WEBSITE_PORT";
        private const string PropKeyWebSiteId = "WEBSITE_ID";
        private const string PropKeyRebootPending = "RebootPending";
        private const string PropKeyBuildNo = "BuildNo";
        private const string ParamNamePane = "pane";
        /// <summary>
        /// RebootPending must equal this value for the wizard to continue past language selection,
        /// and uninstall writes it to each component switch.
        /// </summary>
        private const string ZeroString = "0";
        /// <summary>
        /// Appended to the helper's payload path to locate the requirements file handed to
        /// InstallRequirementsMissingPane.
        /// </summary>
        private const string W2k8LocalPath = "\\W2k8_RequiredComponents.xml";
        /// <summary>
        /// Compared with GetOSVersion's result; only a strictly greater value is passed as true to
        /// InstallRequirementsMissingPane.
        /// </summary>
        private const int WinVista = 6000;
        #endregion

        #region member variables
        /// <summary>
        /// a flag for checking if user has cancelled the process whilst still in the process of installing
        /// </summary>
        private bool userCancelled = false;

        /// <summary>
        /// Assigned only when the components selection step runs, and read by the destination,
        /// requirements, install, setup progress and post-install steps, so those paths rely on
        /// that step having run first.
        /// </summary>
        private  ComponentsSelectionViewModel componentsModel ;
        /// <summary>
        /// Holds the helper most recently built by the InstallationHelper property; code that reads
        /// this field directly, such as the upgrade action checks, sees whichever instance was
        /// built last.
        /// </summary>
        private InstallationHelper _installationHelper;
        /// <summary>
        /// Filled by OnDetectPackageComplete with one entry per package id, and handed to every
        /// helper built by the InstallationHelper property.
        /// </summary>
        private readonly Dictionary<string, PackageState> _packageStates = new Dictionary<string, PackageState>();

        /// <summary>
        /// Taken by Cancel while its confirmation box is open and by ExecuteProgressHandler.
        /// </summary>
        private object installProgressLocker = new object();

        /// <summary>
        /// List of panes
        /// </summary>
        private readonly List<WizardPane> lstPanes = new List<WizardPane>();
        #endregion

        public MainWindow()
        {
            // Assigned first because InstallData is backed by DataContext and the command-line
            // flags below are written into it.
            this.InstallData = new InstallerInfo();

            if (Environment.GetCommandLineArgs().Length > 0)
            {
                // Arguments match by substring, so any argument containing a flag counts; when
                // several match, the last one processed sets InstallType, and without either flag
                // InstallType keeps InstallerInfo's default.
                Environment.GetCommandLineArgs().ToList().ForEach(arg =>
                {
                    if (arg.Contains("/uninstall"))
                    {
                        InstallData.InstallType = OperationInProcess.Uninstalling;
                    }
                    if (arg.Contains("/modify"))
                    {
                        InstallData.InstallType = OperationInProcess.Changing;
                    }
                });
            }
            // first time setting the working directory
            Directory.SetCurrentDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            // Language resources are set up before InitializeComponent loads the window's XAML.
            InstallationHelper.InitialiseLanguageResources();
            InitializeComponent();
           
        }



        /// <summary>
        /// Lets the user move the window by pressing and dragging on the grid; DragMove needs the
        /// left button to be down when it is called.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Returns false when a requested component's package is not Present after the run; a
        /// component that was not requested is ignored. For example, controller requested and
        /// Present with platform not requested gives true, while platform requested and Absent
        /// gives false.
        /// </summary>
        internal static bool SetUpHasCompleted(bool installControllerTrue, bool installPlatformTrue,
            PackageState controllerPackageState, PackageState platformPackageState)
        {
            if (installControllerTrue && controllerPackageState != PackageState.Present)
            {
                return false;
            }
            if (installPlatformTrue && platformPackageState != PackageState.Present)
            {
                return false;
            }
            return true;
        }

 
        #region other properties
        /// <summary>
        /// Backed by DataContext so bindings and code share one object; the getter returns null if
        /// DataContext holds another type.
        /// </summary>
        public InstallerInfo InstallData
        {
            get
            {
                return DataContext as InstallerInfo;
            }
            set
            {
                DataContext = value;
            }
        }
        /// <summary>
        /// Each read builds a new helper over the bootstrapper and the shared package state
        /// dictionary and stores it in _installationHelper, so repeated reads within one method use
        /// separate instances over the same dictionary.
        /// </summary>
        InstallationHelper InstallationHelper
        {
            get
            {
                _installationHelper = new InstallationHelper(Bootstrapper, _packageStates);
                return _installationHelper;
            }
           
        }
        #endregion

        /// <summary>
        /// Returns the culture chosen on the first LanguageSelectionPane in the list, or "en" when
        /// there is no such pane or its view model is null.
        /// </summary>
        private string GetInstallerSelectedLanguage()
        {
            string SelectedCulture = "en";
            var pane = (LanguageSelectionPane)lstPanes.FirstOrDefault(p => p is LanguageSelectionPane);
            if (pane != null)
            {
                var langVm = (LanguageSelectionViewModel)pane.Model;
                if (langVm != null)
                {
                    SelectedCulture = langVm.SelectedLanguage.Culture;
                }
            }
            return SelectedCulture;

        }
        #region Panels
        /// <summary>
        /// Passed to LanguageSelectionPane as its callback; pushes the license pane without running
        /// the current pane's validation and shows it in the chosen installer language.
        /// </summary>
        internal void ShowLicensing(object sender, EventArgs e)
        {
            try
            {
                InstallData.IsBusy = true;
                if (Bootstrapper != null && Bootstrapper.Engine != null)
                {
                    lstPanes.Add(new LicenseAgreementPane(mainUIHandler));

                    try
                    {
                        var question = lstPanes.Last() as IWizardPane;
                        (question as LicenseAgreementPane).SetInstallerSelectedLanguage(GetInstallerSelectedLanguage());
                        // The pane is initialised and made the bound wizard before the Next
                        // button's content binding is refreshed, so the button text follows the
                        // new pane.
                        question.InitialiseWizardPane();
                        InstallData.Wizard = lstPanes.Last();
                        NextBtn.GetBindingExpression(ContentProperty).UpdateTarget();
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message);
                    }
                      // Runs even when initialisation failed above, so the license pane is still
                      // displayed after the error message.
                      pane.Content = lstPanes.Last();
                }
                else
                {
                    // Without an engine nothing is pushed and the busy state is cleared.
                    InstallData.IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
        #endregion


        #region UI Navigation

        /// <summary>
        /// An event that is raised when the wizard should proceed with the next wizard pane without validation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void ForceNext(object sender, EventArgs e)
        {
            try
            {
                // Skips NextAction validation so a pane can advance itself; an exception is shown
                // in a message box and not passed back to the pane.
                PerformNext(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "LANDETRO AlraDex");
            }
        }
        /// <summary>
        /// An event that is raised when the wizard should disable the back button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void DisableBack(object sender, EventArgs e)
        {
            // Panes raise this and the three handlers below through MainUIHandlers; each only
            // toggles IsEnabled and leaves visibility alone.
            BackBtn.IsEnabled = false;
        }
        /// <summary>
        /// An event that is raised when the wizard should disable the next button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void DisableNext(object sender, EventArgs e)
        {
            NextBtn.IsEnabled = false;
        }
        /// <summary>
        /// An event that is raised when the wizard should enable the next button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void EnableNext(object sender, EventArgs e)
        {
            NextBtn.IsEnabled = true;
        }
        /// <summary>
        /// An event that is raised when the wizard should enable the back button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void EnableBack(object sender, EventArgs e)
        {
            BackBtn.IsEnabled = true;
        }

        /// <summary>
        /// An event that is raised when the wizard should show the finish button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void ShowFinish(object sender, EventArgs e)
        {
            // Finish becomes the only visible navigation button among these five; the reboot
            // button keeps its current state.
            FinishBtn.Visibility = Visibility.Visible;
            BackBtn.Visibility = Visibility.Hidden;
            NextBtn.Visibility = Visibility.Hidden;
            CancelBtn.Visibility = Visibility.Hidden;
            UninstallBtn.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// An event that is raised when the wizard should hide the finish button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void HideFinish(object sender, EventArgs e)
        {
            // Only Finish is hidden; every other button keeps its current state.
            FinishBtn.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// An event that is raised when the wizard should show the reboot button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void ShowReboot(object sender, EventArgs e)
        {
            // Reboot is shown while Back, Next, Cancel and Uninstall are hidden; Finish keeps its
            // current state.
            RebootBtn.Visibility = Visibility.Visible;
            BackBtn.Visibility = Visibility.Hidden;
            NextBtn.Visibility = Visibility.Hidden;
            CancelBtn.Visibility = Visibility.Hidden;
            UninstallBtn.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// An event that is raised when the wizard should hide the reboot button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void HideReboot(object sender, EventArgs e)
        {
            // Only Reboot is hidden; every other button keeps its current state.
            RebootBtn.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// An event that is raised when the wizard should show the cancel button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void ShowCancel(object sender, EventArgs e)
        {
            // Cancel is left as the only visible button among these five, the state used while
            // setup runs.
            CancelBtn.Visibility = Visibility.Visible;
            BackBtn.Visibility = Visibility.Hidden;
            NextBtn.Visibility = Visibility.Hidden;
            FinishBtn.Visibility = Visibility.Hidden;
            UninstallBtn.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// An event that is raised when the wizard should hide the cancel button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void HideCancel(object sender, EventArgs e)
        {
            FinishBtn.Visibility = Visibility.Visible;
            BackBtn.Visibility = Visibility.Hidden;
            NextBtn.Visibility = Visibility.Hidden;
            CancelBtn.Visibility = Visibility.Hidden;
            UninstallBtn.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// An event that is raised when the wizard should show the uninstall button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void ShowUninstall(object sender, EventArgs e)
        {
            // Uninstall is left as the only visible button among these five; OnDetectComplete
            // calls this when the window starts in uninstall or modify mode.
            UninstallBtn.Visibility = Visibility.Visible;
            BackBtn.Visibility = Visibility.Hidden;
            NextBtn.Visibility = Visibility.Hidden;
            CancelBtn.Visibility = Visibility.Hidden;
            FinishBtn.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// An event that is raised when the wizard should hide the uninstall button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void HideUninstall(object sender, EventArgs e)
        {
            CancelBtn.Visibility = Visibility.Visible;
            BackBtn.Visibility = Visibility.Hidden;
            NextBtn.Visibility = Visibility.Hidden;
            UninstallBtn.Visibility = Visibility.Hidden;
            UninstallBtn.Visibility = Visibility.Hidden;
        }
        #endregion

        /// <summary>
        /// the handshake (between the platform and controller) should remain the same in repairing setup
        /// </summary>
        public string CtrlHandshakeKey { get; private set; }

        /// <summary>
        /// set the default path for the application installation in the case of a clean install. Some extra validation for the
        /// 64bit machine is made in the case of controller only installation
        /// </summary>
        private void SetDefaultPath()
        {
            // On a 32-bit machine the default root is always under PROGRAMFILES; on 64-bit it
            // depends on the platform choice, so componentsModel must be set before this runs.
            if (!InstallationHelper.Is64BitMachine())
                InstallationHelper.SetInstallProperty(PropKeyApplicationRootDirectory,
                    Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES"), "LANDETRO"), "AlraDex"));
            else
            {
                // Controller-only installs keep PROGRAMFILES as the process reports it; with the
                // platform, "(x86)" is removed and the rest trimmed, so "C:\Program Files (x86)"
                // becomes "C:\Program Files" before the vendor and product folders are appended.
                if (!componentsModel.InstallPlatform)
                    InstallationHelper.SetInstallProperty(PropKeyApplicationRootDirectory,
                        Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES"), "LANDETRO"),
                            "AlraDex"));
                else
                    InstallationHelper.SetInstallProperty(PropKeyApplicationRootDirectory,
                        Path.Combine(
                            Path.Combine(
                                Environment.GetEnvironmentVariable("PROGRAMFILES")
                                    .Replace("(x86)", "")
                                    .Trim(),
                                "LANDETRO"), "AlraDex"));
            }
        }

        /// <summary>
        /// perform validations and return value whether or not the acion should continue
        /// </summary>
        /// <param name="validateBeforeNext">whether or not the wizard should display the next panel before performing validations
        /// on the current panel</param>
        private void PerformNext(bool validateBeforeNext = true)
        {
            try
            {
                InstallData.IsBusy = true;
                if (Bootstrapper != null && Bootstrapper.Engine != null)
                {
                    // A last pane that is not an IWizardPane raises InvalidCastException, and an
                    // empty list makes Last throw; both are caught below and shown to the user.
                    var currentPane = lstPanes.Last() as IWizardPane;
                    if (currentPane != null)
                    {
                        // With validation on, NextAction decides whether the pane may be left; a
                        // false result keeps the current pane shown and pushes nothing.
                        if (!validateBeforeNext || currentPane.NextAction())
                        {
                            // The pane being left is locked and Back enabled before the step
                            // method pushes its successor; a false return from that method keeps
                            // the user on this pane.
                            currentPane.Locked = true;
                            BackBtn.IsEnabled = true;
                            if (!PerformNextForCurrentPane(currentPane)) return;
                        }
                        else
                        {
                            return;
                        }
                    }

                    else
                        throw new InvalidCastException(
                            "Active pane is not type of IWizardPane");

                    // If the step pushed nothing, as for pane types with no branch, this is still
                    // the current pane and it is only initialised again.
                    var selectedContent = lstPanes.Last(); 
                    
                    try
                    {
                        var q = selectedContent as IWizardPane;
                        if (q != null)
                        {
                            q.InitialiseWizardPane();
                        }
                        InstallData.Wizard = selectedContent;
                        NextBtn.GetBindingExpression(ContentProperty).UpdateTarget();
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.ToString());
                        MessageBox.Show(ex.Message, "Install LANDETRO AlraDex");
                    }
                    // The pane is shown even when initialisation threw, after the error has been
                    // traced and displayed.
                    pane.Content = selectedContent;
                }
                else
                {
                    InstallData.IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Install LANDETRO AlraDex");
                Trace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// Each read creates a new handler set bundling this window's button callbacks, so a pane
        /// can move the wizard on and switch buttons without holding the window itself.
        /// </summary>
        private MainUIHandlers mainUIHandler
        {
            get
            {
                return new MainUIHandlers(
                    ForceNext, //Force the wizard to move next without validations
                    DisableBack, // Disable back button
                    DisableNext, // Disable next button
                    EnableNext,// enable next button
                    EnableBack,// enable back button
                    ShowFinish,// show finish button
                    HideFinish,// hide finish button
                    ShowCancel,
                    HideCancel,
                    ShowUninstall,
                    HideUninstall, // hide uninstall button
                    ShowReboot,
                    HideReboot
                    );
            }
        }

        /// <summary>
        /// Moves to the next wizard pane. This method will display the next wizard pane only
        /// when the current pane deems data validation is correct
        /// </summary>
        /// <param name="currentPane"></param>
        private bool PerformNextForCurrentPane(IWizardPane currentPane)
        {
            // Maps each pane type to its successor: language to new build, downgrade warning or
            // component selection; new build to component selection; component selection to
            // requirements or destination folder; requirements to destination folder or ready to
            // install; destination folder to web server setup or ready to install; web server
            // setup to ready to install; ready to install to setup progress; setup progress and
            // setup complete to their following panes. Any other type pushes nothing and returns
            // true.
            bool ret = true;
            if (currentPane is LanguageSelectionPane)
                ret = PerformNextForLanguageSectionPane(currentPane as LanguageSelectionPane);
            else
                if (currentPane is NewBuildDetectedPane)
                {
                    lstPanes.Add(new ComponentsSelectionPane(mainUIHandler, InstallationHelper));
                }
            else
                    if (currentPane is ComponentsSelectionPane)
                ret =
                    PerformNextForComponentsSelectionPane(currentPane as ComponentsSelectionPane);
                else
                        if (currentPane is InstallRequirementsMissingPane)
                    PerformNextForInstallRequirementsMissingPane();
                else
                            // if current pane is destination folder pane
                            if (currentPane is DestinationFolderPane)
                    ret = PerformNextForDestinationFolderPane(
                        currentPane as DestinationFolderPane);
                else
                                // if current pande is Web server setup pane
                                if (currentPane is WebServerSetupPane)
                    PerformNextForWebServerSetupPane(currentPane as WebServerSetupPane);
                else
                                    // if current pane is Ready to install pane
                                    if (currentPane is ReadyToInstallPane)
                    lstPanes.Add(new SetupProgressPane(mainUIHandler));
                else
                                        if (currentPane is SetupProgressPane)
                    PerformNextForSetupProgressPane();
                else
                                            if (currentPane is SetupCompletePane)
                    lstPanes.Add(new LaunchPostInstallWizardView(mainUIHandler));

            return ret;
        }

        /// <summary>
        /// Adds the setup complete pane once the setup progress has finished
        /// </summary>
        private void PerformNextForSetupProgressPane()
        {
            // The controller path stays empty when the controller is not selected, and the
            // completion pane receives it as it is.
            var controllerPath = string.Empty;
            if (componentsModel.InstallController)
                controllerPath = InstallationHelper.GetInstallProperty(PropKeyApplicationRootDirectory) + @"\Controller\ControllerStatus.exe";

            bool restartRequired = true;

            lstPanes.Add(new SetupCompletePane(string.Format("http://localhost:{0}/{1}", InstallationHelper.GetInstallProperty(PropKeyWebSitePort), InstallationHelper.GetInstallProperty(PropKeyWebSiteName)), controllerPath, 
                componentsModel.InstallPlatform, restartRequired, mainUIHandler));

        }

        /// <summary>
        /// Throws for a null pane; a pane whose model is not a WebServerSetupViewModel still
        /// advances to ready to install without touching the variables.
        /// </summary>
        private void PerformNextForWebServerSetupPane(WebServerSetupPane pane)
        {
            if (pane == null)
                throw new ArgumentNullException(ParamNamePane);

            var wssModel = pane.Model as WebServerSetupViewModel;
            if (wssModel != null)
            {
                // The virtual directory becomes the site name used in the completion URL; the
                // selected site's ID goes to the port variable and its display name to the id
                // variable.
                InstallationHelper.SetInstallProperty(PropKeyWebSiteName, wssModel.ConfigurationVirtualDirectory);
                InstallationHelper.SetInstallProperty(PropKeyWebSitePort, wssModel.SelectedWebsite.ID);
                InstallationHelper.SetInstallProperty(PropKeyWebSiteId, wssModel.SelectedWebsite.DisplayName);
            }

            // StartInstall is handed to the ready pane as the callback that starts the install.
            lstPanes.Add(new ReadyToInstallPane(StartInstall, mainUIHandler));

        }

        /// <summary>
        ///  perform next for the destination folder right pane
        /// </summary>
        /// <param name="pane"></param>
        /// <returns></returns>
        private bool PerformNextForDestinationFolderPane(DestinationFolderPane pane)
        {
            if (pane == null)
                throw new ArgumentNullException(ParamNamePane);

            var destinationModelVm = (pane.Model as DestinationFolderViewModel);
            if (destinationModelVm != null)
            {
                // The root directory variable is written before the disk space check, so a
                // rejected folder stays in the variable while the user remains on this pane.
                InstallationHelper.SetInstallProperty(PropKeyApplicationRootDirectory, destinationModelVm.DestinationFolder);
                if (!InstallationHelper.AvailableDiskSpace(destinationModelVm.DestinationFolder))
                    return false;
            }

            // Only controller without platform skips web server setup; every other selection,
            // including one with neither component, goes through it.
            if (componentsModel.InstallController && !componentsModel.InstallPlatform)
            {
                lstPanes.Add(new ReadyToInstallPane(StartInstall, mainUIHandler));
            }
            else
            {
                // The web server pane is seeded with the current site name variable.
                lstPanes.Add(new WebServerSetupPane(InstallationHelper.GetInstallProperty(PropKeyWebSiteName), mainUIHandler));
            }

            return true;
        }
        /// <summary>
        /// This method performs the navigation for the install resolution_pane.
        /// </summary>
        private void PerformNextForInstallRequirementsMissingPane()
        {
            // Only a platform clean install is asked for a destination folder here; a platform
            // upgrade or a controller-only selection goes straight to ready to install.
            if (componentsModel.InstallPlatform && InstallationHelper.PlatformUpgradeAction == UpgradingAction.CleanInstall)
            {
                // platform clean install
                lstPanes.Add(new DestinationFolderPane(InstallationHelper.GetInstallProperty(PropKeyApplicationRootDirectory),
                    mainUIHandler));
                return;
            }

            // controller only
            // platform upgrade -> ready to install
            lstPanes.Add(new ReadyToInstallPane(StartInstall, mainUIHandler));
        }

        /// <summary>
        /// This method will perform the navigation for user selection of OG controller and / or OG Platform
        /// </summary>
        /// <param name="pane"></param>
        /// <returns></returns>
        private bool PerformNextForComponentsSelectionPane(ComponentsSelectionPane pane)
        {
            if (pane == null)
                throw new ArgumentNullException(ParamNamePane);

            // componentsModel is replaced from the pane each time this step runs, so going back
            // and changing the selection updates every later step.
            componentsModel = pane.GetWhichPackagesToInstall();

            if (componentsModel.InstallPlatform)
            {
                try
                {
                    // GetComputerDomain throws ActiveDirectoryObjectNotFoundException when the
                    // machine is not joined to a domain; that case blocks the platform with a
                    // message and keeps the user on this pane, while other exceptions rise to
                    // PerformNext.
                    Domain.GetComputerDomain();
                }
                catch (ActiveDirectoryObjectNotFoundException adoex)
                {
                    Trace.TraceError(adoex.ToString());
                    MessageBox.Show("This installation requires the server to be a member of a domain", 
                        "Installer requires Active Directory", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
            }
            // Runs after componentsModel is set because the 64-bit default depends on the platform
            // choice; it overwrites any root directory chosen on an earlier pass.
            SetDefaultPath();

            // Outside a platform clean install, the current handshake key is saved in
            // CtrlHandshakeKey and the variable cleared; the upgrade action is read from the
            // helper built by the most recent InstallationHelper access.
            if (!componentsModel.InstallPlatform ||
                _installationHelper.PlatformUpgradeAction != UpgradingAction.CleanInstall)
            {
                CtrlHandshakeKey = InstallationHelper.GetInstallProperty("CTRL_HANDSHAKEKEY");
                InstallationHelper.SetInstallProperty("CTRL_HANDSHAKEKEY", string.Empty);
            }


            if (componentsModel.InstallPlatform) // Instal prerequisite components if not already present
            {
                // For a platform clean install an empty handshake variable is filled with the
                // saved key when one exists, otherwise with a new GUID in hyphenated "D" form, and
                // a non-empty value is kept. For example, picking controller only, going back and
                // picking a platform clean install reuses the key saved on the first pass, if
                // there was one.
                if (_installationHelper.PlatformUpgradeAction == UpgradingAction.CleanInstall)
                {
                    var handshakeKey = InstallationHelper.GetInstallProperty("CTRL_HANDSHAKEKEY");
                    if (string.IsNullOrEmpty(handshakeKey))
                    {
                        handshakeKey = string.IsNullOrEmpty(CtrlHandshakeKey) ? Guid.NewGuid().ToString("D") : CtrlHandshakeKey;
                        InstallationHelper.SetInstallProperty("CTRL_HANDSHAKEKEY", handshakeKey);
                    }
                }

                var xmlFilePath = InstallationHelper.PathToPayLoadFile + W2k8LocalPath;
                // The requirements pane gets whether GetOSVersion exceeds the WinVista constant,
                // the machine bitness and the path of the requirements file in the payload folder.
                lstPanes.Add(new InstallRequirementsMissingPane(InstallationHelper.GetOSVersion() > WinVista,
                    InstallationHelper.Is64BitMachine(), xmlFilePath, mainUIHandler));
            }
            else
            {
                // Controller-only selections skip requirements and open the destination folder
                // pane, seeded with the default set above.
                lstPanes.Add(new DestinationFolderPane(InstallationHelper.GetInstallProperty(PropKeyApplicationRootDirectory), mainUIHandler));

            }

            return true;
        }

        /// <summary>
        /// This method will perform the necessary actions when user opts to go to the next pane for language selection view pane
        /// </summary>
        /// <param name="pane"></param>
        /// <returns></returns>
        private bool PerformNextForLanguageSectionPane(LanguageSelectionPane pane)
        {
            if (pane == null)
                throw new ArgumentNullException(ParamNamePane);

            var retVal = true;

            // Parse chained MSI for language selection
            InstallationHelper.InitialiseMSI();
            // Save chained MSI language
            var culture = (pane.Model as LanguageSelectionViewModel).SelectedLanguage.Culture;
            // The chosen culture is stored in LANGUAGE after the helper has initialised the
            // chained MSI data.
            InstallationHelper.SetInstallProperty("LANGUAGE", culture);

            // Any RebootPending value other than "0" keeps the wizard on this pane until the
            // machine is restarted.
            if (!InstallationHelper.GetInstallProperty(PropKeyRebootPending).Equals(ZeroString))
            {
                MessageBox.Show("LANDETRO AlraDex installation detected that a reboot is pending." + Environment.NewLine + "Please reboot the machine prior resuming with the installation.", "Pending reboot detected", MessageBoxButton.OK, MessageBoxImage.Hand);
                retVal = false;
            }
            else
            {

                var buildNo = InstallationHelper.GetInstallProperty(PropKeyBuildNo);
                // The bundle's own build string is turned into a long for the comparison with the
                // update server's build.
                var iBuild = InstallationHelper.GetLongFromVersion(buildNo);
                
                var latestVersion = GetLatestBuildInfo(culture);
                Version latestBuild, bundleBuild;
                if (Version.TryParse(latestVersion.build, out latestBuild) && Version.TryParse(buildNo, out bundleBuild))
                {
                    latestVersion.buildNumber = latestBuild.CompareTo(bundleBuild);
                    iBuild = 0;
                }
                var buildUpgradePlatform = _installationHelper.PlatformUpgradeAction;
                var buildUpgradeController = _installationHelper.ControllerUpgradeAction;
                // When either string does not parse, the two long values are compared directly; a
                // failed download leaves buildNumber at 0 and build null, so it takes this route.
                if (latestVersion.buildNumber > iBuild)
                {
                    lstPanes.Add(new NewBuildDetectedPane(mainUIHandler, latestVersion.downloadLink, latestVersion.moreInfoLink));
                }
                else if (buildUpgradePlatform == UpgradingAction.DownGrade ||
                         buildUpgradeController == UpgradingAction.DownGrade)
                {
                    // A downgrade of either package shows the warning pane in place of component
                    // selection.
                    lstPanes.Add(new DowngradeWarningPane(mainUIHandler));
                }
                else
                    lstPanes.Add(new ComponentsSelectionPane(mainUIHandler, InstallationHelper));
            }

            return retVal;
        }

        /// <summary>
        /// Result of the update check; buildNumber first holds the long form of the server build
        /// and may later be replaced by a version comparison result.
        /// </summary>
        private class BuildInfo
        {
            public Int64 buildNumber;
            public string build;
            public string downloadLink;
            public string moreInfoLink;
        }

        /// <summary>
        /// Get the latest AlraDex build number in the update server
        /// </summary>
        /// <returns></returns>
        private BuildInfo GetLatestBuildInfo(string culture)
        {
            try
            {
                string buildInfo;
                // The server's XML is fetched each time language selection passes; any failure in
                // the download or parsing returns the empty result from the catch.
                using (var wc = new WebClient())
                    buildInfo = wc.DownloadString("https://updates.example/alradex/ong_build.xml");

                // XmlResolver is null so the parser does not fetch external entities or DTDs while
                // loading the downloaded text.
                XmlDocument doc = new XmlDocument { XmlResolver = null };
                doc.LoadXml(buildInfo);

                // The notes link is chosen by upper-cased culture, so "en" reads the KB node under
                // Notes/EN; a missing node makes FirstChild throw and the catch returns the empty
                // result.
                var retVal = new BuildInfo()
                {
                    downloadLink = doc.DocumentElement.SelectSingleNode("/ONGData/Release/URL").FirstChild.Value,
                    moreInfoLink = doc.DocumentElement.SelectSingleNode(string.Format("/ONGData/Release/Notes/{0}/KB", culture.ToUpperInvariant())).FirstChild.Value,
                };

                var strVersion = doc.DocumentElement.SelectSingleNode("/ONGData/Release/Build").FirstChild.Value;

                retVal.buildNumber = InstallationHelper.GetLongFromVersion(strVersion);
                retVal.build = strVersion;
                return retVal;
            }
            catch (Exception)
            {
                // build is left null, so Version.TryParse fails in the caller and the long
                // comparison against 0 is used.
                return new BuildInfo { buildNumber = 0, downloadLink = "", moreInfoLink = "" };
            }
        }

        /// <summary>
        /// event raised when user clicks back button and proceeds to the previous view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackClick(object sender, RoutedEventArgs e)
        {
            try
            {
                InstallData.IsBusy = true;
                var button = sender as Button;
                if (button != null && button.Content != null && Bootstrapper != null &&
                    Bootstrapper.Engine != null)
                {
                    NextBtn.IsEnabled = true;
                    // The first pane is never removed, and once only one pane remains Back is
                    // disabled.
                    if (lstPanes.Count > 1)
                    {
                        // Each popped pane has its event handlers removed before it leaves the
                        // list.
                        lstPanes.Last().RemoveAllEventHandlers();
                        lstPanes.RemoveAt(lstPanes.Count - 1);

                        if (lstPanes.Count == 1)
                        {
                            BackBtn.IsEnabled = false;
                        }

                        var selectedPane = lstPanes.Last();
                        // A requirements pane is popped too, so Back from the pane after it
                        // returns to component selection, whose next Next builds a fresh
                        // requirements pane.
                        if (selectedPane is InstallRequirementsMissingPane)
                        {
                            lstPanes.Last().RemoveAllEventHandlers();
                            lstPanes.RemoveAt(lstPanes.Count - 1);
                            selectedPane = lstPanes.Last();
                        }

                        var content = selectedPane as IWizardPane; 
                        // The restored pane is initialised, bound and shown, then initialised once
                        // more after it is placed in the content host.
                        content.InitialiseWizardPane();
                        InstallData.Wizard = selectedPane;
                        NextBtn.GetBindingExpression(ContentProperty).UpdateTarget();
                        
                        pane.Content = selectedPane;
                        content.InitialiseWizardPane();
                        
                    }
                }
                else
                {
                    InstallData.IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Cancel the installation
        /// </summary>
        /// <param name="sender"></param>
        private void Cancel(object sender)
        {
            try
            {
                InstallData.IsBusy = true;
                var button = sender as Button;
                if (button != null && button.Content != null && Bootstrapper != null &&
                    Bootstrapper.Engine != null)
                {
                    // During an install or uninstall the user must confirm; otherwise the window
                    // simply closes.
                    if (InstallData.IsInstalling || InstallData.IsUninstalling)
                    {
                        // The confirmation runs under the same lock as ExecuteProgressHandler.
                        lock (installProgressLocker)
                        {
                            if (System.Windows.MessageBox.Show(this, "Are you sure you want to cancel this process?",
                                "Cancelling process", MessageBoxButton.YesNo,
                                MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                            {
                                try
                                {
                                    InstallData.IsBusy = true;
                                    if (Bootstrapper != null && Bootstrapper.Engine != null)
                                    {
                                        // Quit uses 1602, the Windows Installer user-cancel code;
                                        // userCancelled makes the progress and MSI message
                                        // callbacks answer Cancel, and OnDetectComplete later
                                        // reads it to start an uninstall.
                                        Bootstrapper.Engine.Quit(1602);
                                        userCancelled = true;
                                        CancelBtn.IsEnabled = false;
                                    }
                                    else
                                    {
                                        InstallData.IsBusy = false;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    System.Windows.MessageBox.Show(ex.ToString());
                                }
                            }
                        }
                    }
                    else
                    {
                        // Outside an install or uninstall, both the close and cancel buttons end
                        // here and close the window.
                        Close();
                    }
                }
                else
                {
                    InstallData.IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Close the button 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Cancel(sender);
        }
        /// <summary>
        /// event raised when the user attempts to uninstall
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UninstallClick(object sender, RoutedEventArgs e)
        {
            BackBtn.IsEnabled = false;
            NextBtn.IsEnabled = false;
            // The progress pane is shown without being pushed onto the pane list, so
            // OnDetectComplete finds a SetupProgressPane in the content host when the uninstall
            // finishes.
            pane.Content = new SetupProgressPane(mainUIHandler);
            StartUninstall();
        }
        /// <summary>
        /// perfrom initialisation when window loading is complete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
        }

        public override void OnApplyComplete(WPFBootstrapperEventArgs<ApplyCompleteEventArgs> args)
        {
            // Removes the progress handler attached by StartInstall.
            Bootstrapper.ExecuteProgress -= ExecuteProgressHandler;
            if (IsValid(args))
            {
                // A Result of None sets args.Cancel and runs Detect again, whose OnDetectComplete
                // picks the completion, failure or rollback path from the fresh package states.
                if (Result.None.Equals(args.Arguments.Result))
                {
                    args.Cancel = true;
                    Bootstrapper.Engine.Detect();
                }
            }
        }
        #region protected methods
        /// <summary>
        /// perform action when user clicks on start install button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void StartInstall(object sender, EventArgs e)
        {
            try
            {
                InstallData.IsBusy = true;
                // Attached before planning and detached again in OnApplyComplete.
                Bootstrapper.ExecuteProgress += ExecuteProgressHandler;

                // Set attributes
                if (componentsModel.InstallPlatform)
                {
                    // Each switch is written explicitly as "1" or "0" so values from an earlier
                    // pass are overwritten; the local database follows the platform choice, and
                    // componentsModel must already be set.
                    InstallationHelper.SetInstallProperty("InstallPlatform", "1");
                    InstallationHelper.SetInstallProperty("InstallSQLLOCALDB", "1");
                }
                else
                {
                    InstallationHelper.SetInstallProperty("InstallPlatform", "0");
                    InstallationHelper.SetInstallProperty("InstallSQLLOCALDB", "0");

                }

                if (componentsModel.InstallController)
                {
                    InstallationHelper.SetInstallProperty("InstallController", "1");
                }
                else
                {
                    InstallationHelper.SetInstallProperty("InstallController", "0");
                }

                if (Bootstrapper != null && Bootstrapper.Engine != null)
                {
                    InstallData.IsInstalling = true;
                    InstallData.IsUninstalling = false;
                    // Planning starts the engine chain: OnPlanComplete applies, and results come
                    // back through the progress, message and detect callbacks.
                    Bootstrapper.Engine.Plan(LaunchAction.Install);
                }
                else
                {
                    InstallData.IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }


        /// <summary>
        /// perform action when user clicks on uninstall button
        /// </summary>
        private void StartUninstall()
        {
            try
            {
                InstallData.IsBusy = true;
                if (Bootstrapper != null && Bootstrapper.Engine != null)
                {
                    // All three component switches are set to "0" before planning the uninstall;
                    // this method also runs from OnDetectComplete to remove a cancelled install.
                    InstallationHelper.SetInstallProperty("InstallPlatform", ZeroString);
                    InstallationHelper.SetInstallProperty("InstallController", ZeroString);
                    InstallationHelper.SetInstallProperty("InstallSQLLOCALDB", ZeroString);
                    InstallData.IsInstalling = false;
                    InstallData.IsUninstalling = true;
                    Bootstrapper.Engine.Plan(LaunchAction.Uninstall);
                }
                else
                {
                    InstallData.IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Uninstall LANDETRO AlraDex");
            }
        }

        /// <summary>
        /// event raised when user clicks next button 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextClick(object sender, RoutedEventArgs e)
        {
            // The Next button always validates the current pane first, unlike ForceNext.
            PerformNext();
        }
        /// <summary>
        /// performs next button click for finish action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FinishClick(object sender, RoutedEventArgs e)
        {
            try
            {
                try
                {
                    (lstPanes.Last() as IWizardPane).NextAction();
                }
                catch
                {
                }
                InstallData.IsBusy = true;
                if (Bootstrapper != null && Bootstrapper.Engine != null)
                {
                    Close();
                }
                else
                {
                    InstallData.IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// performs the reboot button click for reboot action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RebootClick(object sender, RoutedEventArgs e)
        {
            // Restarts the machine at once with a zero-second delay.
            Process.Start("shutdown", "/r /t 0");
        }
        /// <summary>
        /// performs the cancel button click for cancel action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            Cancel(sender);
        }
        #endregion

        /// <summary>
        /// windows installer execute progress handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void ExecuteProgressHandler(object sender, ExecuteProgressEventArgs args)
        {
            // Shares the lock with Cancel, so a progress event raised on another thread waits
            // while the cancel confirmation is open.
            lock (installProgressLocker)
            {
            }
        }

        

       
        #region override methods
        public  void PostInstallModules()
        {
            IntPtr ptr = IntPtr.Zero;
            try
            {
                // Only platform installs get the web server steps below; for a controller-only
                // install nothing runs.
                if (componentsModel.InstallPlatform)
                {
                    string AppCmd = Environment.GetEnvironmentVariable("SystemRoot") + "\\System32\\inetsrv\\appcmd.exe";
                    // Each listed configuration section is unlocked by its own appcmd process, one
                    // after another.
                    string[] sectionsToUnlock = new string[5]
                    {
                        "handlers",
                        "windowsAuthentication",
                        "system.webServer/modules",
                        "digestAuthentication",
                        "httpErrors"
                    };

                    try
                    {
                    // File system redirection is switched off so the System32 path reaches the
                    // native 64-bit folder from a 32-bit process; the commands run only if
                    // switching off succeeds, and the finally block reverts it.
                    if (InstallationHelper.Wow64DisableWow64FsRedirection(ref ptr))
                    {

                        for (int index = 0; index < sectionsToUnlock.Length; ++index)
                        {
                            using (Process process = new Process())
                            {
                                process.StartInfo = new ProcessStartInfo()
                                {
                                    UseShellExecute = false,
                                    Arguments = " unlock config /section:" + sectionsToUnlock[index],
                                    FileName = AppCmd,
                                    WindowStyle = ProcessWindowStyle.Maximized,
                                    CreateNoWindow = true,
                                    RedirectStandardOutput = false,
                                    ErrorDialog = true

                                };
                                process.Start();
                                // WaitForExit returns after 10 seconds even if the command is
                                // still running, and the loop moves on; disposing the Process
                                // object does not end the command.
                                process.WaitForExit(10000);
                            }
                        }
                        // After the unlocks, aspnet_regiis from the 64-bit .NET 4 folder runs with
                        // -iru, again waiting up to 10 seconds.
                        AppCmd = Environment.GetEnvironmentVariable("WinDir") + "\\Microsoft.NET\\Framework64\\v4.0.30319\\aspnet_regiis.exe";
                        using (Process process = new Process())
                        {
                            process.StartInfo = new ProcessStartInfo()
                            {
                                UseShellExecute = false,
                                Arguments = " -iru",
                                FileName = AppCmd,
                                WindowStyle = ProcessWindowStyle.Maximized,
                                CreateNoWindow = true,
                                RedirectStandardOutput = false,
                                ErrorDialog = true

                            };
                            process.Start();
                            process.WaitForExit(10000);
                        }
                    }

                    }
                    finally
                    {
                    InstallationHelper.Wow64RevertWow64FsRedirection(ref ptr);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a command that cannot start, is shown in a message box
                // and does not stop OnDetectComplete from continuing.
                MessageBox.Show(ex.ToString());
            }

        }
        public override void OnDetectComplete(WPFBootstrapperEventArgs<DetectCompleteEventArgs> args)
        {
            InstallData.IsBusy = false;
            // IsInstalled is true only when every detected package is Present, and also when no
            // package has been detected.
            InstallData.IsInstalled = _packageStates.All(x => PackageState.Present.Equals(x.Value));

            // Any uninstall entry whose BundleUpgradeCode matches this bundle's upgrade code is
            // deleted from HKLM before the outcome is handled.
            var upgradeCode = InstallationHelper.GetInstallProperty("BUNDLEUPGRADECODE");

            const string uninstallKeyName = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(uninstallKeyName))

            foreach (string subKeyName in key.GetSubKeyNames())
            {
                // BundleUpgradeCode is read as a multi-string value, its parts joined and compared
                // with the upper-cased upgrade code ignoring case.
                using (var key2 = key.OpenSubKey(subKeyName))
                if (key2 != null && key2.GetValue("BundleUpgradeCode") != null && string.Join("", (string[])key2.GetValue("BundleUpgradeCode")).Equals(upgradeCode.ToUpper(), StringComparison.InvariantCultureIgnoreCase))
                {
                    Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(uninstallKeyName + @"\" + subKeyName);
                }
            }

            // A cancelled install arrives here through Detect; the flag is reset and
            // StartUninstall removes what was installed, leaving the UI until that run's detection
            // completes.
            if (InstallData.IsInstalling && userCancelled) 
            {
                userCancelled = false;
                StartUninstall();
                return;
            }

            InstallData.IsInstalling = false;
            InstallData.IsUninstalling = false;
                              
            // Stays empty unless the controller was part of the install.
            string controllerPath = "";
            

            // A SetupProgressPane in the content host means an install or uninstall has just
            // finished; string content means this is the first detection after the window opened.
            if (pane.Content is SetupProgressPane)
            {
                if (InstallData.InstallType == OperationInProcess.Installing)
                {
                    // For installs the web server steps run first, then the outcome is judged from
                    // the fresh package states.
                    PostInstallModules();
                    if (componentsModel.InstallController)
                    {
                        controllerPath = InstallationHelper.GetInstallProperty(PropKeyApplicationRootDirectory) + @"\Controller\ControllerStatus.exe";
                    }

                    var restartRequired = InstallationHelper.ReadRegKeyExists(RegistryConstants.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update\RebootRequired", false);
                    
                    // A missing package id yields a default pair whose state is the enum's default
                    // value.
                    KeyValuePair<string, PackageState> controller = _packageStates.FirstOrDefault(x => x.Key == "ControllerPackage");
                    KeyValuePair<string, PackageState> platform = _packageStates.FirstOrDefault(x => x.Key == "PlatformPackage");

                    // Success pushes the completion pane with the site URL and controller path;
                    // otherwise the failure pane is pushed, and either is shown with only Finish
                    // visible.
                    if (SetUpHasCompleted(componentsModel.InstallController, componentsModel.InstallPlatform,
                            controller.Value, platform.Value))
                    {
                        restartRequired = true;
                        lstPanes.Add(new SetupCompletePane(
                            string.Format("http://localhost:{0}/{1}",
                                InstallationHelper.GetInstallProperty(PropKeyWebSitePort),
                                InstallationHelper.GetInstallProperty(PropKeyWebSiteName)),
                            controllerPath, componentsModel.InstallPlatform, restartRequired, mainUIHandler));
                        
                    }
                    else
                    {
                        lstPanes.Add(new SetupFailedPane(mainUIHandler));
                    }

   
                    pane.Content = lstPanes.Last();
                    ShowFinish(null, null);
                }
                else
                {
                    // The uninstall completion pane is shown directly and not added to the pane
                    // list.
                    pane.Content = new UninstallCompletePane(mainUIHandler);
                    ShowFinish(null, null);

                }
            }
            else if (pane.Content is string)
            {
                if (InstallData.InstallType == OperationInProcess.Installing)
                {
                    
                    // For a normal install the language pane starts the wizard, with ShowLicensing
                    // as its callback; uninstall or modify mode shows only the Uninstall button.
                    lstPanes.Add(new LanguageSelectionPane(ShowLicensing, mainUIHandler));
                    (lstPanes.Last() as IWizardPane).InitialiseWizardPane();
                    pane.Content = lstPanes.Last();
                    InstallData.Wizard = lstPanes.Last();
                    NextBtn.GetBindingExpression(ContentProperty).UpdateTarget();
                    // Both button bindings are refreshed so their text follows the first pane.
                    BackBtn.GetBindingExpression(ContentProperty).UpdateTarget();

                }
                else
                {
                    ShowUninstall(null, null);
                } 
            }
        }

        public override void OnError(WPFBootstrapperEventArgs<Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs> args)
        {
            // The engine's error message is shown in a message box.
            System.Windows.MessageBox.Show(args.Arguments.ErrorMessage);
        }
        public override void OnDetectPackageComplete(WPFBootstrapperEventArgs<DetectPackageCompleteEventArgs> args)
        {
            if (IsValid(args))
            {
                // A later detection for the same package id overwrites the earlier state.
                _packageStates[args.Arguments.PackageId] = args.Arguments.State;
            }
        }
        public override void OnExecuteMsiMessage(WPFBootstrapperEventArgs<ExecuteMsiMessageEventArgs> args)
        {
            const int zero = 0;
            int count = zero;
            int dataValue;
            if (userCancelled)
            {
                // Cancel is set before the validity check, so a cancelled run answers Cancel even
                // for arguments IsValid rejects.
                args.Arguments.Result = Result.Cancel;
            }
            if (IsValid(args))
            {
                // Counts data fields that parse as integers; the message text is copied only when
                // at least one field is not numeric. For example, Data ["1","2"] leaves the
                // message unchanged, while ["1","Setup"] updates it.
                for (int id = 0; id < args.Arguments.Data.Count; id++)
                {
                    if (int.TryParse(args.Arguments.Data[id], out dataValue))
                    {
                        count++;
                    }
                }
                if (count != args.Arguments.Data.Count)
                {
                    InstallData.Message = args.Arguments.Message;
                }
                // Known package ids map to display names; any other id leaves the previous name in
                // place.
                if (args.Arguments.PackageId.Equals("NetFx451Web"))
                {
                    InstallData.Package = "NET Framework 4.5.1";                    
                }
                else if (args.Arguments.PackageId.Equals("PlatformPackage"))
                {
                    InstallData.Package = "Platform";
                }
                else if (args.Arguments.PackageId.Equals("SQLLocalDBPackage"))
                {
                    InstallData.Package = "SQL Local DB";
                }
                else if (args.Arguments.PackageId.Equals("ControllerPackage"))
                {
                    InstallData.Package = "Controller";
                }
            }
        }
        public override void OnProgress(WPFBootstrapperEventArgs<ProgressEventArgs> args)
        {
            // After cancellation every progress callback answers Cancel, while the overall and
            // per-package percentages still update the bound view.
            if (userCancelled)
            {
                args.Arguments.Result = Result.Cancel;
            }
            InstallData.Progress = args.Arguments.OverallPercentage;
            InstallData.PackageProgress = args.Arguments.ProgressPercentage;
        }

        public override void OnExecuteProgress(WPFBootstrapperEventArgs<ExecuteProgressEventArgs> args)
        {
            // Execute progress for each package is answered with Cancel once the user has
            // confirmed cancellation.
            if (userCancelled)
            {
                args.Arguments.Result = Result.Cancel;
            }
        }
        public override void OnPlanComplete(WPFBootstrapperEventArgs<PlanCompleteEventArgs> args)
        {
            // A Status below zero is a failure HRESULT, so apply is skipped and the busy state
            // cleared; otherwise Apply starts with no parent window handle.
            if (IsValid(args) && args.Arguments.Status >= 0 && Bootstrapper != null && Bootstrapper.Engine != null)
            {
                Bootstrapper.Engine.Apply(IntPtr.Zero);
            }
            else
            {
                InstallData.IsBusy = false;
            }
        }

        #endregion

    }
}
