namespace Updater.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Client;
    using LANDETRO.SEP.Core.NotificationServices.Base;
    using LANDETRO.SEP.Core.PEU;
    using LANDETRO.SEP.Core.PEU.API;
    using LANDETRO.SEP.Core.PEU.Base;
    using LANDETRO.SEP.Core.PEU.Facade;
    using LANDETRO.SEP.WCF.Client;
    using Xunit;

    /// <summary>
    /// The PEU AutoUpdate service as the host publishes it, and the platform-updates check of the
    /// host's PlatformUpdatesCheckScheduler, on the native update engine's folder made for the test.
    /// </summary>
    [Collection("UpdateServices")]
    public class AutoUpdateServiceTests
    {
        private readonly UpdateServices services;

        public AutoUpdateServiceTests(UpdateServices services)
        {
            this.services = services;
        }

        /// <summary>Keeps the notifications the scheduler hands to the notification service.</summary>
        private class Notifications : IPlatformUpdatesNotifier
        {
            public readonly BlockingCollection<Tuple<string, NotificationData>> Sent = new BlockingCollection<Tuple<string, NotificationData>>();

            public void CreateNotification(NotificationData notification, string tenantName)
            {
                Sent.Add(Tuple.Create(tenantName, notification));
            }
        }

        private static SEPClient<IAutoUpdate, SEPFormsInspector> Client()
        {
            UpdateServices.AsSystem();
            return new SEPClient<IAutoUpdate, SEPFormsInspector>(Authentication.Windows);
        }

        [Fact]
        public void Service_ListsTheAvailableUpdateAndInstallsIt()
        {
            using (UpdatesFolder folder = new UpdatesFolder())
            using (var client = Client())
            {
                folder.Add("Hotfix 1", 101, "hotfix101.bin", "Important");

                Update available = Assert.Single(client.Client.GetAvailableUpdates().Updates);
                Assert.Equal("Hotfix 1", available.Name);
                Assert.Equal(101, available.Number);
                Assert.Equal(UpdateClassification.Important, available.Classification);
                Assert.Equal("hotfix101.bin", available.FileName);

                client.Client.InstallAvailableUpdates();
                Assert.True(SpinWait.SpinUntil(() => client.Client.InstallationFinished(), TimeSpan.FromSeconds(20)));

                Assert.Equal(new[] { "Hotfix 1" }, client.Client.GetInstalledUpdates().Updates.Select(u => u.Name));
                Assert.Empty(client.Client.GetAvailableUpdates().Updates);
            }
        }

        [Fact]
        public void Service_WhileAnUpdateRuns_RefusesToInstallAndReportsNotFinished()
        {
            using (UpdatesFolder folder = new UpdatesFolder())
            {
                folder.Add("Hotfix 2", 102, "hotfix102.bin", "Critical");
                Directory.CreateDirectory(folder.State);
                File.WriteAllText(Path.Combine(folder.State, "status.txt"), "1\nInstalling updates\n");

                // Under Mono a client whose channel faulted has lost its channel factory: one
                // client a call, as the web console's gateway makes them.
                using (var client = Client())
                {
                    var fault = Assert.Throws<FaultException<SEPPEUException>>(() => client.Client.InstallAvailableUpdates());
                    Assert.Equal("Another updating operation is in progress!", fault.Message);
                }

                using (var client = Client())
                {
                    Assert.False(client.Client.InstallationFinished());
                    Assert.Empty(client.Client.GetInstalledUpdates().Updates);
                }
            }
        }

        /// <summary>
        /// The check finds the update, tells the tenant, and saves the check times through the
        /// configuration service; Stop waits for the running check.
        /// </summary>
        [Fact]
        public void SchedulerCheck_FindsTheUpdateTellsTheTenantAndSavesTheNextCheck()
        {
            using (UpdatesFolder folder = new UpdatesFolder())
            {
                folder.Add("Hotfix 7", 107, "hotfix107.bin", "Critical");
                UpdateServices.AsSystem();
                var notifications = new Notifications();
                var scheduler = new PlatformUpdatesCheckScheduler(new AutoUpdateFacade(), notifications);
                Assert.True(scheduler.Init(services));
                Assert.True(scheduler.Start());

                Tuple<string, NotificationData> sent;
                // A failed first try is retried after the scheduler's 30-second update timeout.
                Assert.True(notifications.Sent.TryTake(out sent, TimeSpan.FromSeconds(90)), "no new-updates notification");
                Assert.Equal(UpdateServices.Tenant, sent.Item1);
                Assert.Equal(NotificationDetail.UpdatesAreAvailable_1_, sent.Item2.Reason);
                Assert.Equal("Hotfix 7", sent.Item2.Arguments["[UPDATENAME]"]);

                // Stop waits for the running check, which saves the check times through the
                // configuration service.
                Task stop = Task.Run(() => scheduler.Stop());
                Assert.True(stop.Wait(TimeSpan.FromSeconds(120)), "Stop still waits for the check");
                using (var cs = new CsClient())
                {
                    var settings = cs.Settings.First().Value.Settings;
                    Assert.True(settings.LastUpdateCheckTime > services.CheckDue);
                    Assert.True(settings.NextUpdateCheckTime > DateTime.Now);
                    Assert.Equal(services.CheckDue.Hour, settings.NextUpdateCheckTime.Hour);
                    Assert.Equal(services.CheckDue.Minute, settings.NextUpdateCheckTime.Minute);
                }
            }
        }
    }
}
