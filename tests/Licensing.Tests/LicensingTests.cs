namespace Licensing.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Principal;
    using System.Threading;
    using System.Threading.Tasks;

    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Base;
    using LANDETRO.SEP.Core.Licensing;
    using LANDETRO.SEP.Core.Licensing.Base;
    using Unicorn.AccountsApi.Client.Helpers;
    using Unicorn.AccountsApi.Client.Interfaces;
    using Unicorn.AccountsApi.Client.Models;
    using Unicorn.AccountsApi.Client.Models.Dto;
    using Xunit;

    /// <summary>
    /// The licensing service on its own data folder, called as a user of tenant Acme. No other
    /// service is reachable (the client settings folder is empty), so the calls it makes to the
    /// configuration, provisioning and notification services fail at once, as the service allows.
    /// </summary>
    [Collection("Licensing")]
    public class LicensingTests : IDisposable
    {
        private const string Tenant = "Acme";
        private readonly string folder;
        private readonly IPrincipal previous = Thread.CurrentPrincipal;

        public LicensingTests()
        {
            folder = Path.Combine(Path.GetTempPath(), "licensing-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            WCFEnvironment.ClientSettingsPath = folder;
            Thread.CurrentPrincipal = new GenericPrincipal(new SEPFormsIdentity("operator", string.Empty, Tenant), new string[0]);
        }

        public void Dispose()
        {
            Thread.CurrentPrincipal = previous;
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// With the accounts service client of this build (the licence server is not here), a
        /// registration is refused as a failed authorization carrying the server's message, nothing
        /// is stored, and the licence query then finds no licence: the account query asks to contact
        /// support, and no service has a valid licence.
        /// </summary>
        [Fact]
        public async Task RegistrationIsRefusedAndNoLicenceFollows()
        {
            var service = new LicensingInfo();
            Assert.True(service.Init(folder));
            try
            {
                ILicensingInfo licensing = service;

                ReturnResult registration = await licensing.ValidateUserAsync("admin@acme.test", "secret");
                Assert.Equal(ReturnCode.AuthorizationFailed, registration.Code);
                Assert.Contains("refused", registration.ErrorMessage);

                ReturnResult withProxy = licensing.ValidateUser("admin@acme.test", "secret", new LicensingProxySettings());
                Assert.Equal(ReturnCode.AuthorizationFailed, withProxy.Code);

                AccountInfo account = await licensing.GetAccountInfoAsync(true);
                Assert.Equal(ReturnCode.ContactSupport, account.Code);
                Assert.Empty(account.Licenses);
                Assert.False(licensing.IsValidLicense(ServiceCode.PatchManagement, Tenant));
                Assert.False(File.Exists(Path.Combine(folder, "AccountsSettings.xml")));
            }
            finally
            {
                service.UnInit();
            }
        }

        /// <summary>
        /// Published as the host publishes it and called by the system account: a
        /// registration comes back refused as a failed authorization, and the licence query finds
        /// no valid licence for tenant Acme.
        /// </summary>
        [Fact]
        public void PublishedServiceAnswersWithTheRefusal()
        {
            using (var services = new Services())
            {
                services.Start(Tuple.Create(typeof(LicensingInfo), typeof(ILicensingInfo)));
                using (var client = new LANDETRO.SEP.WCF.Client.SEPClient<ILicensingInfo, LANDETRO.SEP.WCF.Client.SEPFormsInspector>(Authentication.System))
                {
                    ReturnResult registration = client.Client.ValidateUser("admin@acme.test", "secret", null);
                    Assert.Equal(ReturnCode.AuthorizationFailed, registration.Code);
                    Assert.Contains("refused", registration.ErrorMessage);
                    Assert.False(client.Client.IsValidLicense(ServiceCode.PatchManagement, Tenant));
                }
            }
        }

        /// <summary>
        /// The licence refresh: the caller's account is read again from the server, so a licence the
        /// server now lists as cancelled is no longer valid (until then the stored answer holds).
        /// </summary>
        [Fact]
        public async Task ResetReadsTheAccountAgain()
        {
            var server = PaidServer();
            var service = new LicensingWith(server);
            Assert.True(service.Init(folder));
            try
            {
                ILicensingInfo licensing = service;
                Assert.Equal(ReturnCode.Success, (await licensing.ValidateUserAsync("admin@acme.test", "secret")).Code);
                server.Licence.BillingStatus = RegistrationBillingStatus.Cancelled;
                Assert.True(licensing.IsValidLicense(ServiceCode.PatchManagement, Tenant));
                licensing.ResetAccountInfo();
                Assert.False(licensing.IsValidLicense(ServiceCode.PatchManagement, Tenant));
            }
            finally
            {
                service.UnInit();
            }
        }

        /// <summary>
        /// No failed connection for the caller's account after the server answered, one once the
        /// account has failed to reach the server.
        /// </summary>
        [Fact]
        public async Task FailedConnectionIsTold()
        {
            var service = new LicensingWith(PaidServer());
            Assert.True(service.Init(folder));
            try
            {
                ILicensingInfo licensing = service;
                Assert.Equal(ReturnCode.Success, (await licensing.ValidateUserAsync("admin@acme.test", "secret")).Code);
                Assert.False(licensing.IsFailedToConnectWithLANDETRO());
                service.Accounts.Get(Tenant).FailedConnectUnicornStartDate = DateTime.Now;
                Assert.True(licensing.IsFailedToConnectWithLANDETRO());
            }
            finally
            {
                service.UnInit();
            }
        }

        /// <summary>
        /// A server that accepts the registration and lists a paid licence of patch management.
        /// </summary>
        private static AnsweringServer PaidServer()
        {
            return new AnsweringServer { Licence = new License { Id = 7, Product = new Product { ProductCode = ServiceCode.PatchManagement.ToString() }, BillingStatus = RegistrationBillingStatus.Paid, DeviceCount = 25, StartDate = DateTime.Now.AddDays(-10), EndDate = DateTime.Now.AddDays(300) } };
        }

        /// <summary>
        /// A caller whose tenant can't be told is refused before the server is asked.
        /// </summary>
        [Fact]
        public async Task CallerWithoutTenantIsRefused()
        {
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("someone"), new string[0]);
            var service = new LicensingInfo();
            Assert.True(service.Init(folder));
            try
            {
                ILicensingInfo licensing = service;
                Assert.Equal(ReturnCode.TenantNameMissing, (await licensing.ValidateUserAsync("admin@acme.test", "secret")).Code);
                Assert.Equal(ReturnCode.TenantNameMissing, (await licensing.GetAccountInfoAsync(false)).Code);
            }
            finally
            {
                service.UnInit();
            }
        }

        /// <summary>
        /// The facades' licence check and the embedded licence status: with the licence server
        /// refusing, no tenant has an account, so its trial counts as expired and its licence is not valid.
        /// </summary>
        [Fact]
        public void TrialCountsAsExpiredWhileTheServerRefuses()
        {
            var service = new LicensingInfo();
            Assert.True(service.Init(folder));
            try
            {
                ILicensingInfo licensing = service;
                Assert.True(licensing.IsTrialExpired(Tenant));
                Assert.False(licensing.IsValidEmbeddedLicenses(Tenant));
            }
            finally
            {
                service.UnInit();
            }
        }

        /// <summary>
        /// The console's purchase link: without an account there is no cart, and asking for a
        /// service's cart answers a cart, registering nothing.
        /// </summary>
        [Fact]
        public async Task NoCartWhileTheServerRefuses()
        {
            var service = new LicensingInfo();
            Assert.True(service.Init(folder));
            try
            {
                ILicensingInfo licensing = service;
                ShoppingCart cart = await licensing.GetSubscriptionManagementCartUrlAsync();
                Assert.Equal(ReturnCode.ContactSupport, cart.Code);
                Assert.Null(cart.PurchaseUrl);
                Assert.Equal(ReturnCode.ContactSupport, Assert.IsType<ShoppingCart>(await licensing.GetShoppingCartUrlAsync(ServiceCode.Antivirus)).Code);
                Assert.False(licensing.IsValidLicense(ServiceCode.Antivirus, Tenant));
            }
            finally
            {
                service.UnInit();
            }
        }

        /// <summary>
        /// The console's evaluation start for a service: refused without an account, and no licence follows.
        /// </summary>
        [Fact]
        public async Task ServiceRegistrationIsRefusedWhileTheServerRefuses()
        {
            Thread.CurrentPrincipal = new GenericPrincipal(new SEPFormsIdentity("operator", string.Empty, Tenant), new[] { "DomainAdministrator" });
            var service = new LicensingInfo();
            Assert.True(service.Init(folder));
            try
            {
                ILicensingInfo licensing = service;
                Assert.Equal(ReturnCode.ContactSupport, (await licensing.RegisterServiceAsync(ServiceCode.PatchManagement)).Code);
                Assert.False(licensing.IsValidLicense(ServiceCode.PatchManagement, Tenant));
            }
            finally
            {
                service.UnInit();
            }
        }

        /// <summary>
        /// The agent settings' licensing update for the agent's tenant: the server is asked again,
        /// the tenant's client id comes back, and no account or licence is stored.
        /// </summary>
        [Fact]
        public void AgentTenantsLicensingUpdateGrantsNothingWhileTheServerRefuses()
        {
            var service = new LicensingInfo();
            Assert.True(service.Init(folder));
            try
            {
                ILicensingInfo licensing = service;
                Assert.Contains("-" + Tenant + "-", licensing.UpdateLicensingInformationBasedOnEvaluationTenantName(Tenant));
                Assert.False(licensing.IsValidLicense(ServiceCode.PatchManagement, Tenant));
                Assert.False(File.Exists(Path.Combine(folder, "AccountsSettings.xml")));
            }
            finally
            {
                service.UnInit();
            }
        }

        public static IEnumerable<object[]> Licences()
        {
            // billing state, trial, expired, days since the end (negative: days left), days in the billing state, valid
            yield return new object[] { RegistrationBillingStatus.Paid, false, false, -200, 0, true };
            yield return new object[] { RegistrationBillingStatus.NotPaid, true, false, -20, 0, true };
            yield return new object[] { RegistrationBillingStatus.NotPaid, false, false, -20, 0, false };
            yield return new object[] { RegistrationBillingStatus.Cancelled, false, false, -20, 0, false };
            yield return new object[] { RegistrationBillingStatus.Paid, false, true, 5, 0, true };
            yield return new object[] { RegistrationBillingStatus.Paid, false, true, 12, 0, false };
            yield return new object[] { RegistrationBillingStatus.OnOverage, false, true, 30, 10, true };
            yield return new object[] { RegistrationBillingStatus.OnOverage, false, true, 30, 11, false };
        }

        /// <summary>
        /// The state the service keeps from the server's answer to a registration: paid, or unpaid
        /// while evaluating, is valid; unpaid or cancelled otherwise is not; an expired licence stays
        /// valid for the grace days after its end (counted on the server's clock), an overage for
        /// its allowed days.
        /// </summary>
        [Theory]
        [MemberData(nameof(Licences))]
        public async Task LicenceStateFollowsTheServersAnswer(RegistrationBillingStatus billing, bool trial, bool expired, int daysSinceEnd, int daysInState, bool valid)
        {
            var now = DateTime.Now;
            var server = new AnsweringServer
            {
                Licence = new License
                {
                    Id = 7,
                    Product = new Product { ProductCode = ServiceCode.PatchManagement.ToString() },
                    IsTrial = trial,
                    IsExpired = expired,
                    BillingStatus = billing,
                    BillingStatusTime = TimeSpan.FromDays(daysInState),
                    DeviceCount = 25,
                    StartDate = now.AddDays(-daysSinceEnd - 365),
                    EndDate = now.AddDays(-daysSinceEnd),
                },
            };
            var service = new LicensingWith(server);
            Assert.True(service.Init(folder));
            try
            {
                ILicensingInfo licensing = service;
                Assert.Equal(ReturnCode.Success, (await licensing.ValidateUserAsync("admin@acme.test", "secret")).Code);

                Assert.Equal(valid, licensing.IsValidLicense(ServiceCode.PatchManagement, Tenant));
                Assert.Equal(valid, licensing.IsValidEmbeddedLicenses(Tenant));
                Assert.False(licensing.IsTrialExpired(Tenant));
                LicenseInfo licence = (await licensing.GetAccountInfoAsync(false)).Licenses.Single();
                Assert.Equal(valid, licence.IsValid);
                Assert.Equal(25, licence.DevicesAllowed);
                Assert.False(licensing.IsValidLicense(ServiceCode.Antivirus, Tenant));
            }
            finally
            {
                service.UnInit();
            }
        }

        /// <summary>
        /// A registration the server marks as disabled is refused and leaves no account.
        /// </summary>
        [Fact]
        public async Task DisabledRegistrationIsRefused()
        {
            var server = new AnsweringServer { Billing = RegistrationBillingStatus.Disabled };
            var service = new LicensingWith(server);
            Assert.True(service.Init(folder));
            try
            {
                ILicensingInfo licensing = service;
                ReturnResult result = await licensing.ValidateUserAsync("admin@acme.test", "secret");
                Assert.Equal(ReturnCode.AuthorizationFailed, result.Code);
                Assert.Equal(ReturnCode.ContactSupport, (await licensing.GetAccountInfoAsync(false)).Code);
            }
            finally
            {
                service.UnInit();
            }
        }

        /// <summary>
        /// The licensing service with the server's answers given by the test.
        /// </summary>
        private sealed class LicensingWith : LicensingInfo
        {
            private readonly IAccountsApiClient server;

            public LicensingWith(IAccountsApiClient server)
            {
                this.server = server;
            }

            internal override IAccountsApiClient GetAccountAPI(string tenantName, bool newClient)
            {
                return server;
            }
        }

        /// <summary>
        /// A server's answers for the rules under test: it accepts the registration and lists one
        /// licence (or none) with the given billing state of the registration.
        /// </summary>
        private sealed class AnsweringServer : IAccountsApiClient
        {
            public License Licence { get; set; }

            public RegistrationBillingStatus? Billing { get; set; }

            public string ClientId => "client-1";

            public IConfiguration Configuration { get; } = new Unicorn.AccountsApi.Client.LicensingService.Model.ConfigurationBase(null, null, 1000);

            public Task<AuthorizationResponse> RegisterProductAndAuthorizeAsync(string userName, string password)
            {
                return Task.FromResult(new AuthorizationResponse { Result = new Result { IsSuccess = true }, AuthorizationToken = "a", RefreshToken = "r" });
            }

            public Task<GetRegistrationOverviewResponse> GetRegistrationOverviewAsync(GetRegistrationOverviewRequest request)
            {
                var overview = new RegistrationOverview { ProductInstanceId = "p-1", BillingStatus = Billing };
                if (Licence != null)
                {
                    overview.Licenses.Add(Licence);
                }

                return Task.FromResult(new GetRegistrationOverviewResponse
                {
                    Result = new Result { IsSuccess = true },
                    RegistrationOverview = overview,
                    ServiceDateTime = DateTime.Now,
                });
            }

            public Task<AuthorizationResponse> RefreshAuthorizationAsync(RefreshAuthorizationRequest request) => throw new NotSupportedException();

            public Task<ResponseBase> ModifyRegistrationAsync(ModifyRegistrationRequest request) => throw new NotSupportedException();

            public Task<GetPurchaseUrlResponse> GetPurchaseUrlAsync(GetPurchaseUrlRequest request) => throw new NotSupportedException();

            public Task<ResponseBase> PostSingleUsageAsync(PostSingleUsageRequest request) => throw new NotSupportedException();
        }
    }
}
