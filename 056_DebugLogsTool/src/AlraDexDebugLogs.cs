/*
 * Runs debug-log maintenance either straight from the constructor, when startup flags in
 * Application.Current.Properties ask to enable, disable or clean, or from a WPF window when none
 * does. The flagged path asks the IIS compatibility question on the console when that check fails,
 * then calls EnableLogs, DisableLogs or BackingUpLogs with silentMode true. The windowed path
 * wires the static BackgroundWorker. The Go click packs the checkbox and radio choices into
 * DebugOptions, and bw_DoWork hands them to the same three methods with silentMode false. The
 * progress and completion handlers then update the bar, status label and taskbar on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Diagnostics;
using System.ServiceProcess;

namespace DebugLogsTool
{   
    public partial class AlraDexDebugLogs : Window
    {
        const string CAT = "MainWindow";
        /// <summary>
        /// Returns a new InternetInfoService on every read; the service holds only constant
        /// registry paths, so separate instances behave alike.
        /// </summary>
        public InternetInfoService infoService { get { return new InternetInfoService(); } }

        /// <summary>
        /// Single static worker shared by every instance; the constructor, the Go click, the
        /// closing guard and all three log methods use this same object.
        /// </summary>
        public static BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// Each of these four flags unboxes a bool stored under a PropertyValues key. Startup must
        /// store a bool under every key before the window is built, because a missing entry is null
        /// and the cast then throws. Inside the constructor that lands in its catch and is printed
        /// to the console.
        /// </summary>
        public bool EnableDebuglogs { get { return (bool)Application.Current.Properties[PropertyValues.EnableDebugLogs]; } }
        public bool DisableDebuglogs { get { return (bool)Application.Current.Properties[PropertyValues.DisableDebugLogs]; } }
        public bool CleanDebugLogs { get { return (bool)Application.Current.Properties[PropertyValues.Clean]; } }
        public bool SilentMode { get { return (bool)Application.Current.Properties[PropertyValues.SilentMode]; } }

        public AlraDexDebugLogs()
        {
            // Tells the catch block whether to report through a message box or the console; it
            // turns true only once the windowed branch is chosen.
            bool isWindows = false;
            try
            {                 
                // Set up background worker 
                bw.WorkerReportsProgress = true;
                // Needed because the log methods' catch blocks call CancelAsync, which
                // BackgroundWorker refuses unless cancellation support is on; ReportProgress
                // likewise needs WorkerReportsProgress set above.
                bw.WorkerSupportsCancellation = true;

                // The console prompt below runs only when at least one flag is set; with all four
                // false the window opens without this check, and the Go click asks instead.
                if (SilentMode || EnableDebuglogs || DisableDebuglogs || CleanDebugLogs)
                {
                    // Need to check if IIS compatability value is set
                    if (infoService.CheckIfIISCompatabilityEnabled() == false)
                    {
                        bool exitOut = false;
                        Console.WriteLine(Properties.Resources.common_Reset);
                        do
                        {
                            // ReadKey echoes the key; its ConsoleKey name, such as "Y" for the Y
                            // key, is compared ignoring case with the localized yes and no
                            // letters.
                            ConsoleKeyInfo key = Console.ReadKey();
                            if (key.Key.ToString().Equals(Properties.Resources.common_y, StringComparison.CurrentCultureIgnoreCase))
                            {
                                exitOut = true;
                                Console.WriteLine();       
                            }
                            else if (key.Key.ToString().Equals(Properties.Resources.common_n, StringComparison.CurrentCultureIgnoreCase))
                            {
                                exitOut = true;
                                Console.WriteLine();
                                Console.WriteLine(Properties.Resources.common_Process);
                                // No ends the constructor early, so no log method runs and
                                // InitializeComponent is never called.
                                return;
                            }
                            else
                            {
                                Console.WriteLine();
                                Console.WriteLine(Properties.Resources.common_InvalidKey);
                                Console.WriteLine(Properties.Resources.common_Reset);
                            }
                        } while (exitOut == false);
                    }
                }

                // Flag order sets precedence: enable wins over disable, which wins over clean. The
                // silent branches make the same calls as the plain ones below, so among these
                // branches the Silent flag only suppresses the Enter pause at the end of each log
                // method, which compares it with their silentMode argument.
                if (SilentMode && EnableDebuglogs)
                {
                    // Passes silentMode true because no worker is running on this path; backup and
                    // delete are false, so only the Clean flag can add a log cleanup.
                    this.EnableLogs(false, false, this.CleanDebugLogs, true);
                }
                else if (SilentMode && DisableDebuglogs)
                {
                    this.DisableLogs(false, false, this.CleanDebugLogs, true);
                }
                else if (SilentMode && CleanDebugLogs)
                {
                    // Clean alone goes to BackingUpLogs with clean true, which takes its clean
                    // branch: stop services, clean log files, restart them.
                    this.BackingUpLogs(false, false, true, true);
                }
                else if (EnableDebuglogs)
                {
                    this.EnableLogs(false, false, this.CleanDebugLogs, true);
                }
                else if (DisableDebuglogs)
                {
                    this.DisableLogs(false, false, this.CleanDebugLogs, true);
                }
                else if (CleanDebugLogs)
                {
                    this.BackingUpLogs(false, false, true, true);
                }
                else
                {
                    // Reached when no action flag is set, including when only the Silent flag is
                    // set; the window is built and work runs later on the worker.
                    isWindows = true;

                    // Trigger events
                    bw.DoWork += new DoWorkEventHandler(bw_DoWork);
                    bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                    bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);

                    this.InitializeComponent();
                }
            }
            catch (Exception ex)
            {
                // Errors raised before the windowed branch was chosen, including those from the
                // console prompt and the log methods, go to the console.
                if (isWindows)
                {
                    MessageBox.Show(ex.Message);
                }
                else
                {
                    Console.WriteLine(ex.Message);
                }               
            }
        }

        /// <summary>
        /// Do work here when it's called
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                BackgroundWorker worker = sender as BackgroundWorker;

                // Checked once, before any work; if set, e.Cancel marks the run cancelled and
                // bw_RunWorkerCompleted then fails to read Result and shows the resulting message.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                }
                else
                {                    
                    // Derive arguments here
                    DebugOptions debugOptions = e.Argument as DebugOptions;
                    
                    // LogState.None, meaning the debug box was clear, routes to BackingUpLogs;
                    // Enable and Disable route to their methods, each with silentMode false so
                    // they report progress through the worker.
                    switch (debugOptions.SetLogState)
                    {
                        case LogState.None:
                            this.BackingUpLogs(debugOptions.Backup, debugOptions.Delete, debugOptions.Clean, false);
                            break;
                        case LogState.Enable:
                            this.EnableLogs(debugOptions.Backup, debugOptions.Delete, debugOptions.Clean, false);
                            break;
                        case LogState.Disable:
                            this.DisableLogs(debugOptions.Backup, debugOptions.Delete, debugOptions.Clean, false);
                            break; 
                    }
                    // Returning the same DebugOptions signals success; bw_RunWorkerCompleted
                    // treats any other Result as an error message.
                    e.Result = debugOptions;
                }
            }
            catch (Exception ex)
            {
                // The log methods rethrow after CancelAsync, so their failures arrive here and
                // travel back as a string Result rather than as e.Error.
                e.Result = ex.Message;
            }
        }

        /// <summary>
        /// Finished almost.. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Controls are re-enabled first so the window stays usable whichever branch below
            // runs.
            this.btnSwitchDebug.IsEnabled = true;
            this.btnClose.IsEnabled = true;
            this.allControls.IsEnabled = true;

            try
            {
                // A string Result is the message caught in bw_DoWork; throwing it sends it to the
                // catch, which shows it on the status label. Reading e.Result itself throws if the
                // run was cancelled or DoWork threw, and that also lands in the catch.
                if (!(e.Result is DebugOptions))
                {
                    throw new Exception((string)e.Result);
                }
                else
                {
                    // The bar jumps to 100 whatever the last reported value was; the log methods
                    // report at most 50.
                    this.progBar.Value = 100;
                    this.lblStatus.Content = Properties.Resources.lblStatus_Completed;
                    if (e.Error != null)
                    {
                        this.TaskbarItemInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Error;
                    }
                    else
                    {
                        this.TaskbarItemInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.None;
                    }
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
                this.lblStatus.Content = ex.Message;
                Trace.WriteLine("error: " + ex.StackTrace, CAT);
            }
        }

        /// <summary>
        /// Update progress bar and label from the thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {           
            // Runs on the UI thread, so controls are set directly; the taskbar takes a fraction,
            // so 50 percent becomes 0.5.
            this.progBar.Value = e.ProgressPercentage;
            this.TaskbarItemInfo.ProgressValue = e.ProgressPercentage / 100f;
            this.lblStatus.Content = (string)e.UserState;
        }

        #region DebugLogs Functions
        /// <summary>
        /// Enable DebugLogs
        /// </summary>
        /// <param name="backup">backup logs on/off</param>
        /// <param name="delete">delete logs ?</param>
        /// <param name="silentMode"></param>
        public void EnableLogs(bool backup, bool delete, bool clean, bool silentMode = false)
        {
            Trace.WriteLine(String.Format(("EnableLogs backup={0}, delete={1}, clean={2}, silentMode={3}"), backup, delete, clean, silentMode), CAT);
            try
            {
                bool is64 = System.Environment.Is64BitOperatingSystem;
                DebugLogHelper helper = new DebugLogHelper();
                Console.WriteLine(Properties.Resources.btnEnable_EnablingLogs);
                // Report
                if (!silentMode)
                {
                    // Progress goes through the worker only when silentMode is false, that is when
                    // called from bw_DoWork; the console lines print in both modes.
                    bw.ReportProgress(10, Properties.Resources.lblStatus_EnablingRegistry);
                }

                Console.WriteLine(Properties.Resources.common_StoppingService);

                // The rest of the enable sequence runs only when EnableDebugModeRegistry returns
                // true; false leads to the no-keys message on the status label instead.
                if (helper.EnableDebugModeRegistry())
                {
                    // Create Debug Folder
                    if (!silentMode)
                    {
                        bw.ReportProgress(15, Properties.Resources.lblStatus_CreatingDebuglogsFolder);
                    }
                    Console.WriteLine(Properties.Resources.lblStatus_CreatingDebuglogsFolder);
                    
                    helper.CreateDebugFolders();

                    // Listener changes and backup or cleanup run only if StopServices succeeds,
                    // but StartServices below runs either way.
                    if (helper.StopServices(silentMode))
                    {
                        // Add trace listeners
                        if (!silentMode)
                        {
                            bw.ReportProgress(50, Properties.Resources.lblStatus_AddTraceListeners);
                        }
                        Console.WriteLine(Properties.Resources.lblStatus_AddTraceListeners);
                        
                        helper.AddTraceListeners();

                        // Backup and delete both lead to BackupDebugFolder with delete passed
                        // through: the backup-and-delete radio gives delete true, backup-only
                        // gives false. Clean applies only when neither is set.
                        if (backup | delete)
                        {
                            helper.BackupDebugFolder(delete, silentMode);
                        }
                        else if (clean)
                        {
                            Console.WriteLine(Properties.Resources.common_DeletingLogFiles);
                            helper.CleanLogFiles(is64);
                        }
                    }
                    Console.WriteLine(Properties.Resources.common_StartingService);
                    helper.StartServices(silentMode);

                    // Console path without the Silent flag: waits for Enter so the output stays
                    // readable before returning.
                    if (silentMode && !this.SilentMode)
                    {
                        Console.WriteLine(Properties.Resources.common_ExitEnabled);
                        Console.ReadLine();
                    }
                }
                else
                {
                    // Show no keys were found 
                    if (!silentMode)
                    {
                        // This runs on the worker thread, so the label update is marshalled to the
                        // UI thread through the Dispatcher.
                        this.Dispatcher.Invoke(new Action(delegate { this.lblStatus.Content = Properties.Resources.lblStatus_NoKeys; }), null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Sets CancellationPending before rethrowing; on the worker path bw_DoWork catches
                // the rethrown exception and turns it into a string Result.
                bw.CancelAsync(); // cancel backgroundworker
                throw ex;
            }
            finally
            {
                bw.Dispose();
            }
        }

        /// <summary>
        /// Disable the debuglogs
        /// </summary>
        /// <param name="backup">backup logs on/off</param>
        /// <param name="delete">delete logs ?</param>
        /// <param name="silentMode"></param>
        public void DisableLogs(bool backup, bool delete, bool clean, bool silentMode = false)
        {
            Trace.WriteLine(String.Format(("DisableLogs backup={0}, delete={1}, clean={2}, silentMode={3}"), backup, delete, clean, silentMode), CAT);
            try
            {
                DebugLogHelper helper = new DebugLogHelper();
                Console.WriteLine(Properties.Resources.btnDisable_DisablingLogs);

                if (!silentMode)
                {
                    bw.ReportProgress(10, Properties.Resources.lblStatus_DisablingRegistry);
                }
                Console.WriteLine(Properties.Resources.common_StoppingService);
                // Disabling Registry
                if (helper.DisableDebugModeRegistry())
                {
                    if (helper.StopServices(silentMode))
                    {
                        // Remove Trace Listeners
                        if (!silentMode)
                        {
                            bw.ReportProgress(50, Properties.Resources.lblStatus_RemoveTraceListeners);
                        }
                        Console.WriteLine(Properties.Resources.lblStatus_RemoveTraceListeners);
                        helper.RemoveTraceListeners();

                        if (backup | delete)
                        {
                            helper.BackupDebugFolder(delete, silentMode);
                        }
                        else if (clean)
                        {
                            Console.WriteLine("Cleaning Log Files");
                            // Passes false for the argument that EnableLogs fills from
                            // Is64BitOperatingSystem.
                            helper.CleanLogFiles(false); // no need for is64 bit since write only disable
                        }
                    }
                    Console.WriteLine(Properties.Resources.common_StartingService);
                    helper.StartServices(silentMode);

                    if (silentMode && !this.SilentMode)
                    {
                        Console.WriteLine(Properties.Resources.common_ExitDisabled);
                        Console.ReadLine();
                    }
                }              
                else
                {
                    // Show no keys were found 
                    if (!silentMode)
                    {
                        this.Dispatcher.Invoke(new Action(delegate { this.lblStatus.Content = Properties.Resources.lblStatus_NoKeys; }), null);
                    }
                }
            }
            catch (Exception ex)
            {
                bw.CancelAsync(); // cancel backgroundworker
                throw ex;
            }
            finally
            {
                bw.Dispose();
            }
        }

        /// <summary>
        /// Back up the Debug logs or delete it
        /// </summary>
        /// <param name="backup"></param>
        /// <param name="delete"></param>
        public void BackingUpLogs(bool backup, bool delete, bool clean, bool silentMode = false)
        {
            try
            {
                DebugLogHelper helper = new DebugLogHelper();
                
                // Exactly one of three branches runs, in this order: backup only, clean, then a
                // default that calls BackupDebugFolder with delete true. From bw_DoWork, backup
                // true takes the first; delete true, or neither flag, falls to the default.
                if (backup)
                {
                    // Progress Report
                    if (!silentMode)
                    {
                        bw.ReportProgress(10, Properties.Resources.lblStatus_BackingLogs);
                    }
                    helper.BackupDebugFolder(false, false);                   
                }
                else if (clean)
                {
                    Console.WriteLine(Properties.Resources.common_StoppingService);
                    // Services are stopped with silentMode false even on the console path, and
                    // restarted below whether or not the stop succeeded.
                    if (helper.StopServices(false))
                    {
                        if (!silentMode)
                        {
                            bw.ReportProgress(10, Properties.Resources.common_DeletingLogFiles);
                        }
                        Console.WriteLine(Properties.Resources.common_DeletingLogFiles);
                        helper.CleanLogFiles(silentMode);
                    }
                    Console.WriteLine(Properties.Resources.common_StartingService);
                    helper.StartServices(false);
                    
                    if (silentMode && !this.SilentMode)
                    {
                        Console.WriteLine(Properties.Resources.common_ExitDelete);
                        Console.ReadLine();
                    }
                }
                else
                {
                    // Stop services since files will be locked!
                    if (helper.StopServices(false))
                    {
                        if (!silentMode)
                        {
                            bw.ReportProgress(10, Properties.Resources.common_DeletingLogFiles);
                        }
                        helper.BackupDebugFolder(true, false);
                    }
                    helper.StartServices(false);
                } 
            }
            catch (Exception ex)
            {
                bw.CancelAsync(); // cancel backgroundworker
                throw ex;
            }
            finally
            {
                bw.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Power on here
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DebugLogs_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DebugLogHelper helper = new DebugLogHelper();
                // Go stays disabled until the checkbox or a backup or delete radio handler enables
                // it.
                btnSwitchDebug.IsEnabled = false;

                // A DebugStatus result of 1 checks the debug box and Enable; any other value, such
                // as 0, leaves the box clear and checks Disable.
                int debugState = helper.DebugStatus();
                this.lblStatus.Content = Properties.Resources.lblStatus_Start;
                // Assign labels...
                this.btnSwitchDebug.Content = Properties.Resources.btnGo_Text;
                this.btnClose.Content = Properties.Resources.btnClose_Text;
                this.chkDebug.Content = Properties.Resources.rbDebug_Text;
                this.rbEnable.Content = Properties.Resources.rbEnable_Text;
                this.rbDisable.Content = Properties.Resources.rbDisable_Text;
                this.rbDelete.Content = Properties.Resources.rbDelete_Text;
                this.lblSettings.Content = Properties.Resources.chkBackupLogs_Text;
                this.rbBackup.Content = Properties.Resources.rbBackupOnly_Text;
                this.rbBackDel.Content = Properties.Resources.rbBackupDelete_Text;
                this.rbNone.Content = Properties.Resources.rbNone_Text;
                // Setting values....
                this.chkDebug.IsChecked = (debugState == 1 ? true : false);
                this.rbEnable.IsChecked = (debugState == 1 ? true : false);
                this.rbDisable.IsChecked = (debugState == 1 ? false : true);
            }
            catch(Exception ex)
            {
                this.lblStatus.Content = ex.Message;
                Trace.WriteLine("error: DebugLogsLoaded() " + ex, CAT);
            }
        }

        /// <summary>
        /// Controls the Closing call 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DebugLogs_Closing(object sender, CancelEventArgs e)
        {
            // Refuses to close while the worker runs, so an operation cannot be cut off between
            // stopping and restarting services.
            if (bw.IsBusy)
            {
                e.Cancel = true;
            }            
        }

        /// <summary>
        /// Switch DebugMode and Perform ... the action provided
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSwitchDebug_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same compatibility check as the console path; answering No returns before any
                // control is disabled or work starts.
                if (infoService.CheckIfIISCompatabilityEnabled() == false)
                {
                    MessageBoxResult reset = MessageBox.Show(Properties.Resources.common_Reset, Properties.Resources.common_Information, MessageBoxButton.YesNo);
                    if (reset == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                this.TaskbarItemInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Normal;
                this.progBar.Value = 0;
                this.btnSwitchDebug.IsEnabled = false;
                this.btnClose.IsEnabled = false;

                LogState state = LogState.None;
                bool backup = false;
                bool delete = false;
                bool clean = false;

                // The whole control group stays disabled until bw_RunWorkerCompleted re-enables
                // it.
                this.allControls.IsEnabled = false;
                                                
                // A clear debug box leaves LogState.None, which bw_DoWork sends to BackingUpLogs;
                // a checked box picks Enable or Disable from the radio pair.
                if (this.chkDebug.IsChecked.Value)
                {
                    if (this.rbEnable.IsChecked.Value)
                    {
                        state = LogState.Enable;
                    }
                    else
                    {
                        state = LogState.Disable;
                    }
                }
                // At most one of the three flags is set, in radio order; None leaves all false.
                // Example: debug checked, Enable and backup-and-delete give Enable with delete
                // true, so EnableLogs calls BackupDebugFolder(true, false) after adding listeners.
                if (this.rbBackup.IsChecked.Value)
                {
                    backup = true;
                }
                else if (this.rbBackDel.IsChecked.Value)
                {
                    delete = true;
                }
                else if (this.rbDelete.IsChecked.Value)
                {
                    clean = true;
                }
                var debugOptions = new DebugOptions() { SetLogState = state, Backup = backup, Delete = delete, Clean = clean };
                
                // RunWorkerAsync throws if the worker is already busy, so a second start is
                // skipped.
                if (!bw.IsBusy)
                {
                    bw.RunWorkerAsync(debugOptions);
                }
            }
            catch (Exception ex)
            {
                lblStatus.Content = ex.Message;
            }
        }

        /// <summary>
        /// Handle Close
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }


        /// <summary>
        /// Check box was checked? 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkDebug_Checked(object sender, RoutedEventArgs e)
        {
            // Branches on IsChecked, so the logic covers a cleared box as well; Go is enabled only
            // when no run is in progress.
            if (this.chkDebug.IsChecked.Value)
            {
                if (!bw.IsBusy)
                {
                    this.btnSwitchDebug.IsEnabled = true;
                }                
                this.rbDisable.IsEnabled = true;
                this.rbEnable.IsEnabled = true;              
            }
            else
            {
                // Disable radio buttons
                this.rbDisable.IsEnabled = false;
                this.rbEnable.IsEnabled = false;
                // With the box clear and None chosen there is no action to run, so Go is disabled;
                // a backup or delete choice keeps it enabled.
                if (rbNone.IsChecked.Value)
                {
                    this.btnSwitchDebug.IsEnabled = false;
                }
            }
        }

        private void rbNone_Checked(object sender, RoutedEventArgs e)
        {
            // None alone has no work; with the debug box checked an enable or disable still
            // applies.
            if (!this.chkDebug.IsChecked.Value)
            {
                this.btnSwitchDebug.IsEnabled = false;
            }
        }

        private void rbBackup_Checked(object sender, RoutedEventArgs e)
        {
            // Any backup or delete choice gives work even with the debug box clear, so Go is
            // enabled.
            this.btnSwitchDebug.IsEnabled = true;
        }

        private void rbBackDel_Checked(object sender, RoutedEventArgs e)
        {
            this.btnSwitchDebug.IsEnabled = true;
        }

        private void rbDelete_Checked(object sender, RoutedEventArgs e)
        {
            this.btnSwitchDebug.IsEnabled = true;
        }        
    }
}
