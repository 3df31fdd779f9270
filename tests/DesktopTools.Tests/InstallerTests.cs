using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using BurnEngine;
using LANDETRO.SEP.Installation.UI.Helpers;
using LANDETRO.SEP.Installation.UI.ViewModels;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using WixWPF;
using Xunit;

// The debug-logs and installer tests both use Mono's registry, which is not safe for parallel use.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DesktopTools.Tests
{
    /// <summary>
    /// The installer's InstallationHelper and view models in the bundle that the Burn engine stand-in
    /// runs from its manifest, step by step as MainWindow takes them (its window can't load under
    /// Mono). The engine's callbacks that MainWindow answers (Apply once the plan is complete,
    /// Detect again once Apply is complete) are answered here the same way.
    /// </summary>
    public class InstallerTests : IDisposable
    {
        private readonly BurnHost engine = new BurnHost(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bundle", "BurnManifest.xml"));
        private readonly WPFBootstrapper bootstrapper = new WPFBootstrapper();
        private readonly Dictionary<string, PackageState> packageStates = new Dictionary<string, PackageState>();
        private readonly AutoResetEvent detected = new AutoResetEvent(false);
        private int progress;
        private readonly List<string> messagePackages = new List<string>();

        public InstallerTests()
        {
            engine.Attach(bootstrapper);
            bootstrapper.DetectPackageComplete += (s, e) => packageStates[e.PackageId] = e.State;
            bootstrapper.DetectComplete += (s, e) => detected.Set();
            bootstrapper.Progress += (s, e) => progress = e.OverallPercentage;
            bootstrapper.ExecuteMsiMessage += (s, e) => messagePackages.Add(e.PackageId);
            bootstrapper.PlanComplete += (s, e) =>
            {
                if (e.Status >= 0)
                {
                    bootstrapper.Engine.Apply(IntPtr.Zero);
                }
            };
            bootstrapper.ApplyComplete += (s, e) =>
            {
                if (Result.None.Equals(e.Result))
                {
                    bootstrapper.Engine.Detect();
                }
            };
        }

        public void Dispose()
        {
            engine.Dispose();
        }

        private void Detect(Action start)
        {
            start();
            Assert.True(detected.WaitOne(TimeSpan.FromSeconds(60)));
        }

        [Fact]
        public void Wizard_ReadsTheBundleInstallsThePlatformThenUninstalls()
        {
            Detect(() => bootstrapper.Engine.Detect());
            var helper = new InstallationHelper(bootstrapper, packageStates);
            Assert.False(helper.IsBundleInstalled());
            Assert.True(Guid.TryParse(helper.GetInstallProperty("BUNDLEUPGRADECODE"), out _));

            // Language pane: the chained packages' properties, the reboot state, the bundle's build.
            var language = new LanguageSelectionViewModel();
            helper.InitialiseMSI();
            helper.SetInstallProperty(InstallationHelper.LanguageKey, language.SelectedLanguage.Culture);
            Assert.Equal("en", helper.GetInstallProperty(InstallationHelper.LanguageKey));
            Assert.Equal("AlraDex", helper.GetInstallProperty(InstallationHelper.WebsiteNameKey));
            Assert.True(Guid.TryParse(helper.GetInstallProperty(InstallationHelper.CtrlHandshakekeyKey), out _));
            Assert.Contains(helper.GetInstallProperty("RebootPending"), new[] { "0", "1" });
            Assert.True(helper.GetLongFromVersion(helper.GetInstallProperty("BuildNo")) > 0);
            Assert.Equal(UpgradingAction.CleanInstall, helper.PlatformUpgradeAction);
            Assert.Equal(UpgradingAction.CleanInstall, helper.ControllerUpgradeAction);
            Assert.Equal(string.Empty, helper.GetInstallProperty("NoSuchVariable"));

            // Components pane: the platform only; the requirements pane gets the bundle's answer file.
            var components = new ComponentsSelectionViewModel { InstallPlatform = true, InstallController = false };
            Assert.True(helper.GetOSVersion() > 0);
            var answerFile = XDocument.Load(Path.Combine(helper.PathToPayLoadFile, "W2k8_RequiredComponents.xml"));
            Assert.Contains(answerFile.Root.Elements(), e => (string)e.Attribute("Id") == "Web-Asp-Net");

            // Destination folder pane: AvailableDiskSpace (it can't be compiled without WPF, for its
            // message box) parses the bundle's minimum first.
            Assert.True(long.Parse(helper.GetInstallProperty("MinDiskSpaceRequiredMB")) > 0);

            // StartInstall.
            helper.SetInstallProperty("InstallPlatform", components.InstallPlatform ? "1" : "0");
            helper.SetInstallProperty("InstallSQLLOCALDB", components.InstallPlatform ? "1" : "0");
            helper.SetInstallProperty("InstallController", components.InstallController ? "1" : "0");
            Detect(() => bootstrapper.Engine.Plan(LaunchAction.Install));
            // The progress pane shows OnProgress's percentage and OnExecuteMsiMessage's package.
            Assert.Equal(100, progress);
            Assert.Contains(InstallationHelper.CPlatformPackageID, messagePackages);

            helper = new InstallationHelper(bootstrapper, packageStates);
            Assert.True(helper.IsBundleInstalled());
            Assert.Equal(PackageState.Present, helper.PlatformPackageState);
            Assert.Equal(PackageState.Absent, helper.ControllerPackageState);
            Assert.Equal(PackageState.Present, packageStates["SQLLocalDBPackage"]);
            Assert.Equal(UpgradingAction.SameVersionInstalled, helper.PlatformUpgradeAction);

            // StartUninstall.
            helper.SetInstallProperty("InstallPlatform", "0");
            helper.SetInstallProperty("InstallController", "0");
            helper.SetInstallProperty("InstallSQLLOCALDB", "0");
            Detect(() => bootstrapper.Engine.Plan(LaunchAction.Uninstall));

            Assert.False(helper.IsBundleInstalled());
            Assert.Equal(PackageState.Absent, helper.PlatformPackageState);
            Assert.Equal(PackageState.Absent, packageStates["SQLLocalDBPackage"]);
        }

        /// <summary>
        /// BootstrapperCore.config beside the UI assembly names the assembly that the managed host
        /// loads (WixWPF, which names its bootstrapper application) and the UI assembly that
        /// WixWPF loads; that assembly holds the string tables, the flags and licence of every
        /// installer language, the reboot warning, and the progress pane's bindings.
        /// </summary>
        [Fact]
        public void StartFileAndResources_AreWhereTheInstallerReadsThem()
        {
            Assembly ui = typeof(InstallationHelper).Assembly;
            XElement config = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BootstrapperCore.config")).Root;
            string hostName = (string)config.Element("wix.bootstrapper").Element("host").Attribute("assemblyName");
            Assert.Equal(typeof(WPFBootstrapper).Assembly.GetName().Name, hostName);
            Assert.Contains(CustomAttributeData.GetCustomAttributes(typeof(WPFBootstrapper).Assembly),
                a => a.AttributeType == typeof(BootstrapperApplicationAttribute) && (Type)a.ConstructorArguments[0].Value == typeof(WPFBootstrapper));
            Assert.Equal(ui.GetName().Name, (string)config.Element("appSettings").Elements("add")
                .Single(e => (string)e.Attribute("key") == "WixWPF.UIAssembly").Attribute("value"));

            var resources = new Dictionary<string, byte[]>();
            using (var reader = new ResourceReader(ui.GetManifestResourceStream(ui.GetName().Name + ".g.resources")))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    var stream = (Stream)entry.Value;
                    var bytes = new byte[stream.Length];
                    stream.Read(bytes, 0, bytes.Length);
                    resources[(string)entry.Key] = bytes;
                }
            }
            string prefix = "/" + ui.GetName().Name + ";component/";
            foreach (InstallerLanguage language in new LanguageSelectionViewModel().Languages)
            {
                Assert.StartsWith(prefix, language.Image);
                Assert.Contains(language.Image.Substring(prefix.Length).ToLowerInvariant(), resources.Keys);
                Assert.Contains("languages/" + language.Culture + ".xml", resources.Keys);
                Assert.Contains(language.Culture == "en" ? "data/eula.rtf" : "data/eula_" + language.Culture + ".rtf", resources.Keys);
            }
            Assert.Contains("images/warning.png", resources.Keys);

            // A binding's path is the Binding's constructor argument in BAML: the length-prefixed
            // string, then the end of the constructor parameters (record 0x2B).
            string progressPane = Encoding.ASCII.GetString(resources["src/views/panes/setupprogresspane.baml"]);
            foreach (string property in new[] { "Progress", "Package", "Message" })
            {
                Assert.Contains((char)property.Length + property + (char)0x2B, progressPane);
            }
        }
    }
}
