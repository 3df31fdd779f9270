using System.Web;
using System.Web.Routing;
using LANDETRO.SEP.UI.Models.Account;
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
        [InlineData("~/Acme/Devices/GetAll", "Acme", "Devices", "GetAll")]
        [InlineData("~/Acme", "Acme", "Home", "Index")]
        [InlineData("~/Account/Logon", "", "Account", "Logon")]
        [InlineData("~/", "", "Home", "Index")]
        public void RoutesGiveCompanyControllerAndAction(string url, string company, string controller, string action)
        {
            var routes = new RouteCollection();
            LANDETRO.SEP.UI.Web.Route.RegisterRoutes(routes);

            RouteData data = routes.GetRouteData(new RequestContext(url));

            Assert.NotNull(data);
            Assert.Equal(company, data.Values["company"].ToString());
            Assert.Equal(controller, data.Values["controller"]);
            Assert.Equal(action, data.Values["action"]);
        }

        private class RequestContext : HttpContextBase
        {
            private readonly Request request;
            public RequestContext(string url) { request = new Request(url); }
            public override HttpRequestBase Request { get { return request; } }
        }

        private class Request : HttpRequestBase
        {
            private readonly string url;
            public Request(string url) { this.url = url; }
            public override string AppRelativeCurrentExecutionFilePath { get { return url; } }
            public override string PathInfo { get { return string.Empty; } }
        }
    }
}
