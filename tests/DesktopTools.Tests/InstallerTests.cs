using System;
using System.Collections.Generic;
using System.Threading;
using BurnEngine;
using LANDETRO.SEP.Installation.UI.Helpers;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using WixWPF;
using Xunit;

// The debug-logs and installer tests both use Mono's registry, which is not safe for parallel use.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DesktopTools.Tests
{
    /// <summary>
    /// The installer's InstallationHelper against the Burn engine stand-in, with the engine events
    /// handled as MainWindow's handlers handle them (its window can't load under Mono): package
    /// states from DetectPackageComplete, Apply once the plan is complete, Detect again once Apply
    /// is complete.
    /// </summary>
    public class InstallerTests : IDisposable
    {
        private readonly BurnHost engine = new BurnHost(new[]
        {
            new BurnPackage(InstallationHelper.CPlatformPackageID, "InstallPlatform", PackageState.Absent),
            new BurnPackage(InstallationHelper.ControllerPackageID, "InstallController", PackageState.Absent),
            new BurnPackage("SQLLocalDBPackage", "InstallSQLLOCALDB", PackageState.Absent)
        });
        private readonly WPFBootstrapper bootstrapper = new WPFBootstrapper();
        private readonly Dictionary<string, PackageState> packageStates = new Dictionary<string, PackageState>();
        private readonly AutoResetEvent detected = new AutoResetEvent(false);

        public InstallerTests()
        {
            engine.Attach(bootstrapper);
            bootstrapper.DetectPackageComplete += (s, e) => packageStates[e.PackageId] = e.State;
            bootstrapper.DetectComplete += (s, e) => detected.Set();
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

        private void Wait()
        {
            Assert.True(detected.WaitOne(TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void DetectPlanApply_InstallsTheChosenPackagesThenUninstallsThem()
        {
            bootstrapper.Engine.Detect();
            Wait();
            var helper = new InstallationHelper(bootstrapper, packageStates);
            Assert.False(helper.IsBundleInstalled());
            Assert.Equal(PackageState.Absent, helper.PlatformPackageState);
            Assert.Equal(UpgradingAction.CleanInstall, helper.PlatformUpgradeAction);

            // StartInstall with the platform only.
            helper.SetInstallProperty("InstallPlatform", "1");
            helper.SetInstallProperty("InstallSQLLOCALDB", "1");
            helper.SetInstallProperty("InstallController", "0");
            bootstrapper.Engine.Plan(LaunchAction.Install);
            Wait();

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
            bootstrapper.Engine.Plan(LaunchAction.Uninstall);
            Wait();

            Assert.False(helper.IsBundleInstalled());
            Assert.Equal(PackageState.Absent, helper.PlatformPackageState);
            Assert.Equal(PackageState.Absent, packageStates["SQLLocalDBPackage"]);
        }

        [Fact]
        public void InstallProperties_GoThroughTheEngineAndMissingOnesReadEmpty()
        {
            var helper = new InstallationHelper(bootstrapper, packageStates);
            helper.InitialiseMSI();
            Assert.Equal("AlraDex", helper.GetInstallProperty(InstallationHelper.WebsiteNameKey));
            Assert.True(Guid.TryParse(helper.GetInstallProperty(InstallationHelper.CtrlHandshakekeyKey), out _));
            Assert.Equal(string.Empty, helper.GetInstallProperty("NoSuchVariable"));
        }
    }
}
