using System;
using System.Configuration;


namespace LANDETRO.SEP.Core.ConfigurationService.Telemetry
{
    public static class TelemetryClientSettings
    {
        /// <summary>
        /// Amount of time in milliseconds to delay the timer start.
        /// </summary>
        public static long InitializationDelay;

        /// <summary>
        /// Amount of time in milliseconds to transmit data.
        /// </summary>
        public static long TransmissionInterval;

        /// <summary>
        /// Static constructor.
        /// </summary>
        static TelemetryClientSettings()
        {
            //Load delay.
            if (!long.TryParse(ConfigurationManager.AppSettings["CSTelemetryInitializationDelay"], out InitializationDelay))
            {
                InitializationDelay = Convert.ToInt64(TimeSpan.FromMinutes(5).TotalMilliseconds);
            }

            //Load transmission interval.
            if (!long.TryParse(ConfigurationManager.AppSettings["CSTelemetryTransmissionInterval"], out TransmissionInterval))
            {
                TransmissionInterval = Convert.ToInt64(TimeSpan.FromDays(1).TotalMilliseconds);
            }
        }
    }
}
