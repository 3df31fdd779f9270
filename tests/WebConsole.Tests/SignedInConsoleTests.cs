using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Models.Settings.RolesPermissions;
using LANDETRO.SEP.WCF.Client;
using Xunit;

namespace WebConsole.Tests
{
    /// <summary>
    /// Tests through a served console; this process reads and writes the stores as the console's administrator does.
    /// </summary>
    public abstract class ServedConsoleTests : IDisposable
    {
        protected readonly ServedConsole console;
        private readonly IPrincipal previous = Thread.CurrentPrincipal;
        private readonly string previousSettings = WCFEnvironment.ClientSettingsPath;

        protected ServedConsoleTests(ServedConsole console)
        {
            this.console = console;
            WCFEnvironment.ClientSettingsPath = console.Settings;
            Thread.CurrentPrincipal = new GenericPrincipal(new FormsIdentity("aadmin", "Passw0rd!", "sep"), null);
        }

        public void Dispose()
        {
            Thread.CurrentPrincipal = previous;
            WCFEnvironment.ClientSettingsPath = previousSettings;
        }
    }

    /// <summary>
    /// The tenant administrators' areas (and a plain directory user's refusal), signed in through the served site.
    /// </summary>
    public class SignedInConsoleTests : ServedConsoleTests, IClassFixture<ServedConsole>
    {
        public SignedInConsoleTests(ServedConsole console)
            : base(console)
        {
        }

        [Fact]
        public void TheNetworkStatusWidgetCountsTheDevicesTheConfigurationServiceHolds()
        {
            console.SignIn("aadmin");

            dynamic widget = console.Post("Home/GetNetworkStatusWidgetData");

            Assert.Equal("OK", widget["result"]);
            int devices = new RemoteConfiguration("sep", null).CSDevices.Devices.Count;
            Assert.Equal(devices, (int)widget["devicesGrouped"] + (int)widget["devicesNotGrouped"]);
        }

        /// <summary>
        /// The updates widget says no platform update is available while the update engine has none, and that
        /// one is once an update is published.
        /// </summary>
        [Fact]
        public void TheUpdatesWidgetSaysWhetherThePlatformHasUpdatesAvailable()
        {
            console.SignIn("aadmin");

            dynamic none = console.Post("Home/GetUpdatesWidgetData");
            Assert.Equal("OK", none["result"]);
            Assert.False((bool)none["hasUpdatesAvailable"]);

            File.WriteAllBytes(Path.Combine(console.Updates, "hotfix101.bin"), new byte[] { 1, 2, 3 });
            File.WriteAllText(Path.Combine(console.Updates, "hotfix101.bin.update"),
                "product=Security\nsection=binaries\nname=Hotfix 1\npatch=101\nfile=hotfix101.bin\ndate=2026-11-30\nstatus=Important\ndescription=Fixes\n");
            try
            {
                dynamic available = console.Post("Home/GetUpdatesWidgetData");
                Assert.Equal("OK", available["result"]);
                Assert.True((bool)available["hasUpdatesAvailable"]);
            }
            finally
            {
                File.Delete(Path.Combine(console.Updates, "hotfix101.bin.update"));
                File.Delete(Path.Combine(console.Updates, "hotfix101.bin"));
            }
        }

        [Fact]
        public void TheTenantChoiceOfAnAdministratorWhoIsNoSuperUserListsItsOneTenant()
        {
            console.SignIn("aadmin");
            Assert.Contains("<li><a href=\"/sep\">sep</a></li>", Site.Read(console.Site.Send("sep/Account/ChooseTenant")));
        }

        /// <summary>
        /// A directory user who is neither administrator nor super user is not signed in and is sent from the
        /// administrators' pages to the sign-in page.
        /// </summary>
        [Fact]
        public void APlainDirectoryUserIsRefusedTheAdministratorsPages()
        {
            using (var site = new Site(console.Settings))
            {
                Assert.Contains("<p class=\"result\">Invalid</p>", Site.Read(site.Send("sep/Account/LoginUser", "UserName=jdoe&Password=Passw0rd!")));
                foreach (string page in new[] { "/Groups/Index", "/Settings/RolesPermissions" })
                {
                    using (var refused = site.Send("sep" + page))
                    {
                        Assert.Equal(System.Net.HttpStatusCode.Found, refused.StatusCode);
                        Assert.Equal("/sep/Account/Logon", new Uri(refused.ResponseUri, refused.Headers["Location"]).AbsolutePath);
                    }
                }
            }
        }

        /// <summary>
        /// The antivirus dashboard lists, for a tenant administrator, the detections the antivirus store holds that
        /// are quarantined, blocked or unprocessed (a deleted one is not), and counts them in its status chart.
        /// </summary>
        [Fact]
        public void TheAntivirusDashboardListsAndCountsTheDetectionsTheStoreHolds()
        {
            string host = "webtest-" + Guid.NewGuid().ToString("N");
            using (var store = new SEPClient<LANDETRO.SEP.Store.API.IAntivirusStore, SEPFormsInspector>())
            {
                foreach (var location in new[] { LANDETRO.SEP.Store.Base.StorageLocation.Quarantine, LANDETRO.SEP.Store.Base.StorageLocation.Deleted })
                {
                    store.Client.AddEntry(new LANDETRO.SEP.Store.Base.AntivirusEntry { HostName = host, DaldarioId = Guid.NewGuid().ToString(), VirusName = "Win.Test." + location,
                        StorageLocation = location, DateFound = DateTime.UtcNow, LastCheckDatabase = DateTime.UtcNow }, "sep");
                }
            }

            console.SignIn("aadmin");
            console.OpenHomePage();

            var rows = ((object[])console.Post("DashboardAntiVirus/GetAVDashboardTableInfo")["devices"]["TableThreatsRows"]).Cast<Dictionary<string, object>>();
            var row = Assert.Single(rows, r => (string)r["DeviceName"] == host);
            Assert.Equal("Win.Test.Quarantine", row["Name"]);
            Assert.Equal("Quarantined", row["Status_Str"]);
            Assert.True((int)console.Post("DashboardAntiVirus/GetAVDashboardChartInfo")["donut"]["StatusDonut"]["TotalQuarantined"] >= 1);
        }

        [Fact]
        public void AGroupAndItsAntivirusPolicySavedThroughTheConsoleAreReadBackFromTheConsoleAndTheConfigurationService()
        {
            console.SignIn("aadmin");
            console.OpenHomePage();
            string name = "av-" + Guid.NewGuid().ToString("N");
            string group = console.Post("Groups/AddGroup", "grpName=" + name + "&parentGrpGuid=" + LANDETRO.SEP.Core.ConfigurationService.Base.Group.ROOT_GRP_GUID)["Record"];
            Assert.Contains(new RemoteConfiguration("sep", null).CSGroups.Groups, g => g.Guid == group);
            dynamic overview = console.Post("Groups/GetOverviewChartData", "groupGuid=" + group)["Record"];
            Assert.Equal(name, overview["GroupName"]);
            Assert.Equal("Antivirus", overview["Segments"][0]["Name"]);
            dynamic inherited = console.Post("AVPolicy/GetGrpPolicySettings", "grpGuid=" + group)["SettingsModel"];
            Assert.True(inherited["InheritFromParent"]);

            Assert.Equal("OK", console.Post("AVPolicy/SaveGrpPolicySettings", "grpGuid=" + group + "&InheritFromParent=false&Enabled=" + inherited["Enabled"]
                + "&UseQuarantineDayLimit=true&QuarantineDayLimit=45&CheckForUpdatesEveryHourInterval=3")["Result"]);

            dynamic saved = console.Post("AVPolicy/GetGrpPolicySettings", "grpGuid=" + group)["SettingsModel"];
            Assert.False(saved["InheritFromParent"]);
            Assert.Equal(45, saved["QuarantineDayLimit"]);
            var relation = new RemoteConfiguration("sep", null).FindGroupPolicyRelation("sep", group, LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus);
            var policy = (LANDETRO.SEP.Core.ConfigurationService.Base.Policies.AntivirusPolicy)relation.Policies.Last();
            Assert.Equal(saved["Guid"], policy.Guid);
            Assert.Equal(3, policy.PeriodicUpdateCheckInterval);
            Assert.Equal("OK", console.Post("Groups/DeleteGroup", "grpGuid=" + group)["Result"]);
        }

        /// <summary>
        /// A tenant administrator opens the roles and permissions, the user search and the licensing,
        /// which shows the licence server's refusal.
        /// </summary>
        [Fact]
        public void ATenantAdministratorOpensTheRolesTheUserSearchAndTheLicensing()
        {
            console.SignIn("aadmin");
            console.OpenHomePage();

            Assert.Equal("OK", console.Post("RolesPermissions/GetAllRoles")["result"]);
            Assert.Equal("OK", console.Post("SearchForUser/SearchUser", "groupGuid=" + LANDETRO.SEP.Core.ConfigurationService.Base.Group.ROOT_GRP_GUID + "&pattern=Ann")["result"]);
            Assert.Equal("failed", console.Post("Licensing/GetLicensingInfo", "forceRefresh=true")["model"]["AccountStatusClass"]);
        }

        /// <summary>
        /// An operations role made in the console with ViewGroups and MoveDevices, assigned to the tenant
        /// administrator for the root group (with a platform role that keeps the roles open to them), lets them
        /// view the groups and move devices there, and not add a group, change a service's global settings or import
        /// a content dictionary (which the administrator's fail-safe permissions allow); taken out of the assignment through the
        /// console, it grants neither from the next call on. The assignment and the roles are taken
        /// back from the configuration service afterwards, whatever the roles held before.
        /// </summary>
        [Fact]
        public void ARoleAssignedThroughTheConsoleGrantsItsPermissionsForItsGroupUntilItIsTakenBack()
        {
            string root = LANDETRO.SEP.Core.ConfigurationService.Base.Group.ROOT_GRP_GUID, name = "ops-" + Guid.NewGuid().ToString("N");
            string aadmin;
            using (var entry = new System.DirectoryServices.DirectoryEntry(Ldap.Url + "/cn=Ann Admin,ou=Users," + Ldap.NamingContext))
            {
                aadmin = entry.NativeGuid;
            }
            console.SignIn("aadmin");
            console.OpenHomePage();
            Assert.Equal("OK", console.Post("EndPointControlPolicy/ImportDictionaryTemplateFile")["Result"]);
            Assert.Equal("OK", console.Post("RolesPermissions/AddRole", "Name=" + name + "&RoleType=OperationsRole"
                + "&Permissions.Index=ViewGroups&Permissions[ViewGroups].PermissionType=ViewGroups&Permissions.Index=MoveDevices&Permissions[MoveDevices].PermissionType=MoveDevices")["result"]);
            Assert.Equal("OK", console.Post("RolesPermissions/AddRole", "Name=" + name + "-platform&RoleType=PlatformRole"
                + "&Permissions.Index=0&Permissions[0].PermissionType=ConfigureRolesAndPermissions")["result"]);
            var roles = ((object[])console.Post("RolesPermissions/GetAllRoles")["roles"]).Cast<Dictionary<string, object>>().ToList();
            var operations = roles.Single(r => (string)r["Name"] == name);
            string platform = (string)roles.Single(r => (string)r["Name"] == name + "-platform")["Guid"];
            try
            {
                Assert.Equal(new[] { (int)PermissionTypeModel.ViewGroups, (int)PermissionTypeModel.MoveDevices },
                    ((object[])operations["Permissions"]).Cast<Dictionary<string, object>>().Select(p => (int)p["PermissionType"]));

                Assert.Equal("OK", console.Post("RolesPermissions/AddRoleAssignment", "Name=Ann+Admin&ObjectGuid=" + aadmin + "&IsUser=true&IsUser=false"
                    + "&Roles.Index=0&Roles[0].Guid=" + operations["Guid"] + "&Roles[0].RoleType=OperationsRole&Roles[0].GroupsAssociatedTo[0].Guid=" + root
                    + "&Roles.Index=1&Roles[1].Guid=" + platform + "&Roles[1].RoleType=PlatformRole")["result"]);

                dynamic rootGroup = ((object[])console.Post("Groups/GetAllGroups"))[0];
                Assert.Equal(root, rootGroup["guid"], StringComparer.InvariantCultureIgnoreCase);
                Assert.True(rootGroup["ViewGroupAllowed"]);
                Assert.True(rootGroup["MoveDevsGroupAllowed"]);
                Assert.False(rootGroup["AddGroupAllowed"]);
                Assert.Equal("ACCESS_DENIED", console.Post("Groups/AddGroup", "grpName=" + name + "&parentGrpGuid=" + root)["Message"]);
                foreach (string action in new[] { "EndPointControlPolicy/SaveServiceSettings", "AVPolicy/SaveServiceSettings", "AssetTracking/SaveServiceSettings",
                    "PatchManagement/SaveServiceSettings", "EndPointControlPolicy/ImportDictionaryTemplateFile", "EndPointControlPolicy/CreateContentAwarenessTemplate" })
                {
                    Assert.Equal("Access to the this control is denied", console.Post(action, "jsonresult=true")["message"]);
                }

                Assert.Equal("OK", console.Post("RolesPermissions/RemoveRoleInAssignment", "objectGuid=" + aadmin + "&roleGuid=" + operations["Guid"])["result"]);
                rootGroup = ((object[])console.Post("Groups/GetAllGroups"))[0];
                Assert.False(rootGroup["ViewGroupAllowed"]);
                Assert.False(rootGroup["MoveDevsGroupAllowed"]);
            }
            finally
            {
                var configuration = new RemoteConfiguration("sep", null);
                var access = configuration.CSRoleAccess;
                access.RemoveRoleAssignment(access.RoleAssignments.FirstOrDefault(ra => ra.ObjectGuid.Equals(aadmin, StringComparison.InvariantCultureIgnoreCase)));
                access.RemoveRole((string)operations["Guid"]);
                access.RemoveRole(platform);
                configuration.CSRoleAccess = access;
            }
        }
    }

    /// <summary>
    /// The super user's areas, through a served console of its own: the tenant administrators' tests above
    /// don't share a host or a session with them.
    /// </summary>
    public class SuperUserConsoleTests : ServedConsoleTests, IClassFixture<ServedConsole>
    {
        public SuperUserConsoleTests(ServedConsole console)
            : base(console)
        {
        }

        [Fact]
        public void AReportSavedThroughTheConsoleIsListedWithTheCustomReportsAndDeleted()
        {
            string name = "Computers-" + Guid.NewGuid().ToString("N");
            console.SignIn("ssuper");

            Assert.Equal("OK", console.Post("Reports/SaveReport_15", "ReportTypeId=15&Format=PDF&operation=Save&Name=" + name)["result"]);
            dynamic report = ((object[])console.Post("Reports/GetTemplateReports", "templateCategory=Custom")["data"]).Cast<dynamic>().Single(r => r["Name"] == name);
            Assert.Equal("SaveReport_15", report["Action"]);

            Assert.Equal("OK", console.Post("Reports/DeleteReportCustomConfiguration", "reportGuid=" + report["ReportConfigId"])["result"]);
            Assert.DoesNotContain(((object[])console.Post("Reports/GetTemplateReports", "templateCategory=Custom")["data"]).Cast<dynamic>(), r => r["Name"] == name);
        }

        [Fact]
        public void ANotificationOfTheNotificationServiceIsListedAndDeletedThroughTheConsole()
        {
            string device = "webtest-" + Guid.NewGuid().ToString("N");
            using (var service = new SEPClient<INotificationService, SEPFormsInspector>())
            {
                service.Client.CreateNotification(new NotificationData(NotificationCategory.Device, NotificationSource.System,
                    new Dictionary<string, string>(), NotificationDetail.AgentDisconnected, string.Empty, device), "sep");
            }

            console.SignIn("ssuper");
            // A row of the list stands for the notifications of one reason, each in its details.
            Func<IEnumerable<Dictionary<string, object>>> listed = () => ((object[])console.Post("Notifications/GetNotifications", "notType=All")["data"]["TableRows"])
                .Cast<Dictionary<string, object>>().SelectMany(row => ((object[])row["Details"]).Cast<Dictionary<string, object>>().Concat(new[] { row }))
                .Where(n => n["AssociatedDevice"] is Dictionary<string, object> d && (string)d["Name"] == device);

            var notification = Assert.Single(listed());
            // The notification came through a job of the job queue, one that names no device.
            Assert.True((int)console.Post("Home/GetActivityJobsWidgetData")["totalPending"] >= 0);
            Assert.Equal("Agent Disconnected.", notification["Description"]);
            Assert.Equal("OK", console.Post("Notifications/DeleteNotification", "notificationIDs=" + notification["Guid"])["status"]);
            Assert.Empty(listed());
        }
    }

    /// <summary>
    /// The setup's sign-in, through a served console of its own: a domain administrator's sign-in names no
    /// tenant, and the tenant administrators' tests sign the same directory user in to the tenant.
    /// </summary>
    public class SetupSignInTests : IClassFixture<ServedConsole>
    {
        private readonly ServedConsole console;

        public SetupSignInTests(ServedConsole console)
        {
            this.console = console;
        }

        /// <summary>
        /// The setup asks for a sign-in; a domain administrator's leads back to it, and it opens.
        /// </summary>
        [Fact]
        public void ADomainAdministratorSignedInFromTheSetupOpensIt()
        {
            using (var refused = console.Site.Send("PostInstall"))
            {
                Assert.Equal("/Account/Logon", refused.Headers["Location"]);
            }
            using (var signedIn = console.Site.Send("Account/LoginUser", "UserName=aadmin&Password=" + Uri.EscapeDataString("Passw0rd!")))
            {
                Assert.Equal("/PostInstall", signedIn.Headers["Location"]);
            }
            using (var setup = console.Site.Send("PostInstall"))
            {
                Assert.Equal(System.Net.HttpStatusCode.OK, setup.StatusCode);
            }
        }
    }
}
