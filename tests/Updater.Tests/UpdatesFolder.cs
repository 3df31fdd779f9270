// The native update engine reads its folders from the environment on every call, and the plug-in
// tests capture the console, so the tests of this assembly run one after the other.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Updater.Tests
{
    using System;
    using System.IO;
    using Xunit;

    /// <summary>
    /// A folder of updates and a state folder for the native update engine, made for one test.
    /// </summary>
    internal sealed class UpdatesFolder : IDisposable
    {
        public UpdatesFolder()
        {
            Root = Path.Combine(Path.GetTempPath(), "Updater.Tests." + Guid.NewGuid().ToString("N"));
            Updates = Path.Combine(Root, "updates");
            State = Path.Combine(Root, "state");
            Directory.CreateDirectory(Updates);
            Environment.SetEnvironmentVariable("UPDATERAPI_UPDATES_DIR", Updates);
            Environment.SetEnvironmentVariable("UPDATERAPI_STATE_DIR", State);
        }

        public string Root { get; }

        public string Updates { get; }

        public string State { get; }

        /// <summary>
        /// Publishes an update: its descriptor and its payload.
        /// </summary>
        public byte[] Add(string name, int patch, string file, string status, string date = "2026-11-30")
        {
            byte[] payload = new byte[100 + patch];
            new Random(patch).NextBytes(payload);
            File.WriteAllBytes(Path.Combine(Updates, file), payload);
            File.WriteAllText(Path.Combine(Updates, file + ".update"),
                "product=Security\nsection=binaries\nname=" + name + "\npatch=" + patch + "\nfile=" + file +
                "\ndate=" + date + "\nstatus=" + status + "\ndescription=Fixes of " + name + "\n");
            return payload;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("UPDATERAPI_UPDATES_DIR", null);
            Environment.SetEnvironmentVariable("UPDATERAPI_STATE_DIR", null);
            Directory.Delete(Root, true);
        }
    }
}
