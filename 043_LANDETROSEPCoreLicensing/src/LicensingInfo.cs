/*
 * Keeps license accounts in step with a remote accounts API, records device usage per tenant and
 * service, and enforces each service's device limit by switching devices' licensed flags in the
 * configuration service. Init loads the account and usage stores and starts background loops that
 * record usage, post changed counts, refresh license data and tokens, and check the machine clock;
 * every loop exits once the shared StopEvent is set. Public entry points resolve the tenant
 * through ValidateTenantName: in single-account mode every tenant maps to the account stored under
 * the empty name. Changes to one account run under account.Lock, and device licensing changes run
 * under the configuration service's write lock. Init must run before any other member, because
 * Accounts, Usage and StopEvent are only assigned there.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Threading.Tasks;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base.Data;
using Unicorn.AccountsApi.Client;
using Unicorn.AccountsApi.Client.Helpers;
using Unicorn.AccountsApi.Client.Interfaces;
using Unicorn.AccountsApi.Client.Models;
using Unicorn.AccountsApi.Client.Models.Dto;
using IConfiguration = Unicorn.AccountsApi.Client.Helpers.IConfiguration;

namespace LANDETRO.SEP.Core.Licensing
{
    /// <summary>
    /// Service implementation of <see cref="ILicensingInfo"/>.
    /// </summary>
    public partial class LicensingInfo : WCFServiceBase, ILicensingInfo
    {        
        /// <summary>
        /// Backing field for ConfServ. It stays null until the property is first read, and UnInit
        /// disposes the client only when one was created.
        /// </summary>
        CsClient confServ;

        /// <summary>
        /// Gets and Sets the <see cref="RefreshTokensTask"/> object.
        /// </summary>
        Task RefreshTokensTask { get; set; }

        /// <summary>
        /// Gets and Sets the <see cref="ProcessTask"/> object.
        /// </summary>
        Task ProcessTask { get; set; }

        /// <summary>
        /// Gets and Sets the <see cref="RecordUsageProcessTask"/> object.
        /// </summary>
        Task RecordUsageProcessTask { get; set; }

        /// <summary>
        /// Gets and Sets the <see cref="ValidateTimeTask"/> object.
        /// </summary>
        Task ValidateTimeTask { get; set; }

        /// <summary>
        /// Indicates Unicorn environment used
        /// </summary>
        IConfiguration UnicornConfiguration { get; set; }

        /// <summary>
        /// Configuration service
        /// </summary>
        CsClient ConfServ
        {
            get
            {
                // The client is created on first access and then shared by the request handlers
                // and by every background loop.
                if (confServ == null)
                {
                    confServ = new CsClient("", true);
                }
                return confServ;
            }
        }

        /// <summary>
        /// Account store used throughout: per-tenant accounts, the TenantsHaveOwnAccount mode flag
        /// and the last recorded machine time. Loaded once in Init.
        /// </summary>
        internal AccountsSettings Accounts { get; set; }
        /// <summary>
        /// Device counts keyed by tenant, service and host type. RecordUsage writes the current
        /// counts, and SendTenantUsage reads only the changed ones and saves whatever it posted.
        /// </summary>
        internal DeviceUsage Usage { get; set; }

        /// <summary>
        /// Gets and Sets the stop event used by all the background tasks.
        /// </summary>
        internal ManualResetEvent StopEvent { get; set; }

        /// <see cref="WCFServiceBase.Init(string)"/>
        public override bool Init(string configDir)
        {
            try
            {
                // Created before any task starts, because each loop polls it. Once it is set,
                // their WaitOne calls return true and they leave their loops.
                StopEvent = new ManualResetEvent(false);
                // Every accounts API client built later receives this configuration. A null value
                // is logged as the production environment.
                UnicornConfiguration = Config.UnicornConfiguration;
                Debug("Unicorn Environment: {0}", UnicornConfiguration == null ? "Production" : "Non-Production");
                // The data folder and trace category are assigned before the stores below are
                // loaded.
                Config.DataFolder = configDir;
                Config.TraceCategory = "LicensingInfo";
                Accounts = AccountsSettings.Load();
                DebugVerbose("LRT: {0}", Accounts.LastRecordedTime.TimeOfDay);
                Debug("TenantsHaveOwnAccount: {0}", Accounts.TenantsHaveOwnAccount);
                Usage = DeviceUsage.Load();

                // send license info on service start
                Task.Factory.StartNew(() => {
                    // give it some time as there might be other services like BM starting first
                    if (!StopEvent.WaitOne(new TimeSpan(0, 2, 0), false))
                        UpdateLicenseInformationAsync(null, null, false).Wait();
                }, TaskCreationOptions.LongRunning);

                // background process to periodically send license usage
                ProcessTask = Task.Factory.StartNew(() => { Process(); }, TaskCreationOptions.LongRunning);

                // background process to record license usage
                RecordUsageProcessTask = Task.Factory.StartNew(() => { RecordUsageProcess(); },
                    TaskCreationOptions.LongRunning);

                // background process to periodically refresh tokens
                RefreshTokensTask = Task.Factory.StartNew(() => { RefreshTokensProcess(); }, TaskCreationOptions.LongRunning);

                // Besides the machine time loop, Init starts a one-off license refresh. It waits
                // two minutes unless stopping is signalled and passes fromBackroundProcess false,
                // so a failure there does not start failed-connection handling. Only the four loop
                // tasks are kept in properties for UnInit to wait on.
                ValidateTimeTask = Task.Factory.StartNew(() => { ValidateMachineTimeProcess(); }, TaskCreationOptions.LongRunning);

                // Verify assembly files signiture
                Task.Factory.StartNew(() =>
                {
                    // Random.Next has an exclusive upper bound, so the one-off check starts 5 to
                    // 59 minutes after Init. This task is not stored, so UnInit does not wait for
                    // it and StopEvent does not cut the delay short.
                    var delayMinutes = new Random().Next(5, 60);
                    Debug("Starting signiture test in : {0} minutes", delayMinutes);
                    Task.Delay(delayMinutes * 1000 * 60).Wait();
                    Debug("Start signiture test");
                    // The paths are decrypted at run time. Each file must pass the Authenticode
                    // check and carry a certificate whose serial number, issuer and subject all
                    // equal the decrypted expected values.
                    foreach (var file in new[] {
                    Crypto.DecryptStringAES(SecureStrings.FileLicensing),
                    Crypto.DecryptStringAES(SecureStrings.FileLicensingBase),
                    Crypto.DecryptStringAES(SecureStrings.FilePEU),
                    Crypto.DecryptStringAES(SecureStrings.FileConfigurationService),
                    Crypto.DecryptStringAES(SecureStrings.FileConfigurationServiceBase),
                    Crypto.DecryptStringAES(SecureStrings.FileConfigurationServiceClient),
                    Crypto.DecryptStringAES(SecureStrings.FileUnicornAccountsApiClient),
                })
                    {
                        // Existence is only logged. A missing file still goes to the signature
                        // check below.
                        Debug("Checking '{0}'. Exists: {1}", file, System.IO.File.Exists(file));
                        if (!AuthenticodeTools.IsTrusted(file))
                        {
                            // The first file that fails ends the whole process with exit code 0,
                            // so no later file is checked.
                            Debug("Signiture failed for '{0}'", file);
                            // Don't remove the next log entry. This is a text that LANDETRO Sentinel is looking for 
                            // in its support tool for correct detection of the system's problem.
                            base.Debug(Crypto.DecryptStringAES(SecureStrings.LogShutdownService));
                            // Environment.Exit terminates the process, so the return after it is
                            // not reached.
                            Environment.Exit(0);
                            return;
                        }

                        var cert = AuthenticodeTools.GetDigitalCertificate(file);
                        // All three comparisons are exact, case-sensitive string equality. A
                        // mismatch in any one of them ends the process.
                        if (cert.SerialNumber != Crypto.DecryptStringAES(SecureStrings.CertSerialNumber) ||
                            cert.Issuer != Crypto.DecryptStringAES(SecureStrings.CertIssuer) ||
                            cert.Subject != Crypto.DecryptStringAES(SecureStrings.CertSubject))
                        {
                            Debug("Incorrect Signiture details for '{0}'", file);
                            // Don't remove the next log entry. This is a text that LANDETRO Sentinel is looking for 
                            // in its support tool for correct detection of the system's problem.
                            base.Debug(Crypto.DecryptStringAES(SecureStrings.LogShutdownService));
                            Environment.Exit(0);
                            return;
                        }
                    }

                    // Reached only when every listed file passed both checks.
                    Debug("Signiture tested successful");
                });

                // The base initialisation runs after all tasks have started, and its result
                // becomes the result of this method.
                return base.Init(configDir);
            }
            catch (Exception e)
            {
                // An exception from loading the stores arrives here before any task has started,
                // and Init then reports failure.
                Debug("Error: Failed to initialize module. " + e.ToString());
                return false;
            }
        }

        /// <see cref="WCFServiceBase.UnInit"/>
        public override void UnInit()
        {
            // stop our specific threads or tasks
            if (StopEvent != null)
            {
                // Setting the event wakes every loop at once, whether it is sleeping in WaitOne or
                // between items, where WaitOne(0) now returns true.
                StopEvent.Set();

                // wait max 7 seconds
                if (Task.WaitAll(new[] { ProcessTask, RecordUsageProcessTask, RefreshTokensTask, ValidateTimeTask },
                    new TimeSpan(0, 0, 7)))
                {
                    Debug("All tasks stopped gracefully.");
                }
                else
                {
                    Debug("Warning: Not all tasks stopped gracefully");
                }
            }

            // Errors from disposing are swallowed so that shutdown goes on to base.UnInit.
            try
            {
                if (confServ != null)
                {
                    confServ.Dispose();
                    Usage.Dispose();
                }
            }
            catch { }

            base.UnInit();
        }

        /// <see cref="ILicensingInfo.S2U"/>
        public bool S2U()
        {
            // Returns the stored mode flag: true when each tenant has its own account, false when
            // one account serves all tenants.
            Debug("TenantHaveOwnAccount: {0}", Accounts.TenantsHaveOwnAccount);
            return Accounts.TenantsHaveOwnAccount;
        }

        /// <see cref="ILicensingInfo.Z1s"/>
        public void Z1s()
        {
            DebugVerbose("Start ScanUsage()");
            // Fire-and-forget: the method returns before counting begins, and RecordUsage catches
            // and logs its own errors, so the caller sees no result and no failure.
            Task.Run(() => RecordUsage());
        }

        /// <see cref="ILicensingInfo.Gk5"/>
        [PrincipalPermission(SecurityAction.Demand, Role = "DomainAdministrator")]
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public ReturnResult Gk5(string userName, string password, LicensingProxySettings proxySettings)
        {
            var ret = new ReturnResult { Code = ReturnCode.Success };

            Debug(">> ValidateCredentialsAsync. userName: [{0}]", userName);
            // The client gets a freshly generated client ID for the empty tenant name. Nothing is
            // stored here; the registration response is only converted into a ReturnResult.
            var accountApiClient = new AccountsApiClient(Accounts.RetrieveOrGenerateClientId(string.Empty, true),
             "ONG", null, UnicornConfiguration);
            try
            {
                // The call blocks on the task. The first Result is the awaited response, and the
                // second is that response's result object.
                ret = Convertors.ToReturnResult(accountApiClient.RegisterProductAndAuthorizeAsync(userName,
                    password).Result.Result);
            }
            catch (Exception ex)
            {
                // Any exception becomes GeneralFailure carrying the exception message.
                Debug("ValidateCredentialsAsync: Failed with [{0}]", ex.ToString());
                ret.Code = ReturnCode.GeneralFailure;
                ret.ErrorMessage = ex.Message;
            }

            Debug("<< ValidateCredentialsAsync. Result: [{0}]", ret.Code.ToString());
            return ret;
        }

        /// <see cref="ILicensingInfo.fQ9"/>
        [PrincipalPermission(SecurityAction.Demand, Role = "DomainAdministrator")]
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public async Task<ReturnResult> fQ9(string userName, string password, string tenantName,
            LicensingProxySettings proxySettings)
        {
            // A new client ID is generated for the given tenant, and the proxy is taken from the
            // parameter rather than from stored settings. A null parameter turns the proxy off.
            var accountApiClient = new AccountsApiClient(Accounts.RetrieveOrGenerateClientId(tenantName, true), "ONG", null, UnicornConfiguration);

            // overwrite settings root proxy settings with the input parameter proxy settings
            // after ILicensingInfo.ValidateCredentialsAsync has been called in the wizard.
            try
            {
                if (proxySettings != null)
                {
                    accountApiClient.Configuration.UseProxy = proxySettings.UseProxy;
                    accountApiClient.Configuration.ProxyRequiresAuth = proxySettings.RequiresAuth;
                    accountApiClient.Configuration.ProxyServerAddress = proxySettings.ServerAddress;
                    accountApiClient.Configuration.ProxyServerPort = proxySettings.ServerPort;
                    accountApiClient.Configuration.ProxyUserName = proxySettings.Username;
                    accountApiClient.Configuration.ProxyPassword = proxySettings.Password;
                }
                else
                {
                    accountApiClient.Configuration.UseProxy = false;
                }
            }
            catch (Exception ex)
            {
                // A failure while applying the proxy is only logged, and validation goes on with
                // the client configured as far as it got.
                Debug("Error: Failed to set internet proxy settings. {0}", ex.Message);
            }

            // ValidateUserAsync stores the account and loads its licenses when registration
            // succeeds.
            return await ValidateUserAsync(userName, password, accountApiClient, tenantName);
        }

        /// <see cref="ILicensingInfo.fQ9"/>
        public async Task<ReturnResult> fQ9(string userName, string password)
        {
            // The tenant comes from the caller's identity and, in single-account mode, is the
            // empty name. The proxy comes from stored settings through GetAccountAPI, with a newly
            // generated client ID.
            var tenantName = ValidateTenantName(null);
            var accountApiClient = GetAccountAPI(tenantName, true);
            var result = await ValidateUserAsync(userName, password, accountApiClient, tenantName);

            return result;
        }

        /// <see cref="ILicensingInfo.Njf"/>
        [PrincipalPermission(SecurityAction.Demand, Role = "DomainAdministrator")]
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public async Task<ReturnResult> Njf(ServiceCode serviceCode)
        {
            // The result stays Success when the service is already present, so a repeated call
            // only logs a warning.
            var ret = new ReturnResult { Code = ReturnCode.Success };
            var tenantName = ValidateTenantName(null);

            Debug(">> RegisterService. service: {0}, tenantName: '{1}'", serviceCode, tenantName);
            // Outcomes: no tenant gives TenantNameMissing, no stored account gives ContactSupport,
            // a rejected request gives the converted API result, and an exception gives
            // GeneralFailure.
            if (tenantName != null)
            {
                var account = Accounts.Get(tenantName);
                if (account != null)
                {
                    if (account.Services.FirstOrDefault(s => s.Code == serviceCode) == null)
                    {
                        // Requests a registration change for the service, starting now in UTC,
                        // with the account's current authorization token.
                        var accountApiClient = GetAccountAPI(tenantName);
                        var request = new ModifyRegistrationRequest
                            {
                                AuthorizationToken = account.AuthorizationToken,
                                ModificationCode = Convertors.ToUnicornModificationCode(serviceCode),
                                StartDate = DateTime.UtcNow
                            };

                        try
                        {
                            var response = await accountApiClient.ModifyRegistrationAsync(request);
                            if (response.Result.IsSuccess)
                            {
                                // The service list is checked again under the account lock. The
                                // first check ran before the await, so a concurrent call may
                                // already have added the same service.
                                lock (account.Lock)
                                {
                                    if (account.Services.FirstOrDefault(s => s.Code == serviceCode) == null)
                                    {
                                        // The array is replaced rather than changed in place, so
                                        // readers that still hold the old array are not affected.
                                        // The account is then saved, and an evaluation-started
                                        // notification is sent for the tenant.
                                        var l = new List<ServiceDetails>(account.Services);
                                        l.Add(Helper.CreateDummyLicense(serviceCode));
                                        account.Services = l.ToArray();
                                        Accounts.Update(account);
                                        Debug("  Successfully added service");
                                        Helper.SendNotification(NotificationCategory.Information,
                                            Helper.GetCommonTemplateData(serviceCode), NotificationDetail.EvaluationStarted, tenantName);
                                    }
                                }
                            }
                            else
                            {
                                ret = Convertors.ToReturnResult(response.Result);
                            }
                        }
                        catch (Exception ex)
                        {
                            ret.Code = ReturnCode.GeneralFailure;
                            ret.ErrorMessage = ex.Message;
                        }
                    }
                    else
                    {
                        Debug("Warning: A license already exists for this service.");
                    }
                }
                else
                {
                    // A tenant name was found but no stored account matches it.
                    ret.Code = ReturnCode.ContactSupport;
                }
            }
            else
            {
                ret.Code = ReturnCode.TenantNameMissing;
            }

            Debug("<< RegisterService. {0}", ret.ToString());
            return ret;
        }

        /// <see cref="ILicensingInfo.cR8"/>
        public async Task<AccountInfo> cR8(bool forceRefresh)
        {
            // Outcomes: Success with licenses, AuthorizationFailed when a forced refresh removed
            // the account, ContactSupport when no account is stored, TenantNameMissing, or
            // GeneralFailure on an exception.
            var ret = new AccountInfo();

            try
            {
                // In single-account mode this returns the empty name even when the caller has no
                // identity.
                var tenantName = ValidateTenantName(null);

                Debug(">> GetLicenseInfo. tenantName: '{0}', forceRefresh: {1}", tenantName, forceRefresh);
                if (tenantName != null)
                {
                    var account = Accounts.Get(tenantName);
                    if (account != null)
                    {
                        // After a forced refresh the account may have been removed, for example
                        // when billing is disabled. It is read again, and a missing account is
                        // reported as AuthorizationFailed.
                        if (forceRefresh)
                        {
                            // update license information
                            await Task.Run(() => UpdateLicenseInformationAsync(tenantName, null, false).Wait());

                            //after license refresh get the account again
                            account = Accounts.Get(ValidateTenantName(tenantName));
                        }

                        // This second null check matters only after a forced refresh, because the
                        // first read was not null.
                        if (account != null)
                        {
                            ret.Code = ReturnCode.Success;
                            ret.TenantsHaveOwnAccount = Accounts.TenantsHaveOwnAccount;
                            ret.UserName = account.Username;
                            // DateTime.MaxValue marks an account with no ongoing connection
                            // failure. Only a real failure start date is copied to the result.
                            if (account.FailedConnectUnicornStartDate != DateTime.MaxValue)
                                ret.FailedToConnectWithLANDETRO = account.FailedConnectUnicornStartDate;

                            // Each stored service is converted to a license entry, so the result
                            // lists exactly the account's services.
                            ret.Licenses = account.Services.Select(serv => Convertors.ToLicenseInfo(serv)).ToArray();
                        }
                        else
                        {
                            ret.Code = ReturnCode.AuthorizationFailed;
                        }
                    }
                    else
                    {
                        ret.Code = ReturnCode.ContactSupport;
                        ret.ErrorMessage = "Incorrect License. Please reach out to LANDETRO Support for further information.";
                    }
                }
                else
                {
                    ret.Code = ReturnCode.TenantNameMissing;
                }
            }
            catch (Exception ex)
            {
                ret.Code = ReturnCode.GeneralFailure;
                ret.ErrorMessage = ex.Message;
            }

            Debug("<< GetLicenseInfo. {0}", ret.ToString());
            return ret;
        }

        /// <see cref="ILicensingInfo.X54"/>
        public async Task<ShoppingCart> X54()
        {
            // The result carries a purchase URL on success; otherwise it carries one of the codes
            // set below.
            var ret = new ShoppingCart();
            var tenantName = ValidateTenantName(null);

            Debug(">> GetShoppingCartURL. tenantName: '{0}'", tenantName);
            if (tenantName != null)
            {
                var account = Accounts.Get(tenantName);
                if (account != null)
                {
                    var accountApiClient = GetAccountAPI(tenantName);
                    try
                    {
                        // The account's current authorization token identifies the registration
                        // whose purchase page is requested.
                        var response = await accountApiClient.GetPurchaseUrlAsync(new GetPurchaseUrlRequest
                            {
                                AuthorizationToken = account.AuthorizationToken
                            });
                        if (response.Result.IsSuccess)
                        {
                            // An invalid URL string makes the Uri constructor throw, and the catch
                            // below turns that into GeneralFailure.
                            ret.PurchaseUrl = new Uri(response.PurchaseUrl);
                        }
                        else
                        {
                            // On an API failure the whole result is replaced by one built from the
                            // converted API result.
                            ret = new ShoppingCart(Convertors.ToReturnResult(response.Result));
                        }
                    }
                    catch (Exception ex)
                    {
                        ret.Code = ReturnCode.GeneralFailure;
                        ret.ErrorMessage = ex.Message;
                    }
                }
                else
                {
                    ret.Code = ReturnCode.ContactSupport;
                }
            }
            else
            {
                ret.Code = ReturnCode.TenantNameMissing;
            }

            Debug("<< GetShoppingCartURL. {0}", ret.ToString());
            return ret;
        }

        /// <see cref="ILicensingInfo.U3s"/>
        public bool U3s(ServiceCode serviceCode, string tenantName)
        {
            // False is the answer for every failure: no tenant, no account, no stored service, or
            // an exception.
            bool ret = false;

            Debug(">> HasValidLicense. service: {0}, tenantName: '{1}'", serviceCode, tenantName);
            try
            {
                // A passed tenant name is kept in per-tenant mode and replaced by the empty name
                // in single-account mode.
                tenantName = ValidateTenantName(tenantName);
                if (tenantName != null)
                {
                    var account = Accounts.Get(tenantName);
                    if (account != null)
                    {
                        // Validity is decided by the converted license for the first stored
                        // service with this code.
                        var serv = account.Services.FirstOrDefault(s => s.Code == serviceCode);
                        if (serv != null)
                            ret = Convertors.ToLicenseInfo(serv).IsValid;
                    }
                    else
                    {
                        Debug("  {0}", ReturnCode.ContactSupport);
                    }
                }
                else
                {
                    Debug("  {0}", ReturnCode.TenantNameMissing);
                }
            }
            catch (Exception e)
            {
                Debug("Error in HasValidLicense: {0}", e.Message);
            }

            Debug("<< HasValidLicense. {0}", ret.ToString());
            return ret;
        }

        /// <see cref="ILicensingInfo.Na2"/>
        public bool Na2(string tenantName)
        {
            // This method defaults to true, so a missing tenant, a missing account or an exception
            // all report that the license should expire. Only a stored account can give false.
            bool ret = true;
            Debug(">> IsForceLicenceToExpire tenantName : {0}", tenantName);
            try
            {
                tenantName = ValidateTenantName(tenantName);
                if (tenantName != null)
                {
                    var account = Accounts.Get(tenantName);
                    if (account != null)
                    {
                        ret = account.ForceLicenseToExpire;
                    }
                    else
                    {
                        Debug("  {0}", ReturnCode.ContactSupport);
                    }
                }
                else
                {
                    Debug("  {0}", ReturnCode.TenantNameMissing);
                }
                Debug("<< IsForceLicenceToExpire. {0}", ret.ToString());
            }
            catch (Exception e)
            {
                Debug("Error in IsForceLicenceToExpire: {0}", e.Message);
            }

            return ret;
        }


        /// <see cref="ILicensingInfo.ymB"/>
        public async Task<ReturnResult> ymB()
        {
            // Both shorter overloads pass nulls: every group, and the caller's own tenant.
            return await ymB(null);
        }

        /// <see cref="ILicensingInfo.ymB"/>
        public async Task<ReturnResult> ymB(string groupGuid)
        {
            return await ymB(groupGuid, null);
        }

        /// <see cref="ILicensingInfo.ymB"/>
        public async Task<ReturnResult> ymB(string groupGuid, string tenantName)
        {
            var ret = new ReturnResult();
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    // A null or empty tenant is resolved from the caller. In single-account mode
                    // that resolves to the empty name again.
                    if (string.IsNullOrEmpty(tenantName))
                        tenantName = ValidateTenantName(null);
                    var account = Accounts.Get(tenantName);
                    if (account != null)
                    {
                        base.Debug("account != null. account.Services.Length: {0}", account.Services.Length);
                        // Overage handling runs for every stored service of the account, limited
                        // to the given group when groupGuid is not null.
                        for (var i = 0; i < account.Services.Length; i++)
                        {
                            HandleOverage(account.Services[i], tenantName, groupGuid);
                        }
                        // Success only means the loop finished. HandleOverage returns no status
                        // for each service.
                        ret.Code = ReturnCode.Success;
                    }
                    else
                    {
                        // No stored account matches the resolved tenant name.
                        ret.Code = ReturnCode.GeneralFailure;
                        ret.ErrorMessage = string.Format(
                            "UpdateDeviceLicenseStatus: Could not find account for the logged in tenant [{0}]", tenantName);
                        Debug("Warn: UpdateDeviceLicenseStatus: Could not find account for the logged in tenant [{0}]",
                            tenantName);
                    }
                }
                catch (Exception ex)
                {
                    ret.Code = ReturnCode.GeneralFailure;
                    ret.ErrorMessage = string.Format("UpdateDeviceLicenseStatus: Failed with [{0}] ", ex.ToString());
                    Debug("Error: UpdateDeviceLicenseStatus: Failed with [{0}] ", ex.ToString());
                }
            });

            return ret;
        }

        /// <see cref="ILicensingInfo.J7t"/>
        public string J7t(string tenantName)
        {
            // The empty string is returned when the tenant cannot be resolved or an exception is
            // caught.
            var ret = string.Empty;

            Debug(">> GetUnicornClientId tenantName : {0}", tenantName);
            try
            {
                tenantName = ValidateTenantName(tenantName);
                if (tenantName != null)
                {
                    // false asks for the stored client ID instead of generating a new one.
                    ret = Accounts.RetrieveOrGenerateClientId(tenantName, false);
                }
                else
                {
                    Debug("  {0}", ReturnCode.TenantNameMissing);
                }
                Debug("<< GetUnicornClientId. {0}", ret);
            }
            catch (Exception e)
            {
                Debug("Error in GetUnicornClientId: {0}", e.Message);
            }

            return ret;
        }

        /// <summary>
        /// Returns a new instance of a IAccountsApiClient
        /// </summary>
        /// <param name="tenantName">The tenant name that the new client will serve</param>
        /// <param name="newClient">A new Client Id is generated for each new client</param>
        /// <returns></returns>
        internal virtual IAccountsApiClient GetAccountAPI(string tenantName, bool newClient)
        {
            // The client ID comes from the account store, and newClient chooses whether a new one
            // is generated for this tenant.
            var client = new AccountsApiClient(Accounts.RetrieveOrGenerateClientId(tenantName, newClient), "ONG", null, UnicornConfiguration);
            try
            {
                // Proxy settings come from the tenant's own configuration in per-tenant mode, and
                // from the master tenant's configuration otherwise.
                var type = Accounts.TenantsHaveOwnAccount ? tenantName : Helper.GetMasterTenant();
                var settings = ConfServ.GetSettings(type).Settings;
                client.Configuration.UseProxy = settings.UseProxy;
                client.Configuration.ProxyRequiresAuth = settings.ProxyRequiresAuth;
                client.Configuration.ProxyServerAddress = settings.ProxyServerAddress;
                client.Configuration.ProxyServerPort = settings.ProxyServerPort;
                client.Configuration.ProxyUserName = settings.ProxyUserName;
                client.Configuration.ProxyPassword = settings.ProxyPassword;
            }
            catch (Exception ex)
            {
                // If the settings cannot be read or applied, the error is logged and the client is
                // returned with its default proxy configuration.
                Debug("Error: Failed to set internet proxy settings. {0}", ex.Message);
            }

            return client;
        }

        /// <summary>
        /// Uses the tenant's existing client ID, as refresh, usage and overview calls need to.
        /// </summary>
        internal virtual IAccountsApiClient GetAccountAPI(string tenantName)
        {
            return GetAccountAPI(tenantName, false);
        }

        private void RefreshTokensProcess()
        {
            // The first wait and every later wait use the same configured number of seconds.
            var sleepSeconds = Config.StartRefreshTokenAfterXSeconds;

            DebugVerbose("RefreshTokens process to start in {0}", (DateTime.Now.AddSeconds(sleepSeconds)).ToString());
            // Each pass tries every stored account. One account's failure is logged and does not
            // stop the others.
            while (!StopEvent.WaitOne(sleepSeconds * 1000, false))
            {
                DebugVerbose(">> RefreshTokensProcess");
                // One request object is reused, and its client ID and refresh token are
                // overwritten for each account before sending.
                var request = new RefreshAuthorizationRequest();
                foreach (var account in Accounts.ToArray())
                {
                    try
                    {
                        // Stop is checked between accounts, so shutdown waits at most for the
                        // request already in flight.
                        if (StopEvent.WaitOne(0, false))
                            break;

                        var accountApiClient = GetAccountAPI(account.TenantName);
                        request.ClientId = account.ClientId;
                        request.RefreshToken = account.RefreshToken;
                        var response = accountApiClient.RefreshAuthorizationAsync(request);
                        response.Wait();
                        // Both tokens are replaced and saved together, so the stored refresh token
                        // always belongs to the stored authorization token.
                        if (response.Result.Result.IsSuccess)
                        {
                            account.AuthorizationToken = response.Result.AuthorizationToken;
                            account.RefreshToken = response.Result.RefreshToken;
                            Accounts.Update(account);
                            DebugVerbose("  Successfully refreshed token for tenant '{0}'", account.TenantName);
                        }
                        else
                        {
                            Debug("Error: Failed to RefreshTokensProcess() for tenant '{0}'. Error Code: {1}. Message: {2}", account.TenantName, response.Result.Result.Code, response.Result.Result.Message);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug("  Error: General failure in refresh token for tenant '{0}'. {1}", account.TenantName, e.ToString());
                    }
                }

                // The interval is read again, so a changed configuration value applies from the
                // next pass.
                sleepSeconds = Config.StartRefreshTokenAfterXSeconds;
                DebugVerbose("<< RefreshTokensProcess");
            }
        }

        private void Process()
        {
            var sleepSeconds = Config.SendLicenseUsageAfterXSeconds;
            // A negative configured delay is replaced by a random one, giving a first usage scan
            // time to finish.
            if (sleepSeconds < 0)
            {
                //on service startup the PeU may not have finished its first scan so wait a bit more
                sleepSeconds = Helper.GetRandomTimeInSeconds();
            }

            DebugVerbose("Background process to start in {0}", (DateTime.Now.AddSeconds(sleepSeconds)).ToString());
            while (!StopEvent.WaitOne(sleepSeconds * 1000, false))
            {
                DebugVerbose(">> Process");
                try
                {
                    // One cycle: record current counts, post changed counts per tenant, then
                    // refresh license data from the API with fromBackroundProcess true, so
                    // failures start connection-failure tracking.
                    RecordUsage();

                    // send license usage to Unicorn for registration information from each tenant available
                    if (Accounts.TenantsHaveOwnAccount)
                    {
                        // Per-tenant mode: each account posts usage for its own tenant.
                        foreach (var account in Accounts.ToArray())
                        {
                            if (StopEvent.WaitOne(0, false))
                                break;

                            // sends usage for specific tenant
                            SendTenantUsage(account, account.TenantName);
                        }
                    }
                    else
                    {
                        // Single-account mode: the account under the empty name posts usage for
                        // every tenant name found, one request per tenant.
                        var account = Accounts.Get(string.Empty);
                        // send license usage to Unicorn for registration information from master where it belongs to a tenant
                        if (account != null)
                        {
                            var tenantNames = Helper.GetTenantNames();
                            foreach (var tenantName in tenantNames)
                            {
                                if (StopEvent.WaitOne(0, false))
                                    break;
                                // sends usage for for each tenant under MSP true license
                                SendTenantUsage(account, tenantName);
                            }
                        }
                    }

                    // update license information
                    UpdateLicenseInformationAsync(null, null, true).Wait();
                }
                catch (Exception e)
                {
                    // An exception ends the current cycle only; the loop keeps running.
                    Debug("  Error: General failure in Process(). {0}", e.ToString());
                }
                finally
                {
                    // service restarts within a random time frame ranging between the min and max values defined in config
                    sleepSeconds = Helper.GetRandomTimeInSeconds();
                    // The finally block runs on error too, so every next cycle starts after a
                    // fresh random delay.
                    DebugVerbose("<< Process. Starts again on {0}", (DateTime.Now.AddSeconds(sleepSeconds)).ToString());
                }
            }
        }

        /// <summary>
        /// Validates the tenantName against the license account tenantName
        /// </summary>
        /// <param name="tenantName">If null it tries to determine the tenantName from the <see cref="Thread.CurrentPrincipal"/></param>
        /// <returns>The valid tenantName or null if it cannot be determined.</returns>
        private string ValidateTenantName(string tenantName)
        {
            // A null tenant name is taken from the company name of the current identity when that
            // identity is an SEPFormsIdentity; any other identity leaves it null.
            if (tenantName == null)
            {
                // validation based on current wcf user
                var identity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                if (identity != null)
                    tenantName = identity.CompanyName;
            }

            // Per-tenant mode keeps the name as given, but null, empty or whitespace gives null.
            // For example "  " returns null and "Acme" returns "Acme".
            if (Accounts.TenantsHaveOwnAccount)
            {
                if (string.IsNullOrWhiteSpace(tenantName))
                {
                    return null;
                }
            }
            else
            {
                // In single-account mode every input, including null, maps to the empty name under
                // which the single account is stored.
                return string.Empty;
            }

            return tenantName;
        }

        /// <summary>
        /// Records usage thread
        /// </summary>
        private void RecordUsageProcess()
        {
            // The interval is read once, so changing the configuration takes effect only after a
            // restart.
            var waitMillis = Config.ReportUsageProcessIntervalSeconds * 1000;
            while (!StopEvent.WaitOne(waitMillis, false))
            {
                RecordUsage();
            }
        }

        /// <summary>
        /// Calculates usage.
        /// </summary>
        private void RecordUsage()
        {
            Debug(">> RecordUsage");
            try
            {
                //get distinct tenant names from all groups in the DB
                int usedDevices;
                // Tenant names come from the groups in the data store. Stop is checked before each
                // tenant is handled.
                var tenantNames = Helper.GetTenantNames();
                foreach (var tenantName in tenantNames)
                {
                    if (StopEvent.WaitOne(0, false))
                        break;
                    // Every value of ServiceCode is counted, whether or not an account holds a
                    // license for it.
                    foreach (ServiceCode serviceCode in Enum.GetValues(typeof(ServiceCode)))
                    {
                        Debug("RecordUsage() tenantName: {0}, serviceCode: {1}", tenantName, serviceCode);
                        // The configuration service reports how many of this tenant's devices use
                        // the mapped service.
                        usedDevices = ConfServ.GetLicensingInfoForTenant(tenantName).GetDeviceCountForService(Convertors.ToCSService(serviceCode));

                        // Every service except patch management stores its whole count as host
                        // type Unknown.
                        if (serviceCode != ServiceCode.PatchManagement)
                        {
                            Usage.SetCurrentUsage(tenantName, serviceCode, HostType.Unknown, usedDevices);
                        }
                        else
                        {
                            // Patch management splits the count by host type. Devices whose type
                            // is Unknown count as servers, and whatever is not typed stays
                            // Unknown.
                            int deviceCount = usedDevices;
                            int serverDevices = 0;
                            int workstationDevices = 0;
                            // Only devices that are enabled and licensed for the service are
                            // typed, so the total count and the typed devices can come from
                            // different sets.
                            var devices = GetLicensedDevicesForServiceAndTenant(serviceCode, tenantName);
                            if (devices?.Count > 0)
                            {
                                var deviceFriendlyNames = devices.Select(device => device.FriendlyName).ToList();
                                if (deviceFriendlyNames.Count > 0)
                                {
                                    var deviceTypes = Helper.GetDeviceTypes(deviceFriendlyNames, tenantName);
                                    if (deviceTypes?.Count > 0)
                                    {
                                        serverDevices = deviceTypes.Count(deviceType =>
                                            deviceType == DeviceType.WindowsServer || deviceType == DeviceType.Unknown);
                                        workstationDevices = deviceTypes.Count(deviceType => deviceType == DeviceType.WindowsWorkstation);
                                        //Reduce the unknown hosts by the workstation and server device counts
                                        deviceCount -= (serverDevices + workstationDevices);
                                    }
                                }
                            }

                            // All three host types are written even when typing was skipped, so a
                            // count of 0 replaces any earlier split.
                            Usage.SetCurrentUsage(tenantName, serviceCode, HostType.Unknown, deviceCount);
                            Usage.SetCurrentUsage(tenantName, serviceCode, HostType.Server, serverDevices);
                            Usage.SetCurrentUsage(tenantName, serviceCode, HostType.Workstation, workstationDevices);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug("Error: General failure in RecordUsage(). {0}", ex.ToString());
            }
            finally
            {
                Debug("<< RecordUsage");
            }
        }

        /// <summary>
        /// tenantName limits a per-tenant refresh to one account, with names compared ignoring
        /// case; null means every account. licOverview, when given, is used instead of fetching
        /// one.
        /// </summary>
        private async Task UpdateLicenseInformationAsync(string tenantName, GetRegistrationOverviewResponse licOverview, bool fromBackroundProcess)
        {
            if (Accounts.TenantsHaveOwnAccount)
            {
                // Stop is checked before each account, and accounts are updated one after another.
                foreach (var account in Accounts.ToArray())
                {
                    if (StopEvent.WaitOne(0, false))
                        break;

                    // got the licOverview, therefore must be from manually clicking on 'RefreshLicense' link in license page
                    if (tenantName != null && account.TenantName.Equals(tenantName, StringComparison.InvariantCultureIgnoreCase) == false)
                        continue;
                    await UpdateAccountLicInfoAsync(account, licOverview, fromBackroundProcess);
                }
            }
            else
            {
                // Single-account mode ignores tenantName and updates only the account under the
                // empty name.
                var account = Accounts.Get(string.Empty);
                if (account != null)
                {
                    await UpdateAccountLicInfoAsync(account, licOverview, fromBackroundProcess);
                }
            }
        }

        private async Task UpdateAccountLicInfoAsync(UserAccount account, GetRegistrationOverviewResponse licenseOverview, bool fromBackroundProcess)
        {
            Debug("  Update information for tenant '{0}'", account.TenantName);
            try
            {
                // Without a supplied overview, one is fetched with the account's current
                // authorization token.
                if (licenseOverview == null)
                {
                    var accountAPI = GetAccountAPI(account.TenantName);
                    var request = new GetRegistrationOverviewRequest { AuthorizationToken = account.AuthorizationToken };
                    licenseOverview = await accountAPI.GetRegistrationOverviewAsync(request);

                    // Zero licenses together with a billing status cancelled before going live
                    // removes the account from the store.
                    if (licenseOverview.RegistrationOverview.Licenses.Count == 0 &&
                        licenseOverview.RegistrationOverview.BillingStatus ==
                        RegistrationBillingStatus.CancelledBeforeGoingLive)
                    {
                        Accounts.Remove(account.TenantName);
                        Debug(
                            "    Warning: Product Registration has been Cancelled. Licensing information is invalidated. Contact LANDETRO.");
                        // The fetched result is then marked as failed, so the failure branch below
                        // runs instead of the update.
                        licenseOverview.Result.IsSuccess = false;
                    }
                }

                // A successful overview updates the account. A failed one is logged, and only
                // background calls go on to connection-failure handling.
                if (licenseOverview.Result.IsSuccess)
                {
                    UpdateAccountOnLicenseOverviewSuccess(account, licenseOverview, fromBackroundProcess);
                }
                else
                {
                    Debug("Error: Failed to UpdateAccountLicInfo. {0}-{1}", licenseOverview.Result.Code,
                        licenseOverview.Result.Message);
                    if (fromBackroundProcess)
                        HandleFailedConnectionWithUnicorn(account);
                }
            }
            catch (Exception ex)
            {
                // Exceptions, network errors included, follow the same path as a failed result.
                Debug("Error: Failed to UpdateAccountLicInfo. {0}", ex.ToString());
                if (fromBackroundProcess)
                    HandleFailedConnectionWithUnicorn(account);
            }
        }

        private void UpdateAccountOnLicenseOverviewSuccess(UserAccount account, GetRegistrationOverviewResponse licOverview, bool fromBackroundProcess)
        {
            // Everything below runs under the account's lock, the same lock Njf takes when it adds
            // a service.
            lock (account.Lock)
            {
                // A successful overview ends any ongoing connection failure by resetting the start
                // date to the no-failure marker.
                account.FailedConnectUnicornStartDate = DateTime.MaxValue;

                // validate billing status
                if (licOverview.RegistrationOverview.BillingStatus.HasValue &&
                    licOverview.RegistrationOverview.BillingStatus == RegistrationBillingStatus.Disabled)
                {
                    Debug(
                        "    Warning: Product Registration has been Disabled. Licensing information is invalidated. Contact LANDETRO.");
                    // A disabled billing status removes the account and skips the license merge.
                    Accounts.Remove(account.TenantName);
                    return;
                }

                // validate deployment is MSP/TenantHaveOwnAccount
                if (CheckIfLandetroAccountDeploymentSetupChanged(account, licOverview))
                    return;

                // Stored licenses are merged first, then overage is handled against the merged
                // list.
                LoopThroughLicensesForAccount(account, licOverview);
                HandleOverageAndReinstatement(account, fromBackroundProcess);
            }
        }

        private bool CheckIfLandetroAccountDeploymentSetupChanged(UserAccount account, GetRegistrationOverviewResponse licOverview)
        {
            // isMsp is true when the overview reports that the registration is not a managed
            // service provider, and it is compared with the stored per-tenant flag.
            var isMsp = !licOverview.RegistrationOverview.IsManagedServiceProvider;
            if (isMsp != Accounts.TenantsHaveOwnAccount)
            {
                // Stored per-tenant mode while the overview reports a managed service provider:
                // the store is reduced to this one account under the empty name, and processing
                // continues.
                if (Accounts.TenantsHaveOwnAccount && !isMsp)
                {
                    Debug("    ---  Change Deployment to MSP ---");
                    // configuration switch the service to ConfigurationSource=MSPTenant - required on SEP side

                    Accounts.TenantsHaveOwnAccount = isMsp;
                    Accounts.Clear();
                    account.TenantName = string.Empty;
                    Accounts.Add(account);
                    // After the account store has changed, the environment is switched to match.
                    Helper.SwitchToMspEnvironment();
                }
                else
                {
                    Debug(
                        "Error: Invalid deployment change from MSP to TenantsHaveOwnAccount. All LANDETRO Accounts and licenses will be invalidated.");
                    // remove all accounts as this is not allowed at the moment
                    Accounts.TenantsHaveOwnAccount = isMsp;
                    // The reverse change clears every account and returns true, so the caller
                    // stops updating.
                    Accounts.Clear();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Services are only added or updated here and never removed, so a license that is gone
        /// from the overview stays stored.
        /// </summary>
        private void LoopThroughLicensesForAccount(UserAccount account, GetRegistrationOverviewResponse licOverview)
        {
            // go over the product licenses and add them to the Services list
            var licenses = new List<ServiceDetails>(account.Services);
            foreach (var licInfo in licOverview.RegistrationOverview.Licenses)
            {
                // Entries whose product code is "ONG", the same code given to every API client
                // here, are skipped.
                if (licInfo.Product.ProductCode != "ONG")
                { // not needed

                    // get the mapped ServiceCode from License product code 
                    var sCode = Convertors.ToLicenseService(licInfo.Product.ProductCode).Item1;

                    // check if we have this service code in our store
                    var s = account.Services.FirstOrDefault(serv => serv.Code == sCode);
                    // The list copies references to the stored services, so updating an existing
                    // entry also updates the matching element of the new list.
                    if (s == null)
                    {
                        // we don't have this service code - add it
                        s = new ServiceDetails(licInfo.Id)
                            {
                                Code = sCode,
                                License = Convertors.ToLicInfo(licInfo,
                                    licOverview.ServiceDateTime)
                            };
                        licenses.Add(s);
                    }
                    else
                    {
                        // just update the license information
                        s.License = Convertors.ToLicInfo(licInfo, licOverview.ServiceDateTime);
                        // A changed license ID replaces the service's settings with fresh ones
                        // bound to the new ID.
                        if (s.Settings.LicenseId != licInfo.Id)
                        {
                            // an existing service got a new license
                            s.Settings = new TenantSettings(licInfo.Id);
                        }
                    }
                    Debug("    {0}", s.ToString());
                }
            }

            // update the services
            account.Services = licenses.ToArray();
            // The new array replaces the old one and the account is saved, even when nothing
            // changed.
            Accounts.Update(account);
        }

        private void HandleOverageAndReinstatement(UserAccount account, bool fromBackroundProcess)
        {
            // Services are handled in order until stop is signalled.
            for (var i = 0; i < account.Services.Length && !StopEvent.WaitOne(0, false); i++)
            {
                var serv = account.Services[i];

                // send notifications
                if (fromBackroundProcess)
                {
                    var settings = serv.Settings;
                    // Expiry notifications are sent only from background calls. The account is
                    // saved only when the helper returns true.
                    if (Helper.SendLicenseExpiryNotifications(account.TenantName, Convertors.ToLicenseInfo(serv),
                        ref settings))
                    {
                        Accounts.Update(account);
                    }
                }

                // handle overage
                HandleOverage(serv, account.TenantName);
            }
        }

        private void HandleOverage(ServiceDetails serv, string tenantName, string groupGuid = null)
        {
            // The write lock is held for the whole count-and-update, so device flags cannot change
            // between reading and adjusting them.
            using (ConfServ.WriteLock("HandleOverage"))
            {
                // A service whose converted license is not valid is left untouched, and its
                // devices keep their current flags.
                if (!Convertors.ToLicenseInfo(serv).IsValid)
                    return;

                var servCode = Convertors.ToCSService(serv.Code);
                var groups = GetGroupsForTenant(tenantName);
                var unlicensedDevices = new List<Device>();
                var allDevices = new List<Device>();
                if (groupGuid != null)
                {
                    // The group filter compares GUIDs ignoring case, so at most the matching group
                    // is processed.
                    groups = groups.Where(group => group.Guid.Equals(groupGuid, StringComparison.OrdinalIgnoreCase));
                }
                if (groups != null)
                {
                    foreach (var group in groups)
                    {
                        // The unclassified group never counts toward usage.
                        if (group.Guid.Equals(Group.UNCLASSIFIED_GRP_GUID, StringComparison.OrdinalIgnoreCase))
                            continue;

                        var groupsPolicyRelation = ConfServ.Policies[group.TenantName]
                            .FindEffectiveGroupPolicyRelation(group.Guid, servCode);

                        // Groups without an enabled effective policy for the service are skipped,
                        // and so are their devices.
                        if (groupsPolicyRelation == null || !groupsPolicyRelation.Enabled)
                            continue;

                        // get devices per group
                        var allDevs = ConfServ.Devices[group.TenantName].GetDevicesForGroup(group.Guid);
                        foreach (var dev in allDevs)
                        {
                            // Devices already unlicensed are collected separately, but every
                            // device in a counted group still adds to the total.
                            if (!dev.GetStatusForService(servCode).IsLicensed)
                            {
                                unlicensedDevices.Add(dev);
                            }
                        }
                        allDevices.AddRange(allDevs);
                    }
                }

                // The count is compared with the license allowance, and device flags are changed
                // to match.
                HandleOverageDevices(serv, tenantName, allDevices, unlicensedDevices, servCode);
            }
        }

        private void HandleOverageDevices(ServiceDetails serv, string tenantName, IReadOnlyCollection<Device> allDevices,
            IReadOnlyCollection<Device> unlicensedDevices, Service servCode)
        {
            // The total includes devices that are already unlicensed, so overage measures how many
            // must stay unlicensed.
            var actualUsage = allDevices.Count;
            var overage = actualUsage - serv.License.DevicesAllowed;

            Debug("Handle Overage. Tenant: '{0}', Service: {1}, DevicesAllowed: {2}, ActualUsage: {3}, Overage: {4}, Unlicensed: {5}",
                tenantName, serv.Code, serv.License.DevicesAllowed, actualUsage, overage, unlicensedDevices.Count);

            // Example: 10 allowed and 14 devices give an overage of 4. With 1 already unlicensed,
            // 3 more are unlicensed. With 6 unlicensed, 2 get their license back. With exactly 4,
            // nothing changes.
            if (overage > 0)
            {
                if (overage > unlicensedDevices.Count)
                {
                    // The licensed devices registered most recently lose their license first, so
                    // the oldest registrations keep theirs.
                    var newUnlicensedDevices = allDevices.Where(device => device.GetStatusForService(servCode).IsLicensed)
                        .OrderByDescending(device => device.GetStatusForService(servCode).RegisteredDate)
                        .Take(overage - unlicensedDevices.Count);

                    HandleOverageHanleNewUnlicensedDevices(serv, tenantName, newUnlicensedDevices, servCode);
                }
                else if (overage < unlicensedDevices.Count)
                {
                    HandleOverageRemoveUnlicensedDevices(unlicensedDevices, overage, servCode);
                }
            }
            else if (unlicensedDevices.Count > 0)
            {
                // No overage: every unlicensed device in the counted groups gets its license back.
                HandleOverageReinstantiateLicense(unlicensedDevices, servCode);
            }
        }

        private void HandleOverageHanleNewUnlicensedDevices(ServiceDetails serv, string tenantName, IEnumerable<Device> newUnlicensedDevices, Service servCode)
        {
            // grouped updates by tenant
            var devicesByTenant = newUnlicensedDevices.GroupBy(device => device.TenantName).Select(grp => new { TenantName = grp.Key, Devices = grp });
            // Changes are applied per tenant of each device. In single-account mode devices from
            // several tenants can be mixed.
            foreach (var tenantDevices in devicesByTenant)
            {
                var devs = ConfServ.Devices[tenantDevices.TenantName];
                foreach (var device in tenantDevices.Devices)
                {
                    // The flag is changed on the device object and then written into that tenant's
                    // device collection.
                    device.GetStatusForService(servCode).IsLicensed = false;
                    devs.UpdateDevice(device);
                }
                // The changed collection is written back once per tenant.
                ConfServ.SetDevices(tenantDevices.TenantName, devs);

                var deviceNames = string.Join(", ", tenantDevices.Devices.Select(dev => dev.FriendlyName));
                Debug("  The following device(s) have been unlicensed for Tenant: '{0}'", tenantDevices.TenantName);
                Debug("    {0}", deviceNames);

                // Prepare data for notification
                var templateData = Helper.GetCommonTemplateData(serv.Code);
                templateData.Add("[DEVICENAMES]", deviceNames);

                // One critical overage notification listing the device names is sent for each
                // tenant group. It is addressed to the account's tenant, which is the empty name
                // in single-account mode.
                Helper.SendNotification(NotificationCategory.Critical, templateData,
                    NotificationDetail.LicensingOverage, tenantName);
            }
        }

        private void HandleOverageRemoveUnlicensedDevices(IReadOnlyCollection<Device> unlicensedDevices, int overage, Service servCode)
        {
            // The number of devices that get their license back is the unlicensed count minus the
            // overage. Example: 6 unlicensed with an overage of 4 relicenses 2.
            var stillUnlicensedDevices = unlicensedDevices.Count - overage;

            // takes the earliest registered unlicensed devices and grants them the license again.
            var newLicensedDevices = unlicensedDevices.OrderBy(device => device.GetStatusForService(servCode).RegisteredDate).Take(stillUnlicensedDevices);

            // grouped updates by tenant
            var devicesByTenant = newLicensedDevices.GroupBy(device => device.TenantName).Select(grp => new { TenantName = grp.Key, Devices = grp });
            foreach (var tenantDevices in devicesByTenant)
            {
                // Each tenant's device collection is read, updated and written back once per
                // group.
                var devs = ConfServ.GetDevices(tenantDevices.TenantName);
                foreach (var device in tenantDevices.Devices)
                {
                    device.GetStatusForService(servCode).IsLicensed = true;
                    devs.UpdateDevice(device);
                }
                ConfServ.SetDevices(tenantDevices.TenantName, devs);

                Debug("  The following device(s) have their license restored for Tenant: '{0}'", tenantDevices.TenantName);
                var deviceNames = string.Join(", ", tenantDevices.Devices.Select(dev => dev.FriendlyName));
                Debug("    {0}", deviceNames);
            }
        }

        /// <summary>
        /// Every device passed in gets its license back. No notification is sent.
        /// </summary>
        private void HandleOverageReinstantiateLicense(IEnumerable<Device> unlicensedDevices, Service servCode)
        {
            var newUnlicensedDevices = unlicensedDevices;

            // grouped updates by tenant
            var devicesByTenant = newUnlicensedDevices.GroupBy(device => device.TenantName).Select(grp => new { TenantName = grp.Key, Devices = grp });
            foreach (var tenantDevices in devicesByTenant)
            {
                var devs = ConfServ.GetDevices(tenantDevices.TenantName);
                foreach (var device in tenantDevices.Devices)
                {
                    device.GetStatusForService(servCode).IsLicensed = true;
                    devs.UpdateDevice(device);
                }
                ConfServ.SetDevices(tenantDevices.TenantName, devs);

                Debug("  The following device(s) have their license reinstated for Tenant: '{0}'", tenantDevices.TenantName);
                var deviceNames = string.Join(", ", tenantDevices.Devices.Select(dev => dev.FriendlyName));
                Debug("    {0}", deviceNames);
            }
        }

        /// <summary>
        /// Returns a list of groups for a particular tenant name. If TenantsHaveOwnAccount is false, the groups of all tenants are returned.
        /// </summary>
        /// <remarks>This function is created specifically to be overridden in the development code.</remarks>
        /// <param name="tenantName">The tenant name for which to load the list of groups.</param>
        /// <returns>List of groups</returns>
        protected virtual IEnumerable<Group> GetGroupsForTenant(string tenantName)
        {
            // In single-account mode tenantName is ignored and the groups of every tenant are
            // flattened into one sequence.
            var groups = Accounts.TenantsHaveOwnAccount == false
                ? ConfServ.Groups.Values.SelectMany(g => g.Groups)
                : ConfServ.Groups[tenantName].Groups;

            return groups;
        }

        private void ValidateMachineTimeProcess()
        {
            // The check runs every 3900 seconds, and the same value sets the tolerance for forward
            // jumps.
            var WAIT_SECONDS = 3900;
            var firstShot = true;
            while (!StopEvent.WaitOne(WAIT_SECONDS * 1000, false))
            {
                try
                {
                    // The first pass, or any pass with no stored accounts, only records the
                    // current time. This also resets the reference time after a clear.
                    if (firstShot || Accounts.ToArray().Length == 0)
                    {
                        Accounts.LastRecordedTime = DateTime.Now;
                        DebugVerbose("Updating LRT [{0}]", Accounts.LastRecordedTime.TimeOfDay);
                        firstShot = false;
                    }
                    else if (DateTime.Now <= Accounts.LastRecordedTime)
                    {
                        // Any current time not later than the last recorded one counts as the
                        // clock moving back and clears every account.
                        Debug("Error: Either machine time was moved backwards or data was tempered with. All LANDETRO Accounts will be invalidated. DTN [{0}], LRT [{1}]",
                            DateTime.Now.TimeOfDay, Accounts.LastRecordedTime.TimeOfDay);
                        Accounts.Clear();
                    }
                    else if (DateTime.Now.AddSeconds(-WAIT_SECONDS) > Accounts.LastRecordedTime.AddSeconds(WAIT_SECONDS))
                    {
                        // Cleared when now minus 3900 seconds is later than the last time plus
                        // 3900, so more than 7800 seconds apart. Example: last time 10:00:00, now
                        // 12:10:01.
                        Debug("Error: Either machine time was moved forward or data was tempered with. All LANDETRO Accounts will be invalidated. DTN [{0}], LRT [{1}]",
                            DateTime.Now.TimeOfDay, Accounts.LastRecordedTime.TimeOfDay);
                        Accounts.Clear();
                    }
                    else
                    {
                        // Within tolerance the reference time moves forward to now.
                        Accounts.LastRecordedTime = DateTime.Now;
                        DebugVerbose("Machine time validated, using [{0}]", Accounts.LastRecordedTime.TimeOfDay);
                    }
                }
                catch (Exception e)
                {
                    Debug("Error: Failed to ValidateMachineTime. {0}", e.Message);
                }
            }
        }

        private void AddUsage(ParameterCollection parameters, string tenantName, ServiceCode serviceCode, HostType hostType)
        {
            Debug("AddUsage() tenantName: {0}, serviceCode: {1}, hostType: {2}", tenantName, serviceCode, hostType);

            // A negative value means the count has not changed since it was last posted; zero or
            // more is a new count to send.
            var deviceCount = Usage.GetCurrentIfChanged(tenantName, serviceCode, hostType);

            if (deviceCount >= 0)
            {
                Debug("AddUsage() used devices count changed. deviceCount: {0}", deviceCount);
                // The parameter key encodes both the service and the host type, and
                // SendTenantUsage decodes it after a successful post.
                parameters.Add(Convertors.ToUnicornService(serviceCode, hostType), deviceCount.ToString());
            }
            else
            {
                Debug("AddUsage() used devices count didn't change.");
            }
        }

        private void SendTenantUsage(UserAccount account, string tenantName)
        {
            DebugVerbose("SendTenantUsage() account.TenantName [{0}]", account != null ? account.TenantName : "not available");
            int deviceCount;
            // The client uses the stored client ID. The request uses the account's token, client
            // ID and product instance ID with the tenant name as group ID.
            var accountAPI = GetAccountAPI(tenantName);
            var request = new PostSingleUsageRequest
                {
                    AuthorizationToken = account.AuthorizationToken,
                    Usage = new Usage
                        {
                            ClientId = account.ClientId,
                            GroupId = tenantName,
                            ProductInstanceId = account.ProductInstanceId,
                            UsageDate = DateTime.UtcNow,
                            UsageParameters = new ParameterCollection(),
                            Version = Config.LicenseVersion
                        }
                };
            // Only services stored on the account are reported. Patch management adds one entry
            // for each of three host types.
            foreach (var serv in account.Services)
            {
                if (serv.Code != ServiceCode.PatchManagement)
                {
                    AddUsage(request.Usage.UsageParameters, tenantName, serv.Code, HostType.Unknown);
                }
                else
                {
                    AddUsage(request.Usage.UsageParameters, tenantName, serv.Code, HostType.Server);
                    AddUsage(request.Usage.UsageParameters, tenantName, serv.Code, HostType.Workstation);
                    AddUsage(request.Usage.UsageParameters, tenantName, serv.Code, HostType.Unknown);
                }
            }

            //Zero usage for all services for that tenant.
            if (request.Usage.UsageParameters.Count == 0)
            {
                // Nothing changed for any service, so no request is sent.
                DebugVerbose("SendTenantUsage() No usage to report for tenant: '{0}'", tenantName);
                return;
            }

            try
            {
                var response = accountAPI.PostSingleUsageAsync(request);
                response.Wait();
                // Only after a successful post is each sent value reported and saved as last
                // usage. After a failure the saved values are left as they were.
                if (response.Result.Result.IsSuccess)
                {
                    foreach (var pair in request.Usage.UsageParameters)
                    {
                        // The value was written as an integer string in AddUsage, so parsing gives
                        // back the same count.
                        deviceCount = int.Parse(pair.Value);
                        Tuple<ServiceCode, HostType> serviceCodeHostTypeTuple = Convertors.ToLicenseService(pair.Key);
                        var serviceCode = serviceCodeHostTypeTuple.Item1;
                        var hostType = serviceCodeHostTypeTuple.Item2;
                        UsageReport.Report(tenantName, serviceCode, hostType, deviceCount);
                        Usage.SaveLastUsage(tenantName, serviceCode, hostType, deviceCount);
                        DebugVerbose("SendTenantUsage() Saving just sent report. tenantName: {0}, serviceCode: {1}, hostType: {2}, deviceCount: {3}", tenantName, serviceCode, hostType, deviceCount);
                    }
                }
                else
                {
                    // The API rejected the post. It is only logged, and the same change is read
                    // again on the next call.
                    Debug("SendTenantUsage() Failed to PostSingleUsage. {0}-{1}", response.Result.Result.Code, response.Result.Result.Message);
                }
            }
            catch (Exception ex)
            {
                Debug("SendTenantUsage() Failed to PostSingleUsage. {0}", ex.ToString());
            }
        }

        private List<Device> GetLicensedDevicesForServiceAndTenant(ServiceCode serviceCode, string tenant)
        {
            // Returns devices in the tenant's groups that have an enabled effective policy and are
            // both enabled and licensed for the service.
            var servCode = Convertors.ToCSService(serviceCode);
            var retDevices = new List<Device>();
            try
            {
                var tenantgroups = ConfServ.GetGroups(tenant);
                // A missing or empty group list gives an empty result, not null.
                if (tenantgroups != null && tenantgroups.Groups != null && tenantgroups.Groups.Count > 0)
                {
                    foreach (var group in tenantgroups.Groups)
                    {
                        if (group.Guid.Equals(Group.UNCLASSIFIED_GRP_GUID, StringComparison.OrdinalIgnoreCase))
                            continue;

                        var groupsPolicyRelation = ConfServ.Policies[tenant]
                            .FindEffectiveGroupPolicyRelation(group.Guid, servCode);

                        if (groupsPolicyRelation == null || !groupsPolicyRelation.Enabled)
                            continue;

                        var devs = ConfServ.Devices[group.TenantName].GetDevicesForGroup(group.Guid);
                        foreach (var dev in devs)
                        {
                            // A device must be enabled and licensed for the service to be
                            // included.
                            if (!dev.GetStatusForService(servCode).Enabled || !dev.GetStatusForService(servCode).IsLicensed)
                                continue;

                            retDevices.Add(dev);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception the devices gathered so far are still returned.
                Debug("Warning: Failed to retrieve devices for service [{0}] and tenant [{1}] with [{2}]", servCode.ToString(),
                    tenant, ex.ToString());
            }
            return retDevices;
        }

        private void HandleFailedConnectionWithUnicorn(UserAccount account)
        {
            var templateData = new Dictionary<string, string>(1);
            // The no-failure marker identifies the first failure. A failure that continues sends a
            // critical notice and may remove the account.
            if (account.FailedConnectUnicornStartDate == DateTime.MaxValue)
            {
                Debug("Warning: Failed to connect to LANDETRO for tenant: '{0}'", account.TenantName);
                // The first failure records the start time, saves it and sends a warning
                // notification with that date.
                account.FailedConnectUnicornStartDate = DateTime.Now;
                templateData.Add("[DATE]", account.FailedConnectUnicornStartDate.ToShortDateString());
                Accounts.Update(account);

                Helper.SendNotification(NotificationCategory.Warning, templateData,
                    NotificationDetail.CannotReachLandetroLicensing, account.TenantName);
            }
            else
            {
                Debug("Warning: Failed to connect to LANDETRO for tenant '{0}' since {1}", account.TenantName,
                    account.FailedConnectUnicornStartDate);
                // Later failures keep the first date and send a critical notification for it.
                templateData.Add("[DATE]", account.FailedConnectUnicornStartDate.ToShortDateString());

                Helper.SendNotification(NotificationCategory.Critical, templateData,
                    NotificationDetail.CannotReachLandetroLicensing, account.TenantName);

                // With ForceLicenseToExpire set, a repeated failure removes the account, and
                // credentials must be validated again.
                if (account.ForceLicenseToExpire)
                {
                    Debug("ERROR: Invalidating account due to failure to connect with LANDETRO. Validating credentials required.");
                    Accounts.Remove(account.TenantName);
                }
            }
        }

        private async Task<ReturnResult> ValidateUserAsync(string userName, string password, IAccountsApiClient client, string tenantName)
        {
            // Outcomes: Success after storing the account, AuthorizationFailed for a disabled
            // registration, the converted API result on a rejected call, GeneralFailure on an
            // exception, or TenantNameMissing.
            var ret = new ReturnResult { Code = ReturnCode.Success };

            Debug(">> ValidateUser. userName: {0}, tenantName '{1}'", userName, tenantName);
            if (tenantName != null)
            {
                try
                {
                    // Registration returns the tokens that the overview request and the stored
                    // account use.
                    AuthorizationResponse response = await client.RegisterProductAndAuthorizeAsync(userName, password);
                    if (response.Result.IsSuccess)
                    {
                        //  get the registration info
                        var licOverview = await client.GetRegistrationOverviewAsync(new GetRegistrationOverviewRequest { AuthorizationToken = response.AuthorizationToken });
                        // The overview supplies the product instance ID and the licenses, and it
                        // is passed on so no second fetch is made.
                        if (licOverview.Result.IsSuccess)
                        {
                            // disable registration
                            if (licOverview.RegistrationOverview.BillingStatus.HasValue &&
                                licOverview.RegistrationOverview.BillingStatus.Value ==
                                RegistrationBillingStatus.Disabled)
                            {
                                // A disabled registration returns before anything is stored, even
                                // though authorization succeeded.
                                ret.Code = ReturnCode.AuthorizationFailed;
                                ret.ErrorMessage = "Product registration has been marked as disabled";
                                return ret;
                            }

                            // The account keeps the client's own ID. In single-account mode it is
                            // stored under the empty name, whatever tenant was passed.
                            var account = new UserAccount
                            {
                                AuthorizationToken = response.AuthorizationToken,
                                RefreshToken = response.RefreshToken,
                                ClientId = client.ClientId,
                                ProductInstanceId = licOverview.RegistrationOverview.ProductInstanceId,
                                TenantName = Accounts.TenantsHaveOwnAccount ? tenantName : string.Empty,
                                Username = userName
                            };

                            // The account must be stored before the update, because
                            // UpdateLicenseInformationAsync reads accounts from the store.
                            Accounts.Add(account);

                            // set initial licensing info
                            await UpdateLicenseInformationAsync(tenantName, licOverview, false);
                        }
                        else
                        {
                            // A failed overview leaves nothing stored and returns the converted
                            // overview result.
                            ret = Convertors.ToReturnResult(licOverview.Result);
                        }
                    }
                    else
                    {
                        ret = Convertors.ToReturnResult(response.Result);
                    }
                }
                catch (Exception ex)
                {
                    ret.Code = ReturnCode.GeneralFailure;
                    ret.ErrorMessage = ex.Message;
                }
            }
            else
            {
                ret.Code = ReturnCode.TenantNameMissing;
            }

            Debug("<< ValidateUser. {0}", ret.ToString());
            return ret;
        }

        void Debug(string str)
        {
        }

        void Debug(string str, params object[] para)
        {
        }

        public void DebugVerbose(string str, params object[] para)
        {
        }
    }
}
