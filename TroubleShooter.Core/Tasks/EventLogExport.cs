namespace TroubleShooter.Core
{
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Xml.Serialization;

    /// <summary>
    /// Writes the entries of an event log into a text file.
    /// </summary>
    public class EventLogExport : TroubleshootingTask
    {
        [XmlAttribute]
        public string LogName { get; set; }

        internal override void Run(ProductModel model, string targetPath, CancellationToken ct)
        {
            using (var log = new EventLog(LogName))
            using (var writer = new StreamWriter(Path.Combine(targetPath, LogName + ".log")))
            {
                foreach (EventLogEntry entry in log.Entries)
                {
                    ct.ThrowIfCancellationRequested();
                    writer.WriteLine("{0:s}\t{1}\t{2}\t{3}\t{4}", entry.TimeGenerated, entry.EntryType, entry.Source, entry.InstanceId, entry.Message);
                }
            }
        }
    }
}
