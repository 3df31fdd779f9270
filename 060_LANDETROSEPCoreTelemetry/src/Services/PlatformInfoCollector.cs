using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.Telemetry.Base;
using LANDETRO.SEP.Core.Telemetry.Base.Xml;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Management;
using System.Threading;

namespace LANDETRO.SEP.Core.Telemetry.Services
{
    /// <summary>
    /// Sends OS, CPU and core count to the telemetry endpoint once a day, first one minute after
    /// construction, under the tenant ".Platform".
    /// </summary>
    public class PlatformInfoCollector : IDisposable
    {
        private static string LoggingCategory = "PlatformInfoCollector";

        Timer collectorTimer;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public PlatformInfoCollector()
        {
            // A failure to create the timer is only logged, leaving collectorTimer null, which
            // later turns SendToTelemetry into a no-op.
            try
            {
                // Initialise the collector, the timer will elapse after a minute then go to a period of 24 hours
                collectorTimer = new Timer(collectorTimer_Elapsed, null, TimeSpan.FromMinutes(1),
                    TimeSpan.FromDays(1));

                // The logged time is now plus one day, not the first tick, which happens after one
                // minute.
                Logger.Info(@"Collector started. Next transmission will occur at {0}.", LoggingCategory,
                    DateTime.Now.AddMilliseconds(TimeSpan.FromDays(1).TotalMilliseconds)
                        .ToString("HH:mm:ss dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture));
            }
            catch (Exception ex)
            {
                Logger.Error(@"An error has occurred while launching the platform information collector plug-in: {0}.",
                    LoggingCategory, ex.ToString());
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread; each step catches its own errors, so a bad WMI read or
        /// send does not stop later ticks.
        /// </summary>
        private void collectorTimer_Elapsed(object data)
        {
            Logger.Info(@"Timer elapsed. Preparing to send information to the telemetry module.", LoggingCategory);

            //telemetryBlock contains the information collected
            var telemetryBlock = ConstructPlatformInfo();

            // Call SendToTelemetry to push the block over WCF
            SendToTelemetry(telemetryBlock);

            // log the next transmission time
            Logger.Info(
                @"Next platform information transmission will occur at {0}.", LoggingCategory,
                DateTime.Now.AddMilliseconds(TimeSpan.FromDays(1).TotalMilliseconds).
                    ToString("HH:mm:ss dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Keys use '/' as the separator, so "Platform/OS" becomes the OS element nested under
        /// Platform.
        /// </summary>
        public TelemetryBlock ConstructPlatformInfo()
        {
            //create the new TelemetryBlock and add key-value pairs to the same.
            var telemetryBlock = new TelemetryBlock(InfoType.Daily, '/');
            telemetryBlock.PropertyBag.Add(@"Platform/OS", GetOSFriendlyName());
            telemetryBlock.PropertyBag.Add(@"Platform/CPU", GetCPUDetails());
            telemetryBlock.PropertyBag.Add(@"Platform/Cores", GetNumberOfCores());
            return telemetryBlock;
        }

        /// <summary>
        /// Queries the WMI service to extract the operating system name (its caption).
        /// </summary>
        /// <returns>The operating system caption</returns>
        public string GetOSFriendlyName()
        {
            //create a management searcher that will allow you to query you local machine
            //by selecting the OS caption.
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
                {
                    //iterate through the collection of objects
                    foreach (var queryObj in searcher.Get())
                    {
                        return ((ManagementObject) queryObj)["Caption"].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(@"An error has occurred while attempting to read the OS Name: {0}.", LoggingCategory, e.ToString());
                return @"Unable to retrieve OS Name.";
            }

            return String.Empty;
        }

        /// <summary>
        /// Queries the WMI service for the CPU details and returns the name of the first processor.
        /// </summary>
        /// <returns>A string representing the CPU details</returns>
        public string GetCPUDetails()
        {
            //define a new object searcher that allows you to query WMI.
            try
            {
                using (var searcher = new ManagementObjectSearcher("select * from Win32_Processor"))
                {
                    using (new ManagementObjectSearcher("select * from Win32_ComputerSystem"))
                    {
                        using (new ManagementObjectSearcher("select * from Win32_PhysicalMemory"))
                        {
                            foreach (ManagementObject queryObj in searcher.Get())
                            {
                                return string.Format(@"{0}", queryObj[@"Name"].ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(@"An error has occurred while attempting to read the CPU Details: {0}.", LoggingCategory, e.ToString());
                return "Unable to retrieve CPU Name";
            }

            return String.Empty;
        }

        /// <summary>
        /// Reads the time at which the current process started and returns a string representation
        /// of the service uptime.
        /// </summary>
        /// <returns>A string representation of the process up-time</returns>
        public string GetServiceUpTime()
        {
            try
            {
                var p = System.Diagnostics.Process.GetCurrentProcess();
                var timeDifference = DateTime.Now.Subtract(p.StartTime);
                return String.Format(@"{0} Days {1} Hours {2} Minutes {3} Seconds",
                    timeDifference.Days, timeDifference.Hours,
                    timeDifference.Minutes, timeDifference.Seconds);
            }
            catch(Exception e)
            {
                Logger.Error(@"An error occurred while attempting to read the process up time: {0}", LoggingCategory, e.ToString());
            }

            return String.Empty;
        }

        /// <summary>
        /// Returns the number of logical processors
        /// </summary>
        /// <returns>A string representation of the number of cores</returns>
        public string GetNumberOfCores()
        {
            // Counts logical processors, so an 8-core CPU with hyper-threading reports 16;
            // invariant culture keeps digits stable.
            return Environment.ProcessorCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sends the collected platform information to the telemetry module.
        /// </summary>
        /// <param name="telemetryBlock">The platform information to send</param>
        public void SendToTelemetry(TelemetryBlock telemetryBlock)
        {
            // Sends only when the timer was created; transmission errors are logged and not
            // rethrown so the timer callback never faults.
            if (collectorTimer != null)
            {
                using (var client = new SEPClient<ITelemetry, SEPFormsInspector>(Authentication.None))
                {
                    try
                    {
                        Logger.Info(@"Initiating platform information transmission to telemetry module.", LoggingCategory);
                        // The ".Platform" tenant id is what the report constructor uses to put
                        // platform data under "Data" rather than "Data/Tenants".
                        client.Client.Push(@".Platform", @"PlatformInfo", telemetryBlock);
                        Logger.Info(@"Platform information transmission to Telemetry module completed successfully.", LoggingCategory);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(@"Error when transmitting data to Telemetry Module: {0}.", LoggingCategory, e.ToString());
                    }
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the timer is disposed; a tick already in progress may still finish after this
            // returns.
            if (disposing && collectorTimer != null)
            {
                collectorTimer.Dispose();
                Logger.Info(@"Platform information collector disposed.", LoggingCategory);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
