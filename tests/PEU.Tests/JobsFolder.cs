using System;
using System.Configuration;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PEU.Tests
{
    /// <summary>
    /// The configured jobs folder (RootJobsFilePath), emptied before and after each test.
    /// </summary>
    public sealed class JobsFolder : IDisposable
    {
        public string Root { get; }

        public JobsFolder()
        {
            Root = Path.GetFullPath(ConfigurationManager.AppSettings["RootJobsFilePath"]);
            Dispose();
            Directory.CreateDirectory(Root);
        }

        public void Dispose()
        {
            // The job service of the collection may still be writing a job file: try again.
            for (int attempt = 0; Directory.Exists(Root); attempt++)
            {
                try
                {
                    Directory.Delete(Root, true);
                }
                catch (IOException) when (attempt < 20)
                {
                    System.Threading.Thread.Sleep(250);
                }
            }
        }
    }
}
