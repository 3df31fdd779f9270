using System;
using System.IO;
using System.Xml;
using DebugLogsTool;
using Microsoft.Win32;
using Xunit;

namespace DesktopTools.Tests
{
    /// <summary>
    /// The silent -e / -d runs of the debug-logs tool, step by step as AlraDexDebugLogs.EnableLogs and
    /// DisableLogs call DebugLogHelper, against an installation folder and registry keys made for the run.
    /// </summary>
    public class DebugLogsTests : IDisposable
    {
        // The tool reads its version from its settings; the test host may not pass them on, so the
        // key follows whatever the tool itself resolves.
        private static readonly string MainKey = @"SOFTWARE\LANDETRO\ALRADEX" + DebugLogHelper.AlraDexVersion;
        private readonly string installPath;
        private readonly string configPath;

        public DebugLogsTests()
        {
            installPath = Path.Combine(Path.GetTempPath(), "debuglogs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(installPath, "Core"));
            configPath = Path.Combine(installPath, "Core", "Svc.exe.config");
            File.WriteAllText(configPath,
                "<configuration><system.diagnostics><trace autoflush=\"true\"><listeners>" +
                "<remove name=\"Default\" /></listeners></trace></system.diagnostics></configuration>");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(MainKey))
            {
                key.SetValue("Path", installPath);
                key.SetValue("Debug", 0);
                using (RegistryKey web = key.CreateSubKey("Web"))
                {
                    web.SetValue("Debug", 0);
                }
            }
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(MainKey, false);
            using (RegistryKey parent = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LANDETRO"))
            {
                if (parent != null && parent.SubKeyCount == 0 && parent.ValueCount == 0)
                {
                    Registry.LocalMachine.DeleteSubKey(@"SOFTWARE\LANDETRO", false);
                }
            }
            Directory.Delete(installPath, true);
        }

        private XmlNode LastListener()
        {
            var doc = new XmlDocument();
            doc.Load(configPath);
            return doc.SelectSingleNode("/configuration/system.diagnostics/trace/listeners").LastChild;
        }

        [Fact]
        public void SilentEnableThenDisable_SwitchesTheListenerOfTheConfigFile()
        {
            // -s -e: EnableLogs(false, false, false, silentMode: true)
            var helper = new DebugLogHelper();
            Assert.True(helper.EnableDebugModeRegistry());
            helper.CreateDebugFolders();
            Assert.True(helper.StopServices(true));
            Assert.Empty(helper.AddTraceListeners());
            Assert.True(helper.StartServices(true));

            XmlNode added = LastListener();
            Assert.Equal("add", added.Name);
            Assert.Equal("TextListener", added.Attributes["name"].Value);
            Assert.True(Directory.Exists(Path.Combine(installPath, "Core", "DebugLogs")));
            Assert.Equal(1, new DebugLogHelper().DebugStatus());

            // A second -e adds no second listener.
            helper.AddTraceListeners();
            var doc = new XmlDocument();
            doc.Load(configPath);
            Assert.Equal(2, doc.SelectSingleNode("/configuration/system.diagnostics/trace/listeners").ChildNodes.Count);

            // -s -d: DisableLogs(false, false, false, silentMode: true)
            helper = new DebugLogHelper();
            Assert.True(helper.DisableDebugModeRegistry());
            Assert.True(helper.StopServices(true));
            Assert.Empty(helper.RemoveTraceListeners());
            Assert.True(helper.StartServices(true));

            Assert.Equal("remove", LastListener().Name);
            Assert.Equal(0, new DebugLogHelper().DebugStatus());
        }

        [Fact]
        public void MissingConfigFile_IsReportedAndNothingIsWritten()
        {
            File.Delete(configPath);
            var helper = new DebugLogHelper();
            Assert.Equal(new[] { configPath }, helper.AddTraceListeners());
            Assert.False(File.Exists(configPath));
        }
    }
}
