/*
 * Runs a plugin that drives platform updates through three one-shot timers whose callbacks hand
 * off to one another. On start, the finish-watch timer fires at once and reads the first tenant's
 * settings from the configuration client. If an installation is marked in progress, that timer
 * keeps polling until the facade reports it finished, then records the result and arms the check
 * timer for the stored check time. The check timer asks for available updates, sends a
 * notification or arms the install timer as settings allow, and re-arms itself for the same clock
 * time on a later day. Each callback sets a flag while it runs, and Stop sets a stopping flag,
 * waits on those flags, then disposes the timers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Facade;
using LANDETRO.SEP.Core.PEU.Interfaces;
using ML.Svc;
using ConfigurationServiceSettings = LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings;

namespace LANDETRO.SEP.Core.PEU
{
    /// <summary>
    /// MailEssentialsPlatform service plugin that schedules checking for platform updates.
    /// Also schedules election and download of available updates if enabled in settings.
    /// </summary>
    public class PlatformUpdatesCheckScheduler : MarshalByRefObject, IServicePlugin, IDisposable
    {
        private const string CAT = "PlatformUpdatesCheckScheduler";
        // In ms. Time to wait after a call to IAutoUpdateFacade.InstallAvailableUpdates in order to ensure that the UpdaterService has started the intallation process.
        // This prevents mistakenly assuming that the installation has finished when calling IAutoUpdateFacade.InstallationFinished
        private static int updateTimeout = 30000;

        private IAutoUpdateFacade autoUpdate;
        private IPlatformUpdatesNotifier platformUpdatesNotifier;
        
        /// <summary>
        /// Each timer is one-shot, with period Timeout.Infinite. It is re-armed by Change or
        /// replaced by a new Timer rather than left repeating.
        /// </summary>
        private Timer timer;
        private Timer updatingTimer;
        private Timer updatingDoneTimer;

        /// <summary>
        /// Checked before any timer is created or re-armed, so callbacks that finish during Stop do
        /// not schedule further work.
        /// </summary>
        private bool stopping = false;
        /// <summary>
        /// Each flag is true only while its timer's callback runs, and is cleared on every exit
        /// path so that WaitForTimersExecutionToFinish can return.
        /// </summary>
        private bool timerExecuting;
        private bool updatingTimerExecuting;
        private bool updatingDoneTimerExecuting;

        public PlatformUpdatesCheckScheduler()
        {
            autoUpdate = new AutoUpdateFacade();
            platformUpdatesNotifier = new PlatformUpdatesNotifier();
        }

        /// <summary>
        /// Lets callers supply the update facade and notifier; the parameterless constructor builds
        /// the default implementations instead.
        /// </summary>
        public PlatformUpdatesCheckScheduler(IAutoUpdateFacade autoUpdate, IPlatformUpdatesNotifier notifier)
        {
            this.autoUpdate = autoUpdate;
            this.platformUpdatesNotifier = notifier;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes whichever timers have been created so far; a timer that was never started is
        /// still null and is skipped.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(timer != null)
                {
                    timer.Dispose();
                }

                if(updatingDoneTimer != null)
                {
                    updatingDoneTimer.Dispose();
                }

                if (updatingTimer != null)
                {
                    updatingTimer.Dispose();
                }
            }
        }

        #region IServicePlugin Members

        /// <summary>
        /// Returning null gives this remoted object an infinite lease, so the remoting runtime
        /// never collects it while the host holds a reference.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public string GetPluginName()
        {
            return CAT;
        }

        public bool Init(IServiceHost host)
        {
            Logger.Info(@"Init: PlatformUpdatesCheckScheduler", CAT);
            return true;
        }

        /// <summary>
        /// A due time of 0 makes WaitForUpdatingToFinish run at once, so an installation
        /// interrupted by a restart is resolved before the check timer is armed.
        /// </summary>
        public bool Start()
        {
            Logger.Info(@">> Start: PlatformUpdatesCheckScheduler plugin", CAT);
            StartUpdatingDoneTimer(0);            
            Logger.Info(@"<< Start", CAT);
            return true;
        }

        public void Stop()
        {
            Logger.Info(@"Stop: Stopping PlatformUpdatesCheckScheduler plugin", CAT);

            try
            {
                // Set before the wait so that callbacks finishing in the meantime skip re-arming
                // their timers.
                stopping = true;
                WaitForTimersExecutionToFinish();
                Dispose(true);
            }
            catch (Exception ex)
            {
                Logger.Error("Stop: Failed with [{0}]", CAT, ex.ToString());
            }            

            // Cleared after disposal, even when an exception was logged, so that a later Start can
            // schedule timers again.
            stopping = false;
            Logger.Info(@"<< Stop", CAT);
        }

        /// <summary>
        /// Polls every 10 ms until no callback is running; it does not return while a callback is
        /// blocked, for example inside a configuration call.
        /// </summary>
        private void WaitForTimersExecutionToFinish()
        {
            while (updatingDoneTimerExecuting)
            {
                Thread.Sleep(10);
            }

            while(updatingTimerExecuting)
            {
                Thread.Sleep(10);
            }

            while (timerExecuting)
            {
                Thread.Sleep(10);
            }
        }

        #endregion

        private void WaitForUpdatingToFinish(object state)
        {
            updatingDoneTimerExecuting = true;
            // Stops this timer from firing again while the callback runs; only
            // SetUpdatingDoneTimer or a new timer re-arms it.
            DisableTimer(updatingDoneTimer);
            try
            {
                using (CsClient csClient = new CsClient())
                {
                    // The write lock is held through the whole read-modify-save, including arming
                    // the check timer.
                    using (csClient.WriteLock("WaitForUpdatingToFinish"))
                    {
                        var tenantSettingsDictionary = csClient.Settings;
                        // With no settings yet, the method retries after updateTimeout, which is
                        // 30 s, instead of moving on to update checks.
                        if(tenantSettingsDictionary == null)
                        {
                            SetUpdatingDoneTimer();
                            updatingDoneTimerExecuting = false;
                            return;
                        }
                        // Only the first tenant is read. An empty dictionary makes First throw,
                        // and the catch below then retries after updateTimeout.
                        KeyValuePair<string, CSSettings> settingsForTenant = tenantSettingsDictionary.First();
                        ConfigurationServiceSettings settings = settingsForTenant.Value.Settings;
                        if (settings.UpdatingInProgress)
                        {
                            // UpdatingInProgress is set always for all tenants.
                            // So here, we get all the available info about the update and set the status for all tenants.

                            if (!autoUpdate.InstallationFinished())
                            {
                                SetUpdatingDoneTimer();
                                updatingDoneTimerExecuting = false;
                                return;
                            }
                            // Once the facade reports the installation finished, the in-progress
                            // mark is cleared, the install time is stamped, and the next install
                            // date is taken from the schedule before saving.
                            settings.UpdatingInProgress = false;
                            settings.LastUpdateTime = DateTime.Now;
                            settings.NextUpdateTime = settings.Schedule.GetNextScheduledDate();
                            csClient.SetSettings(settingsForTenant.Key, settingsForTenant.Value);
                            if (settings.NotifyUpdatesInstalled)
                            {
                                SendUpdatesInstalledNotification(settingsForTenant.Key);
                            }
                        }

                        // Reached when no installation is pending or after one completes; the
                        // check timer starts at the stored check time, or immediately if that time
                        // has passed.
                        StartUpdatesCheckTimer(settings.NextUpdateCheckTime);
                    }
                }
                
            }
            catch (Exception ex)
            {
                Logger.Error(@"Exception in WaitForUpdatingToFinish: [{0}]", CAT, ex.ToString());
                SetUpdatingDoneTimer();
            }
            updatingDoneTimerExecuting = false;
        }

        /// <summary>
        /// Reuses updateTimeout as the poll interval, so an unfinished installation is rechecked
        /// every 30 s.
        /// </summary>
        private void SetUpdatingDoneTimer()
        {
            if(!stopping)
            {
                updatingDoneTimer.Change(updateTimeout, Timeout.Infinite);
            }
        }

        #region Update Check timer. Checks for available updates at the configured time and starts the InstallUpdateStarter.

        private void StartUpdatesCheckTimer(DateTime nextCheckTime)
        {
            if(stopping)
            {
                //if Stop is being called, don't start new timers
                return;
            }
            DateTime now = DateTime.Now;
            // A past or current check time gives 0, which fires at once; for example, a time 90 s
            // ahead gives 90000 ms.
            int to = nextCheckTime <= now ? 0 : (int)(nextCheckTime - now).TotalMilliseconds;
            Timer previousTimer = timer;
            // The new timer is created disabled and stored in the field before the old one is
            // disposed and the new one started, so that DisableTimer in CheckForUpdates acts on
            // the current timer.
            timer = new Timer(CheckForUpdates, null, Timeout.Infinite, Timeout.Infinite);
            if (previousTimer != null)
            {
                previousTimer.Dispose();
            }
            timer.Change(to, Timeout.Infinite);
        }        

        private void CheckForUpdates(object state)
        {
            timerExecuting = true;
            DisableTimer(timer);
            try
            {
                Logger.Info(@"Check for new available updates", CAT);
                UpdatesListMessage updates = autoUpdate.GetAvailableUpdates();
                // When no updates are available, no settings are read and no notification or
                // install is triggered, but the check times below are still saved.
                if (updates.Updates.Count > 0)
                {
                    using (CsClient csClient = new CsClient())
                    {
                        // Since this will be an on-premise solution, we are always on tenant "MasterTenant". We handle it like this just in case.
                        var tenantSettingsDictionary = csClient.Settings;

                        KeyValuePair<string, CSSettings> tenantSettings = tenantSettingsDictionary.First();
                        string tenant = tenantSettings.Key;
                        ConfigurationServiceSettings settings = tenantSettings.Value.Settings;
                        Logger.Info("Auto update settings for tenant [{0}]: auto install=[{1}], notify new updates=[{2}], notifiy installed updates=[{3}]", CAT, tenant, settings.AutoInstallUpdates, settings.NotifyNewUpdatesAvailable, settings.NotifyUpdatesInstalled);
                        if (settings.NotifyNewUpdatesAvailable)
                        {
                            Logger.Info("Notify that new updates are available", CAT);
                            // The notification names only the first available update.
                            SendNewUpdatesNotification(tenant, updates.Updates[0].Name);
                        }
                        if (settings.AutoInstallUpdates)
                        {
                            // Installation is not run here; it is deferred to the stored next
                            // update time, or run at once if that time has passed.
                            StartUpdatesInstallTimer(settings.NextUpdateTime, settings.Schedule);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Auto update check failed: [{0}]", CAT, ex.ToString());
            }
            // Kept in a separate try so that the next check is saved and scheduled even when the
            // check above failed.
            try
            {
                DateTime newNextUpdateCheckTime = SaveLastNextUpdateCheckTimes();
                SetUpdatesCheckTimer(newNextUpdateCheckTime);
            }
            catch(Exception ex)
            {
                Logger.Error("Saving last update check failed: [{0}]", CAT, ex.ToString());                
            }
            timerExecuting = false;
        }

        private void StartUpdatesInstallTimer(DateTime nextInstallTime, Schedule schedule)
        {
            if (stopping)
            {
                //if Stop is being called, don't start new timers
                return;
            }
            DateTime now = DateTime.Now;
            // Same delay computation as the check timer: a past install time gives 0 and runs the
            // install immediately.
            int to = nextInstallTime < now ? 0 : (int)(nextInstallTime - now).TotalMilliseconds;
            Timer previousUpdatingTimer = updatingTimer;
            updatingTimer = new Timer(InstallUpdates, null, Timeout.Infinite, Timeout.Infinite);
            if (previousUpdatingTimer != null)
            {
                previousUpdatingTimer.Dispose();
            }
            updatingTimer.Change(to, Timeout.Infinite);
        }

        private void InstallUpdates(object state)
        {
            updatingTimerExecuting = true;
            DisableTimer(updatingTimer);
            try
            {
                Logger.Info("Install available updates", CAT);
                // The in-progress mark is saved before installing, so that after a restart
                // WaitForUpdatingToFinish keeps polling until the installation completes.
                SetUpdatingInProgress();
                // The finish watch first fires after updateTimeout, giving the installer time to
                // start before InstallationFinished is asked.
                StartUpdatingDoneTimer(updateTimeout);
                try
                {
                    // Exceptions from the install call are discarded, so the finish watch started
                    // above still decides when the update is over.
                    autoUpdate.InstallAvailableUpdates();
                }
                catch (Exception)
                {
                }
                updatingTimerExecuting = false;
            }
            catch (Exception ex)
            {
                Logger.Error("Auto update install failed: [{0}]", CAT, ex.ToString());
                updatingTimerExecuting = false;
            }
        }
        
        /// <summary>
        /// Replaces the field with a new one-shot timer; a due time of 0 fires it at once.
        /// </summary>
        private void StartUpdatingDoneTimer(int dueTime)
        {
            if(!stopping)
            {
                updatingDoneTimer = new Timer(WaitForUpdatingToFinish, null, Timeout.Infinite, Timeout.Infinite);
                updatingDoneTimer.Change(dueTime, Timeout.Infinite);
            }
        }

        private DateTime SaveLastNextUpdateCheckTimes()
        {
            using (CsClient csClient = new CsClient())
            {
                using (csClient.WriteLock("SaveLastNextUpdateCheckTimes"))
                {
                    // Since this will be an on-premise solution, we are always on tenant "MasterTenant". We handle it like this just in case.
                    var tenantSettingsDictionary = csClient.Settings;
                    KeyValuePair<string, CSSettings> tenantSettings = tenantSettingsDictionary.First();
                    string tenant = tenantSettings.Key;
                    ConfigurationServiceSettings settings = tenantSettings.Value.Settings;
                    settings.LastUpdateCheckTime = DateTime.Now;
                    // Only the hour and minute of the stored check time are kept; see
                    // CalculateNextCheckTime.
                    settings.NextUpdateCheckTime = CalculateNextCheckTime(settings.NextUpdateCheckTime);
                    csClient.SetSettings(tenant, tenantSettings.Value);
                    return settings.NextUpdateCheckTime;
                }
            }
        }

        /// <summary>
        /// Moves the stored hour and minute onto today's date with seconds set to zero, and adds
        /// one day if that moment has already passed. For example, with a stored time of 03:30, the
        /// result at 10:00 is 03:30 tomorrow, and at 02:00 it is 03:30 today.
        /// </summary>
        private DateTime CalculateNextCheckTime(DateTime currentCheckTime)
        {
            DateTime nextCheckTime = currentCheckTime;
            DateTime now = DateTime.Now;
            nextCheckTime = new DateTime(now.Year, now.Month, now.Day, nextCheckTime.Hour, nextCheckTime.Minute, 0);
            if (nextCheckTime < now)
            {
                nextCheckTime += new TimeSpan(1, 0, 0, 0);
            }
            return nextCheckTime;
        }
        
        private void SetUpdatesCheckTimer(DateTime nextCheckTime)
        {
            if (!stopping)
            {
                Logger.Info("Next platform updates check: {0}", CAT, nextCheckTime.ToString());
                // The due time is the span from now to the computed time, with a period of -1 ms
                // so the timer fires only once.
                timer.Change(nextCheckTime - DateTime.Now, new TimeSpan(-1));
            }
        }

        private void SetUpdatingInProgress()
        {
            using (CsClient csClient = new CsClient())
            {
                using (csClient.WriteLock("SetUpdatingInProgress"))
                {
                    KeyValuePair<string, CSSettings> settingsForTenant = csClient.Settings.First();
                    // Only the first tenant's settings are marked; WaitForUpdatingToFinish reads
                    // the same first entry back.
                    settingsForTenant.Value.Settings.UpdatingInProgress = true;
                    csClient.SetSettings(settingsForTenant.Key, settingsForTenant.Value);
                }
            }
        }

        private void SendNewUpdatesNotification(string tenant, string updateName)
        {
            var fields = new Dictionary<string, string>();
            NotificationData notification = null;

            // The field key is placed into the notification as a placeholder and replaced with the
            // update name.
            fields.Add("[UPDATENAME]", updateName);
            notification = new NotificationData(NotificationCategory.PlatformUpdates, NotificationSource.Tenant, fields, NotificationDetail.UpdatesAreAvailable_1_);
            platformUpdatesNotifier.CreateNotification(notification, tenant);
        }

        private void SendUpdatesInstalledNotification(string tenant)
        {
            Logger.Info("Notify that updates were installed.", CAT);
            NotificationData notification = new NotificationData(NotificationCategory.ActivityNotification, NotificationSource.Tenant, new Dictionary<string, string>(), NotificationDetail.UpdateInstallationCompletedSuccessfully);
            platformUpdatesNotifier.CreateNotification(notification, tenant);
        }

        #endregion

        /// <summary>
        /// The due time and the period are both set to Timeout.Infinite, which stops the timer
        /// without disposing it.
        /// </summary>
        private void DisableTimer(Timer timerToDisable)
        {
            //Timeout.Infinite - disable period-interval.
            //Timeout.Infinite - disable time-interval.
            timerToDisable.Change(Timeout.Infinite, Timeout.Infinite);
        }
    }
}
