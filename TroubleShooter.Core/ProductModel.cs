namespace TroubleShooter.Core
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// What the troubleshooter collects for a product, read from productConfig.xml: the tasks, where
    /// the output goes and where the archive is uploaded.
    /// </summary>
    [XmlRoot("Product")]
    public class ProductModel
    {
        public ProductModel()
        {
            Actions = new List<RegistryExport>();
            EventLogs = new List<EventLogExport>();
            ExternalProcesses = new List<ExternalProcess>();
            FileCopyProcesses = new List<FileCopyProcess>();
            CustomTasks = new List<CustomTask>();
            Upload = new UploadSettings();
        }

        public string ProductID { get; set; }

        /// <summary>
        /// The output folder; in the configuration the root (environment variables allowed), once
        /// initialised the folder of this run beneath it.
        /// </summary>
        public string TargetFolder { get; set; }

        /// <summary>
        /// Path of the archive once compressed.
        /// </summary>
        [XmlIgnore]
        public string Archive { get; set; }

        public UploadSettings Upload { get; set; }

        [XmlArrayItem("Registry")]
        public List<RegistryExport> Actions { get; set; }

        [XmlArrayItem("EventLog")]
        public List<EventLogExport> EventLogs { get; set; }

        [XmlArrayItem("Process")]
        public List<ExternalProcess> ExternalProcesses { get; set; }

        [XmlArrayItem("Files")]
        public List<FileCopyProcess> FileCopyProcesses { get; set; }

        [XmlArrayItem("Custom")]
        public List<CustomTask> CustomTasks { get; set; }

        /// <summary>
        /// True when a task left a message for the customer.
        /// </summary>
        public bool DisplayWarnings
        {
            get { return AllTasks().Any(t => !string.IsNullOrEmpty(t.Message)); }
        }

        internal IEnumerable<TroubleshootingTask> AllTasks()
        {
            return Actions.Cast<TroubleshootingTask>().Concat(EventLogs).Concat(ExternalProcesses).Concat(FileCopyProcesses).Concat(CustomTasks);
        }
    }

    /// <summary>
    /// Where the archive goes: Url receives it by HTTP PUT; ManualFTP is shown to the customer when
    /// the upload fails.
    /// </summary>
    public class UploadSettings
    {
        public UploadSettings()
        {
            ManualFTP = new FtpSettings();
        }

        public string Url { get; set; }

        public FtpSettings ManualFTP { get; set; }
    }

    public class FtpSettings
    {
        public string Server { get; set; }
        public int Port { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }
}
