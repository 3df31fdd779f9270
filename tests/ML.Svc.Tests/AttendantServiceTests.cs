/*
 * Starts the service host as a separate mono process per test, feeds it a plug-in settings file
 * built from rows, and checks what it writes to standard output. The constructor builds a fresh
 * product folder with the host files and config, and each test then writes ASettings.xml. RunHost
 * starts the host, waits for its ready line, presses Enter and collects every output line.
 * AssertBefore checks the order of first occurrences in those lines. Output arrives on a reader
 * thread and is read on the test thread, so every access to the shared line list is locked;
 * Dispose removes the folder.
 */
namespace ML.Svc.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// Runs the built host in console mode in a process of its own, from a product folder the test
    /// writes (the host's exe, its config and Settings/ASettings.xml), as the start script does:
    /// plug-in domains take the process's application base, so the host can't share the test's.
    /// </summary>
    public class AttendantServiceTests : IDisposable
    {
        /// <summary>
        /// These are copied from the test's base directory: the host, its libraries, and this
        /// assembly, which the settings rows name as the plug-in assembly.
        /// </summary>
        private static readonly string[] HostFiles =
        {
            "ML.Svc.exe", "ML.Svc.Framework.dll", "LANDETRO.Common.Localization.dll", "LANDETRO.Common.Utilities.dll", "ML.Svc.Tests.dll"
        };

        /// <summary>
        /// xUnit makes a new instance for each test, so every test has its own GUID-named folder
        /// and its own output list.
        /// </summary>
        private readonly string productDir;
        private readonly List<string> lines = new List<string>();

        public AttendantServiceTests()
        {
            productDir = Path.Combine(Path.GetTempPath(), "mlsvc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(productDir, "Settings"));
            foreach (string file in HostFiles)
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(productDir, file));
            }

            // SettingsDir names the Settings subfolder created above, and ReloadPlugin is the
            // critical-error handling the reload test relies on.
            File.WriteAllText(Path.Combine(productDir, "ML.Svc.exe.config"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n  <appSettings>\n" +
                "    <add key=\"SettingsDir\" value=\"Settings\" />\n" +
                "    <add key=\"MiddleLayerServiceName\" value=\"MLSvcTest\" />\n" +
                "    <add key=\"MiddleLayerEventLogSource\" value=\"MLSvcTest\" />\n" +
                "    <add key=\"SetCOMSecurity\" value=\"false\" />\n" +
                "    <add key=\"CriticalErrorHandling\" value=\"ReloadPlugin\" />\n" +
                "    <add key=\"uiCulture\" value=\"en-US\" />\n" +
                "  </appSettings>\n</configuration>\n");
        }

        public void Dispose()
        {
            Directory.Delete(productDir, true);
        }

        /// <summary>
        /// Builds one PlugIn element with Path and type inserted as given, so a missing assembly or
        /// type gives a row the host has to reject.
        /// </summary>
        private static string Row(string path, string type, bool enabled = true)
        {
            return "<PlugIn><Path>" + path + "</Path><StartupObject>" + type + "</StartupObject><Enabled>" + (enabled ? "true" : "false") + "</Enabled></PlugIn>";
        }

        /// <summary>
        /// Rows for this assembly use the type's full name, for example ML.Svc.Tests.FirstPlugin.
        /// </summary>
        private static string Row<T>(bool enabled = true)
        {
            return Row("ML.Svc.Tests.dll", typeof(T).FullName, enabled);
        }

        private void WriteSettings(params string[] rows)
        {
            File.WriteAllText(Path.Combine(productDir, "Settings", "ASettings.xml"),
                "<?xml version=\"1.0\" standalone=\"yes\"?>\n<AttendantSettings>\n" + string.Join("\n", rows) + "\n</AttendantSettings>\n");
        }

        /// <summary>
        /// Returns the index of the first output line containing the text, or -1; it takes the lock
        /// because the reader thread appends at the same time.
        /// </summary>
        private int IndexOf(string text)
        {
            lock (lines)
            {
                return lines.FindIndex(l => l.Contains(text));
            }
        }

        /// <summary>
        /// Only first occurrences are compared, so a later repeat of the first text does not
        /// matter.
        /// </summary>
        private void AssertBefore(string first, string second)
        {
            Assert.True(IndexOf(first) >= 0, "missing: " + first);
            Assert.True(IndexOf(second) >= 0, "missing: " + second);
            Assert.True(IndexOf(first) < IndexOf(second), first + " should come before " + second);
        }

        /// <summary>
        /// Polls every 50 ms for up to 20 seconds and returns false on timeout instead of failing.
        /// </summary>
        private bool WaitFor(string text)
        {
            var watch = Stopwatch.StartNew();
            while (IndexOf(text) < 0 && watch.ElapsedMilliseconds < 20000)
            {
                Thread.Sleep(50);
            }

            return IndexOf(text) >= 0;
        }

        /// <summary>
        /// Starts the host with no argument, presses Enter once it runs (and once the given line
        /// is out), and returns what it wrote.
        /// </summary>
        private string[] RunHost(string waitFor = null)
        {
            // The exe runs under mono from the product folder, and standard input is redirected so
            // Enter can be sent.
            var info = new ProcessStartInfo("mono", "ML.Svc.exe")
            {
                WorkingDirectory = productDir,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (var host = new Process { StartInfo = info })
            {
                host.OutputDataReceived += (s, e) =>
                {
                    // A null Data marks the end of the stream and is not stored.
                    if (e.Data != null)
                    {
                        lock (lines)
                        {
                            lines.Add(e.Data);
                        }
                    }
                };
                host.Start();
                host.BeginOutputReadLine();
                try
                {
                    Assert.True(WaitFor("Press Enter to exit."), "the host did not start");
                    if (waitFor != null)
                    {
                        // The result is ignored here; if the line never comes, the test's own
                        // assertions report the missing output.
                        WaitFor(waitFor);
                    }

                    // The empty line is the Enter the host waits for before it stops its plug-ins.
                    host.StandardInput.WriteLine();
                    Assert.True(host.WaitForExit(20000), "the host did not stop");
                    // The parameterless wait also waits for the asynchronous output reads to
                    // drain, so the last lines are in the list before it is copied.
                    host.WaitForExit();
                }
                finally
                {
                    // The host is still running here only when an assertion above threw, and
                    // killing it keeps a stray process from outliving the test.
                    if (!host.HasExited)
                    {
                        host.Kill();
                    }
                }
            }

            // A copy is taken under the lock so the caller gets a stable array.
            lock (lines)
            {
                return lines.ToArray();
            }
        }

        [Fact]
        public void StartsTheListedPluginsInTheirOwnDomainsAndStopsThemInReverseOrder()
        {
            WriteSettings(Row<FirstPlugin>(), Row<SecondPlugin>());

            string[] output = RunHost();

            // Domains are named Host plugin plus the row number, and plug-ins stop in reverse of
            // their start order.
            Assert.Contains("Message id:5101 : Starting the host.", output);
            Assert.Contains("Message id:1 : test start FirstPlugin in Host plugin 1", output);
            Assert.Contains("Message id:1 : test start SecondPlugin in Host plugin 2", output);
            AssertBefore("Message id:5107 : Plug-in started: FirstPlugin", "Message id:5107 : Plug-in started: SecondPlugin");
            AssertBefore("Plug-in started: SecondPlugin", "Press Enter to exit.");
            AssertBefore("Press Enter to exit.", "Message id:5301 : Stopping the host.");
            AssertBefore("Stopping the host.", "Message id:2 : test stop SecondPlugin");
            AssertBefore("test stop SecondPlugin", "Message id:2 : test stop FirstPlugin");
        }

        [Fact]
        public void APluginThatCannotBeLoadedOrStoppedIsReportedAndTheOthersStillRun()
        {
            WriteSettings(
                Row("Missing.dll", "Missing.Plugin"),
                Row("ML.Svc.Tests.dll", "ML.Svc.Tests.NoSuchPlugin"),
                Row<NotAPlugin>(),
                Row<RefusingPlugin>(),
                Row<SecondPlugin>(false),
                Row<FirstPlugin>(),
                Row<FailingStopPlugin>());

            string[] output = RunHost();

            Assert.Contains(output, l => l.StartsWith("Warning message id:5103 : Plug-in assembly not found: ") && l.EndsWith("Missing.dll"));
            Assert.Contains("Warning message id:5103 : Plug-in type ML.Svc.Tests.NoSuchPlugin not found in assembly ML.Svc.Tests.dll", output);
            Assert.Contains("Warning message id:5103 : Type ML.Svc.Tests.NotAPlugin in assembly ML.Svc.Tests.dll is not a plug-in (it does not implement IServicePlugin)", output);
            Assert.Contains("Warning message id:5104 : Cannot initialize plug-in: RefusingPlugin", output);
            // The disabled row is never loaded, so its name appears nowhere in the output.
            Assert.DoesNotContain(output, l => l.Contains("SecondPlugin"));
            Assert.Contains("Message id:5107 : Plug-in started: FailingStopPlugin", output);
            // Domains are named after the settings rows, so the sixth row runs in domain 6.
            Assert.Contains("Message id:1 : test start FirstPlugin in Host plugin 6", output);
            // A throwing stop is reported, and stopping then goes on with the plug-ins listed
            // before it.
            AssertBefore("Warning message id:5302 : Cannot stop plug-in: FailingStopPlugin", "Message id:2 : test stop FirstPlugin");
        }

        [Fact]
        public void APluginThatFailsItsStopAndThenItsNameLeavesTheOthersToStop()
        {
            WriteSettings(Row<FirstPlugin>(), Row<VanishingPlugin>());

            RunHost();

            // The name is not available after the failed stop, so only the message prefix is
            // matched, and FirstPlugin must still stop after it.
            AssertBefore("Warning message id:5302 : Cannot stop plug-in: ", "Message id:2 : test stop FirstPlugin");
        }

        [Fact]
        public void ASettingsFileThatCannotBeReadIsReportedAndNothingStarts()
        {
            // No settings are written, so the host has no ASettings.xml to read and no plug-in
            // starts (no 5107).
            string[] output = RunHost();

            Assert.Contains(output, l => l.StartsWith("Error message id:5102 : Cannot read the plug-in settings: "));
            Assert.DoesNotContain(output, l => l.Contains("5107"));
        }

        [Fact]
        public void ACriticalErrorOfAPluginReloadsItInANewDomain()
        {
            WriteSettings(Row<FirstPlugin>(), Row<CriticalPlugin>());

            // Enter is pressed only after the reloaded plug-in has started, so the restart shows
            // up before shutdown.
            string[] output = RunHost("test start CriticalPlugin in Restarted host plugin");

            Assert.Contains("Error message id:9999 : Plug-in CriticalPlugin reported an error: critical", output);
            Assert.Contains("Message id:1 : test start CriticalPlugin in Restarted host plugin 1", output);
            Assert.Contains("Message id:2 : test stop CriticalPlugin", output);
            Assert.Contains("Message id:2 : test stop FirstPlugin", output);
        }
    }
}
