using System;
using System.Globalization;
using System.IO;
using LANDETRO.SEP.Core.Licensing.Base;

// ReSharper disable CheckNamespace
namespace LANDETRO.SEP.Core.Licensing
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Singleton that writes usage reports in CSV format for billing purposes.
    /// </summary>
    internal static class UsageReport
    {
        /// <summary>
        /// Where usage reports are written to. 
        /// </summary>
        internal static readonly string file = Path.Combine(Config.DataFolder, "UsageReport.csv");

        /// <summary>
        /// Writes a new row into <see cref="file"/>.
        /// </summary>
        public static void Report(string tenantName, ServiceCode code, HostType hostType, int count)
        {
            // Failures are logged rather than thrown, so a reporting problem never interrupts the
            // caller; a lost row is only visible in the log.
            try
            {
                // The header is written only when the file is absent; an existing file without a
                // header keeps none.
                if (!File.Exists(file))
                    File.AppendAllText(file, "Date,Tenant,Service,HostType,Count" + Environment.NewLine);

                // Fields are not quoted, so a tenant name containing a comma or newline shifts the
                // columns of that row.
                File.AppendAllText(file, string.Format(CultureInfo.InvariantCulture,
                    "{0},{1},{2},{3},{4}{5}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), tenantName, code, hostType, count, Environment.NewLine));
            }
            catch (Exception ex)
            {
                // The tenant, service and count of the failed row are not logged, only the file
                // path and exception.
                LANDETRO.Common.Utilities.Logger.Error("Failed to write into {0}. {1}", Config.TraceCategory, file, ex.ToString());
            }
        }

    }
}
