namespace LANDETRO.SEP.Store.Telemetry
{
    using System;
    using System.Configuration;
    
    /// <summary>
    /// Class to define additional configuration parameters used by the telemetry logic.
    /// </summary>
    public static class TelemetryClientSettings
    {
        // Timer settings, in milliseconds.
        /// <summary>
        /// The milliseconds to wait, after service startup, before sending the first Telemetry transmission.
        /// </summary>
        public static long InitializationDelay;
        /// <summary>
        /// The milliseconds to wait between telemetry transmissions.
        /// </summary>
        public static long TransmissionInterval;
        /// <summary>Device Operating System categories, used to report information.</summary>
        /// <value>
        /// The device operating system that has a priority over a more generic os (ex server 2003 r2 - server 2003, server 2012 r2 - server 2012).
        /// </value>
        public static string[] DeviceOsTypeCategories
        {
            // A new array is returned on each get, so callers cannot alter the shared list.
            get
            {
                // Order matters: each R2 or longer name must precede any shorter name it contains,
                // because the first contained match wins.
                return new[] { "Windows 10", "Windows 8.1", "Windows 8", "Windows 7", "Windows Vista", "Windows XP", "Windows Server 2016", "Windows Server 2012 R2", "Windows Server 2012", "Windows Server 2008 R2", "Windows Server 2008", "Windows Server 2003 R2", "Windows Server 2003", "Windows Server 2003 R2" };
            }
        }

        /// <summary>
        /// Runs once on first use; a missing or non-numeric setting falls back to the default
        /// rather than failing.
        /// </summary>
        static TelemetryClientSettings()
        {
            if (!long.TryParse(ConfigurationManager.AppSettings["StoreTelemetryInitializationDelay"],
                out InitializationDelay))
            {
                // Default 5 minutes, 300000 ms.
                InitializationDelay = Convert.ToInt64(TimeSpan.FromMinutes(5).TotalMilliseconds);
            }

            if (!long.TryParse(ConfigurationManager.AppSettings["StoreTelemetryTransmissionInterval"],
                out TransmissionInterval))
            {
                // Default 1 day, 86400000 ms.
                TransmissionInterval = Convert.ToInt64(TimeSpan.FromDays(1).TotalMilliseconds);
            }
        }
    }
}
