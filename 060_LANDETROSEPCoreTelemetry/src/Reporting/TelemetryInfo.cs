using LANDETRO.SEP.Core.Telemetry.Base.Xml;
using System;

namespace LANDETRO.SEP.Core.Telemetry.Reporting
{
    /// <summary>
    /// One leaf value read from a stored telemetry file, keyed in the report by Path and merged by
    /// InformationType and Timestamp.
    /// </summary>
    public class TelemetryInfo
    {
        /// <summary>
        /// The value that will contain either the INFO_INFORMATION or INFO_TELEMETRY_STATISTIC
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// The path to the currently set value
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// The type of information (retrieved by extracting the attribute from the XElement)
        /// </summary>
        public InfoType InformationType { get; set; }

        /// <summary>
        /// The timestamp as to when the value (or log has been written)
        /// </summary>
        public DateTime Timestamp { get; set; }
    }
}
