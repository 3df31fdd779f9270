using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using Tests.Shared;
using Xunit;
using static Tests.Shared.TestEnvironment;
using Group = LANDETRO.SEP.Core.ConfigurationService.Base.Group;

namespace PEU.Tests
{
    /// <summary>
    /// The built plug-in host (058_MLSvc/bin/Debug) run from a copy of its folder, each published
    /// endpoint moved to a free port of 127.0.0.1. Before it starts, the host's tenant gets, through
    /// the configuration service on the copy's settings, a group with one device (patch management
    /// on, no agent enrolled) and a patch management policy on that group, due once today a little
    /// after the policy scheduler has read the policies; antivirus is on in that group too, and a
    /// device with antivirus waits in another group. MariaDB and the directory are started by
    /// scripts/mariadb.sh and scripts/ldap.sh when they do not answer.
    /// </summary>
    public sealed class PEUHost : IDisposable
    {
        public const string Tenant = "sep";

        public const string DatabaseName = "sep_peu_tests";

        /// <summary>
        /// How long after this fixture starts the policy is due: the host's start and the policy
        /// scheduler's first read, 20 s after its start, come before.
        /// </summary>
        public static readonly TimeSpan PolicyDelay = TimeSpan.FromSeconds(90);

        private readonly bool ldapStarted;

        private readonly System.Diagnostics.Process host;

        public PEUHost()
        {
            try
            {

                StartIfSilent("SEP_DB_PORT", "3306", "scripts/mariadb.sh");

                ldapStarted = StartIfSilent("SEP_LDAP_PORT", "3890", "scripts/ldap.sh");

                Folder = Path.Combine(Path.GetTempPath(), "peu-tests-" + Guid.NewGuid().ToString("N"));
                string settings = HostCopy.Make(Folder, "Jobs", "Reports");

                // The tenant's databases: one of these tests' own, made afresh, in place of the
                // host's shared one.
                MariaDb.Create(DatabaseName);
                string csConfig = Path.Combine(settings, "CsConfig.xml");
                File.WriteAllText(csConfig, Regex.Replace(File.ReadAllText(csConfig), "database=[^;<]*", "database=" + DatabaseName));

                string suffix = Guid.NewGuid().ToString("N").Substring(0, 8);
                DeviceName = "peu-" + suffix;
                MovingDeviceName = "peu-mv-" + suffix;
                GroupGuid = Guid.NewGuid().ToString();
                PolicyGuid = Guid.NewGuid().ToString();
                IPrincipal principal = Thread.CurrentPrincipal;
                Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("SYSTEM"), new[] { "System" });
                var configuration = new ConfigurationManager();
                configuration.Init(settings);
                try
                {
                    CSGroups groups = configuration.GetGroupsForTenant(Tenant);
                    var group = new Group("Jobs " + suffix, string.Empty, string.Empty, GroupGuid, Group.ROOT_GRP_GUID, 0) { EntityChanged = true };
                    groups.AddGroup(group);
                    var other = new Group("Moves " + suffix, string.Empty, string.Empty, Guid.NewGuid().ToString(), Group.ROOT_GRP_GUID, 0) { EntityChanged = true };
                    groups.AddGroup(other);
                    configuration.SetGroupsForTenant(Tenant, groups);

                    var device = new Device { FriendlyName = DeviceName, Guid = Guid.NewGuid().ToString(), ParentGuid = GroupGuid, DeviceType = DeviceType.Workstation, EntityChanged = true };
                    device.ServiceStatuses.Add(new ServiceStatus(Service.PatchManagement, true, AgentStatus.NotYetInstalled));
                    CSDevices devices = configuration.GetDevicesForTenant(Tenant);
                    devices.AddDevice(device);
                    var moving = new Device { FriendlyName = MovingDeviceName, Guid = Guid.NewGuid().ToString(), ParentGuid = other.Guid, DeviceType = DeviceType.Workstation, EntityChanged = true };
                    moving.ServiceStatuses.Add(new ServiceStatus(Service.AntiVirus, true, AgentStatus.NotYetInstalled));
                    devices.AddDevice(moving);
                    configuration.SetDevicesForTenant(Tenant, devices);

                    // In whole seconds: the schedule's time column keeps none, and the server's
                    // note on cutting them is a warning that the MySQL connector can't read.
                    var schedule = new Schedule { Guid = Guid.NewGuid().ToString(), Occurrence = ScanOccurrence.Daily, Time = TimeSpan.FromSeconds(Math.Floor((DateTime.Now + PolicyDelay).TimeOfDay.TotalSeconds)) };
                    var policy = new PatchManagementPolicy { Name = "Jobs " + suffix, Guid = PolicyGuid, Enabled = true, Schedule = schedule };
                    CSPolicies policies = configuration.GetPoliciesForTenant(Tenant);
                    policies.SetupPoliciesForGroup(group, false, true, Service.PatchManagement);
                    policies.AddPolicy(policy, GroupGuid, Service.PatchManagement);
                    // With a policy of another service and none of endpoint control, the
                    // configuration database counts as one of an older version to upgrade.
                    policies.SetupPoliciesForGroup(group, false, true, Service.EndPointControl);
                    policies.AddPolicy(new EndPointControlProtectionPolicy { Name = "Devices " + suffix, Guid = Guid.NewGuid().ToString() }, GroupGuid, Service.EndPointControl);
                    policies.SetupPoliciesForGroup(group, false, true, Service.AntiVirus);
                    policies.AddPolicy(new AntivirusPolicy { Name = "Antivirus " + suffix, Guid = Guid.NewGuid().ToString() }, GroupGuid, Service.AntiVirus);
                    configuration.SetPoliciesForTenant(Tenant, policies);
                }
                finally
                {
                    configuration.UnInit();
                }

                // A new device is migrated (and saved again) on the next read after a start; done
                // here, as the host's first read would.
                configuration = new ConfigurationManager();
                configuration.Init(settings);
                try
                {
                    configuration.GetDevicesForTenant(Tenant);
                }
                finally
                {
                    configuration.UnInit();
                    Thread.CurrentPrincipal = principal;
                }

                host = HostCopy.Start(Folder, TimeSpan.FromSeconds(60));
                WCFEnvironment.ClientSettingsPath = settings;
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// The host's folder (a copy), with its settings in Settings and its jobs in Jobs.
        /// </summary>
        public string Folder { get; }

        /// <summary>
        /// The group added for these tests, its device and its patch management policy.
        /// </summary>
        public string GroupGuid { get; }

        public string DeviceName { get; }

        /// <summary>
        /// A device with antivirus in another group (antivirus off there), for a test to move into
        /// the group above.
        /// </summary>
        public string MovingDeviceName { get; }

        public string PolicyGuid { get; }

        public void Dispose()
        {
            HostCopy.Stop(host, Folder);

            if (ldapStarted)
            {
                Run("scripts/ldap.sh", "stop");
            }
        }
    }

    [CollectionDefinition("PEUHost")]
    public class PEUHostCollection : ICollectionFixture<PEUHost>
    {
    }
}
