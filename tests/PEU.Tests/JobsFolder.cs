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
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
        }
    }
}
