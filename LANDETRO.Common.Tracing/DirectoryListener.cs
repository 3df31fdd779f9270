namespace LANDETRO.Common
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// A trace listener that writes into a folder (the debug logs of a program): one file per
    /// application domain and day, "&lt;domain&gt;_&lt;yyyyMMdd&gt;.log". The folder is the listener's
    /// initializeData, e.g. "DebugLogs\", relative to the domain's base directory; either separator
    /// may be used and a trailing one marks it as a folder.
    /// </summary>
    public class DirectoryListener : TraceListener
    {
        private static readonly object Sync = new object();
        private readonly string directory;

        public DirectoryListener(string initializeData)
        {
            string folder = (initializeData ?? string.Empty)
                .Replace('\\', Path.DirectorySeparatorChar)
                .Replace('/', Path.DirectorySeparatorChar)
                .TrimEnd(Path.DirectorySeparatorChar);
            directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
        }

        public override void Write(string message)
        {
            Append(message);
        }

        public override void WriteLine(string message)
        {
            Append(message + Environment.NewLine);
        }

        private void Append(string text)
        {
            string domain = new string(AppDomain.CurrentDomain.FriendlyName
                .Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
            string file = Path.Combine(directory, string.Format("{0}_{1:yyyyMMdd}.log", domain, DateTime.Now));
            lock (Sync)
            {
                Directory.CreateDirectory(directory);
                File.AppendAllText(file, text);
            }
        }
    }
}
