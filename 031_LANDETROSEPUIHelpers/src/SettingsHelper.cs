/*
 * Translates settings-page data between UI models and the configuration service's stored settings,
 * and runs the related remote actions. It covers notification administrators, SMTP, proxy,
 * network-control and platform-update settings, plus SMTP and proxy tests and update queries and
 * installs. Settings reads fetch CSSettings (and, for network control, CSPlatform) from
 * RemoteConfiguration, use an empty Settings when none is stored, and map fields into a model.
 * Saves and deletes go through CallActionSynchronized, which takes a named lock on the
 * configuration service, fetches current settings, changes only the fields the model carries,
 * writes the whole object back, and unlocks. Remote singletons are obtained on each call with the
 * current context's authenticated user.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Base.Proxy;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Models.Settings.Email;
using LANDETRO.SEP.UI.Models.Settings.Notifications;
using LANDETRO.SEP.UI.Models.Settings.NetworkControl;
using LANDETRO.SEP.UI.Models.Settings.PlatformUpdates;
using LANDETRO.SEP.UI.Models.Settings.Proxy;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Static helpers only. The class keeps no state of its own beyond the log category, and uses
    /// LogInfo, LogError and GetString from its base class.
    /// </summary>
    public class SettingsHelper : HelperBase
    {
        /// <summary>
        /// Category tag passed with every LogInfo and LogError call here, so this helper's log
        /// entries can be grouped.
        /// </summary>
        const string CAT = "SettingsHelper";

        /// <summary>
        /// Copies only the name and directory GUID. The email address is left unset here and is
        /// filled in by GetNotificationAdmins from the directory.
        /// </summary>
        public static AdminNotEmailModel Convert(Administrator csObj)
        {
            return new AdminNotEmailModel
            {
                DisplayName = csObj.DisplayName,
                ObjectGuid = csObj.ObjectGuid
            };
        }

        /// <summary>
        /// Reverse mapping. Any EmailAddress on the model is dropped, so saved administrators carry
        /// only a name and a GUID.
        /// </summary>
        public static Administrator Convert(AdminNotEmailModel model)
        {
            return new Administrator
            {
                DisplayName = model.DisplayName,
                ObjectGuid = model.ObjectGuid
            };
        }

        /// <summary>
        /// Maps element by element, keeping order. A null list throws because ForEach is called on
        /// it, and an empty list gives an empty result.
        /// </summary>
        public static List<AdminNotEmailModel> Convert(List<Administrator> csObj)
        {
            List<AdminNotEmailModel> adminsList = new List<AdminNotEmailModel>();

            csObj.ForEach(a => adminsList.Add(Convert(a)));

            return adminsList;
        }

        /// <summary>
        /// Used by SaveNotificationAdmins, so the stored list ends up holding exactly these entries
        /// in this order.
        /// </summary>
        public static List<Administrator> Convert(List<AdminNotEmailModel> model)
        {
            List<Administrator> adminsList = new List<Administrator>();

            model.ForEach(a => adminsList.Add(Convert(a)));

            return adminsList;
        }

        /// <summary>
        /// Builds the administrator list for display by refreshing each stored entry from the
        /// active tenant's directory. A lookup that throws or returns no user leaves the stored
        /// name in place with no email address. Entries whose name is still blank after that are
        /// dropped. Example: stored A (name 'Ann') and B (name ''), where B's lookup throws, gives
        /// only A.
        /// </summary>
        public static List<AdminNotEmailModel> GetNotificationAdmins()
        {
            var result = new List<AdminNotEmailModel>();
            var csSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;

            // An empty Settings stands in when nothing is stored. It is not written back here, so
            // this read never changes the configuration.
            if (csSettings.Settings == null)
            {
                csSettings.Settings = new Core.ConfigurationService.Base.Settings.Settings();
            }

            // Settings is already non-null after the step above. A missing or empty admin list
            // returns an empty list rather than null.
            if (csSettings.Settings != null && csSettings.Settings.NotificationAdmins != null && csSettings.Settings.NotificationAdmins.Count > 0)
            {
                var notificationAdmins = csSettings.Settings.NotificationAdmins;

                notificationAdmins.ForEach(na =>
                {
                    var converted = Convert(na);

                    // Any exception from the directory lookup is swallowed, so one user that
                    // cannot be looked up does not fail the whole list.
                    try
                    {
                        var user = RemoteDirectoryManagement.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                            .GetUser(converted.ObjectGuid, AuthenticationHelper.ActiveTenant);

                        if (user != null)
                        {
                            // Directory values override the stored name, so the list shows the
                            // name the directory currently holds.
                            converted.DisplayName = DirectoryManagerHelper.GetUserDisplayName(user);
                            converted.EmailAddress = user.EmailAddress;
                        }
                    }
                    catch { }

                    if (!string.IsNullOrWhiteSpace(converted.DisplayName))
                    {
                        result.Add(converted);
                    }
                });
            }

            return result;
        }

        #region Notifications Methods

        /// <summary>
        /// Asks the configuration service for a lock on the given context name and returns its
        /// numeric id, which Unlock needs back.
        /// </summary>
        private static long Lock(string context)
        {
            return RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).Lock(context);
        }

        private static void Unlock(long id, string context)
        {
            RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).Unlock(id, context);
        }

        /// <summary>
        /// Runs the action while holding the configuration lock named by name. The value -1 marks
        /// that no lock was taken, so if Lock throws, the finally block skips Unlock. If the action
        /// throws, the lock is still released before the exception propagates. Callers here pass
        /// their own method name, so each operation locks its own context.
        /// </summary>
        private static void CallActionSynchronized(string name, Action action)
        {
            long csLockNumber = -1;

            try
            {
                csLockNumber = Lock(name);
                action();
            }
            finally
            {
                if (csLockNumber != -1)
                {
                    Unlock(csLockNumber, name);
                }
            }
        }

        /// <summary>
        /// Removes the administrator with this GUID from the stored settings under the lock, then
        /// writes the whole settings object back.
        /// </summary>
        public static void DeleteNotificationAdmins(string guid)
        {
            CallActionSynchronized("DeleteNotificationAdmins", () =>
            {
                var csSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;

                if (csSettings.Settings == null)
                {
                    csSettings.Settings = new Core.ConfigurationService.Base.Settings.Settings();
                }

                csSettings.Settings.DeleteAdministrator(guid);
                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings = csSettings;
            });
        }

        /// <summary>
        /// Same locked read-modify-write as DeleteNotificationAdmins, but empties the administrator
        /// list.
        /// </summary>
        public static void ClearNotificationAdmins()
        {
            CallActionSynchronized("ClearNotificationAdmins", () =>
            {
                var csSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;

                if (csSettings.Settings == null)
                {
                    csSettings.Settings = new Core.ConfigurationService.Base.Settings.Settings();
                }

                csSettings.Settings.DeleteAllAdministrators();

                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings = csSettings;
            });
        }

        #endregion

        #region SMTP Methods
        /// <summary>
        /// Maps the stored SMTP security value to the UI enum. Any value other than the three known
        /// ones falls back to NONE, so the UI never receives an unmapped value.
        /// </summary>
        public static SMTPSecurityModel Convert(SMTPSecurity csSec)
        {
            switch (csSec)
            {
                case SMTPSecurity.Tls:
                    {
                        return SMTPSecurityModel.TLS;
                    }
                case SMTPSecurity.None:
                    {
                        return SMTPSecurityModel.NONE;
                    }
                case SMTPSecurity.Ssl:
                    {
                        return SMTPSecurityModel.SSL;
                    }
                default:
                    {
                        return SMTPSecurityModel.NONE;
                    }
            }
        }

        /// <summary>
        /// Inverse of the mapping above. The three known values round-trip exactly, and anything
        /// else becomes None.
        /// </summary>
        public static SMTPSecurity Convert(SMTPSecurityModel modSec)
        {
            switch (modSec)
            {
                case SMTPSecurityModel.TLS:
                    {
                        return SMTPSecurity.Tls;
                    }
                case SMTPSecurityModel.NONE:
                    {
                        return SMTPSecurity.None;
                    }
                case SMTPSecurityModel.SSL:
                    {
                        return SMTPSecurity.Ssl;
                    }
                default:
                    {
                        return SMTPSecurity.None;
                    }
            }
        }

        /// <summary>
        /// Builds the UI model from stored settings. SmtpPassword is not copied, so the stored
        /// password is never placed in the model.
        /// </summary>
        public static SMTPSettingsModel GetSMTPSettings(Settings csSettings)
        {
            SMTPSettingsModel smtpSettings = new SMTPSettingsModel
            {
                RequiresAuth = csSettings.SmtpRequiresAuth,
                ServerAddress = csSettings.SmtpServerAddress,
                ServerPort = csSettings.SmtpServerPort,
                SmtpSecurity = Convert(csSettings.SmtpSecurity),
                UserName = csSettings.SmtpUserName,
                EmailAddress = csSettings.SmtpEmailAddress
            };

            return smtpSettings;
        }
        #endregion

        #region Proxy Functions

        /// <summary>
        /// Same pattern for the proxy fields. ProxyPassword is not copied into the model.
        /// </summary>
        public static ProxySettingsModel GetProxySettings(Settings csSettings)
        {
            ProxySettingsModel proxySettings = new ProxySettingsModel
            {
                UseProxy = csSettings.UseProxy,
                RequiresAuth = csSettings.ProxyRequiresAuth,
                ServerAddress = csSettings.ProxyServerAddress,
                ServerPort = csSettings.ProxyServerPort,
                UserName = csSettings.ProxyUserName
            };

            return proxySettings;
        }

        #endregion

        #region Notifications Public Methods
        /// <summary>
        /// Replaces the stored administrator list wholesale with the converted models. Only names
        /// and GUIDs are saved, and an empty list leaves no administrators.
        /// </summary>
        public static void SaveNotificationAdmins(List<AdminNotEmailModel> adminEmailModelLst)
        {
            CallActionSynchronized("SaveNotificationAdmins", () =>
            {
                var csSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;

                if (csSettings.Settings == null)
                {
                    csSettings.Settings = new Core.ConfigurationService.Base.Settings.Settings();
                }

                csSettings.Settings.NotificationAdmins = Convert(adminEmailModelLst);

                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings = csSettings;
            });
        }
        #endregion

        #region SMTP Public Methods
        /// <summary>
        /// Reads the settings without taking the lock and substitutes an empty Settings when none
        /// is stored. The mapping is done by GetSMTPSettings(Settings).
        /// </summary>
        public static SMTPSettingsModel GetSMTPSettings()
        {
            SMTPSettingsModel smtpSettingsModel = new SMTPSettingsModel();
            var CSSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;

            if (CSSettings.Settings == null)
            {
                CSSettings.Settings = new Core.ConfigurationService.Base.Settings.Settings();
            }

            return GetSMTPSettings(CSSettings.Settings);
        }

        /// <summary>
        /// Overwrites every SMTP field from the model inside the lock, except the password. A null
        /// or empty Password means the value is unchanged and keeps the stored one, because the
        /// read side never sends the stored password out.
        /// </summary>
        public static void SaveSMTPSettings(SMTPSettingsModel smtpSettingsModel)
        {
            CallActionSynchronized("SaveSMTPSettings", () =>
            {
                var CSSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;

                if (CSSettings.Settings == null)
                {
                    CSSettings.Settings = new Core.ConfigurationService.Base.Settings.Settings();
                }

                CSSettings.Settings.SmtpRequiresAuth = smtpSettingsModel.RequiresAuth;
                CSSettings.Settings.SmtpServerAddress = smtpSettingsModel.ServerAddress;
                CSSettings.Settings.SmtpServerPort = smtpSettingsModel.ServerPort;
                CSSettings.Settings.SmtpSecurity = Convert(smtpSettingsModel.SmtpSecurity);
                CSSettings.Settings.SmtpUserName = smtpSettingsModel.UserName;
                if (!string.IsNullOrEmpty(smtpSettingsModel.Password))
                {
                    CSSettings.Settings.SmtpPassword = smtpSettingsModel.Password;
                }
                CSSettings.Settings.SmtpEmailAddress = smtpSettingsModel.EmailAddress;

                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings = CSSettings;
            });
        }

        /// <summary>
        /// Sends a test email with the submitted values instead of the stored ones, and saves
        /// nothing. A missing sender address raises UIInternalException with the
        /// 'SMTPTestFailedNoOrigEmail' key. Every other failure raises 'SMTPTestFailed' after
        /// logging.
        /// </summary>
        public static void TestSMTPSettings(SMTPSettingsModel smtpSettingsModel)
        {
            var rns = RemoteNotificationService.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
            var csSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;

            //If user submits password blank over UI, working around it by replacing it with what's currently saved
            if (csSettings != null && csSettings.Settings != null && string.IsNullOrEmpty(smtpSettingsModel.Password))
            {
                // This writes into the caller's model object, so after the call the caller's model
                // holds the stored password.
                smtpSettingsModel.Password = csSettings.Settings.SmtpPassword;
            }

            //Map Security Param to Boolean
            bool useSSL = false;

            // SubmitTestEmail takes a single flag, so both SSL and TLS become true, and NONE or
            // any other value stays false.
            if (smtpSettingsModel.SmtpSecurity == SMTPSecurityModel.SSL || smtpSettingsModel.SmtpSecurity == SMTPSecurityModel.TLS)
            {
                useSSL = true;
            }

            TestEmailResult testResult = null;

            // The logged-in user's email is passed as the first argument of SubmitTestEmail.
            // Without it, the test is refused before any remote call.
            if (string.IsNullOrWhiteSpace(AuthenticationHelper.LoggedInEmail))
            {
                throw new UIInternalException("SMTPTestFailedNoOrigEmail");
            }
            else
            {
                try
                {

                    LogInfo("Sending test email from: " + AuthenticationHelper.LoggedInEmail, CAT);

                    // Arguments follow the service's positional order: logged-in email, configured
                    // address, server, port, SSL flag, user name, password, auth flag.
                    testResult = rns.SubmitTestEmail(AuthenticationHelper.LoggedInEmail, smtpSettingsModel.EmailAddress, smtpSettingsModel.ServerAddress, smtpSettingsModel.ServerPort, useSSL, smtpSettingsModel.UserName, smtpSettingsModel.Password, smtpSettingsModel.RequiresAuth);

                }
                catch (Exception ex)
                {
                    // The original exception is only logged. Callers get a resource-keyed
                    // UIInternalException instead.
                    LogError(ex, CAT);
                    throw new UIInternalException("SMTPTestFailed");
                }

                // Reached only when SubmitTestEmail returned without throwing. Any result other
                // than Success counts as failure, and its Error value is logged.
                if (testResult.Result != EmailSubmissionResult.Success)
                {
                    LogError("SubmitTestEmail() returned success false Err:" + testResult.Error.ToString(), CAT);
                    throw new UIInternalException("SMTPTestFailed");
                }
                else
                {
                    LogInfo("SubmitTestEmail() returned success", CAT);
                }
            }
        }
        #endregion

        #region Proxy Public Methods

        /// <summary>
        /// Lock-free read like GetSMTPSettings; the mapping is done by GetProxySettings(Settings).
        /// </summary>
        public static ProxySettingsModel GetProxySettings()
        {
            var CSSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;

            if (CSSettings.Settings == null)
            {
                CSSettings.Settings = new Core.ConfigurationService.Base.Settings.Settings();
            }

            ProxySettingsModel proxySettingsModel = new ProxySettingsModel();
            return GetProxySettings(CSSettings.Settings);
        }

        /// <summary>
        /// Writes the proxy fields inside the lock. When RequiresAuth is false, the stored user
        /// name is cleared. The stored password changes only when a non-empty Password is
        /// submitted: it becomes that password if auth is required, or empty otherwise. A blank
        /// Password leaves the stored value as it was.
        /// </summary>
        public static void SaveProxySettings(ProxySettingsModel proxySettingsModel)
        {
            CallActionSynchronized("SaveProxySettings", () =>
            {
                var CSSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;

                if (CSSettings.Settings == null)
                {
                    CSSettings.Settings = new Core.ConfigurationService.Base.Settings.Settings();
                }

                CSSettings.Settings.UseProxy = proxySettingsModel.UseProxy;
                CSSettings.Settings.ProxyServerAddress = proxySettingsModel.ServerAddress;
                CSSettings.Settings.ProxyServerPort = proxySettingsModel.ServerPort;
                CSSettings.Settings.ProxyRequiresAuth = proxySettingsModel.RequiresAuth;
                CSSettings.Settings.ProxyUserName = proxySettingsModel.RequiresAuth ? proxySettingsModel.UserName : string.Empty;
                if (!string.IsNullOrEmpty(proxySettingsModel.Password))
                {
                    CSSettings.Settings.ProxyPassword = proxySettingsModel.RequiresAuth ? proxySettingsModel.Password : string.Empty;
                }

                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings = CSSettings;
            });
        }

        /// <summary>
        /// Tests the submitted proxy values by briefly installing them as the service's settings,
        /// then restoring the previous object. The temporary settings hold only the proxy fields,
        /// and every other field keeps the default of a new Settings.
        /// </summary>
        public static void TestProxySettings(ProxySettingsModel proxySettingsModel, string tenantName)
        {
            CallActionSynchronized("TestProxySettings", () =>
            {
                var csSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;
                // A fresh object is used so the submitted values are never merged into the stored
                // settings.
                var newCsSettings = new Core.ConfigurationService.Base.CSObjects.CSSettings();
                newCsSettings.Settings = new Core.ConfigurationService.Base.Settings.Settings();

                //If user submits password blank over UI, working around it by replacing it with what's currently saved
                if (csSettings != null && csSettings.Settings != null && string.IsNullOrEmpty(proxySettingsModel.Password))
                {
                    // Like TestSMTPSettings, this writes into the caller's model.
                    proxySettingsModel.Password = csSettings.Settings.ProxyPassword;
                }

                newCsSettings.Settings.UseProxy = proxySettingsModel.UseProxy;
                newCsSettings.Settings.ProxyServerAddress = proxySettingsModel.ServerAddress;
                newCsSettings.Settings.ProxyServerPort = proxySettingsModel.ServerPort;
                newCsSettings.Settings.ProxyRequiresAuth = proxySettingsModel.RequiresAuth;
                // Same auth rule as SaveProxySettings, except that the password is always set
                // here. A blank submitted password has already been replaced above with the stored
                // one.
                newCsSettings.Settings.ProxyUserName = proxySettingsModel.RequiresAuth ? proxySettingsModel.UserName : string.Empty;
                newCsSettings.Settings.ProxyPassword = proxySettingsModel.RequiresAuth ? proxySettingsModel.Password : string.Empty;

                var rc = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
                // backup the original setting before set the new setting to CSSettings
                var originalCsSettings = rc.CSSettings;
                // From here until the finally block, the service's settings are the temporary
                // proxy-only object.
                rc.CSSettings = newCsSettings;

                // Test Proxy, we don't want to touch the settings in CSSettings permanently.
                SEPProxyTestResult testResult = null;

                try
                {

                    LogInfo("Sending proxy test from: " + AuthenticationHelper.LoggedInEmail, CAT);

                    // tenantName is passed straight through to the service's test.
                    testResult = rc.TestProxySettings(tenantName);
                }
                catch (Exception ex)
                {
                    // The finally block runs before the exception thrown here leaves the method,
                    // so the original settings are restored on failure as well as on success.
                    LogError(ex, CAT);
                    throw new UIInternalException("ProxySettingsTestFailed");
                }
                finally
                {
                    // once the test has completed, set back the original setting in CSSettings
                    rc.CSSettings = originalCsSettings;
                }

                // A completed test counts as success only when the status is ProxyMatch. Any other
                // status passes DetailedMessage to the UI exception as an extra argument.
                if (testResult.ResultStatus != SEPProxyStatus.ProxyMatch)
                {
                    LogError("TestProxySettings() returned success false Err:" + testResult.DetailedMessage, CAT);
                    throw new UIInternalException("ProxySettingsTestFailed", new string[] { testResult.DetailedMessage });
                }
                else
                {
                    LogInfo("TestProxySettings() returned success", CAT);
                }
            });
        }
        #endregion

        #region Network Control Functions

        /// <summary>
        /// Combines two stored objects into one model: the agent-deployment user name and
        /// controller list from CSSettings, and the controller endpoint fields from CSPlatform.
        /// Every password field is set to null, so no stored password is sent to the UI. The
        /// endpoint protocol is exposed as its integer value.
        /// </summary>
        public static NetworkControlModel GetNetworkControlSettings()
        {
            var CSSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;

            if (CSSettings.Settings == null)
            {
                CSSettings.Settings = new Core.ConfigurationService.Base.Settings.Settings();
            }
            NetworkControlModel networkControlSettingsModel = new NetworkControlModel();
            NetworkControlModel networkModel = GetNetworkModel(CSSettings.Settings);

            CSPlatform csPlatform = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPlatform;
            networkModel.IsControllerEndpointEnabled = csPlatform.ControllerEndpoint.Enabled;
            networkModel.ControllerEndpointProtocol = (int)csPlatform.ControllerEndpoint.Protocol;
            networkModel.ControllerEndpointPort = csPlatform.ControllerEndpoint.Port;
            networkModel.IsControllerEndpointRequiresAuth = csPlatform.ControllerEndpoint.CredentialsRequired;
            networkModel.ControllerEndpointUsername = csPlatform.ControllerEndpoint.UserName;
            networkModel.ControllerEndpointPassword = null;
            // Tells the UI whether the active tenant is the master tenant.
            // SaveNetworkControlSettings does not write this flag back.
            networkModel.IsActiveTenantMaster = AuthenticationHelper.IsActiveTenantMaster;

            return networkModel;
        }

        /// <summary>
        /// Settings.Controllers must not be null, since ConvertControllers iterates it directly.
        /// </summary>
        private static NetworkControlModel GetNetworkModel(Settings settings)
        {
            return new NetworkControlModel
            {
                Username = settings.NetworkControlUserName,
                Password = null,
                Controllers = ConvertControllers(settings.Controllers)
            };
        }

        /// <summary>
        /// Saves in two steps under one lock: first CSSettings, then CSPlatform. A non-null
        /// Controllers list means per-controller credentials are being edited, and a null list
        /// means the agent-deployment account is being edited. Endpoint validation comes after
        /// CSSettings has been written, so an ArgumentException there leaves the first step saved
        /// and the platform step unsaved.
        /// </summary>
        public static void SaveNetworkControlSettings(NetworkControlModel networkControlModel)
        {
            CallActionSynchronized("SaveNetworkControlSettings", () =>
            {
                var csSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;
                if (csSettings.Settings == null)
                {
                    csSettings.Settings = new Core.ConfigurationService.Base.Settings.Settings();
                }
                if (networkControlModel.Controllers != null)
                {

                    // Stored controllers are matched to submitted ones by Guid. Submitted entries
                    // with no stored match are ignored, and stored controllers absent from the
                    // submission are left unchanged, so this never adds or removes controllers.
                    // Example: stored g1 and g2, submitted g2 and g3, updates only g2.
                    foreach (var controller in csSettings.Settings.Controllers)
                    {
                        foreach (var controllerModel in networkControlModel.Controllers)
                        {
                            if (controller.Guid.Equals(controllerModel.Guid))
                            {
                                controller.UseDefaultCredentials = controllerModel.UseDefaultCredentials;
                                controller.ControllerUserName = controllerModel.Username;
                                // A blank password keeps the stored one, as elsewhere in this
                                // helper.
                                if (!string.IsNullOrEmpty(controllerModel.Password))
                                {
                                    controller.ControllerPassword = controllerModel.Password;
                                }
                            }
                        }
                    }
                }
                else
                {
                    csSettings.Settings.NetworkControlUserName = networkControlModel.Username;
                    // Here an explicit flag decides instead of the blank-means-unchanged rule, so
                    // when the flag is set the submitted value is stored even if it is blank or
                    // null.
                    if (networkControlModel.IsAgentDeploymentPasswordChanged)
                    {
                        csSettings.Settings.NetworkControlPassword = networkControlModel.Password;
                    }
                }
                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings = csSettings;

                CSPlatform csPlatform = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPlatform;
                csPlatform.ControllerEndpoint.Enabled = networkControlModel.IsControllerEndpointEnabled;
                // The integer from the model is cast straight to the enum, the reverse of the cast
                // in GetNetworkControlSettings, so values round-trip by number.
                csPlatform.ControllerEndpoint.Protocol = (ControllerEndpointProtocol)networkControlModel.ControllerEndpointProtocol;
                csPlatform.ControllerEndpoint.Port = networkControlModel.ControllerEndpointPort;
                csPlatform.ControllerEndpoint.CredentialsRequired = networkControlModel.IsControllerEndpointRequiresAuth;
                // With auth required, each credential is either replaced by a non-blank submitted
                // value or kept from storage. If both the submitted and the stored value are
                // blank, the save stops with a localized ArgumentException. Example: stored user
                // 'svc' with submitted '' keeps 'svc', while stored '' with submitted '' throws.
                if (networkControlModel.IsControllerEndpointRequiresAuth)
                {
                    if (!string.IsNullOrWhiteSpace(networkControlModel.ControllerEndpointUsername))
                    {
                        csPlatform.ControllerEndpoint.UserName = networkControlModel.ControllerEndpointUsername;
                    }
                    else if (string.IsNullOrWhiteSpace(csPlatform.ControllerEndpoint.UserName))
                    {
                        // The key is built as 'SettingsController_ControllerEndPointUserPwdEmpty'
                        // and resolved to text through GetString.
                        var resourceKey = string.Format("{0}_{1}", "SettingsController", "ControllerEndPointUserPwdEmpty");
                        throw new ArgumentException(GetString(resourceKey));
                    }

                    if (!string.IsNullOrWhiteSpace(networkControlModel.ControllerEndpointPassword))
                    {
                        csPlatform.ControllerEndpoint.Password = networkControlModel.ControllerEndpointPassword;
                    }
                    else if (string.IsNullOrWhiteSpace(csPlatform.ControllerEndpoint.Password))
                    {
                        var resourceKey = string.Format("{0}_{1}", "SettingsController", "ControllerEndPointUserPwdEmpty");
                        throw new ArgumentException(GetString(resourceKey));
                    }
                }
                else
                {
                    // Turning auth off discards both stored endpoint credentials.
                    csPlatform.ControllerEndpoint.UserName = null;
                    csPlatform.ControllerEndpoint.Password = null;
                }
                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPlatform = csPlatform;
            });

        }

        /// <summary>
        /// Maps each stored controller to a UI model in order, leaving the password out. A null
        /// list throws, and an empty list gives an empty result.
        /// </summary>
        public static List<NetworkControlControllerModel> ConvertControllers(List<Controller> controlModel)
        {
            List<NetworkControlControllerModel> controllers = new List<NetworkControlControllerModel>();

            controlModel.ForEach(
                a => controllers.Add(new NetworkControlControllerModel
                {
                    Guid = a.Guid,
                    IP = a.IpAddress,
                    HostName = a.HostName,
                    LastSeen = a.LastSeen,
                    UseDefaultCredentials = a.UseDefaultCredentials,
                    Username = a.ControllerUserName,
                    Password = null
                }));

            return controllers;
        }

        /// <summary>
        /// Same locked read-modify-write as the other deletes. Removal by GUID is done by
        /// Settings.DeleteController.
        /// </summary>
        public static void DeleteController(string ctrlGuid)
        {
            CallActionSynchronized("DeleteController", () =>
            {
                var csSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;

                if (csSettings.Settings == null)
                {
                    csSettings.Settings = new Core.ConfigurationService.Base.Settings.Settings();
                }
                csSettings.Settings.DeleteController(ctrlGuid);
                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings = csSettings;
            });
        }

        #endregion

        #region Platform Updates

        /// <summary>
        /// Lists installed updates with status Installed. When the service returns a null message
        /// or an empty list, Updates is left as the new model had it.
        /// </summary>
        public static PlatformUpdatesModel GetInstalledUpdates()
        {
            var model = new PlatformUpdatesModel();

            var updatesListMessage = RemoteAutoUpdate.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetInstalledUpdates();
            if (updatesListMessage != null && updatesListMessage.Updates != null && updatesListMessage.Updates.Count > 0)
            {
                model.Updates = updatesListMessage.Updates.Select(u => ToPlatformUpdatesUpdateModel(u, UpdateStatusModel.Installed)).ToList();
            }

            return model;
        }

        /// <summary>
        /// Same as GetInstalledUpdates but for available updates, which are marked New.
        /// </summary>
        public static PlatformUpdatesModel GetAvailableUpdates()
        {
            var model = new PlatformUpdatesModel();

            var updatesListMessage = RemoteAutoUpdate.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAvailableUpdates();
            if (updatesListMessage != null && updatesListMessage.Updates != null && updatesListMessage.Updates.Count > 0)
            {
                model.Updates = updatesListMessage.Updates.Select(u => ToPlatformUpdatesUpdateModel(u, UpdateStatusModel.New)).ToList();
            }

            return model;
        }

        /// <summary>
        /// Classification is cast by numeric value, so the service and UI enums must keep matching
        /// member values.
        /// </summary>
        private static PlatformUpdatesUpdateModel ToPlatformUpdatesUpdateModel(Update u, UpdateStatusModel status)
        {
            return new PlatformUpdatesUpdateModel
            {
                Name = u.Name,
                Number = u.Number,
                ReleaseDate = u.ReleaseDate,
                Classification = (UpdateClasificationModel)u.Classification,
                Status = status,
                Description = u.Description,
                Info = u.Info
            };
        }

        /// <summary>
        /// Reports whether the service's manual major upgrade is newer than the installed version
        /// from RegistryHelper. If the service returns no upgrade, the model is returned as
        /// constructed.
        /// </summary>
        public static ManualMajorUpgradeModel GetManualMajorUpgrade()
        {
            ManualMajorUpgradeModel model = new ManualMajorUpgradeModel();
            string currentVersionStr = RegistryHelper.GetVersion();
            var manualMajorUpgrade = RemoteAutoUpdate.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetManualMajorUpgrade();
            if (manualMajorUpgrade != null)
            {
                model.IsUpgradeAvailable = IsManualMajorUpgradeAvailable(currentVersionStr, manualMajorUpgrade.Version);
                model.Info = manualMajorUpgrade.Info;
                model.FolderPath = manualMajorUpgrade.FolderPath;
            }
            return model;
        }

        /// <summary>
        /// Compares using System.Version, which orders versions numerically component by component.
        /// Current '14.3.1' and upgrade '14.3.10' give true, since 10 is greater than 1, and equal
        /// versions give false. A null or empty string on either side gives false, and a string
        /// Version cannot parse makes the constructor throw.
        /// </summary>
        public static bool IsManualMajorUpgradeAvailable(string currentVersionStr, string upgrageVersionStr)
        {
            if (!string.IsNullOrEmpty(upgrageVersionStr) && !string.IsNullOrEmpty(currentVersionStr))
            {
                var upgradeVersion = new Version(upgrageVersionStr);
                var currentVersion = new Version(currentVersionStr);
                if (upgradeVersion > currentVersion)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Starts installation on the service without taking the configuration lock, and returns
        /// nothing.
        /// </summary>
        public static void InstallAvailableUpdates()
        {
            RemoteAutoUpdate.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).InstallAvailableUpdates();
        }

        /// <summary>
        /// Lock-free read; the stored schedule and notification settings are mapped by
        /// GetPlatformUpdatesSettingsModel.
        /// </summary>
        public static PlatformUpdatesSettingsModel GetPlatformUpdatesSettings()
        {
            var CSSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;

            if (CSSettings.Settings == null)
            {
                CSSettings.Settings = new Settings();
            }

            return GetPlatformUpdatesSettingsModel(CSSettings.Settings);
        }

        /// <summary>
        /// Enums are cast by numeric value between the stored and UI types. Schedule, its
        /// DaysOfWeek list and UpdatesNotificationsRecipients are used without null checks, so they
        /// must be non-null. Time is written as two-digit hours and minutes: a TimeSpan of 14:05
        /// becomes '14:05', the form SavePlatformUpdatesSettings parses back.
        /// </summary>
        private static PlatformUpdatesSettingsModel GetPlatformUpdatesSettingsModel(Settings settings)
        {
            PlatformUpdatesSettingsModel platformUpdatesModel = new PlatformUpdatesSettingsModel
            {
                AutoInstall = settings.AutoInstallUpdates,
                InstallMajorUpdates = settings.InstallMajorUpdates,
                Occurrence = (UpdateCheckOccurrenceEnumModel)settings.Schedule.Occurrence,
                DayOfMonth = (DayOfMonthEnumModel)settings.Schedule.DayOfMonth,
                WeeklyDaysOfWeek = settings.Schedule.DaysOfWeek.Select(d => (DayOfWeekEnumModel)d).ToList(),
                MonthlyDayOfWeek = (DayOfWeekEnumModel)settings.Schedule.MonthlyDayOfWeek,
                Time = settings.Schedule.Time.ToString(@"hh\:mm"),
                NewUpdatesNotifications = settings.NotifyNewUpdatesAvailable,
                UpdatesInstalledNotifications = settings.NotifyUpdatesInstalled,
                NotifyAdministrators = settings.UpdatesNotifyAdmins,
                NotificationRecipients = settings.UpdatesNotificationsRecipients.Select(r => r.Data).ToList()
            };

            return platformUpdatesModel;
        }

        /// <summary>
        /// Saves under the lock, but writes dependent fields only when their switch is on. Schedule
        /// fields are written only when AutoInstall is true. The admin flag is written only when a
        /// notification type is on, and recipients only when administrators are also not the
        /// target. Fields skipped this way keep their stored values rather than being cleared.
        /// </summary>
        public static void SavePlatformUpdatesSettings(PlatformUpdatesSettingsModel model)
        {
            CallActionSynchronized("SavePlatformUpdatesSettings", () =>
            {
                var csSettings = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings;

                if (csSettings.Settings == null)
                {
                    csSettings.Settings = new Settings();
                }

                csSettings.Settings.AutoInstallUpdates = model.AutoInstall;
                if (model.AutoInstall)
                {
                    csSettings.Settings.InstallMajorUpdates = model.InstallMajorUpdates;
                    csSettings.Settings.Schedule.Occurrence = (ScanOccurrence)model.Occurrence;
                    csSettings.Settings.Schedule.DayOfMonth = (DayOfMonth)model.DayOfMonth;
                    // A null day list from the UI is stored as an empty list rather than null.
                    csSettings.Settings.Schedule.DaysOfWeek = model.WeeklyDaysOfWeek != null ? model.WeeklyDaysOfWeek.Select(d => (DayOfWeek)d).ToList() : new List<DayOfWeek>();
                    csSettings.Settings.Schedule.MonthlyDayOfWeek = (DayOfWeek)model.MonthlyDayOfWeek;
                    DateTime scheduleTime;
                    // Time must match the 'HH:mm' pattern, so '09:30' stores 09:30. Anything that
                    // does not parse, including null, stores the server's current time of day
                    // instead of failing.
                    if (DateTime.TryParseExact(model.Time, "HH:mm", new CultureInfo("en-US"), DateTimeStyles.None, out scheduleTime))
                    {
                        csSettings.Settings.Schedule.Time = scheduleTime.TimeOfDay;
                    }
                    else
                    {
                        csSettings.Settings.Schedule.Time = DateTime.Now.TimeOfDay;
                    }
                }

                csSettings.Settings.NotifyNewUpdatesAvailable = model.NewUpdatesNotifications;
                csSettings.Settings.NotifyUpdatesInstalled = model.UpdatesInstalledNotifications;
                if (model.NewUpdatesNotifications || model.UpdatesInstalledNotifications)
                {
                    csSettings.Settings.UpdatesNotifyAdmins = model.NotifyAdministrators;
                    if (!model.NotifyAdministrators)
                    {
                        // A null recipient list is stored as empty. Each address becomes a
                        // Recipient holding the string in Data, which the read side takes back
                        // out.
                        csSettings.Settings.UpdatesNotificationsRecipients = model.NotificationRecipients != null
                            ? model.NotificationRecipients.Select(r => new Recipient { Data = r }).ToList()
                            : new List<Recipient>();
                    }
                }

                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSSettings = csSettings;
            });
        }

        #endregion
    }
}
