/*
 * Each test builds a GUID-named install folder in the temp directory, with Core and Web subfolders
 * holding copies of the shipped host and web configuration files. It also creates a registry key
 * under HKLM whose Path value points at that folder, with Debug set to 0 on the key and its Web
 * subkey. The tests call DebugLogHelper's methods in the same order the tool's silent runs do.
 * After each step they read the trace listeners section back through Listeners and check the
 * registry state through a fresh helper's DebugStatus. Dispose removes the key tree, removes the
 * parent key only if it is left empty, and deletes the folder.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using DebugLogsTool;
using Microsoft.Win32;
using Xunit;

namespace DesktopTools.Tests
{
    /// <summary>
    /// The silent -e / -d runs of the debug-logs tool, step by step as AlraDexDebugLogs.EnableLogs and
    /// DisableLogs call DebugLogHelper (the window class itself is WPF), on an installation folder
    /// that holds the host's and the web console's real configuration files, with the registry keys
    /// made for the run.
    /// </summary>
    public class DebugLogsTests : IDisposable
    {
        // The tool reads its version from its settings; the test host may not pass them on, so the
        // key follows whatever the tool itself resolves.
        private static readonly string MainKey = @"SOFTWARE\LANDETRO\ALRADEX" + DebugLogHelper.AlraDexVersion;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and none
        /// sees another's edited configs.
        /// </summary>
        private readonly string installPath;
        private readonly string hostConfig;
        private readonly string webConfig;

        public DebugLogsTests()
        {
            installPath = Path.Combine(Path.GetTempPath(), "debuglogs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(installPath, "Core"));
            Directory.CreateDirectory(Path.Combine(installPath, "Web"));
            hostConfig = Path.Combine(installPath, "Core", "ML.Svc.exe.config");
            webConfig = Path.Combine(installPath, "Web", "Web.config");
            // The originals come from the Installed folder in the test output; File.Copy throws if
            // either is missing, which fails the test in construction.
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Installed");
            File.Copy(Path.Combine(shipped, "ML.Svc.exe.config"), hostConfig);
            File.Copy(Path.Combine(shipped, "Web.config"), webConfig);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(MainKey))
            {
                key.SetValue("Path", installPath);
                // Both Debug values start at 0, which is why the first DebugStatus call in the
                // enable test returns 0.
                key.SetValue("Debug", 0);
                using (RegistryKey web = key.CreateSubKey("Web"))
                {
                    web.SetValue("Debug", 0);
                }
            }
        }

        public void Dispose()
        {
            // Passing false makes this a no-op when the key was never created, so a constructor
            // that failed part-way still cleans up.
            Registry.LocalMachine.DeleteSubKeyTree(MainKey, false);
            using (RegistryKey parent = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LANDETRO"))
            {
                // The parent key is deleted only when nothing else lives under it, so other keys
                // and values there are left in place.
                if (parent != null && parent.SubKeyCount == 0 && parent.ValueCount == 0)
                {
                    Registry.LocalMachine.DeleteSubKey(@"SOFTWARE\LANDETRO", false);
                }
            }
            Directory.Delete(installPath, true);
        }

        /// <summary>
        /// Returns only the element children of the listeners node, so comments and whitespace
        /// never shift the indices used by First and Last; a file without that node makes
        /// SelectSingleNode return null and the call throws.
        /// </summary>
        private static XmlElement[] Listeners(string configPath)
        {
            var doc = new XmlDocument();
            doc.Load(configPath);
            return doc.SelectSingleNode("/configuration/system.diagnostics/trace/listeners").ChildNodes.OfType<XmlElement>().ToArray();
        }

        [Fact]
        public void SilentEnableThenDisable_SwitchesTheListenerOfTheHostAndTheWebConsole()
        {
            // The run names the files the tool's shipped App.config names.
            var shipped = ConfigurationManager.OpenExeConfiguration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DebugLogsTool.exe"));
            Assert.Equal(shipped.AppSettings.Settings["ConfigFile"].Value, ConfigurationManager.AppSettings["ConfigFile"]);
            Assert.Equal(shipped.AppSettings.Settings["DebugFiles"].Value, ConfigurationManager.AppSettings["DebugFiles"]);

            // -s -e: EnableLogs(false, false, false, silentMode: true)
            var helper = new DebugLogHelper();
            // The registry values written by the constructor make this 0 before anything is
            // enabled.
            Assert.Equal(0, helper.DebugStatus());
            Assert.True(helper.EnableDebugModeRegistry());
            helper.CreateDebugFolders();
            Assert.True(helper.StopServices(true));
            // An empty result means no config file was reported; the missing-file test shows a
            // missing path coming back in this list.
            Assert.Empty(helper.AddTraceListeners());
            Assert.True(helper.StartServices(true));

            foreach (string config in new[] { hostConfig, webConfig })
            {
                // The new listener is appended after the existing entries, so it is the last
                // element in both files.
                XmlElement added = Listeners(config).Last();
                Assert.Equal("TextListener", added.GetAttribute("name"));
                // The listener the tool names loads and writes into the folder it is given.
                string folder = "DebugLogs-" + Guid.NewGuid().ToString("N") + "\\";
                // The type attribute must resolve from the test's load context, because the true
                // argument makes GetType throw rather than return null; the folder is passed as
                // the constructor's only argument.
                var listener = (TraceListener)Activator.CreateInstance(Type.GetType(added.GetAttribute("type"), true), folder);
                listener.WriteLine("debug line");
                // The relative folder is expected to end up under the test's base directory; the
                // trailing backslash is trimmed so Path.Combine gives a plain directory path.
                string written = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder.TrimEnd('\\'));
                // Single also checks that the listener wrote exactly one file.
                Assert.Contains("debug line", File.ReadAllText(Directory.GetFiles(written).Single()));
                Directory.Delete(written, true);
            }
            // hostLog stays first, so the listener is added after the host's own entries rather
            // than replacing them.
            Assert.Equal("hostLog", Listeners(hostConfig).First().GetAttribute("name"));
            Assert.True(Directory.Exists(Path.Combine(installPath, "Core", "DebugLogs")));
            Assert.True(Directory.Exists(Path.Combine(installPath, "Web", "DebugLogs")));
            // A new helper reads the state again, so this checks what was written to the registry
            // rather than a cached value.
            Assert.Equal(1, new DebugLogHelper().DebugStatus());

            // A second -e adds no second listener.
            helper.AddTraceListeners();
            // 3 is hostLog, remove Default and TextListener; a second TextListener would make it
            // 4.
            Assert.Equal(3, Listeners(hostConfig).Length);

            // -s -d: DisableLogs(false, false, false, silentMode: true)
            helper = new DebugLogHelper();
            Assert.True(helper.DisableDebugModeRegistry());
            Assert.True(helper.StopServices(true));
            Assert.Empty(helper.RemoveTraceListeners());
            Assert.True(helper.StartServices(true));

            // The remaining entries and their order show that removal takes out only the tool's
            // listener.
            Assert.Equal(new[] { "add:hostLog", "remove:Default" }, Listeners(hostConfig).Select(e => e.Name + ":" + e.GetAttribute("name")));
            Assert.Equal(new[] { "remove:Default" }, Listeners(webConfig).Select(e => e.Name + ":" + e.GetAttribute("name")));
            Assert.Equal(0, new DebugLogHelper().DebugStatus());
        }

        [Fact]
        public void ListenersEndingWithTheHostsOwnAdd_GetTheListenerAndKeepTheirOwn()
        {
            var doc = new XmlDocument();
            doc.Load(hostConfig);
            XmlNode listeners = doc.SelectSingleNode("/configuration/system.diagnostics/trace/listeners");
            // AppendChild with a node already in the document moves it, so the order becomes
            // remove Default then add hostLog, as the final assert confirms.
            listeners.AppendChild(listeners.SelectSingleNode("add"));
            doc.Save(hostConfig);

            var helper = new DebugLogHelper();
            Assert.Empty(helper.AddTraceListeners());
            Assert.Equal("TextListener", Listeners(hostConfig).Last().GetAttribute("name"));

            Assert.Empty(helper.RemoveTraceListeners());
            Assert.Equal(new[] { "remove:Default", "add:hostLog" }, Listeners(hostConfig).Select(e => e.Name + ":" + e.GetAttribute("name")));
        }

        [Fact]
        public void MissingConfigFile_IsReportedAndNothingIsWritten()
        {
            File.Delete(hostConfig);
            var helper = new DebugLogHelper();
            // The missing host file comes back as the only failure, and the web config is still
            // updated.
            Assert.Equal(new[] { hostConfig }, helper.AddTraceListeners());
            Assert.False(File.Exists(hostConfig));
            Assert.Equal("TextListener", Listeners(webConfig).Last().GetAttribute("name"));
        }
    }
}
