/*
 * Reads the timer's first delay and its repeat interval in milliseconds from app settings once, in
 * the static constructor. When a key is missing or is not a whole number, the value falls back to
 * 5 minutes (300000) or 1 day (86400000).
 */
using System;
using System.Configuration;

namespace LANDETRO.SEP.Core.Reporting.Telemetry
{
    public static class TelemetryClientSettings
    {
        #region Constructor

        static TelemetryClientSettings()
        {
            if (!long.TryParse(ConfigurationManager.AppSettings["ReportingInitializationDelay"], out InitializationDelay))
            {
                InitializationDelay = Convert.ToInt64(TimeSpan.FromMinutes(5).TotalMilliseconds);
            }

            if (!long.TryParse(ConfigurationManager.AppSettings["ReportingTransmissionInterval"], out TransmissionInterval))
            {
                TransmissionInterval = Convert.ToInt64(TimeSpan.FromDays(1).TotalMilliseconds);
            }
        }

        #endregion

        #region Fields

        public static long InitializationDelay;
        public static long TransmissionInterval;

        #endregion
    }
}
