/*
 * Calls the configuration, directory, post-install, licensing and provisioning services, each
 * through SingletonManagement.RemoteFuncCall or RemoteActionCall. Every public method opens a new
 * SEPClient in a using block for a single operation, so no client outlives the call. Most calls
 * use WindowsWithImpersonation and pass the constructor's authenticate callback, and function
 * calls also pass the integer 1. GetTenantNames, the tenant calls and the local database calls
 * pass a null callback instead, and the local database calls authenticate anonymously. Singleton
 * first points WCF client settings at the web application's Settings folder when running inside a
 * request. There is no mock hook here.
 */
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.PostInstall;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.Core.PEU.Base.Proxy;
using LANDETRO.SEP.Core.PostInstall.Base;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class RemotePostInstall
    {
        /// <summary>
        /// Passed to SingletonManagement by the directory, validation, licensing and settings
        /// calls; GetTenantNames, the tenant methods and the local database methods pass null
        /// instead.
        /// </summary>
        private Func<bool> AuthenticateCallback;

        public RemotePostInstall(Func<bool> authenticateCallback)
        {
            this.AuthenticateCallback = authenticateCallback;
        }

        public static RemotePostInstall Singleton(Func<bool> authenticateCallback)
        {
            //this will allow the ASP.NET 4.0 server calls to work
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                // This is skipped outside a request or without a physical root, which leaves the
                // previous settings path in place. The path is set on the type rather than on an
                // instance, so clients created afterwards see the new value.
                WCFEnvironment.ClientSettingsPath = System.IO.Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
            }

            // A new instance per call; nothing is cached.
            return new RemotePostInstall(authenticateCallback);
        }

        public void PersistSettings(PostInstallSettings settings)
        {
            // Reads settings.CompanyName before any remote work, so a null settings object throws
            // a NullReferenceException here, on the caller's thread.
            var callback = new CSTenantCallback(settings.CompanyName);
            SingletonManagement.RemoteActionCall(() =>
            {
                // The only client here built with a tenant callback and an explicit per-call
                // lifetime; SetPostInstall receives the settings object as given.
                using (var client = new SEPClient<LANDETRO.SEP.Core.ConfigurationService.Base.IConfigurationManager, SEPReauthFormsInspector>(callback, Authentication.WindowsWithImpersonation, ClientLifeTime.PerCall))
                {
                    client.Client.SetPostInstall(settings);
                }
            }, AuthenticateCallback);
        }

        public string GetDomainAdminGroupName()
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IDirectoryManagement, SEPReauthFormsInspector>(Authentication.WindowsWithImpersonation))
                {
                    return client.Client.GetDomainAdminGroupName();
                }
            }, AuthenticateCallback, 1);
        }

        public List<Group> GetAllGroupsForUser(string userGuid, string tenantName)
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IDirectoryManagement, SEPReauthFormsInspector>(Authentication.WindowsWithImpersonation))
                {
                    return client.Client.GetAllGroupsForUser(userGuid, tenantName);
                }
            }, AuthenticateCallback, 1);
        }

        /// <summary>
        /// Both the candidate and the other connection strings go to the service unchanged; all
        /// checking happens remotely and its ConnectionStringResult is returned as is.
        /// </summary>
        public ConnectionStringResult ValidateDbConnectionString(DbConString dbConStr, DbConString[] otherConStrings)
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IPostInstall, SEPReauthFormsInspector>(Authentication.WindowsWithImpersonation))
                {
                    return client.Client.ValidateDbConnectionString(dbConStr, otherConStrings);
                }
            }, AuthenticateCallback, 1);
        }

        public SEPProxyTestResult CheckInternetConnection(SEPProxySettings proxySettings)
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IPostInstall, SEPReauthFormsInspector>(Authentication.WindowsWithImpersonation))
                {
                    return client.Client.CheckInternetConnection(proxySettings);
                }
            }, AuthenticateCallback, 1);
        }

        /// <summary>
        /// Converts the proxy settings first, then returns true only when the ValidateUser code is
        /// ReturnCode.Success; any other code gives false.
        /// </summary>
        public bool ConnectToUnicorn(string username, string security, SEPProxySettings proxySettings)
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<ILicensingInfo, SEPReauthFormsInspector>(Authentication.WindowsWithImpersonation))
                {
                    return client.Client.ValidateUser(username, security, ConvertProxySettings(proxySettings)).Code == ReturnCode.Success;
                }
            }, AuthenticateCallback, 1);
        }

        public bool RegisterWithUnicorn(string username, string security, string tenantName, SEPProxySettings proxySettings)
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<ILicensingInfo, SEPReauthFormsInspector>(Authentication.WindowsWithImpersonation))
                {
                    // Waits on the asynchronous ValidateUserAsync through Result, so the calling
                    // thread blocks until it completes and a failed task surfaces as an
                    // AggregateException. Only ReturnCode.Success yields true.
                    return client.Client.ValidateUserAsync(username, security, tenantName, ConvertProxySettings(proxySettings)).Result.Code == ReturnCode.Success;
                }
            }, AuthenticateCallback, 1);
        }

        public string GetDomainBiosName()
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IPostInstall, SEPReauthFormsInspector>(Authentication.WindowsWithImpersonation))
                {
                    return client.Client.GetDomainBiosName();
                }
            }, AuthenticateCallback, 1);
        }

        public string[] GetTenantNames()
        {
            // ToArray copies whatever sequence the service returns into a new string array.
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IProvisioning, SEPReauthFormsInspector>(Authentication.WindowsWithImpersonation))
                {
                    return client.Client.GetTenantNames();
                }
            }, null, 1).ToArray();
        }

        /// <summary>
        /// Calls SetupLocalDb on the post-install service
        /// </summary>
        /// <returns>the result reported by the service</returns>
        public bool SetupLocalDb()
        {
            // Anonymous authentication and no authenticate callback; DeleteLocalDb and
            // RestartLocalDb below follow the same pattern and return the service's boolean
            // unchanged.
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IPostInstall, SEPReauthFormsInspector>(Authentication.Anonymous))
                {
                    return client.Client.SetupLocalDb();
                }
            }, null, 1);
        }

        public bool DeleteLocalDb()
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IPostInstall, SEPReauthFormsInspector>(Authentication.Anonymous))
                {
                    return client.Client.DeleteLocalDb();
                }
            }, null, 1);
        }

        public bool RestartLocalDb()
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IPostInstall, SEPReauthFormsInspector>(Authentication.Anonymous))
                {
                    return client.Client.RestartLocalDb();
                }
            }, null, 1);
        }

        /// <summary>
        /// A typed provisioning fault is caught and rethrown as a new fault that keeps the same
        /// detail and uses the detail's Message as its reason text. The original stack trace is not
        /// carried over, and other exceptions pass through untouched.
        /// </summary>
        public void AddTenant(string tenantName)
        {
            SingletonManagement.RemoteActionCall(() =>
            {
                try
                {
                    using (var client = new SEPClient<IProvisioning, SEPReauthFormsInspector>(Authentication.WindowsWithImpersonation))
                    {
                        client.Client.AddTenant(tenantName);
                    }
                }
                catch (System.ServiceModel.FaultException<SEPProvisioningException> ex)
                {
                    throw new System.ServiceModel.FaultException<SEPProvisioningException>(ex.Detail, ex.Detail.Message);
                }
            }, null);
        }

        /// <summary>
        /// Same fault rewrapping as AddTenant; removeDirectoryStructure is forwarded unchanged.
        /// </summary>
        public void DeleteTenant(string tenantName, bool removeDirectoryStructure)
        {
            SingletonManagement.RemoteActionCall(() =>
            {
                try
                {
                    using (var client = new SEPClient<IProvisioning, SEPReauthFormsInspector>(Authentication.WindowsWithImpersonation))
                    {
                        client.Client.DeleteTenant(tenantName, removeDirectoryStructure);
                    }
                }
                catch (System.ServiceModel.FaultException<SEPProvisioningException> ex)
                {
                    throw new System.ServiceModel.FaultException<SEPProvisioningException>(ex.Detail, ex.Detail.Message);
                }
            }, null);
        }

        /// <summary>
        /// Maps UI proxy settings to the licensing service's shape and returns null for null input.
        /// RequiresAuth is true only when both username and password are non-empty, and UseProxy
        /// only when an address is set. For example, an address, a username and an empty password
        /// give UseProxy true and RequiresAuth false, with the username still copied.
        /// </summary>
        private LicensingProxySettings ConvertProxySettings(SEPProxySettings proxySettings)
        {
            LicensingProxySettings sepProxySettings = null;
            if (proxySettings != null)
            {
                sepProxySettings = new LicensingProxySettings();
                sepProxySettings.Password = proxySettings.ProxyPassword;
                sepProxySettings.RequiresAuth = !string.IsNullOrEmpty(proxySettings.ProxyUsername) && !string.IsNullOrEmpty(proxySettings.ProxyPassword);
                sepProxySettings.ServerAddress = proxySettings.ProxyServerAddress;
                sepProxySettings.ServerPort = proxySettings.ProxyPort;
                sepProxySettings.UseProxy = !string.IsNullOrEmpty(proxySettings.ProxyServerAddress);
                sepProxySettings.Username = proxySettings.ProxyUsername;
            }
            return sepProxySettings;
        }

        /// <summary>
        /// Asks the directory service for the members of one group within the named tenant, with
        /// the same impersonation and callback as GetAllGroupsForUser.
        /// </summary>
        public List<User> GetAllUsersInGroup(string groupGuid, string tenantName)
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IDirectoryManagement, SEPReauthFormsInspector>(Authentication.WindowsWithImpersonation))
                {
                    return client.Client.GetAllUsersInGroup(groupGuid, tenantName);
                }
            }, AuthenticateCallback, 1);
        }
    }
}
