namespace TroubleShooter.Core
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Xml.Serialization;

    /// <summary>
    /// Copies the files of a folder (environment variables allowed) that match a pattern, keeping
    /// the sub-folders when recursive.
    /// </summary>
    public class FileCopyProcess : TroubleshootingTask
    {
        public FileCopyProcess()
        {
            Pattern = "*";
        }

        [XmlAttribute]
        public string Source { get; set; }

        [XmlAttribute]
        public string Pattern { get; set; }

        [XmlAttribute]
        public bool Recursive { get; set; }

        internal override void Run(ProductModel model, string targetPath, CancellationToken ct)
        {
            string source = Environment.ExpandEnvironmentVariables(Source);
            if (!Directory.Exists(source))
            {
                throw new DirectoryNotFoundException(source);
            }
            foreach (string file in Directory.GetFiles(source, Pattern, Recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
            {
                ct.ThrowIfCancellationRequested();
                string destination = Path.Combine(targetPath, file.Substring(source.TrimEnd(Path.DirectorySeparatorChar).Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                // Logs may be held open by their writer: share read and write.
                using (var input = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var output = File.Create(destination))
                {
                    input.CopyTo(output);
                }
            }
        }
    }
}
