namespace TroubleShooter.Core
{
    using System.IO;
    using System.Threading;
    using System.Xml.Serialization;

    /// <summary>
    /// One collection task: writes what it collects into its folder under the target folder, and
    /// leaves a message for the customer when it fails.
    /// </summary>
    public abstract class TroubleshootingTask
    {
        /// <summary>
        /// Sub-folder of the target folder that receives the task's output.
        /// </summary>
        [XmlAttribute]
        public string Folder { get; set; }

        [XmlIgnore]
        public string Message { get; set; }

        [XmlIgnore]
        public TASK_STATUS Status { get; set; }

        /// <summary>
        /// Does the task's work; an exception fails the task.
        /// </summary>
        internal abstract void Run(ProductModel model, string targetPath, CancellationToken ct);

        internal string TargetPath(ProductModel model)
        {
            string path = string.IsNullOrEmpty(Folder) ? model.TargetFolder : Path.Combine(model.TargetFolder, Folder);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
