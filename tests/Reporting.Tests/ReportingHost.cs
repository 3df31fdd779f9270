using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using Group = LANDETRO.SEP.Core.ConfigurationService.Base.Group;
using LANDETRO.SEP.Core.ConfigurationService;
using LANDETRO.SEP.Core.Reporting.Base;
using Tests.Shared;
using Xunit;
using static Tests.Shared.TestEnvironment;

namespace Reporting.Tests
{
    /// <summary>
    /// The built plug-in host (058_MLSvc/bin/Debug) run from a copy of its folder, each published endpoint moved to
    /// a free port of 127.0.0.1, with its stores, configuration and directory services and the reporting service:
    /// the designers of this process read the stores and the configuration service through it. The stores and the
    /// configuration are ReportingDatabase's; the directory (scripts/ldap.sh) is started when it does not answer.
    /// The host's tenant gets a group with one device; reports are written under the copy's Reports folder.
    /// </summary>
    public sealed class ReportingHost : IDisposable
    {
        public const string Tenant = "sep";

        /// <summary>
        /// The test classes that share the one host.
        /// </summary>
        public const string Collection = "Reporting host";

        private readonly bool ldapStarted;

        private readonly System.Diagnostics.Process host;

        public ReportingHost()
        {
            try
            {
                var database = new ReportingDatabase();
                ldapStarted = StartIfSilent("SEP_LDAP_PORT", "3890", "scripts/ldap.sh");

                Folder = Path.Combine(Path.GetTempPath(), "reporting-tests-" + Guid.NewGuid().ToString("N"));
                string settings = HostCopy.Make(Folder, "Reports");
                string csConfig = Path.Combine(settings, "CsConfig.xml");
                File.WriteAllText(csConfig, Regex.Replace(File.ReadAllText(csConfig), "database=[^;<]*", "database=" + ReportingDatabase.DatabaseName));

                // The group and its device go into the configuration database before the host loads it, through a
                // configuration service of this process on the host's settings.
                string suffix = Guid.NewGuid().ToString("N").Substring(0, 8);
                Originator = Guid.NewGuid().ToString();
                DeviceName = "ws-" + suffix;
                GroupGuid = Guid.NewGuid().ToString();
                IPrincipal principal = Thread.CurrentPrincipal;
                Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("SYSTEM"), new[] { "System" });
                var configuration = new ConfigurationManager();
                configuration.Init(settings);
                try
                {
                    CSGroups groups = configuration.GetGroupsForTenant(Tenant);
                    groups.AddGroup(new Group("Reports " + suffix, string.Empty, string.Empty, GroupGuid, Group.ROOT_GRP_GUID, 0) { EntityChanged = true });
                    configuration.SetGroupsForTenant(Tenant, groups);
                    CSDevices devices = configuration.GetDevicesForTenant(Tenant);
                    devices.AddDevice(new Device { FriendlyName = DeviceName, Guid = Guid.NewGuid().ToString(), ParentGuid = GroupGuid, DeviceType = DeviceType.Workstation, EntityChanged = true });
                    configuration.SetDevicesForTenant(Tenant, devices);

                    // The originator holds the platform permission to generate reports as a user of its own, which
                    // the reporting service and the stores check without the directory.
                    CSRoleBasedAccess rbac = configuration.GetRoleBasedAccessForTenant(Tenant);
                    var role = new Role("Reports " + suffix, string.Empty, Guid.NewGuid().ToString(), RoleType.Platform,
                        new List<Permission> { new PlatformPermission { Guid = Guid.NewGuid().ToString(), PermissionType = PlatformPermissionType.GenerateReports } });
                    rbac.AddRole(role);
                    rbac.AddRoleAssignment(Originator, ADObjectType.User, role.Guid, CSRoleBasedAccess.PLATFORM_ROLE_DUMMY_GROUP_GUID);
                    configuration.SetRoleBasedAccessForTenant(Tenant, rbac);
                }
                finally
                {
                    configuration.UnInit();
                }

                // A new device is migrated (and saved again) on the next read after a start; done here, where no
                // subscriber is told of it, as the host's read would.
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

                // The tests read the tenant's reporting store on the same database as the host.
                database.Cache(Tenant);

                host = HostCopy.Start(Folder, TimeSpan.FromSeconds(90));
                WCFEnvironment.ClientSettingsPath = settings;
                ReportingSettings.ReportBaseRepositoryUri = Path.Combine(Folder, "Reports");
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// The host's folder (a copy), with its settings in Settings and the report files in Reports.
        /// </summary>
        public string Folder { get; }

        /// <summary>
        /// The user the reports are generated for.
        /// </summary>
        public string Originator { get; }

        /// <summary>
        /// The group added for these tests, and its device.
        /// </summary>
        public string GroupGuid { get; }

        public string DeviceName { get; }

        public void Dispose()
        {
            HostCopy.Stop(host, Folder);

            if (ldapStarted)
            {
                Run("scripts/ldap.sh", "stop");
            }
        }
    }

    [CollectionDefinition(ReportingHost.Collection)]
    public class ReportingHostCollection : ICollectionFixture<ReportingHost>
    {
    }
}
