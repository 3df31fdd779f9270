/*
 * Unit checks that run console pieces in process without a web host. They cover page models'
 * resource text, links built by AjaxHelper and routed back through the table from
 * Route.RegisterRoutes, the per-user sign-in limit, the shipped agents repository settings file,
 * and a patch policy model converted and converted back by PatchMgmtHelper. The routing tests pass
 * a URL to the route table through a minimal HttpContextBase. Its request exposes only the
 * app-relative path and an empty PathInfo, which is all RouteCollection.GetRouteData reads here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Models.Account;
using LANDETRO.SEP.UI.Models.Group.Policies;
using Xunit;

namespace WebConsole.Tests
{
    public class ConsoleTests
    {
        [Fact]
        public void PageModelsReadTheirTextFromTheConsoleResources()
        {
            var model = new LogonModel();

            Assert.Equal("Title", model.H_Title);
            Assert.Equal("Login Button", model.LoginButton);
            Assert.Equal("Copyright", model.Copyright);
        }

        [Theory]
        [InlineData("Acme", "Devices", "GetAll")]
        [InlineData("", "Account", "Logon")]
        public void LinksBuiltInsideAPageRouteBackToTheSameTenantControllerAndAction(string company, string controller, string action)
        {
            // The page route carries only the company value, so any tenant in the built link must
            // come from there.
            var pageRoute = new RouteData();
            pageRoute.Values["company"] = company;
            var ajax = new AjaxHelper(new ViewContext { RouteData = pageRoute }, new ViewDataContainer());

            // The built link goes straight into the route table, so the test passes only if
            // routing maps it back to the same company, controller and action.
            string url = ajax.GetRelativePathToAction(controller, action);
            RouteData data = Routes().GetRouteData(new Context(url));

            // Route values are objects, so company is compared through ToString; the empty company
            // of the second row must also come back as "".
            Assert.Equal(company, data.Values["company"].ToString());
            Assert.Equal(controller, data.Values["controller"]);
            Assert.Equal(action, data.Values["action"]);
        }

        [Theory]
        [InlineData("~/Acme", "Acme")]
        [InlineData("~/", "")]
        public void ATenantRootAndTheConsoleRootOpenTheHomePage(string url, string company)
        {
            // Routing reads a path without its leading "~/", so "~/Acme" is matched as "Acme" and
            // "~/" as "", and the defaults supply Home and Index.
            RouteData data = Routes().GetRouteData(new Context(url));

            Assert.Equal(company, data.Values["company"].ToString());
            Assert.Equal("Home", data.Values["controller"]);
            Assert.Equal("Index", data.Values["action"]);
        }

        [Fact]
        public void SignInAttemptsAreRefusedPastTenForOneUser()
        {
            // A new user name keeps attempts recorded under other names out of this count.
            string user = "user-" + Guid.NewGuid();
            for (int i = 0; i < 10; i++)
            {
                // Each attempt comes from a different address, so the limit is counted per user:
                // the first ten calls report that the limit is not passed.
                Assert.False(LoginThresholdHelper.AddAndCheckInValidValidRequest(user, "ip-" + Guid.NewGuid()));
            }

            // The eleventh attempt for the same user passes the limit.
            Assert.True(LoginThresholdHelper.AddAndCheckInValidValidRequest(user, "ip-" + Guid.NewGuid()));
            // A user with no earlier attempts is still under the limit.
            Assert.False(LoginThresholdHelper.AddAndCheckInValidValidRequest("user-" + Guid.NewGuid(), "ip-" + Guid.NewGuid()));
        }

        [Fact]
        public void TheShippedAgentsRepositorySettingsPointAtTheLocalHostAndTheSiteFolder()
        {
            var settings = new AgentsRepositorySettings();
            // The base directory is both where the settings file is read from and the site folder
            // passed to Load, so LocalPath is expected to start with it.
            string site = AppDomain.CurrentDomain.BaseDirectory;

            settings.Load(Path.Combine(site, "Settings", "AgentsRepository.xml"), site);

            Assert.StartsWith("http://127.0.0.1:", settings.ServerAddress);
            Assert.EndsWith("/", settings.ServerAddress);
            Assert.StartsWith(site, settings.LocalPath);
        }

        [Fact]
        public void APatchPolicyScheduledInTheMidnightHourKeepsItsTimesThroughTheConsolesModel()
        {
            // Every list member gets an empty list; only the two midnight-hour times are under
            // test.
            var model = new PatchMgmtModel
            {
                Time = "00:30",
                ImmediateScanTime = "00:00",
                WeeklyDaysOfWeek = new List<DayOfWeekEnumModel>(),
                Vendors = new List<VendorModel>(),
                AlertEmailRecipients = new List<string>(),
                DigestEmailRecipients = new List<string>()
            };

            // The model is converted to the policy form and back, and both times must keep their
            // "00:..." values through the trip.
            PatchMgmtModel shown = PatchMgmtHelper.GetModel(PatchMgmtHelper.ConvertModel(model));

            Assert.Equal("00:30", shown.Time);
            Assert.Equal("00:00", shown.ImmediateScanTime);
        }

        /// <summary>
        /// A new collection on each call keeps registrations from being added twice to the same
        /// table.
        /// </summary>
        private static RouteCollection Routes()
        {
            var routes = new RouteCollection();
            LANDETRO.SEP.UI.Web.Route.RegisterRoutes(routes);
            return routes;
        }

        private class ViewDataContainer : IViewDataContainer
        {
            public ViewDataDictionary ViewData { get; set; } = new ViewDataDictionary();
        }

        private class Context : HttpContextBase
        {
            private readonly Request request;
            public Context(string url) { request = new Request(url); }
            public override HttpRequestBase Request { get { return request; } }
        }

        private class Request : HttpRequestBase
        {
            private readonly string url;
            public Request(string url) { this.url = url; }
            public override string AppRelativeCurrentExecutionFilePath { get { return url; } }
            /// <summary>
            /// Routing joins this path with PathInfo, so an empty PathInfo leaves the whole URL in
            /// AppRelativeCurrentExecutionFilePath.
            /// </summary>
            public override string PathInfo { get { return string.Empty; } }
        }
    }
}
