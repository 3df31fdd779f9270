/*
 * Exercises the configuration service end to end through CsClient. Each test instance publishes
 * ConfigurationManager on a thread of its own through PublishedService, which writes Tenants.xml
 * and the service and client settings files before it starts the publisher. The tests write
 * groups, devices, policies or settings with one client and wait up to ten seconds for a second
 * client's event. They then call Restart to publish a new service on the same folder and database,
 * and read the data back. The class fixture PublishedDatabase holds a tenant and database apart
 * from the collection fixture's, and the collection attribute keeps these tests from running
 * alongside the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Provisioning;
using LANDETRO.SEP.Provisioning.Base;
using ML.Svc;
using Xunit;

namespace ConfigurationService.Tests
{
    /// <summary>
    /// The configuration service's jobs through CsClient, the client the plug-ins use, against
    /// ConfigurationManager as the host publishes it (the publishing plug-in, net.tcp on 127.0.0.1,
    /// the host's authentication and authorization).
    /// </summary>
    [Collection(ConfigurationServiceCollection.Name)]
    public sealed class CsClientTests : IClassFixture<CsClientTests.PublishedDatabase>, IDisposable
    {
        /// <summary>
        /// Used both for the fixture's post-install and for Tenants.xml, so every client call names
        /// a tenant that the provisioning service lists.
        /// </summary>
        private const string Tenant = "Initech";

        /// <summary>
        /// Comes from the class fixture, so its folder and database outlive each test, while the
        /// published service is made anew for every test.
        /// </summary>
        private readonly ConfigurationServiceFixture fixture;

        /// <summary>
        /// Replaced by Restart, which stops the old instance before the new one is published on
        /// newly chosen ports.
        /// </summary>
        private PublishedService published;

        public CsClientTests(PublishedDatabase database)
        {
            fixture = database.Fixture;
            // The clients' callbacks run on WCF's threads, as in the host's plug-ins, not through
            // the test framework's synchronization context.
            SynchronizationContext.SetSynchronizationContext(null);
            // The constructor blocks until publishing has finished, and if publishing failed, the
            // exception is rethrown here.
            published = OnOwnThread(() => new PublishedService(fixture.ConfigDir));
        }

        public void Dispose()
        {
            // Stops the publisher after each test so that the next test's constructor can publish
            // again.
            published.Dispose();
        }

        /// <summary>
        /// Stops the service and publishes a new one on the same folder and database, as a restart
        /// of the host does.
        /// </summary>
        private void Restart()
        {
            // The old service is stopped before the new one starts, because both use the same
            // folder and database.
            published.Dispose();
            // The settings files are written again with new free ports, so clients created after
            // this call reach the new service and not the stopped one.
            published = OnOwnThread(() => new PublishedService(fixture.ConfigDir));
        }

        /// <summary>
        /// Under Mono the first use of an EF context leaves its thread inside the completed
        /// transaction scope of its database check, and the connections later opened on that
        /// thread join it and keep their locks; the services of these tests start on a thread of
        /// their own.
        /// </summary>
        private static T OnOwnThread<T>(Func<T> start)
        {
            // The lambda captures result and error, and they are read only after Join, so the
            // worker's writes are complete before they are used.
            T result = default(T);
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    result = start();
                }
                catch (Exception ex)
                {
                    // The exception is kept rather than left unhandled, because an unhandled
                    // exception on a worker thread ends the process.
                    error = ex;
                }
            });
            thread.Start();
            thread.Join();
            if (error != null)
            {
                // A failed start then fails the test or fixture constructor that asked for it.
                throw error;
            }

            return result;
        }

        private static Group NewGroup(string name)
        {
            // Each call makes a new GUID under Group.ROOT_GRP_GUID, which keeps the groups of
            // different tests and runs apart in the shared database.
            return new Group(name, string.Empty, string.Empty, Guid.NewGuid().ToString(), Group.ROOT_GRP_GUID, 0) { EntityChanged = true };
        }

        private static Device NewDevice(string groupGuid)
        {
            // The friendly name takes the first eight hex digits of a GUID (for example
            // "pc-3f2a9c1b"), so two devices get different names; the AgentsInstalled test matches
            // on this name.
            return new Device { FriendlyName = "pc-" + Guid.NewGuid().ToString("N").Substring(0, 8), Guid = Guid.NewGuid().ToString(), ParentGuid = groupGuid, DeviceType = DeviceType.Workstation, EntityChanged = true };
        }

        private static void AddGroups(CsClient client, params Group[] added)
        {
            // The tenant's current groups are read and saved back with the new ones added, so the
            // groups that earlier tests stored stay in the saved set.
            CSGroups groups = client.GetGroups(Tenant);
            foreach (Group group in added)
            {
                groups.AddGroup(group);
            }

            client.SetGroups(Tenant, groups);
        }

        [Fact]
        public void A_group_made_through_the_client_is_still_there_after_the_service_restarts()
        {
            Group group = NewGroup("Head office");
            using (var client = new CsClient())
            {
                AddGroups(client, group);
            }

            // Reading after a restart shows that the group came from the database through a new
            // service, and not from the first service's memory.
            Restart();
            using (var client = new CsClient())
            {
                Group stored = client.GetGroups(Tenant).FindGroup(group.Guid);
                Assert.NotNull(stored);
                Assert.Equal("Head office", stored.DisplayName);
            }
        }

        [Fact]
        public void Devices_added_through_the_client_move_to_another_group_and_a_second_client_is_told()
        {
            Group from = NewGroup("Floor 1");
            Group to = NewGroup("Floor 2");
            Device moving = NewDevice(from.Guid);
            Device staying = NewDevice(from.Guid);
            using (var client = new CsClient())
            using (var watcher = new CsClient())
            {
                // The groups go in first, so the devices' ParentGuid refers to groups that are
                // already stored.
                AddGroups(client, from, to);
                CSDevices devices = client.GetDevices(Tenant);
                devices.AddDevice(moving);
                devices.AddDevice(staying);
                client.SetDevices(Tenant, devices);

                // The watcher registers for events with its first call, and keeps the devices it
                // read to tell a move from another change.
                var moved = new ManualResetEventSlim();
                DevicesMovedEventArgs seen = null;
                watcher.DevicesMoved += (sender, e) => { seen = e; moved.Set(); };
                // The handler is attached before this first call, so no event can arrive before it
                // is in place.
                Assert.NotNull(watcher.GetDevices(Tenant).FindDeviceByGuid(moving.Guid));

                // The device is read again from the service and only its ParentGuid changes, so
                // 'staying' keeps Floor 1 and exactly one move is expected.
                devices = client.GetDevices(Tenant);
                Device device = devices.FindDeviceByGuid(moving.Guid);
                device.ParentGuid = to.Guid;
                device.EntityChanged = true;
                client.SetDevices(Tenant, devices);

                // Wait returns false if ten seconds pass with no event; seen is read only after
                // Wait returned true, so the handler's write is visible.
                Assert.True(moved.Wait(TimeSpan.FromSeconds(10)), "no DevicesMoved on the second client");
                // Single throws on zero or several moves, so this also checks that 'staying' is
                // not reported as moved.
                DeviceMove move = seen.DevicesMoved.Single();
                Assert.Equal(moving.Guid, move.DeviceGuid);
                Assert.Equal(from.Guid, move.PreviousGroup);
                Assert.Equal(to.Guid, move.NewGroup);
            }

            Restart();
            using (var reader = new CsClient())
            {
                CSDevices stored = reader.GetDevices(Tenant);
                // After the restart the moved device's parent is Floor 2 and the other's is still
                // Floor 1, so only the one change was stored.
                Assert.Equal(to.Guid, stored.FindDeviceByGuid(moving.Guid).ParentGuid);
                Assert.Equal(from.Guid, stored.FindDeviceByGuid(staying.Guid).ParentGuid);
            }
        }

        [Fact]
        public void A_device_whose_agent_goes_from_none_to_installed_is_told_to_a_second_client_as_newly_installed()
        {
            Group group = NewGroup("Floor 3");
            Device device = NewDevice(group.Guid);
            // The agent starts at None, so setting it to Installed later is the change from none
            // to installed that the event reports.
            device.AgentStatus = AgentStatus.None;
            using (var client = new CsClient())
            using (var watcher = new CsClient())
            {
                AddGroups(client, group);
                CSDevices devices = client.GetDevices(Tenant);
                devices.AddDevice(device);
                client.SetDevices(Tenant, devices);

                var installed = new ManualResetEventSlim();
                AgentsInstalledArgs seen = null;
                watcher.AgentsInstalled += (sender, e) => { seen = e; installed.Set(); };
                // This first call registers the watcher and also checks that the stored status is
                // still None before the change.
                Assert.Equal(AgentStatus.None, watcher.GetDevices(Tenant).FindDeviceByGuid(device.Guid).AgentStatus);

                devices = client.GetDevices(Tenant);
                devices.FindDeviceByGuid(device.Guid).AgentStatus = AgentStatus.Installed;
                client.SetDevices(Tenant, devices);

                Assert.True(installed.Wait(TimeSpan.FromSeconds(10)), "no AgentsInstalled on the second client");
                // NewlyInstalled holds friendly names, not GUIDs, so it is compared with the
                // device's FriendlyName.
                Assert.Equal(device.FriendlyName, seen.NewlyInstalled.Single());
            }
        }

        [Fact]
        public void A_group_policy_saved_through_the_client_is_read_back()
        {
            Group group = NewGroup("Workshop");
            var policy = new AntivirusPolicy { Name = "Workshop antivirus", Guid = Guid.NewGuid().ToString() };
            using (var client = new CsClient())
            {
                AddGroups(client, group);
                CSPolicies policies = client.GetPolicies(Tenant);
                // The group's antivirus relation is set up before the policy is added to it under
                // the same Service.AntiVirus key.
                policies.SetupPoliciesForGroup(group, false, true, Service.AntiVirus);
                policies.AddPolicy(policy, group.Guid, Service.AntiVirus);
                client.SetPolicies(Tenant, policies);
            }

            Restart();
            using (var reader = new CsClient())
            {
                // After the restart the relation is looked up by the group's GUID and
                // Service.AntiVirus, and must hold the policy under both its GUID and its name.
                GroupPolicyRelation relation = reader.GetPolicies(Tenant).FindGroupPolicyRelation(group.Guid, Service.AntiVirus);
                Assert.NotNull(relation);
                Assert.Contains(relation.Policies, p => p.Guid == policy.Guid && p.Name == "Workshop antivirus");
            }
        }

        [Fact]
        public void A_setting_saved_through_the_client_is_read_back_and_a_second_client_is_told()
        {
            // A random host name ensures that a value left by an earlier test or run cannot make
            // the asserts pass.
            string server = "smtp-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".test";
            using (var client = new CsClient())
            using (var watcher = new CsClient())
            {
                var changed = new ManualResetEventSlim();
                string tenant = null;
                // The tenant arrives as the event's sender; if the sender is not a string, the
                // cast leaves null and the tenant assert fails.
                watcher.SettingsChanged += (sender, e) => { tenant = sender as string; changed.Set(); };
                // The result is discarded; the call only registers the watcher for events before
                // the change is made.
                watcher.GetSettings(Tenant);

                CSSettings settings = client.GetSettings(Tenant);
                settings.Settings.SmtpServerAddress = server;
                client.SetSettings(Tenant, settings);

                Assert.True(changed.Wait(TimeSpan.FromSeconds(10)), "no SettingsChanged on the second client");
                Assert.Equal(Tenant, tenant);
                // The watcher's own read returns the new value, so the event came after the change
                // was stored.
                Assert.Equal(server, watcher.GetSettings(Tenant).Settings.SmtpServerAddress);
            }

            Restart();
            using (var reader = new CsClient())
            {
                Assert.Equal(server, reader.GetSettings(Tenant).Settings.SmtpServerAddress);
            }
        }

        /// <summary>
        /// The tenant, configuration folder and database of these tests, apart from the others, made
        /// on a thread of its own (see OnOwnThread).
        /// </summary>
        public sealed class PublishedDatabase : IDisposable
        {
            public PublishedDatabase()
            {
                // The "_client" database and the Initech tenant keep these tests' data apart from
                // the collection fixture's Acme tenant, and the fixture is made on a thread of its
                // own for the reason given on OnOwnThread.
                Fixture = OnOwnThread(() => new ConfigurationServiceFixture(ConfigurationDatabase.Name + "_client", Tenant));
            }

            public ConfigurationServiceFixture Fixture { get; private set; }

            public void Dispose()
            {
                // Uninitializes the fixture's own service and deletes its configuration folder.
                Fixture.Dispose();
            }
        }

        /// <summary>
        /// ConfigurationManager published by the host's publishing plug-in on a free port, with the
        /// provisioning service it asks for the tenants (the fixture's tenant, from Tenants.xml in the
        /// working folder) and the client settings file that CsClient reads, in the fixture's
        /// configuration folder.
        /// </summary>
        private sealed class PublishedService : IServiceHost, IDisposable
        {
            private readonly string folder;

            private readonly WCFServicePublisher publisher = new WCFServicePublisher();

            public PublishedService(string folder)
            {
                this.folder = folder;
                // Lists only this tenant, whose LDAP address is on 127.0.0.1.
                var tenants = new LANDETRO.SEP.Provisioning.Base.Provisioning();
                tenants.Tenants.Add(new Tenant(Tenant, "Configuration service tests", "LDAP://127.0.0.1:3890"));
                // The path is relative, so the file goes to the current working folder and is
                // overwritten on each publish.
                using (var file = new StreamWriter("Tenants.xml"))
                {
                    new XmlSerializer(typeof(LANDETRO.SEP.Provisioning.Base.Provisioning)).Serialize(file, tenants);
                }

                // The Authentication element names the host's forms authentication manager and
                // authorization types, so calls are checked as they are in the host.
                var services = new XElement("WCFServices", new XElement("Authentication", new XAttribute("ApplicationName", "ConfigurationServiceTests"),
                    new XAttribute("Manager", "LANDETRO.SEP.WCF.SEPFormsAuthenticationManager, LANDETRO.SEP.WCF"),
                    new XAttribute("Authorization", "LANDETRO.SEP.WCF.SEPAuthorization, LANDETRO.SEP.WCF")));
                var clients = new XElement("WCFClientSettings");
                // Two services are published, the provisioning backend under IProvisioning and
                // ConfigurationManager, and each gets its address both as a service and as a
                // client endpoint under the same contract.
                foreach (var published in new[] { Tuple.Create(typeof(XmlProvisioningBackend), typeof(IProvisioning)), Tuple.Create(typeof(ConfigurationManager), typeof(IConfigurationManager)) })
                {
                    string address = string.Format("net.tcp://127.0.0.1:{0}/{1}", global::Tests.Shared.TestEnvironment.FreePort(), published.Item1.Name);
                    services.Add(new XElement("Service", new XAttribute("Assembly", published.Item1.Assembly.Location), new XAttribute("Type", published.Item1.FullName),
                        new XAttribute("Contract", published.Item2.FullName), new XAttribute("Address", address)));
                    clients.Add(new XElement("Endpoint", new XAttribute("Contract", published.Item2.FullName), new XAttribute("Address", address)));
                }

                // Both files go into the folder that GetConfigDir returns; the client settings
                // file is the one that CsClient reads.
                new XDocument(services).Save(Path.Combine(folder, WCFServicePublisher.SettingsFileName));
                new XDocument(clients).Save(Path.Combine(folder, WCFEnvironment.ClientSettingsFileName));
                // If Init fails, the short-circuit skips Start and both failures raise the same
                // exception.
                if (!publisher.Init(this) || !publisher.Start())
                {
                    throw new InvalidOperationException("ConfigurationManager was not published");
                }
            }

            public void Dispose()
            {
                publisher.Stop();
            }

            public string GetConfigDir()
            {
                return folder;
            }

            /// <summary>
            /// Events and warnings are dropped.
            /// </summary>
            public void LogEvent(string message, int eventId)
            {
            }

            public void LogWarning(string message, int eventId)
            {
            }

            public void LogError(string message, int eventId)
            {
                // Any error the plug-in logs becomes an exception in the code that logged it, so
                // it does not pass unnoticed.
                throw new InvalidOperationException(message);
            }

            public void LogException(IServicePlugin plugin, Exception exception)
            {
                // The plug-in's name becomes the message and the logged exception becomes the
                // inner one.
                throw new InvalidOperationException(plugin.GetPluginName(), exception);
            }

            public void LogException(string pluginName, Exception exception)
            {
                throw new InvalidOperationException(pluginName, exception);
            }
        }
    }
}
