using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using System.Threading;
using LANDETRO.Common.Localization;
using System.Configuration;

namespace ML.Svc
{
    /// <summary>
    /// Plugin host service.
    /// </summary>
    public class AttendantService : System.ServiceProcess.ServiceBase, IServiceHost
    {
        /// <summary>
        /// Event IDs written to the system log for the host's own messages, so administrators can
        /// build rules on them. Values are grouped by phase: 51xx start, 52xx processing, 53xx
        /// stop, 54xx plugin errors.
        /// </summary>
        public enum RegisteredEvents
        {
            Start = 5101,
            StartErrorSettings = 5102,
            StartErrorPluginLoad = 5103,
            StartErrorInitPlugin = 5104,
            StartErrorStartPlugin = 5105,
            StartErrorException = 5106,
            StartPluginStarted = 5107,
            Processing = 5201,
            Stop = 5301,
            StopErrorStopPlugin = 5302,
            PluginException = 5401
        }

        /// <summary>
        /// List of running plugins.
        /// </summary>
        private Dictionary<IServicePlugin, AppDomain> arrPlugins;
        /// <summary>
        /// True if this is running as windows service.
        /// </summary>
        private bool isService;

        private const string _cat = "Attendant Service";

        /// <summary>
        /// The pool threads the host keeps ready under Mono: one for each published service's listener,
        /// and as many again for the sessions and the plug-ins' own work.
        /// </summary>
        private const int PoolThreads = 128;

        /// <summary>
        /// Localized strings.
        /// </summary>
        private SimpleStrings simpleStrings;

        /// <summary>
        /// Contains reload behaviour if one of plugins writes a critical error:
        /// ReloadPlugin - only reload the plugin.
        /// RestartService - terminates the executable and restarts it as a service. Default.
        /// </summary>
        private ReloadBehaviour criticalErrorHandling;

        /// <summary>
        /// Reload delegate to fire the reload asynchronously.
        /// </summary>
        /// <param name="Plugin"></param>
        private delegate void ReloadDelegate(IServicePlugin Plugin);

        /// <summary>
        /// Path to this executable.
        /// </summary>
        private string selfFileName;

        /// <summary>
        /// True if no app domais are used when loading plugins.
        /// </summary>
        private bool noAppDomains;

        /// <summary>
        /// 1 if service restart is in process, 0 otherwise.
        /// </summary>
        private int inRestart;

        /// <summary>
        /// True if started.
        /// </summary>
        private bool started = false;

        /// <summary>
        /// Term. Defines critical error restart behaviour:
        /// RestartService: default - if a plugin writes a critical error it restarts the whole service.
        /// ReloadPlugin: if a plugin writes a critical error it only reloads this plugin.
        /// </summary>
        private enum ReloadBehaviour
        {
            RestartService,
            ReloadPlugin
        };

        /// <summary>
        /// Constructor of service instance.
        /// Fills class members with values obtained from application config file.
        /// </summary>
        public AttendantService()
        {
            // The service name and event log source come from app settings, so several copies can
            // be installed side by side with different configs. RegisterService and RestartSelf
            // read the same MiddleLayerServiceName key, so all three must match.
            ServiceName = ConfigurationManager.AppSettings["MiddleLayerServiceName"];
            EventLog.Source = ConfigurationManager.AppSettings["MiddleLayerEventLogSource"];
            // Automatic logging is turned off, so every start or stop entry comes from LogEvent
            // with this class's event IDs.
            AutoLog = false;

            this.simpleStrings = new SimpleStrings();
            ((System.ComponentModel.ISupportInitialize)(this.simpleStrings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleStrings)).EndInit();

            // Saved for InitiateSelfRestart, which starts this same executable with "-restart".
            this.selfFileName = Assembly.GetExecutingAssembly().Location;
        }

        /// <summary>
        /// The main entry point for the process.
        /// </summary>
        [MTAThread]
        static void Main(string[] args)
        {
            // Under Mono the WCF listener of each published service waits for its next connection on a
            // thread of the pool, and each open session waits there for its next message. The pool starts
            // with a thread a processor and adds about two a second (fewer on a busy processor), so at start
            // the calls between the services waited tens of seconds for a thread to read them. Its minimum
            // can be raised only before its first use (ThreadPool.SetMinThreads leaves the count of threads
            // it lets run as it was), through MONO_THREADS_PER_CPU.
            if (Type.GetType("Mono.Runtime") != null && Environment.GetEnvironmentVariable("MONO_THREADS_PER_CPU") == null)
            {
                Environment.SetEnvironmentVariable("MONO_THREADS_PER_CPU", ((PoolThreads / Environment.ProcessorCount) + 1).ToString());
            }

            // The working directory is set before anything else, because plugin paths,
            // InstallState.dat and Install.log are all resolved relative to it. ProductPath is
            // tried first relative to the executable, then as it stands. If neither exists, the
            // current directory is left unchanged.
            String productPath = ConfigurationManager.AppSettings["ProductPath"];
            string exeDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (string.IsNullOrEmpty(productPath))
            {
                Directory.SetCurrentDirectory(exeDir);
            }
            else
            {
                var productDir = Path.Combine(exeDir, productPath);
                if (Directory.Exists(productDir))
                {
                    Directory.SetCurrentDirectory(productDir);
                }
                else if (Directory.Exists(productPath))
                {
                    Directory.SetCurrentDirectory(productPath);
                }
            }

            Trace.WriteLine("Main. Params passed: " + args.Length + ", .NET Version: " + System.Environment.Version.ToString(), _cat);
            Trace.WriteLine("Product path set to: " + Directory.GetCurrentDirectory(), _cat);


            // skip CoInitializeSecurity if not explicitly disabled in config file
            // needed by some plugins
            if (ConfigurationManager.AppSettings["SetCOMSecurity"] != "false")
            {
                try
                {
                    Trace.WriteLine("CoInitializeSecurity", _cat);

                    // Set up security for both COM And .NET
                    Interop.CallCoInitializeSecurity();
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Warning: CoInitializeSecurity failed: " + e, _cat);
                }
            }

            Trace.WriteLine("Domain: " + System.Environment.UserDomainName, _cat);



            if (args?.Length > 0)
            {
                // Only the first argument is examined. An unknown switch falls through and runs
                // the console host.
                switch (args[0].ToLower())
                {
                    case "-service":
                    case "/service":
                    // Also accepts a dash followed by service in literal quotes, for the case
                    // where the quotes reach the process as part of the argument.
                    case "-\"service\"":
                        AttendantService.StartService(args);
                        return;

                    case "-register":
                    case "/register":
                        AttendantService.RegisterService(args);
                        return;

                    case "-unregister":
                    case "/unregister":
                        AttendantService.UnRegisterService(args);
                        return;

                    case "-restart":
                        AttendantService.RestartSelf();
                        return;
                }
            }

            // run as a host rather than a service:
            AttendantService debugService = new AttendantService();
            Console.WriteLine("Starting host");
            // 5101
            debugService.OnStart(null);
            Console.WriteLine("The host application is currently running. Press Enter to exit.");
            Console.ReadLine();
            // 5301
            debugService.OnStop();
        }

        #region IServiceHost members

        /// <summary>
        /// Called by service host plugins, to add a message to the event viewer.
        /// </summary>
        /// <param name="Message">Message to log.</param>
        /// <param name="EventID">Log ID: This number is used to identify a message in the event viewer, and to implement rules by the administrator.
        /// You can find a list of standard eventlog ID's in this class.
        /// </param>
        public void LogEvent(string Message, int EventID)
        {
            // Service mode writes to the event log. Console mode prints, so the host can be
            // debugged without an event source registered.
            if (isService)
            {
                try
                {
                    EventLog.WriteEntry(Message, EventLogEntryType.Information, EventID);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Error: Cannot write to event log: " + e.Message, _cat);
                }
            }
            else
            {
                Console.WriteLine("Message id:" + EventID + " : " + Message);
            }
        }

        /// <summary>
        /// Called by service host plugins, to log an error.
        /// </summary>
        /// <param name="exception">Exception to log.</param>
        public void LogException(IServicePlugin Plugin, Exception exception)
        {
            // Thread aborts are not treated as plugin failures, so aborting threads during an
            // appdomain unload produces no log entry and no reload or restart.
            if (exception is ThreadAbortException || (exception.InnerException != null && exception.InnerException is ThreadAbortException))
            {
                return;
            }
            try
            {
                var localizedException = exception as LANDETRO.Common.LocalizedException;
                // Event log ID 9999 marks a critical exception: after logging, it reloads the
                // plugin or restarts the whole service, depending on criticalErrorHandling.
                if (localizedException != null && localizedException.GetMessageEventLogID() == 9999) // critical exception, restart
                {
                    if(localizedException.InnerException != null && localizedException.InnerException is ThreadAbortException)
                    {
                        return;
                    }

                    Trace.WriteLine("Warning: critical exception requiring restart", _cat);
                    string level = localizedException.GetLocalizedMessage();
                    int eventId = localizedException.GetMessageEventLogID();

                    // The format string takes the plugin name as {0} and the localized message as
                    // {1}.
                    string msg = string.Format(simpleStrings.GetString("ERROR.PluginException"), Plugin.GetPluginName(), level);
                    LogError(msg, eventId);

                    // A critical error raised before OnStart finishes, or once OnStop has begun, is
                    // only logged, because the plugin table and the restart machinery are not ready
                    // or are being shut down.
                    if (!started)
                    {
                        Trace.WriteLine("Error: cannot restart until the service is started", _cat);
                        return;
                    }

                    if (criticalErrorHandling == ReloadBehaviour.ReloadPlugin)
                    {
                        // The reload is queued on a thread pool thread through BeginInvoke, so the
                        // plugin that is calling LogException does not have its own appdomain
                        // unloaded under it while its call is still running.
                        new ReloadDelegate(ReloadPlugin).BeginInvoke(Plugin, null, null);
                    }
                    else if (criticalErrorHandling == ReloadBehaviour.RestartService)
                    {
                        Trace.WriteLine("Initiating service restart", _cat);
                        InitiateSelfRestart();
                    }
                }
                else
                {
                    // Non-critical exceptions are written as warnings, not errors, with the
                    // exception's own event ID when it is a localized exception.
                    LogException(Plugin.GetPluginName(), exception);
                }
            }
            catch (Exception logError)
            {
                Trace.WriteLine("Error: failed to log exception - " + logError, _cat);
            }
        }

        /// <summary>
        /// Reloads the plugin in its appdomain.
        /// The exception should have been already logged when this method is called.
        /// </summary>
        /// <param name="Plugin">Plugin to reload.</param>
        private void ReloadPlugin(IServicePlugin Plugin)
        {
            Trace.WriteLine("Reloading plugin", _cat);
            try
            {
                // Serializes reloads against each other, because several plugins may report
                // critical errors at the same time.
                lock (this)
                {
                    if (started && arrPlugins != null && arrPlugins.ContainsKey(Plugin))
                    {
                        // logout and close the existing plugin's appdomain:

                        Type type = Plugin.GetType();
                        AppDomain appdom = arrPlugins[Plugin];
                        // The entry is removed before the unload, so when a reload fails later the
                        // dead plugin is not left in the table and OnStop does not stop or unload
                        // it a second time.
                        arrPlugins.Remove(Plugin);

                        Trace.WriteLine("Plugin type: " + type, _cat);
                        Trace.WriteLine("Unloading domain: " + appdom.FriendlyName, _cat);
                        AppDomain.Unload(appdom);
                        Trace.WriteLine("Unloading domain done", _cat);

                        // start a new appdomain:

                        AppDomainSetup sinfo = new AppDomainSetup();
                        sinfo.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                        // The domain name uses the current plugin count, so names can repeat
                        // across reloads. The names are only used in trace output.
                        var newDomain = AppDomain.CreateDomain("Restarted host plugin " + arrPlugins.Count, null, sinfo);

                        Trace.WriteLine("Domain 'Restarted host plugin " + arrPlugins.Count + "' created", _cat);

                        newDomain.UnhandledException += domain_UnhandledException;

                        // restart the plugin into a new appdomain:

                        IServicePlugin newPlugin = newDomain.CreateInstanceFromAndUnwrap(type.Assembly.CodeBase, type.FullName) as IServicePlugin;
                        Trace.WriteLine("Restart. Initialize plugin: " + newPlugin.GetPluginName(), _cat);

                        // When Init or Start fails, the new domain is unloaded here, because it is
                        // not recorded and OnStop would not unload it.
                        if (!newPlugin.Init(this))
                        {
                            Trace.WriteLine("Warning: Restart. Cannot initialize: " + newPlugin.GetPluginName(), _cat);
                            AppDomain.Unload(newDomain);
                            return;
                        }

                        Trace.WriteLine("Restart. Starting plugin: " + newPlugin.GetPluginName(), _cat);

                        if (!newPlugin.Start())
                        {
                            Trace.WriteLine("Warning: Restart. Cannot start: " + newPlugin.GetPluginName(), _cat);
                            AppDomain.Unload(newDomain);
                            return;
                        }

                        // The new proxy becomes the key, so later critical errors from this plugin
                        // find it through ContainsKey.
                        arrPlugins.Add(newPlugin, newDomain);
                        Trace.WriteLine("Restarted OK", _cat);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error: failed to restart - " + ex, _cat);
            }
        }

        /// <summary>
        /// Terminates the executable and restarts it as a service,
        /// </summary>
        private void InitiateSelfRestart()
        {
            // The flag is set to 1 and never reset in this process, so only the first critical
            // failure launches the helper; later failures in this same process are ignored until
            // the service is restarted and a fresh instance begins with 0.
            if (Interlocked.CompareExchange(ref inRestart, 1, 0) == 0) // if not yet in progress
            {
                // The restart runs in a separate process started with "-restart", which then stops
                // this service and kills this process if it hangs. That work could not finish from
                // inside the process being stopped.
                Process.Start(selfFileName, "-restart");
            }
        }

        /// <summary>
        /// Called by service host plugins, to log an error. (recomended calling LogException(IServicePlugin Plugin, Exception exception))
        /// </summary>
        /// <param name="Exception">Exception to log.</param>
        public void LogException(string PluginName, Exception Exception)
        {
            var message = Exception.Message;
            // The default ID is PluginException (5401). A localized exception overrides it with
            // its own event log ID.
            int id = (int)RegisteredEvents.PluginException;

            if (Exception is LANDETRO.Common.LocalizedException)
            {
                var ex = (LANDETRO.Common.LocalizedException)Exception;
                message = ex.GetLocalizedMessage();
                id = ex.GetMessageEventLogID();
            }

            string msg = string.Format(simpleStrings.GetString("ERROR.PluginException"), PluginName, message);
            LogWarning(msg, id);
        }

        /// <summary>
        /// Get the directory where the config file is located.
        /// </summary>
        /// <returns></returns>
        public String GetConfigDir()
        {
            // An empty string is returned as it stands. Only a missing key falls back to the base
            // directory.
            string Value = ConfigurationManager.AppSettings["SettingsDir"];
            if (Value != null)
            {
                return Value;
            }
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// Called by service host plugins, to add a warning to the the event viewer.
        /// </summary>
        /// <param name="Message">Warning to log.</param>
        /// <param name="EventID">Warning message id. This number is used to identify a message in the event viewer, and to implement rules by the administrator.
        /// You can find a list of standard eventlog ID's in this class.
        /// </param>
        public void LogWarning(string Message, int EventID)
        {
            if (isService)
            {
                try
                {
                    EventLog.WriteEntry(Message, EventLogEntryType.Warning, EventID);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Error: Cannot write to event log: " + e.Message, _cat);
                }
            }
            else
            {
                Console.WriteLine($"Warning message id:{EventID} : {Message}");
            }
        }

        /// <summary>
        /// Called by service host plugins, to add an error to the the event viewer.
        /// </summary>
        /// <param name="Message">Error to log.</param>
        /// <param name="EventID">Error message id. This number is used to identify a message in the event viewer, and to implement rules by the administrator.
        /// You can find a list of standard eventlog ID's in this class.
        /// </param>
        public void LogError(string Message, int EventID)
        {
            if (isService)
            {
                try
                {
                    EventLog.WriteEntry(Message, EventLogEntryType.Error, EventID);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Error: Cannot write to event log: " + e.Message, _cat);
                }
            }
            else
            {
                Console.WriteLine("Error message id:" + EventID + " : " + Message);
            }
        }

        #endregion

        #region Service installer


        protected static void StartService(string[] args)
        {
            Trace.WriteLine("Start Service", _cat);
            AttendantService service = new AttendantService();
            service.isService = true;
            // Blocks until the service control manager stops the service.
            System.ServiceProcess.ServiceBase.Run(new System.ServiceProcess.ServiceBase[] { service });

        }

        protected static void RegisterService(string[] args)
        {
            Trace.WriteLine("Register Service", _cat);
            System.Configuration.Install.InstallContext Context = new System.Configuration.Install.InstallContext("Install.log", null);
            // The image path is quoted so that a path containing spaces works, and "-service" is
            // appended so the service control manager starts the service branch in Main.
            Context.Parameters["assemblypath"] = '"' + Assembly.GetExecutingAssembly().Location + "\" -service";

            System.ServiceProcess.ServiceProcessInstaller ProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();

            ProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;

            System.ServiceProcess.ServiceInstaller ServiceAdminInstaller = new System.ServiceProcess.ServiceInstaller();
            ServiceAdminInstaller.ServiceName = ConfigurationManager.AppSettings["MiddleLayerServiceName"];
            ServiceAdminInstaller.Description = ConfigurationManager.AppSettings["MiddleLayerServiceDesc"];
            ServiceAdminInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;

            System.Configuration.Install.Installer installer = new System.Configuration.Install.Installer();
            installer.Context = Context;
            installer.Installers.Add(ProcessInstaller);
            installer.Installers.Add(ServiceAdminInstaller);

            Hashtable state = new Hashtable();
            // The installer's saved state is written to InstallState.dat in the current directory.
            // UnRegisterService reads that file back and needs it to be there.
            installer.Install(state);

            BinaryFormatter f = new BinaryFormatter();
            FileStream s = new FileStream("InstallState.dat", FileMode.Create);
            f.Serialize(s, state);
            s.Close();
            Trace.WriteLine("Register OK", _cat);
        }

        protected static void UnRegisterService(string[] args)
        {
            Trace.WriteLine("UnRegister Service", _cat);
            System.Configuration.Install.InstallContext Context = new System.Configuration.Install.InstallContext("Install.log", null);
            Context.Parameters["assemblypath"] = Assembly.GetExecutingAssembly().Location;

            System.ServiceProcess.ServiceProcessInstaller ProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            ProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;

            System.ServiceProcess.ServiceInstaller ServiceAdminInstaller = new System.ServiceProcess.ServiceInstaller();
            ServiceAdminInstaller.ServiceName = ConfigurationManager.AppSettings["MiddleLayerServiceName"];
            ServiceAdminInstaller.StartType = System.ServiceProcess.ServiceStartMode.Manual;

            System.Configuration.Install.Installer installer = new System.Configuration.Install.Installer();
            installer.Context = Context;
            installer.Installers.Add(ProcessInstaller);
            installer.Installers.Add(ServiceAdminInstaller);

            Hashtable state = null;

            BinaryFormatter f = new BinaryFormatter();
            // Opening with FileMode.Open throws when the file is missing, so unregistering only
            // works after registering from the same working directory.
            FileStream s = new FileStream("InstallState.dat", FileMode.Open);
            state = f.Deserialize(s) as Hashtable;
            s.Close();

            installer.Uninstall(state);
            File.Delete("InstallState.dat");

            Trace.WriteLine("UnRegister OK", _cat);
        }

        /// <summary>
        /// Restarts the service - can be called by self executable to trigger the restart.
        /// </summary>
        private static void RestartSelf()
        {
            string serviceName = ConfigurationManager.AppSettings["MiddleLayerServiceName"];

            Trace.WriteLine("Service restart required. Name: " + serviceName, "Attendant ServiceR");

            // During a Windows shutdown, restarting the service would only fight the shutdown, so
            // the helper exits.
            if (Environment.HasShutdownStarted)
            {
                Trace.WriteLine("Shutdown was initiated, do nothing", "Attendant ServiceR");
                return;
            }

            System.ServiceProcess.ServiceController serv = null;
            int pid = 0;

            try // stop the service
            {
                Trace.WriteLine("Stopping the service", "Attendant ServiceR");
                serv = new System.ServiceProcess.ServiceController(serviceName);

                // The process ID is captured before the stop, so a process that hangs while
                // stopping can still be killed afterward.
                using (var sh = serv.ServiceHandle)
                {
                    pid = Interop.GetProcessId(sh);
                }

                if (serv.Status != System.ServiceProcess.ServiceControllerStatus.Stopped)
                {
                    serv.Stop();
                    serv.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, TimeSpan.FromMinutes(1));
                    Trace.WriteLine("Service stopped", "Attendant ServiceR");
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Warning: stop failed: " + e.Message, "Attendant ServiceR");
            }


            // terminate the hanging process:
            if (pid != 0)
            {
                try
                {
                    using (var process = Process.GetProcessById(pid))
                    {
                        // Allows 3000 ms for the process to exit on its own after the stop request
                        // before it is killed.
                        if (!process.WaitForExit(3000)) // wait a bit, in case the service is stopping, then kill
                        {
                            Trace.WriteLine("Terminating the service", "Attendant ServiceR");
                            process.Kill();
                        }
                    }
                }
                catch (ArgumentException)
                {
                    // already not running, OK
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Error: Terminate failed - " + e.Message, "Attendant ServiceR");
                }
            }


            // restart:

            if (serv != null)
            {
                serv.Refresh();

                if (Environment.HasShutdownStarted)
                {
                    Trace.WriteLine("Shutdown was initiated, do nothing", "Attendant ServiceR");
                    return;
                }
                try
                {
                    // The 10 s pause limits restart loops when a plugin fails again right after
                    // starting.
                    Thread.Sleep(TimeSpan.FromSeconds(10)); // sleep in between restarts to avoid loops

                    Trace.WriteLine("Starting the service", "Attendant ServiceR");

                    serv.Start();
                    serv.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, TimeSpan.FromMinutes(3));
                    Trace.WriteLine("Service started", "Attendant ServiceR");
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Error: Start failed: " + e.Message, "Attendant ServiceR");
                }
            }
        }

        #endregion


        #region Executable code entry points


        /// <summary>
        /// Called from OS when the service is started.
        /// </summary>
        /// <param name="args">Arguments (not used).</param>
        protected override void OnStart(string[] args)
        {
            Trace.WriteLine("OnStart", _cat);
            try
            {
                DateTime startTime = DateTime.Now;
                // The first extra time request comes at 2 minutes, then the threshold moves 30 s
                // further each time. Example: requests happen once 2:00, 2:30 and 3:00 have
                // passed.
                TimeSpan maxStartDelay = TimeSpan.FromMinutes(2); // extra start time is requested after this time, then periodically
                // Captured after Main has set the product directory. Plugin and startup assembly
                // paths are resolved against it.
                string oldDir = Directory.GetCurrentDirectory();


                string uiCulture = ConfigurationManager.AppSettings["uiCulture"];
                if (uiCulture != null)
                {
                    Thread.CurrentThread.CurrentCulture =
                        System.Globalization.CultureInfo.CreateSpecificCulture(uiCulture);

                    Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(uiCulture);
                }

                // set the behaviour on critical plugin errors
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["CriticalErrorHandling"]))
                {
                    // Enum.Parse is case-sensitive here. An unknown value throws, which is caught
                    // by the outer handler and aborts the start.
                    criticalErrorHandling = (ReloadBehaviour)Enum.Parse(typeof(ReloadBehaviour), ConfigurationManager.AppSettings["CriticalErrorHandling"]);
                }
                // write log "Starting..."
                string log = simpleStrings.GetString("Start.Starting");
                LogEvent(log, (int)RegisteredEvents.Start);

                // check if separete appdomais must be used for plugins.
                if (ConfigurationManager.AppSettings["NoAppDomains"] == "true")
                {
                    noAppDomains = true;
                    Trace.WriteLine("Plugin separation is disabled", _cat);
                }


                // load remoting object settings if any - used for plugin communication
                RemotingConfiguration.Configure(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, false);

                // create a list to keep track of all running plugins
                arrPlugins = new Dictionary<IServicePlugin, AppDomain>(10);

                // read setup file and start al requied plugins
                string setupFile = Path.Combine(GetConfigDir(), "ASettings.xml");
                Trace.WriteLine("OnStart. Loading settings from: " + setupFile, _cat);

                AttendantSettings settingsds = new AttendantSettings();

                try
                {
                    settingsds.ReadXml(setupFile, System.Data.XmlReadMode.IgnoreSchema);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Error-OnStart. Cannot read settings: " + e.Message, _cat);

                    log = string.Format(simpleStrings.GetString("ERROR.ConfigurationLoad"), e.Message);

                    LogError(log, (int)RegisteredEvents.StartErrorSettings);

                    // When the settings file cannot be read, no plugin is loaded and started stays
                    // false, so critical errors are later only logged.
                    return;
                }

                // try using the pluginstartup (attention, not plugin startup) object to allow the datafolder to be defined dynamically
                // this is interesting for being able to use ideal data directories (program data etc)
                string PluginStartUp = ConfigurationManager.AppSettings["PluginStartUp"];
                IServicePluginStartup pluginStartup = null;
                if (!string.IsNullOrWhiteSpace(PluginStartUp))
                {
                    string[] lstr = PluginStartUp.Split(new char[] { ',' });

                    // The expected format is "assemblyFile,TypeName", with exactly one comma.
                    // Anything else is skipped with a warning.
                    if (lstr.Length == 2)
                    {
                        string pluginStartupAssembly = Path.Combine(oldDir, lstr[0]);
                        if (File.Exists(pluginStartupAssembly))
                        {
                            try
                            {
                                Type sType = Assembly.LoadFrom(pluginStartupAssembly).GetType(lstr[1]);
                                if (sType != null)
                                {
                                    Trace.WriteLine("Loading StartUp plugin.", _cat);
                                    pluginStartup = (IServicePluginStartup)Activator.CreateInstance(sType);
                                    Trace.WriteLine("Plugin loaded.", _cat);
                                }
                                else
                                {
                                    Trace.WriteLine(string.Format("warning: Failed to load object [{0}] from assembly [{1}].", lstr[1], lstr[0]), _cat);
                                }
                            }
                            catch (Exception e)
                            {
                                Trace.WriteLine("warning: Failed to load StartUp plugin. - " + e.Message, _cat);
                            }
                        }
                        else
                        {
                            Trace.WriteLine(string.Format("Warning: OnStart. Cannot find PluginStartup assembly name. [{0}]", pluginStartupAssembly), _cat);
                        }
                    }
                    else
                    {
                        Trace.WriteLine("Warning: OnStart. Not a valid PluginStartUp value.", _cat);
                    }
                }

                int startupCounter = 0;

                foreach (AttendantSettings.PlugInRow plugin in settingsds.PlugIn)
                {
                    // The check runs once before each plugin, so a single plugin that takes a long
                    // time can still exceed the service control manager's timeout.
                    if (isService && (DateTime.Now - startTime >= maxStartDelay))
                    {
                        TimeSpan additionalStartTime = TimeSpan.FromSeconds(30);
                        this.RequestAdditionalTime((int)additionalStartTime.TotalMilliseconds);

                        maxStartDelay = maxStartDelay + additionalStartTime;
                        Trace.WriteLine("Warning: Extra start time requested", _cat);
                    }

                    // Counts every settings row, including disabled and failed ones, so domain
                    // names match positions in the settings file.
                    startupCounter++;

                    if (plugin.Enabled)
                    {
                        // resolve relative plugin assembly path
                        var path = plugin.Path;

                        // The path is tried relative to the product directory first. Otherwise the
                        // raw value goes to LoadFrom as it stands.
                        if (File.Exists(Path.Combine(oldDir, plugin.Path))) // no error if failed - could be in GAC or anywhere on the path
                        {
                            path = Path.Combine(oldDir, plugin.Path);
                        }

                        // try loading the plugin assembly:

                        Assembly sAssembly;

                        try
                        {
                            sAssembly = Assembly.LoadFrom(path);
                        }
                        catch (IOException e)
                        {
                            Trace.WriteLine("Warning-OnStart. Assembly not found: " + oldDir + "\\" + plugin.Path + "\r\n" + e.Message, _cat);

                            log = string.Format(simpleStrings.GetString("Error.AssemblyNotFound"), (oldDir + "\\" + plugin.Path));

                            LogWarning(log, (int)RegisteredEvents.StartErrorPluginLoad);

                            continue;
                        }
                        Trace.WriteLine("OnStart. Assembly loaded: " + path, _cat);

                        Type sType = sAssembly.GetType(plugin.StartupObject);
                        if (sType == null)
                        {
                            Trace.WriteLine("Warning-OnStart. Type not found: " + plugin.StartupObject + ", assembly: " + plugin.Path, _cat);

                            log = string.Format(simpleStrings.GetString("Error.TypeNotFound"), plugin.StartupObject, plugin.Path);

                            LogWarning(log, (int)RegisteredEvents.StartErrorPluginLoad);

                            continue;
                        }

                        if (!typeof(IServicePlugin).IsAssignableFrom(sType))
                        {
                            Trace.WriteLine("Warning-OnStart. Type not supported: " + plugin.StartupObject + ", assembly: " + plugin.Path, _cat);

                            log = string.Format(simpleStrings.GetString("Error.TypeNotSupported"), plugin.StartupObject, plugin.Path);

                            LogWarning(log, (int)RegisteredEvents.StartErrorPluginLoad);

                            continue;
                        }


                        Trace.WriteLine("OnStart. Loading Plugin. Assembly: " + plugin.Path + ", " + plugin.StartupObject, _cat);


                        // With NoAppDomains set, every plugin shares the default domain. Then
                        // OnStop skips unloading, and ReloadPlugin would try to unload the default
                        // domain.
                        AppDomain sDomain = AppDomain.CurrentDomain;

                        // separate the plugin into its own appdomain:
                        if (!noAppDomains)
                        {
                            AppDomainSetup sinfo = new AppDomainSetup()
                            {
                                ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile
                            };
                            sDomain = AppDomain.CreateDomain("Host plugin " + startupCounter, null, sinfo);

                            Trace.WriteLine("Domain 'Host plugin " + startupCounter + "' created", _cat);

                            sDomain.UnhandledException += new UnhandledExceptionEventHandler(domain_UnhandledException);
                        }

                        try
                        {
                            // The startup hook gets each plugin's domain before the plugin is
                            // created, so data folders can be set up in that domain.
                            pluginStartup?.Startup(sDomain);
                        }
                        catch (Exception e)
                        {
                            Trace.WriteLine("warning: Could not execute plugin startup. " + e.Message, _cat);
                        }


                        try
                        {
                            // The type is created again inside the target domain, and the result
                            // is a remoting proxy. The earlier type check used the copy loaded in
                            // this domain.
                            IServicePlugin sPlugin = sDomain.CreateInstanceFromAndUnwrap(path, plugin.StartupObject) as IServicePlugin;


                            Trace.WriteLine("OnStart. Initialize plugin: " + sPlugin.GetPluginName(), _cat);

                            if (!sPlugin.Init(this))
                            {
                                Trace.WriteLine("Warning: OnStart. Cannot initialize: " + sPlugin.GetPluginName(), _cat);

                                log = string.Format(simpleStrings.GetString("Error.InitPlugin"), sPlugin.GetPluginName());

                                LogWarning(log, (int)RegisteredEvents.StartErrorInitPlugin);

                                // The created domain is unloaded here, because it is not recorded
                                // and OnStop would not unload it.
                                if (!noAppDomains)
                                {
                                    AppDomain.Unload(sDomain);
                                }
                                continue;
                            }

                            Trace.WriteLine("OnStart. Starting plugin: " + sPlugin.GetPluginName(), _cat);

                            if (!sPlugin.Start())
                            {
                                Trace.WriteLine("OnStart. Cannot start: " + sPlugin.GetPluginName(), _cat);

                                log = string.Format(simpleStrings.GetString("Error.StartPlugin"), sPlugin.GetPluginName());

                                LogWarning(log, (int)RegisteredEvents.StartErrorStartPlugin);

                                if (!noAppDomains)
                                {
                                    AppDomain.Unload(sDomain);
                                }

                                continue;
                            }

                            arrPlugins.Add(sPlugin, sDomain);

                            log = string.Format(simpleStrings.GetString("Start.PluginStarted"), sPlugin.GetPluginName());
                            LogEvent(log, (int)RegisteredEvents.StartPluginStarted);
                        }
                        catch (Exception e)
                        {
                            Trace.WriteLine("Error: OnStart. Unhandled error: " + e, _cat);
                            log = string.Format(simpleStrings.GetString("Error.Generic"), e.Message);
                            LogError(log, (int)RegisteredEvents.StartErrorException);
                        }

                    }
                }

                // This is subscribed after the plugins start. Unhandled exceptions in the default
                // domain during plugin startup therefore do not trigger a self-restart.
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(domain_UnhandledException);

                // Set even when individual plugins failed to load. It enables critical error
                // recovery in LogException.
                started = true;

                Trace.WriteLine("Service started. Total time taken: " + (DateTime.Now - startTime).TotalSeconds.ToString() + " sec", _cat);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error: OnStart. Unhandled error: " + e, _cat);
                string log = string.Format(simpleStrings.GetString("Error.Generic"), e.Message);
                LogError(log, (int)RegisteredEvents.StartErrorException);
            }
        }

        /// <summary>
        /// Unhandled exception in any of the appdomains.
        /// Restart the service.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void domain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Trace.WriteLine("Error: CRITICAL Unhandled error, terminating:" + e.IsTerminating, _cat);

                Exception ex = e.ExceptionObject as Exception;
                if (ex != null)
                {
                    Trace.WriteLine("Error details: " + ex, _cat);
                }

                Trace.WriteLine("Initiating restart", _cat);
            }
            finally
            {
                // Placed in finally so the restart is launched even when tracing throws.
                InitiateSelfRestart();
            }
        }


        /// <summary>
        /// Called when the service is stopped.
        /// </summary>
        protected override void OnStop()
        {
            Trace.WriteLine("OnStop", _cat);

            DateTime startTime = DateTime.Now;
            TimeSpan maxStopDelay = TimeSpan.FromMinutes(2); // extra stop time is requested after this time

            string uiCulture = ConfigurationManager.AppSettings["uiCulture"];
            if (uiCulture != null)
            {
                Thread.CurrentThread.CurrentCulture =
                    System.Globalization.CultureInfo.CreateSpecificCulture(uiCulture);

                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(uiCulture);
            }

            string log = "";
            log = simpleStrings.GetString("Stop.Stopping");
            LogEvent(log, (int)RegisteredEvents.Stop);

            try
            {
                IServicePlugin plugin = null;

                if (arrPlugins != null)
                {

                    // stop all the plugins, in reverse order:

                    List<IServicePlugin> plugins;
                    lock (this)
                    {
                        started = false;
                        plugins = new List<IServicePlugin>(arrPlugins.Keys);
                    }
                    // Reverse order assumes the dictionary keeps insertion order when nothing has
                    // been removed. After a reload, the reloaded plugin is re-added at the end or
                    // fills a freed slot.
                    for (int i = plugins.Count - 1; i >= 0; i--)
                    {
                        // The check runs before each plugin is stopped, so extra stop time is
                        // requested while the stop is still in progress.
                        if (isService && (DateTime.Now - startTime >= maxStopDelay))
                        {
                            TimeSpan additionalStopTime = TimeSpan.FromSeconds(30);
                            this.RequestAdditionalTime((int)additionalStopTime.TotalMilliseconds);

                            maxStopDelay = maxStopDelay + additionalStopTime;
                            Trace.WriteLine("Warning: Extra stop time requested", _cat);
                        }

                        string pluginName = null;
                        try
                        {
                            plugin = plugins[i];
                            pluginName = plugin.GetPluginName();
                            Trace.WriteLine("Stopping plugin: " + pluginName, _cat);
                            plugin.Stop();

                            // Dispose the plugin if its disposable
                            var disposablePlugin = plugin as IDisposable;
                            disposablePlugin?.Dispose();
                        }
                        catch (Exception e)
                        {
                            // If the name could not be read, pluginName is still null here and
                            // the messages show no name.
                            Trace.WriteLine("OnStop. Cannot stop plugin: " + pluginName + " error: " + e.Message, _cat);

                            log = string.Format(simpleStrings.GetString("Error.StopPlugin"), pluginName);

                            LogWarning(log, (int)RegisteredEvents.StopErrorStopPlugin);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error: OnStop. Unhandled error: " + e.Message, _cat);

                log = string.Format(simpleStrings.GetString("Error.Generic"), e.Message);

                LogError(log, (int)RegisteredEvents.StopErrorStopPlugin);
            }

            // Domains are unloaded only after every plugin has been stopped, so no plugin loses
            // its domain while another plugin is still stopping.
            if (!noAppDomains)
            {
                try
                {
                    if (arrPlugins != null)
                    {
                        List<AppDomain> domains = new List<AppDomain>(arrPlugins.Values);

                        for (int i = domains.Count - 1; i >= 0; i--)
                        {
                            try
                            {
                                AppDomain appDomain = domains[i];
                                AppDomain.Unload(appDomain);
                            }
                            catch (Exception e)
                            {
                                Trace.WriteLine("OnStop. Cannot unload domain:  error: " + e.Message, _cat);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Error: OnStop. Unhandled error: " + e.Message, _cat);
                }
            }


            Trace.WriteLine("Service stopped. Total time taken: " + (DateTime.Now - startTime).TotalSeconds.ToString() + " sec", _cat);
        }

        #endregion

        #region OTHER


        /// <summary>
        /// Returning null gives this remoting object an infinite lease, so plugin proxies back to
        /// the host are never dropped while the process lives.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Infrastructure = true)]
        public override object InitializeLifetimeService()
        {
            //return null to initialize the lease with the default lifetime. Use this if the inherited class
            //should never expire (should live as long as the process does). Don't create a lifetime sponsor
            //for this class.
            return null;
        }

        #endregion
    }
}
