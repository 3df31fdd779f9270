using System;
using System.Threading;

using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.PEU.Utility;

namespace LANDETRO.SEP.Core.PEU
{
    /// <summary>
    /// This class collects messages for the LANDETRO and third-party nag windows at a predefined interval and makes them available to the agents.
    /// </summary>
    public class CustomMessageScheduler : IDisposable
    {
        private static string LoggingCategory = "CustomMessageScheduler";

        private Timer updateTimer;

        /// <summary>
        /// Initializes a new instance of the CustomMessageScheduler class.
        /// </summary>
        public CustomMessageScheduler()
        {
            try
            {
                // The first run is delayed by the time the provider calculates; later runs repeat
                // every 24 hours from that point.
                TimeSpan updaterStartTime = CustomMessageProvider.Instance.Value.CalculateUpdaterStartTime();
                Logger.Info("Starting the timer within {0} Hours {1} Minutes and {2} seconds.", LoggingCategory, updaterStartTime.Hours, updaterStartTime.Minutes, updaterStartTime.Seconds);

                // If the start time cannot be calculated or the timer fails, the error is only
                // logged and updateTimer stays null, so no updates run and Dispose skips the
                // timer.
                this.updateTimer = new Timer(transmissionTimer_Elapsed, null, updaterStartTime, TimeSpan.FromDays(1));
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred while starting the custom message scheduler service: {0}.", LoggingCategory, ex.ToString());
            }
        }

        /// <summary>
        /// Dispose of the allocated resources.
        /// </summary>
        /// <param name="disposing">Boolean specifying if the object is disposing or being finalized.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && this.updateTimer != null)
            {
                this.updateTimer.Dispose();
                Logger.Info("Custom message collector disposed.", LoggingCategory);
            }
        }

        /// <summary>
        /// Dispose of the allocated resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs on a thread-pool thread; exceptions are caught and logged because an unhandled
        /// exception in a timer callback would end the process.
        /// </summary>
        private void transmissionTimer_Elapsed(object state)
        {
            try
            {
                Logger.Info("Timer elapsed... starting message update process...", LoggingCategory);

                CustomMessageProvider.Instance.Value.UpdateNagwareMessages();

                Logger.Info("Messages updated.", LoggingCategory);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when attempting to update the custom messages: {0}", LoggingCategory, ex.ToString());
            }
        }
    }
}
