using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Security;
using System.Threading;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LANDETRO.Common.SMTP
{
    using LANDETRO.Common;
    using LANDETRO.Common.Utilities;
    using nsoftware.IPWorksSSL;

    /// <summary>
    /// Moves mail files from pickup subfolders into one queue folder, sends that queue, then moves
    /// whatever remains into the retry folder. A second thread puts retry files back into the queue
    /// on its own timer. Work starts in the constructor, so a new instance is already running.
    /// </summary>
    public class SMTPQueueSender : IDisposable
    {
        #region Members
        private Thread mainThread;

        private Thread failedMessagesThread;

        private SMTPSettings smtpSettings;
        public SMTPSettings SMTPSettings
        {
            get { return smtpSettings; }
        }

        private Smtps smtpClient;

        /// <summary>
        /// Shared stop signal for both worker threads and the per-file loops. Stop sets it and then
        /// disposes it.
        /// </summary>
        private ManualResetEvent _evStop = new ManualResetEvent(false);

        private FileSystemWatcher fsw;
        /// <summary>
        /// Never set until Stop, so the watcher handler's wait on it always runs the full five
        /// seconds as a settle delay.
        /// </summary>
        private ManualResetEvent fswDelay = new ManualResetEvent(false);

        private const string LoggingCategory = "SMTPQueueSender";
        #endregion

        #region Constructors
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="smtpSettings">SMTP settings</param>
        public SMTPQueueSender(SMTPSettings smtpSettings)
        {
            this.smtpSettings = smtpSettings;
            // Init's return value is ignored here. If Init fails, smtpClient stays null and the
            // first send attempt throws inside the worker, where it is logged.
            Init();
            Start();
        }
        #endregion

        /// <summary>
        /// Starts SMTP queue sender
        /// </summary>
        /// <returns></returns>
        private bool Start()
        {
            Logger.Info("Starting SMTP Queue Sender...", LoggingCategory);

            try
            {
                //start main thread
                mainThread = (new Thread(new ThreadStart(QueueSender)));
                // Threads are started before the watcher exists. QueueSender skips the watcher
                // until it has been created.
                mainThread.Start();
            }
            catch (Exception e)
            {
                Logger.Error("Failed to start main processing thread[{0}]", LoggingCategory, e.ToString());
                return false;
            }
            Logger.Info("Started main thread", LoggingCategory);
            try
            {
                //start retries thread
                failedMessagesThread = new Thread(new ThreadStart(ProcessFailed));
                failedMessagesThread.Start();
            }
            catch (Exception e)
            {
                Logger.Error("Failed to start retries processing thread[{0}]", LoggingCategory, e.ToString());
                return false;
            }

            try
            {
                fsw = new FileSystemWatcher(smtpSettings.EmailTransmissionPickupPath);
                fsw.EnableRaisingEvents = true;
                // Subfolders are watched because mail is dropped into per-folder directories under
                // the pickup path rather than into its root.
                fsw.IncludeSubdirectories = true;
                fsw.Changed += fsw_Changed;
            }
            catch (Exception e)
            {
                Logger.Error("Failed to start file system watcher [{0}]", LoggingCategory, e.ToString());
                return false;
            }
            Logger.Info("Started retries thread", LoggingCategory);
            Logger.Info("SMTP Queue Sender started successfully.", LoggingCategory);
            return true;
        }

        /// <summary>
        /// Initializes SMTP queue sender
        /// </summary>
        public bool Init()
        {
            Logger.Info("Initializing the SMTP Queue Sender...", LoggingCategory);

            try
            {
                Logger.Info("Init: current settings: poll(sec)[{0}], retry(sec)[{1}]]", LoggingCategory, this.smtpSettings.EmailTransmissionFrequencyInSeconds.ToString(CultureInfo.InvariantCulture), this.smtpSettings.EmailRetransmissionFrequencyInSeconds.ToString(CultureInfo.InvariantCulture));

                Logger.Info("Init: retrieving folders...", LoggingCategory);
                Logger.Info("Creating required directories if not already present...", LoggingCategory);
                // CreateDirectory does nothing when the folder already exists, so restarting with
                // the same paths is harmless.
                Directory.CreateDirectory(smtpSettings.EmailTransmissionPickupPath);
                Directory.CreateDirectory(smtpSettings.EmailTransmissionQueuePath);
                Directory.CreateDirectory(smtpSettings.EmailRetryPickUpPath);
                Logger.Info("Required directories created.", LoggingCategory);
                Logger.Info("Init: SMTP folders:", LoggingCategory);
                Logger.Info("Init: pickup[{0}]", LoggingCategory, smtpSettings.EmailTransmissionPickupPath);
                Logger.Info("Init: retry [{0}]", LoggingCategory, smtpSettings.EmailRetryPickUpPath);
                Logger.Info("Init: queue [{0}]", LoggingCategory, smtpSettings.EmailTransmissionQueuePath);
                Logger.Info("Initializing SMTP component...", LoggingCategory);
                this.smtpClient = new Smtps();
                // The server certificate handler only logs a rejection. It leaves e.Accept as the
                // component decided.
                this.smtpClient.OnSSLServerAuthentication += new Smtps.OnSSLServerAuthenticationHandler(smtpClient_OnSSLServerAuthentication);
                Logger.Info("Initializing SMTP component...ok", LoggingCategory);
            }
            catch (Exception e)
            {
                Logger.Error("Init: failed to read settings[{0}]", LoggingCategory, e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stops SMTP queue sender
        /// </summary>
        public void Stop()
        {
            Logger.Info("Stopping the SMTP Queue Sender...", LoggingCategory);

            //signal termination
            try
            {
                _evStop.Set();
                // The event is disposed right after being set. A worker that reaches WaitOne after
                // this point throws ObjectDisposedException, which its outer catch logs before the
                // thread ends.
                _evStop.Dispose();

                fsw.Dispose();
                // Releases any watcher handler still in its five-second settle wait, so it can
                // finish before the event is disposed.
                fswDelay.Set();
                fswDelay.Dispose();

                //stop SMTP
                try
                {
                    //SMTP client is not stopped if it's in the middle in transmission
                    //I changed this to force-kill connection and dispose of it
                    if (this.smtpClient != null && this.smtpClient.Connected)
                        this.smtpClient.Interrupt();
                    // Disposing while a send is in progress is meant to make ProcessQueue return,
                    // so the join below can succeed within its five seconds.
                    this.smtpClient.Dispose();
                }
                catch (Exception e)
                {
                    Logger.Warn("Stop: failed to stop SMTP component[{0}]", LoggingCategory, e.ToString());
                }

                //This might take a while, SMTP is still transmitting att this point
                //So give it 5 seconds then terminate - the processing will continue if SMTP component is not disposed
                var finished = mainThread.Join(TimeSpan.FromSeconds(5));
                if (!finished)
                {
                    Logger.Warn("Stop: main processing thread did not finish in timely fashion, aborting...", LoggingCategory);
                    mainThread.Abort();
                }
            }
            catch (Exception e)
            {
                Logger.Warn("Stop: failed to stop main processing thread[{0}]", LoggingCategory, e.ToString());
            }
            Logger.Info("Stop: main thread stopped", LoggingCategory);

            try
            {
                // wait for retries thread
                bool finished = failedMessagesThread.Join(TimeSpan.FromSeconds(5));
                if (!finished)
                {
                    Logger.Warn("Stop: retries processing thread did not finish in timely fashion, aborting...", LoggingCategory);
                    failedMessagesThread.Abort();
                }
            }
            catch (Exception e)
            {
                Logger.Error("Stop: failed to stop retries processing thread[{0}]", LoggingCategory, e.ToString());
            }

            Logger.Info("Stop: retries thread stopped", LoggingCategory);
            Logger.Info("SMTP Queue Sender stopped successfully.", LoggingCategory);
        }//end Stop

        private void smtpClient_OnSSLServerAuthentication(object sender, SmtpsSSLServerAuthenticationEventArgs e)
        {
            if (!e.Accept)
                Logger.Warn("SMTP: server certificate rejected, status[{0}]", LoggingCategory, e.Status);
        }

        #region SMTP client event handlers
        private void smtpClient_OnError(object sender, SmtpsErrorEventArgs e)
        {
            Logger.Error("SMTP: Error: [{1}], Description: [{0}]", LoggingCategory, e.Description, e.ErrorCode.ToString(CultureInfo.InvariantCulture));
        }
        #endregion

        /// <summary>
        /// Sets appropriate variables with settings and registers event handlers
        /// </summary>
        private void SetSMTPSettings()
        {
            //validate settings before starting transmission
            if (String.IsNullOrEmpty(smtpSettings.SmtpHostName)) throw new SMTPException(SmtpError.HostNameEmpty);
            // Only 0 to 65535 is accepted. Zero passes this check and goes to the component
            // unchanged.
            if (smtpSettings.SmtpPort < 0 || smtpSettings.SmtpPort > 65535) throw new SMTPException(SmtpError.HostPortOutOfRange);
            if (smtpSettings.UseAuthentication)
            {
                if (String.IsNullOrEmpty(smtpSettings.SmtpUserName)) throw new SMTPException(SmtpError.SmtpUserEmpty);
                if (String.IsNullOrEmpty(smtpSettings.SmtpPassword)) throw new SMTPException(SmtpError.SmtpPasswordEmpty);
            }

            smtpClient.MailServer = smtpSettings.SmtpHostName;
            smtpClient.MailPort = smtpSettings.SmtpPort;
            if (smtpSettings.UseAuthentication)
            {
                // LOGIN authentication is used only when UseAuthentication is set. Otherwise the
                // user and password are cleared from the client.
                smtpClient.AuthMechanism = SmtpsAuthMechanisms.amLogin;
                smtpClient.User = smtpSettings.SmtpUserName;
                smtpClient.Password = smtpSettings.SmtpPassword;
            }
            else
            {
                smtpClient.AuthMechanism = SmtpsAuthMechanisms.amUserPassword;
                smtpClient.User = "";
                smtpClient.Password = "";
            }
            // TLS is negotiated with STARTTLS on the configured port, never as implicit SSL.
            smtpClient.SSLStartMode = smtpSettings.IsSslEnabled ? SmtpsSSLStartModes.sslStartTLS : SmtpsSSLStartModes.sslNone;

            // The error handler is attached on every call, after any earlier copy is detached,
            // so at most one copy is ever attached. Process detaches it after each run.
            smtpClient.OnError -= new Smtps.OnErrorHandler(smtpClient_OnError);
            smtpClient.OnError += new Smtps.OnErrorHandler(smtpClient_OnError);
            Logger.Info("Process: SMTP server[{0}], port[{1}]", LoggingCategory, smtpSettings.SmtpHostName, smtpSettings.SmtpPort.ToString(CultureInfo.InvariantCulture));
        }//end SetSMTPSettings

        /// <summary>
        /// Updates the SMTP Settings with the provided settings.
        /// </summary>
        /// <param name="settings">Settings to be used, if null are provided no updates are made.</param>
        /// <remarks>
        /// This is a way of changing the SMTP settings without needed to Stop/Restart the email transmission service.
        /// You don't need to call this method at service start up as setting up the SMTP is done at each email transmission.
        /// Note: A thread could be using the current smtpSettings so we are locking inside the thread main runner.
        /// </remarks>
        public void UpdateSMTPSettings(SMTPSettings settings)
        {
            if (settings != null)
            {
                // The new object replaces the reference under _lock, so a running pass finishes
                // with the settings it started with.
                lock (_lock)
                {
                    this.smtpSettings = settings;
                    SetSMTPSettings();
                }
            }

            else
            {
                Logger.Warn("Null settings received! No changes will be made for SMTP Queue Sender.", LoggingCategory);
            }
        }

        /// <summary>
        /// Cleans up current directory - deletes folders that are no longer being used
        /// </summary>
        /// <param name="path">Path to clean up</param>
        private void CleanUp(string path)
        {
            Logger.Info("Cleaning up {0}", LoggingCategory, path);
            var dirs = Directory.GetDirectories(path);
            if (dirs.Length > 1)
            {
                //get latest directory
                DateTime latest = DateTime.MinValue;
                foreach (var dir in dirs)
                {
                    DateTime dirCreated = Directory.GetCreationTime(dir);
                    if (dirCreated > latest)
                    {
                        path = dir;
                        latest = dirCreated;
                    }
                }
                //cleanup
                foreach (var dir in dirs)
                {
                    // Delete is recursive, so empty-looking folders are removed along with any
                    // nested subfolders they contain.
                    if (dir != path && Directory.GetFiles(dir).Length == 0) Directory.Delete(dir, true);
                }
            }
        }//end CleanUp

        /// <summary>
        /// Moves new files to queue
        /// </summary>
        /// <param name="sourcePath">Source location</param>
        /// <param name="targetPath">Target location</param>
        private void PreprocessNewFiles(string sourcePath, string targetPath)
        {
            try
            {
                var newFiles = new DirectoryInfo(sourcePath);
                var files = newFiles.GetFiles();
                if (files.Length == 0) return;
                Logger.Info("Pre process: new files found, moving to queue...", LoggingCategory);
                foreach (var file in files)
                {
                    // Every file gets the .queued extension in the flat queue folder. Two pickup
                    // files with the same base name collide, and the second move fails.
                    string targetFileName = Path.ChangeExtension(Path.Combine(targetPath, file.Name), ".queued");
                    bool targetExisted = File.Exists(targetFileName);
                    try
                    {
                        File.Move(file.FullName, targetFileName);
                    }
                    catch (Exception moveErr)
                    {
                        Logger.Error("Failed to pre process file[{0}], err[{1}]", LoggingCategory, file.FullName, moveErr.ToString());
                        // Removes a partial target when the move fails. A target that existed
                        // before the move is a message already queued and is kept.
                        if (!targetExisted) File.Delete(targetFileName);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed to pre process new files[{0}]", LoggingCategory, e.ToString());
                return;
            }
        }//end PreprocessNewFiles

        //static members that locks the queue sender- we must make sure the new/retry queue is no longer accessed when we process files
        static object _lock = new object();
        /// <summary>
        /// Main queue sender thread runner
        /// </summary>
        private void QueueSender()
        {
            Logger.Info("Starting file processing...", LoggingCategory);
            try
            {
                // The interval is reread on every pass, so new settings take effect after the
                // current wait ends.
                while (!this._evStop.WaitOne(TimeSpan.FromSeconds(smtpSettings.EmailTransmissionFrequencyInSeconds), false))
                {
                    try
                    {
                        Monitor.Enter(_lock);
                        // Watcher events are turned off while this thread moves files itself, so
                        // its own moves do not trigger the handler.
                        if (fsw != null) fsw.EnableRaisingEvents = false;

                        string[] dirs = Directory.GetDirectories(smtpSettings.EmailTransmissionPickupPath);
                        foreach (var dir in dirs)
                        {
                            Logger.Info("Starting processing through file system watcher event handler...", LoggingCategory);
                            // Every subfolder is passed to Process, which sends the whole shared
                            // queue. With several subfolders, the queue can be sent and emptied
                            // more than once in one pass.
                            Process(dir, smtpSettings.EmailTransmissionQueuePath);
                            Logger.Info("Completed processing through file system watcher event handler.", LoggingCategory);

                            Logger.Info("Initializing clean up from file system watcher event handler.", LoggingCategory);
                            CleanUp(dir);
                            Logger.Info("Completed clean up from file system watcher event handler.", LoggingCategory);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Process: thread has thrown an exception[{0}]", LoggingCategory, e.ToString());
                    }
                    finally
                    {
                        // The lock is released before the watcher is turned back on. If the
                        // watcher was disposed during Stop, the second call throws out of the
                        // finally block and ends this thread.
                        Monitor.Exit(_lock);
                        if (fsw != null) fsw.EnableRaisingEvents = true;
                    }
                }
                Logger.Info("Process: stopping thread...", LoggingCategory);
            }
            catch (Exception e)
            {
                Logger.Error("Process: thread has thrown an exception[{0}]", LoggingCategory, e.ToString());
            }
            Logger.Info("File processing complete.", LoggingCategory);
        }//end QueueSender

        /// <summary>
        /// Processes a single folder in pickup folder
        /// - Moves new files into queue
        /// - Process queue
        /// - Moves failed items into retries
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="targetPath"></param>
        private void Process(string sourcePath, string targetPath)
        {
            // When transmission is disabled, nothing moves, and files stay in the pickup
            // subfolders until it is turned back on.
            if (smtpSettings.IsSmtpTransmissionEnabled)
            {
                Logger.Info("Starting processing files at {0} ...", LoggingCategory, sourcePath);

                //move new files
                PreprocessNewFiles(sourcePath, targetPath);

                bool needProcessing = false;
                try
                {
                    var queue = new DirectoryInfo(smtpSettings.EmailTransmissionQueuePath);
                    var mailFiles = queue.GetFiles();
                    if (mailFiles.Length != 0)
                    {
                        Logger.Info("Process: there are [{0}] files to process", LoggingCategory, mailFiles.Length.ToString(CultureInfo.InvariantCulture));
                        needProcessing = true;
                    }
                }
                catch (Exception e)
                {
                    Logger.Error("Process: failed to enumerate files in queue[{0}]", LoggingCategory, e.ToString());
                    return;
                }

                //do not connect to SMTP server if there's nothing to process
                if (!needProcessing) return;

                try
                {
                    //set smtp settings
                    SetSMTPSettings();
                    //connect to server
                    this.smtpClient.Connect();
                }
                catch (Exception e)
                {
                    string err = string.Format(CultureInfo.InvariantCulture, "Failed to connect to server[{0}:{1}] with error[{2}]", smtpSettings.SmtpHostName, smtpSettings.SmtpPort, e.ToString());
                    Logger.Error("Process: {0}", LoggingCategory, err);
                    // After a failed connection nothing is sent, and the whole queue falls through
                    // to be moved to retry below.
                    needProcessing = false;
                }

                if (needProcessing)
                {
                    try
                    {
                        //process queue
                        Logger.Info("Processing queue...", LoggingCategory);
                        // ProcessQueue sends every file in the queue folder. Files still present
                        // afterwards are treated as failed.
                        this.smtpClient.ProcessQueue(smtpSettings.EmailTransmissionQueuePath);
                        Logger.Info("Processing queue...ok", LoggingCategory);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Failed to process queue[{0}]", LoggingCategory, e.ToString());
                    }
                    finally
                    {
                        //disconnect
                        try
                        {
                            if (smtpClient.Connected)
                                smtpClient.Disconnect();
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Failed to disconnect from server[{0}]", LoggingCategory, e.ToString());
                        }
                    }
                }//end if processing queue
                this.smtpClient.OnError -= new Smtps.OnErrorHandler(smtpClient_OnError);

                Logger.Info("Process: finished processing emails", LoggingCategory);
                DirectoryInfo failedInfo;
                FileInfo[] failedMails;
                try
                {
                    //check for any files in the queue folder - those are failed ones
                    failedInfo = new DirectoryInfo(smtpSettings.EmailTransmissionQueuePath);
                    failedMails = failedInfo.GetFiles();
                }
                catch (Exception e)
                {
                    Logger.Error("Process: failed to enumerate files in queue folder[{0}]", LoggingCategory, e.ToString());
                    return;
                }
                if (failedMails.Length == 0) return;

                Logger.Info("Process: copying failed mails to retry...", LoggingCategory);
                //move failed to retries
                foreach (var file in failedMails)
                {
                    // Checked per file so shutdown is not held up by a long retry move. Files left
                    // in the queue are picked up by the next pass.
                    if (_evStop.WaitOne(0, false))
                    {
                        break;
                    }
                    try
                    {
                        var targetFile = Path.Combine(smtpSettings.EmailRetryPickUpPath, file.Name);
                        // MoveTo throws if a file with the same name is already in retry. That
                        // file is logged and left in the queue, where the next pass sends it
                        // again.
                        file.MoveTo(targetFile);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Process: failed to move file[{0}]", LoggingCategory, e.ToString());
                    }
                }//end foreach failed mail
                Logger.Info("Process: finished processing failed emails", LoggingCategory);
            }
            else
            {
                Logger.Info("Email transmission is currently disabled.", LoggingCategory);
            }
        }//end Process

        /// <summary>
        /// Retries failed messages
        /// </summary>
        private void ProcessFailed()
        {
            Logger.Info("Starting to process failed messages...", LoggingCategory);
            try
            {
                // Runs on its own timer regardless of IsSmtpTransmissionEnabled, so retry files
                // keep cycling back into the queue even while sending is disabled.
                while (!_evStop.WaitOne(TimeSpan.FromSeconds(smtpSettings.EmailRetransmissionFrequencyInSeconds), false))
                {
                    DirectoryInfo failedDir;
                    FileInfo[] files;
                    try
                    {
                        failedDir = new DirectoryInfo(smtpSettings.EmailRetryPickUpPath);
                        files = failedDir.GetFiles();
                    }
                    catch (Exception e)
                    {
                        Logger.Error("ProcessFailed: failed to enumerate files in retries folder[{0}]", LoggingCategory, e.ToString());
                        continue;
                    }

                    if (files.Length == 0)
                    {
                        continue;
                    }
                    Logger.Info("ProcessFailed: starting processing files...", LoggingCategory);
                    try
                    {
                        foreach (var file in files)
                        {
                            // A zero timeout only polls the stop flag, so the loop can exit
                            // between files.
                            if (_evStop.WaitOne(0, false))
                            {
                                break;
                            }
                            Logger.Info("ProcessFailed: processing file: {0}", LoggingCategory, file.Name);
                            ProcessFailedFile(file);
                        }
                        Logger.Info("ProcessFailed: finished processing files", LoggingCategory);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("ProcessFailed: failed to process file[{0}]", LoggingCategory, e.ToString());
                    }
                }//end while signaled to stop
                Logger.Info("ProcessFailed: stopping thread...", LoggingCategory);
            }
            catch (Exception e)
            {
                Logger.Error("ProcessFailed: thread has thrown an exception[{0}]", LoggingCategory, e.ToString());
            }
            Logger.Info("Completed processing of failed messages.", LoggingCategory);
        }//end ProcessFailed

        /// <summary>
        /// Processes a single failed file
        /// </summary>
        /// <param name="file"></param>
        private void ProcessFailedFile(FileInfo file)
        {
            try
            {
                // The file is moved straight into the queue without taking _lock. It may arrive
                // during a send or right after the queue was scanned, in which case the next pass
                // handles it.
                var targetFileName = Path.ChangeExtension(Path.Combine(smtpSettings.EmailTransmissionQueuePath, file.Name), ".queued");
                file.MoveTo(targetFileName);
            }
            catch (Exception e)
            {
                Logger.Error("ProcessFailedFile: failed to move file[{0}]", LoggingCategory, e.ToString());
                return;
            }
        }//end ProcessFailedFile

        /// <summary>
        /// Runs on a watcher thread. It waits five seconds so the writer can finish the file, then
        /// processes all pickup subfolders the same way the poll loop does.
        /// </summary>
        void fsw_Changed(object sender, FileSystemEventArgs e)
        {
            bool lockTaken = false;
            try
            {
                // Runs before the lock is taken, so a burst of events queues several handlers.
                // Each one waits five seconds and then runs a full pass in turn.
                fswDelay.WaitOne(TimeSpan.FromSeconds(5), false);
                Monitor.Enter(_lock, ref lockTaken);
                fsw.EnableRaisingEvents = false;

                string[] dirs = Directory.GetDirectories(smtpSettings.EmailTransmissionPickupPath);
                foreach (var dir in dirs)
                {
                    Logger.Info("Starting processing through file system watcher event handler...", LoggingCategory);
                    Process(dir, smtpSettings.EmailTransmissionQueuePath);
                    Logger.Info("Completed processing through file system watcher event handler.", LoggingCategory);

                    Logger.Info("Initializing clean up from file system watcher event handler.", LoggingCategory);
                    CleanUp(dir);
                    Logger.Info("Completed clean up from file system watcher event handler.", LoggingCategory);
                }
            }

            catch (Exception ex)
            {
                Logger.Error("Process: Error when processing files with the file system watcher[{0}]", LoggingCategory, ex.ToString());
            }
            finally
            {
                try
                {
                    if (this.fsw != null)
                        this.fsw.EnableRaisingEvents = true;
                }
                catch (ObjectDisposedException)
                {
                    Logger.Warn("The file system watcher has already been disposed!", LoggingCategory);
                }

                // Exit runs only when Enter took the lock, so a wait that throws because the
                // event was disposed leaves the lock alone.
                if (lockTaken) Monitor.Exit(_lock);
            }
        }

        public void Dispose()
        {
            Stop();
        }
    }//end SMTPQueueSender
}//end LANDETRO.Common.SMTP
