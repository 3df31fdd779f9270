namespace LANDETRO.SEP.Core.Telemetry.Base
{
    using System;
    using System.Configuration;
    using System.Globalization;

    /// <summary>
    /// Contains configuration values for the base telemetry library
    /// </summary>
    public static class TelemetrySettings
    {
        /// <summary>
        /// Contains the directory of the telemetry files being written from the client
        /// </summary>
        public static string TelemetryLogsDirectory = ConfigurationManager.AppSettings["TelemetryLogsDirectory"] ?? @"SummaryData\RemoteData\TData";

        /// <summary>
        /// Number of data upload reattempts
        /// </summary>
        public static int TelemetryReportResubmissionAttempts;

        /// <summary>
        /// Number of seconds between each telemetry upload attempt on failure
        /// </summary>
        public static double TelemetryReportSubmissionTimeSpanInSeconds;

        /// <summary>
        /// Value indicating whether to send telemetry data with each service start
        /// </summary>
        public static bool IsTelemetryReportSubmissionEnabled;

        /// <summary>
        /// Send telemetry in x seconds
        /// </summary>
        public static double? RunTelemetryInXSeconds;

        /// <summary>
        /// Delete telemetry logs after transmission
        /// </summary>
        public static bool PurgeLogsOnTransmission;

        /// <summary>
        /// The URL that will be pinged to initiate connection and/or pull remote telemetry configuration
        /// </summary>
        public static string CallHomeURL = ConfigurationManager.AppSettings["CallHomeURL"] ?? "https://callhome.example/license/license.key";

        /// <summary>
        /// Initializes static members of the <see cref="TelemetrySettings"/> class.
        /// </summary>
        static TelemetrySettings()
        {
            // Any missing, empty or non-integer setting falls back to three attempts; TryParse
            // leaves zero in the field on failure, so the default must be assigned explicitly.
            if (!int.TryParse(ConfigurationManager.AppSettings["TelemetryReportResubmissionAttempts"], out TelemetryReportResubmissionAttempts))
            {
                TelemetryReportResubmissionAttempts = 3;
            }

            // The setting key here says Resubmission while the field says Submission; a config
            // file has to use the key as read here. Parsing uses the current culture, unlike
            // RunTelemetryInXSeconds below.
            if (!double.TryParse(ConfigurationManager.AppSettings["TelemetryReportResubmissionTimeSpanInSeconds"], out TelemetryReportSubmissionTimeSpanInSeconds))
            {
                TelemetryReportSubmissionTimeSpanInSeconds = 30;
            }

            // The key read here lacks the "Is" prefix of the field. Anything other than "true" or
            // "false" (case-insensitive) leaves submission enabled.
            if (!bool.TryParse(ConfigurationManager.AppSettings["TelemetryReportSubmissionEnabled"], out IsTelemetryReportSubmissionEnabled))
            {
                IsTelemetryReportSubmissionEnabled = true;
            }

            // An unparsable or absent value means logs are purged after transmission.
            if (!bool.TryParse(ConfigurationManager.AppSettings["PurgeLogsOnTransmission"], out PurgeLogsOnTransmission))
            {
                PurgeLogsOnTransmission = true;
            }

            // Null stays distinct from zero, so callers can tell "not configured" from "run
            // immediately". A non-numeric value throws FormatException from the static
            // constructor, which surfaces as TypeInitializationException on first use of any
            // member.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["RunTelemetryInXSeconds"]))
            {
                RunTelemetryInXSeconds = Convert.ToDouble(ConfigurationManager.AppSettings["RunTelemetryInXSeconds"], CultureInfo.InvariantCulture);
            }
            else
            {
                RunTelemetryInXSeconds = null;
            }
        }
    }
}
