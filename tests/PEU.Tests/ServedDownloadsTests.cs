/*
 * Reads files served from the stubs/VendorDownloads folder under the repository root through the
 * host's own readers, and drives the patch scheduler's per-group scan timers. The message test
 * copies the served message file into the configured folder and reads it back through the
 * provider's shared instance. The definitions test subclasses NewPatchesScheduler and gives it a
 * web client that answers with the served update file and a policy cache whose every call returns
 * null. The host test edits a copied host so that only NewPatchesScheduler runs, due at once, and
 * checks that the process stays up. The timer tests use a proxy cache that hands out the given
 * policies and records each group whose devices are asked for, in a blocking collection the test
 * drains with a timeout.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Base.Proxy;
using LANDETRO.SEP.Core.PEU.Utility;
using Tests.Shared;
using Xunit;

namespace PEU.Tests
{
    /// <summary>
    /// What the start script serves in place of the maker's message and update servers
    /// (stubs/VendorDownloads), read by the host's own readers: the custom messages by the
    /// custom-message provider, the patch definitions' dates by NewPatchesScheduler; and what the
    /// scheduler's scan timer of a group's policy scans.
    /// </summary>
    public class ServedDownloadsTests
    {
        /// <summary>
        /// Keeps the forward slashes of the given relative path; Path.Combine only joins it below
        /// the root.
        /// </summary>
        private static string Served(string path)
        {
            return Path.Combine(TestEnvironment.RepositoryRoot(), "stubs", "VendorDownloads", path);
        }

        [Fact]
        public void ServedMessageFileGivesItsMessageToTheConsole()
        {
            // The provider reads its folder (CustomMessagesDirectory) once, when first used.
            string folder = ConfigurationManager.AppSettings["CustomMessagesDirectory"];
            // Creating an existing folder does nothing, and the copy overwrites, so a folder left
            // by an earlier run does not make the test fail.
            Directory.CreateDirectory(folder);
            File.Copy(Served("messages/message.xml"), Path.Combine(folder, "message.xml"), true);

            // Single fails if the folder holds another English message for this tenant, or if the
            // provider did its one read before the copy was made.
            CustomMessage message = Assert.Single(CustomMessageProvider.Instance.Value.GetMessages(NotificationLanguage.English, "sep").ToList());
            Assert.Equal("welcome-1", message.Guid);
            Assert.Equal("Welcome", message.Title);
            Assert.Equal("Read more", message.LinkText);
            // Compared with the local clock, so the served file's ending date must stay in the
            // future for this to pass.
            Assert.True(message.EndingDate > DateTime.Now);
        }

        /// <summary>The definitions downloaded through a web client that answers the served file.</summary>
        private sealed class Definitions : NewPatchesScheduler
        {
            /// <summary>
            /// The cache proxy answers every call with null, so the scheduler sees no policy
            /// settings.
            /// </summary>
            public Definitions(ISEPWebClient webClient)
                : base((IPolicyCache)new NoSettings().GetTransparentProxy(), webClient)
            {
            }

            public Dictionary<string, DateTime> Load()
            {
                // The load must report success; the protected dictionary it filled is then handed
                // back as it stands.
                Assert.True(LoadLANGuardData("sep"));
                return lanGuardLastUpdateDates;
            }
        }

        /// <summary>A policy cache with no settings for the tenant (no proxy).</summary>
        private sealed class NoSettings : RealProxy
        {
            public NoSettings()
                : base(typeof(IPolicyCache))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                // Every member call on the transparent proxy arrives here, whatever its method.
                var call = (IMethodCallMessage)msg;
                // Returns a null return value and no out arguments for any method.
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }

        private sealed class ServedFile : ISEPWebClient
        {
            public IWebProxy Proxy { get; set; }

            public void DownloadFile(string address, string fileName)
            {
                // Only DownloadData is expected to be used; a call here fails the test with an
                // exception.
                throw new NotSupportedException();
            }

            public byte[] DownloadData(string address)
            {
                // Every address gets the same served bytes, so the address the scheduler builds
                // does not matter.
                return File.ReadAllBytes(Served("lnsupdate/updateinfo.xml"));
            }
        }

        [Fact]
        public void ServedDefinitionsGiveTheDateOfEachScannerVersion()
        {
            // Each run makes a fresh scheduler, so no dates are carried over from another test.
            Dictionary<string, DateTime> dates = new Definitions(new ServedFile()).Load();

            Assert.Equal(new DateTime(2026, 12, 1), Assert.Single(dates, d => d.Key == "LANSS12.0").Value);
        }

        /// <summary>
        /// The host running NewPatchesScheduler alone, its definitions due at once: the provisioning
        /// service that lists the tenants does not answer, and the host goes on running.
        /// </summary>
        [Fact]
        public void HostGoesOnWhenTheDefinitionsTimerFindsNoProvisioningService()
        {
            // A new GUID in "N" form (32 hex digits, no hyphens) gives each run a folder of its
            // own.
            string folder = Path.Combine(Path.GetTempPath(), "peu-definitions-" + Guid.NewGuid().ToString("N"));
            string settings = HostCopy.Make(folder, "Jobs", "Reports");
            string plugins = Path.Combine(settings, "ASettings.xml");
            XDocument document = XDocument.Load(plugins);
            foreach (XElement plugin in document.Root.Elements("PlugIn"))
            {
                // Enables a plug-in only when its StartupObject equals NewPatchesScheduler's full
                // name; a missing StartupObject casts to null, which never matches, so that
                // plug-in is disabled.
                plugin.Element("Enabled").Value = (string)plugin.Element("StartupObject") == typeof(NewPatchesScheduler).FullName ? "true" : "false";
            }
            document.Save(plugins);
            string config = Path.Combine(folder, "ML.Svc.exe.config");
            // Sets the NewPatchesSchedulerDue value to 0 so its timer fires as soon as the host
            // starts; if the key is not in the file the text stays unchanged.
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "key=\"NewPatchesSchedulerDue\" value=\"\\d+\"", "key=\"NewPatchesSchedulerDue\" value=\"0\""));

            Process host = HostCopy.Start(folder, TimeSpan.FromSeconds(60));
            try
            {
                // WaitForExit returns false when the process is still running after 20 seconds,
                // which is the passing case.
                Assert.False(host.WaitForExit(20000), "the host ended");
            }
            finally
            {
                // Runs whether or not the assertion held, so the host process is not left behind.
                HostCopy.Stop(host, folder);
            }
        }

        /// <summary>A policy cache of the given patch policies per group; records the groups whose devices are asked for (none are there).</summary>
        private sealed class GroupPolicies : RealProxy
        {
            /// <summary>
            /// The same dictionary the test holds, so replacing an entry in it later changes what
            /// GetAllPolicies returns.
            /// </summary>
            private readonly Dictionary<string, PatchManagementPolicy[]> policies;

            public GroupPolicies(Dictionary<string, PatchManagementPolicy[]> policies)
                : base(typeof(IPolicyCache))
            {
                this.policies = policies;
            }

            /// <summary>
            /// Lets the test thread block until a timer thread asks for a group's devices.
            /// </summary>
            public BlockingCollection<string> AskedGroups { get; } = new BlockingCollection<string>();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = null;
                // Calls are told apart by method name only; any other method gets null.
                if (call.MethodName == "GetAllPolicies")
                {
                    result = policies;
                }
                else if (call.MethodName == "GetDevicesForGroup")
                {
                    // The first argument is taken as the group; the empty device list leaves the
                    // scan nothing to work on.
                    AskedGroups.Add((string)call.InArgs[0]);
                    result = new List<Device>();
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        private sealed class ScanTimers : NewPatchesScheduler
        {
            public ScanTimers(GroupPolicies cache, Dictionary<string, PatchManagementPolicy[]> policies)
                : base((IPolicyCache)cache.GetTransparentProxy(), null)
            {
                // Builds one timer per group and policy, keyed as FireNow reads them.
                InitializeGroupScanTimers(policies);
            }

            /// <summary>Fires the timer of the group's policy now, and no other.</summary>
            public void FireNow(string groupGuid, string policyGuid)
            {
                // The key joins the two GUIDs with a bar, e.g. "group-a|policy-a"; Change(0,
                // Infinite) fires the timer once now and never again, and a missing key throws
                // KeyNotFoundException.
                groupScanTimers[groupGuid + "|" + policyGuid].Change(0, Timeout.Infinite);
            }

            /// <summary>Tells the scheduler that the group's policy was modified.</summary>
            public void Modified(string groupGuid, PatchManagementPolicy policy)
            {
                var changes = new ConfigurationServiceEventArgs<KeyValuePair<string, List<Policy>>>();
                changes.Changes.Modified.Add(new KeyValuePair<string, List<Policy>>(groupGuid, new List<Policy> { policy }));
                // Passes a change set with one modified entry, the group and its single policy, as
                // the policy change event would, with no sender.
                UpdateSchedules(null, new PolicyEventArgs { ListOfModifiedPolicies = changes });
            }

            public void StopTimers()
            {
                // Disposing stops further callbacks; one already running may still add to
                // AskedGroups.
                groupScanTimers.Values.ToList().ForEach(timer => timer.Dispose());
            }
        }

        [Fact]
        public void ScanTimerOfAGroupsPolicyScansThatGroupAlone()
        {
            // Two groups, each with a policy that scans on new definitions at the day's last tick.
            Func<string, PatchManagementPolicy> policy = guid => new PatchManagementPolicy
            {
                Guid = guid, TenantName = "sep", ImmediateScanOnNewDefs = true, ImmediateScanTime = new TimeSpan(TimeSpan.TicksPerDay - 1)
            };
            // group-b is listed before group-a, so a scan of every group in order would ask for
            // group-b first.
            var policies = new Dictionary<string, PatchManagementPolicy[]>
            {
                { "group-b", new[] { policy("policy-b") } },
                { "group-a", new[] { policy("policy-a") } },
            };
            var cache = new GroupPolicies(policies);
            var scheduler = new ScanTimers(cache, policies);
            try
            {
                scheduler.FireNow("group-a", "policy-a");

                // The groups are scanned in turn: any other group would be asked for before group-a.
                var asked = new List<string>();
                string group;
                // Each take waits up to 30 seconds; the loop ends at group-a or when nothing
                // arrives in time.
                while (cache.AskedGroups.TryTake(out group, TimeSpan.FromSeconds(30)))
                {
                    asked.Add(group);
                    if (group == "group-a")
                    {
                        break;
                    }
                }
                // Holds only if group-a was the first and only group asked for.
                Assert.Equal(new[] { "group-a" }, asked);
            }
            finally
            {
                scheduler.StopTimers();
            }
        }

        [Fact]
        public void PolicyModifiedToScanOnNewDefinitionsGetsAScanTimer()
        {
            Func<bool, PatchManagementPolicy> policy = immediate => new PatchManagementPolicy
            {
                Guid = "policy-a", TenantName = "sep", ImmediateScanOnNewDefs = immediate, ImmediateScanTime = new TimeSpan(TimeSpan.TicksPerDay - 1)
            };
            // The policy starts without scan on new definitions.
            var policies = new Dictionary<string, PatchManagementPolicy[]> { { "group-a", new[] { policy(false) } } };
            var cache = new GroupPolicies(policies);
            var scheduler = new ScanTimers(cache, policies);
            try
            {
                // Replaced in the shared dictionary so the cache hands out the changed policy too.
                policies["group-a"] = new[] { policy(true) };
                scheduler.Modified("group-a", policies["group-a"][0]);
                // Throws KeyNotFoundException, failing the test, if the modification made no timer
                // for this group and policy.
                scheduler.FireNow("group-a", "policy-a");

                string group;
                Assert.True(cache.AskedGroups.TryTake(out group, TimeSpan.FromSeconds(30)));
                Assert.Equal("group-a", group);
            }
            finally
            {
                scheduler.StopTimers();
            }
        }
    }
}
