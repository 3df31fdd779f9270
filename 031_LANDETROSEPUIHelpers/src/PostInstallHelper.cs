/*
 * Forwards post-install work to the remote post-install service: saving settings, adding and
 * deleting tenants, registering with unicorn, checking connectivity, validating database
 * connection strings and managing the local database. Every public method gets the service through
 * RemotePostInstall.Singleton with AutoAuthUserWithCurrContextActTen, and the class keeps no state
 * of its own. The internal converters turn UI models into core and configuration-service types on
 * the way out, and map core results back into UI result types on the way in. Failures are handled
 * per method: some log and rethrow, while others log and return a fallback such as false, an empty
 * string or an Unknown result.
 */
using LANDETRO.SEP.Core.PEU.Base.Proxy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Models.PostInstall;
using LANDETRO.SEP.UI.Models.Settings.RolesPermissions;

using CS = LANDETRO.SEP.Core.ConfigurationService.Base;
using CoreSettings = LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using CSPostInstall = LANDETRO.SEP.Core.ConfigurationService.Base.PostInstall;
using CorePostInstall = LANDETRO.SEP.Core.PostInstall.Base;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Should never be Unit tested.
    /// </summary>
    public class PostInstallHelper : HelperBase
    {
        //logging variables
        private const String Category = "PostInstallHelper";

        /// <summary>
        /// Builds the configuration-service settings first and then, if an admin group is set,
        /// replaces NotificationAdmins with the members of that group before sending everything in
        /// one persist call. A null settings argument makes ConvertToCSPostInstall return null, and
        /// the AdminGroupGuid read below then throws a NullReferenceException, which is logged and
        /// rethrown.
        /// </summary>
        public static void PersistSettings(PostInstallSettings settings)
        {
            try
            {
                //Convert UI PostInstallSettings to ConfigurationService PostInstallSettings
                LANDETRO.SEP.Core.ConfigurationService.Base.PostInstall.PostInstallSettings csPostInstallSettings =
                    ConvertToCSPostInstall(settings);
                // With no admin group guid, or when the group lookup returns null,
                // NotificationAdmins is not assigned here. Otherwise every returned user becomes
                // one administrator, tagged with the company name as its tenant.
                if (!String.IsNullOrEmpty(settings.AdminGroupGuid))
                {
                    //Get all the users in the admin domain group
                    List<LANDETRO.SEP.Core.DirectoryManagement.Base.Data.User> users =
                        RemotePostInstall.Singleton(
                            AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAllUsersInGroup(
                                settings.AdminGroupGuid,
                                settings.CompanyName);

                    //Create a list of administrators for all the users
                    if (users != null)
                        csPostInstallSettings.NotificationAdmins =
                            users.Select(
                                user =>
                                    new CoreSettings.Administrator
                                    {
                                        DisplayName = user.DisplayName,
                                        ObjectGuid = user.ObjectGuid,
                                        TenantName = settings.CompanyName
                                    }).ToList();
                }

                //Persist the settings
                RemotePostInstall.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).
                    PersistSettings(csPostInstallSettings);
            }
            catch (FaultException) //already  logged and translated to a fault exception by the back-end
            { throw; }
            catch (Exception ex)
            {
                // Any other exception is logged and rethrown with throw;, which keeps its original
                // stack trace for the caller.
                HelperBase.LogError(ex, Category, "PersistSettings() Failed.");
                throw;
            }
        }

        /// <summary>
        /// Passes the tenant name through unchanged, and any failure is logged and rethrown to the
        /// caller.
        /// </summary>
        public static void AddTenant(string tenantName)
        {
            try
            {
                RemotePostInstall.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).AddTenant(tenantName);
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "PersistSettings() Failed.");
                throw;
            }
        }

        /// <summary>
        /// removeDirectoryStructure is forwarded as given, and whatever it removes is decided by
        /// the remote service; failures are logged and rethrown.
        /// </summary>
        public static void DeleteTenant(string tenantName, bool removeDirectoryStructure)
        {
            try
            {
                RemotePostInstall.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).DeleteTenant(tenantName, removeDirectoryStructure);
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "PersistSettings() Failed.");
                throw;
            }
        }

        /// <summary>
        /// Failures are logged and swallowed, so an empty string comes back both when the call
        /// fails and when the service itself returns an empty name.
        /// </summary>
        public static string GetDomainAdminGroupName()
        {
            try
            {
                return RemotePostInstall.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                    .GetDomainAdminGroupName();
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "GetDomainAdminGroupName() Failed.");
            }
            return string.Empty;
        }

        /// <summary>
        /// Asks the service for the user's groups within AuthenticationHelper.ActiveTenant and maps
        /// each one to a DirectoryEntryModel of type Group. It returns null when the service
        /// returns null, an empty list when the service returns none, and rethrows after logging on
        /// failure.
        /// </summary>
        public static List<DirectoryEntryModel> GetAllGroupsForUser(string userGuid)
        {
            List<DirectoryEntryModel> groups = null;
            try
            {
                var csGroups = RemotePostInstall.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).
                    GetAllGroupsForUser(userGuid, AuthenticationHelper.ActiveTenant);
                if (csGroups != null)
                {
                    groups = new List<DirectoryEntryModel>();
                    csGroups.ForEach(u => groups.Add(new DirectoryEntryModel
                    {
                        DisplayName = u.Name,
                        Guid = u.ObjectGuid,
                        EntryType = DirectoryEntryType.Group,
                        SID = u.SID
                    }));
                }
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "GetAllGroupsForUser: Failed while connecting to unicorn");
                throw;
            }
            return groups;
        }

        /// <summary>
        /// Returns false both when the service refuses the credentials and when the call throws,
        /// because the exception is only logged. A null proxySettings argument reaches the service
        /// as a null proxy.
        /// </summary>
        public static bool ConnectToUnicorn(String username, String security, PostInstallSettings.ProxySettings proxySettings)
        {
            bool result = false;
            try
            {
                result = RemotePostInstall.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).ConnectToUnicorn(username, security, ConvertToSEPProxySettings(proxySettings));
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "ConnectToUnicorn: Failed while connecting to unicorn");
            }
            return result;
        }

        /// <summary>
        /// Works like ConnectToUnicorn but also passes the tenant name; false covers both a refusal
        /// and a logged exception.
        /// </summary>
        public static bool RegisterWithUnicorn(string username, string security, string tenantName, PostInstallSettings.ProxySettings proxySettings)
        {
            bool result = false;
            try
            {
                result = RemotePostInstall.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).RegisterWithUnicorn(username, security, tenantName, ConvertToSEPProxySettings(proxySettings));
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "ConnectToUnicorn: Failed while connecting to unicorn");
            }
            return result;
        }

        /// <summary>
        /// True only when the service reports SEPProxyStatus.OK. Any exception, including a null
        /// status object from the service, is logged and turned into false.
        /// </summary>
        public static bool CheckInternetConnection(PostInstallSettings.ProxySettings proxySettings)
        {
            bool result = false;
            try
            {
                result =
                    RemotePostInstall.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).
                        CheckInternetConnection(ConvertToSEPProxySettings(proxySettings)).ResultStatus == SEPProxyStatus.OK;
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "CheckInternetConnection:: Failed while checking internet connection");
            }
            return result;
        }

        /// <summary>
        /// Converts the candidate string and the other configured strings, asks the service to
        /// check the candidate against them, and then maps the answer through DbConStringResult
        /// into the UI result type. A null otherConStrings is sent as an empty array, and a null
        /// answer from the service comes back as null because both converters pass null through.
        /// </summary>
        public static PostInstallDbConStringResult ValidateDbConnectionString(PostInstallSettings.DatabaseSettings.PostInstallDb currentConString,
            PostInstallSettings.DatabaseSettings.PostInstallDb[] otherConStrings)
        {
            try
            {
                List<CorePostInstall.DbConString> dbConStrings = new List<CorePostInstall.DbConString>();
                if (otherConStrings != null)
                {
                    foreach (PostInstallSettings.DatabaseSettings.PostInstallDb postInstallDb in otherConStrings)
                    {
                        dbConStrings.Add(ConvertToDbConString(postInstallDb));
                    }
                }
                return ConvertToPostInstallDBConStringResult(ConvertToDbConStringResult(RemotePostInstall.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).
                    ValidateDbConnectionString(ConvertToDbConString(currentConString), dbConStrings.ToArray())));
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "ValidateDbConnectionString() Failed.");
                // Any failure, including a null currentConString that breaks ConvertToDbConString,
                // reaches the caller as a result of type Unknown rather than as an exception.
                return new PostInstallDbConStringResult { ResultType = PostInstallDbConStringResultType.Unknown };
            }
        }

        /// <summary>
        /// Like GetDomainAdminGroupName, an empty string stands for both a failed call and an empty
        /// name.
        /// </summary>
        public static string GetDomainBiosName()
        {
            try
            {
                return RemotePostInstall.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                    .GetDomainBiosName();
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "GetDomainBiosName() Failed.");
            }
            return string.Empty;
        }

        /// <summary>
        /// Unlike the other string getters, a failure here is logged and rethrown, not replaced
        /// with a default.
        /// </summary>
        public static string[] GetTenantNames()
        {
            try
            {
                return RemotePostInstall.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                    .GetTenantNames();
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "GetTenantNames() Failed.");
                throw;
            }
        }

        /// <summary>
        /// A thrown exception is logged and reported as false, the same value as a refusal from the
        /// service.
        /// </summary>
        public static bool SetupLocalDb()
        {
            try
            {
                return RemotePostInstall.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                    .SetupLocalDb();
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "SetupLocalDb() Failed.");
                return false;
            }
        }

        /// <summary>
        /// Same error contract as SetupLocalDb: false is returned both on refusal and on a logged
        /// exception.
        /// </summary>
        public static bool DeleteLocalDb()
        {
            try
            {
                return RemotePostInstall.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                    .DeleteLocalDb();
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "DeleteLocalDb() Failed.");
                return false;
            }
        }

        /// <summary>
        /// Same error contract as SetupLocalDb and DeleteLocalDb.
        /// </summary>
        public static bool RestartLocalDb()
        {
            try
            {
                return RemotePostInstall.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                    .RestartLocalDb();
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "RestartLocalDb() Failed.");
                return false;
            }
        }

        /// <summary>
        /// Only the username, password, server address and port are passed to the SEPProxySettings
        /// constructor; ProxyAuthenticate is not read here.
        /// </summary>
        private static LANDETRO.SEP.Core.PEU.Base.Proxy.SEPProxySettings ConvertToSEPProxySettings(PostInstallSettings.ProxySettings proxySettings)
        {
            if (proxySettings == null)
                return null;
            return new SEPProxySettings(proxySettings.ProxyUsername, proxySettings.ProxyPassword,
                proxySettings.ProxyServerAddress, proxySettings.ProxyPort);
        }

        /// <summary>
        /// Maps the core result enum member by member, mostly by the same name, so that the core
        /// and UI enums can change apart. AlterSchemaAccessDenied becomes AlterSchemaDenied, and
        /// any value not listed falls into Unknown. NewConnectionString is copied for every result
        /// type.
        /// </summary>
        internal static DbConStringResult ConvertToDbConStringResult(CorePostInstall.ConnectionStringResult result)
        {
            if (result == null)
            {
                return null;
            }

            DbConStringResult res = new DbConStringResult();
            res.NewConnectionString = result.NewConnectionString;

            switch (result.ResultType)
            {
                case CorePostInstall.ConnectionStringResultType.Reuse:
                    res.ResultType = DbConStringResultType.Reuse;
                    break;
                case CorePostInstall.ConnectionStringResultType.Duplicate:
                    res.ResultType = DbConStringResultType.Duplicate;
                    break;
                case CorePostInstall.ConnectionStringResultType.Successful:
                    res.ResultType = DbConStringResultType.Successful;
                    break;
                case CorePostInstall.ConnectionStringResultType.InvalidFormat:
                    res.ResultType = DbConStringResultType.InvalidFormat;
                    break;
                case CorePostInstall.ConnectionStringResultType.AlterSchemaAccessDenied:
                    res.ResultType = DbConStringResultType.AlterSchemaDenied;
                    break;
                case CorePostInstall.ConnectionStringResultType.DatabaseInUse:
                    res.ResultType = DbConStringResultType.DatabaseInUse;
                    // DatabaseTypeInUse is filled only for DatabaseInUse. It holds the enum name of
                    // the database type already in use.
                    res.DatabaseTypeInUse = result.DuplicateAsDb.ToString();
                    break;
                //Impossible to have unknown here, we send a valid DB type
                case CorePostInstall.ConnectionStringResultType.Unknown:
                // The default branch catches core values added later, so they become Unknown
                // instead of leaving ResultType at its default.
                default:
                    res.ResultType = DbConStringResultType.Unknown;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Maps DbConStringResult to the UI type by enum name, not by number, with Enum.Parse
        /// ignoring case. For example, Duplicate becomes the member named Duplicate. A name with no
        /// matching member throws ArgumentException, which ValidateDbConnectionString catches and
        /// reports as Unknown.
        /// </summary>
        internal static PostInstallDbConStringResult ConvertToPostInstallDBConStringResult(DbConStringResult result)
        {
            if (result == null)
            {
                return null;
            }
            return new PostInstallDbConStringResult
            {
                DatabaseTypeInUse = result.DatabaseTypeInUse,
                NewConnectionString = result.NewConnectionString,
                ResultType = (PostInstallDbConStringResultType)Enum.Parse(typeof(PostInstallDbConStringResultType), result.ResultType.ToString(), true)
            };
        }

        /// <summary>
        /// Starts from DbType.Unknown, so a UI database type missing from the switch is sent as
        /// Unknown. The input must not be null, because its ConnectionString is read before the
        /// switch runs.
        /// </summary>
        internal static CorePostInstall.DbConString ConvertToDbConString(PostInstallSettings.DatabaseSettings.PostInstallDb postInstallConStr)
        {
            CorePostInstall.DbConString dbConString = new CorePostInstall.DbConString { Db = CorePostInstall.DbType.Unknown, ConnectionString = postInstallConStr.ConnectionString };

            switch (postInstallConStr.DbType)
            {
                case PostInstallDbType.Unknown:
                    dbConString.Db = CorePostInstall.DbType.Unknown;
                    break;
                case PostInstallDbType.Firebird:
                    dbConString.Db = CorePostInstall.DbType.Firebird;
                    break;
                case PostInstallDbType.MsSqlCompact:
                    dbConString.Db = CorePostInstall.DbType.MsSqlCompact;
                    break;
                case PostInstallDbType.MsSqlExpress:
                    dbConString.Db = CorePostInstall.DbType.MsSqlExpress;
                    break;
                case PostInstallDbType.MsSqlServerCore:
                    dbConString.Db = CorePostInstall.DbType.MsSqlServerCore;
                    break;
                case PostInstallDbType.MsSqlServerEnterpriseOrBusinessIntelligence:
                    dbConString.Db = CorePostInstall.DbType.MsSqlServerEnterpriseOrBusinessIntelligence;
                    break;
                case PostInstallDbType.MsSqlServerPrintOrWeb:
                    dbConString.Db = CorePostInstall.DbType.MsSqlServerPrintOrWeb;
                    break;
                case PostInstallDbType.MySQL:
                    dbConString.Db = CorePostInstall.DbType.MySQL;
                    break;
            }
            return dbConString;
        }

        /// <summary>
        /// Two members are renamed on the way: Firebird becomes FirebirdEmbedded and MySQL becomes
        /// MySql. Any unlisted value keeps the initial Unknown.
        /// </summary>
        internal static CS.Store.DatabaseType ConvertToCSDbType(PostInstallDbType type)
        {
            CS.Store.DatabaseType csType = CS.Store.DatabaseType.Unknown;
            switch (type)
            {
                case PostInstallDbType.Unknown:
                    csType = CS.Store.DatabaseType.Unknown;
                    break;
                case PostInstallDbType.Firebird:
                    csType = CS.Store.DatabaseType.FirebirdEmbedded;
                    break;
                case PostInstallDbType.MsSqlCompact:
                    csType = CS.Store.DatabaseType.MsSqlCompact;
                    break;
                case PostInstallDbType.MsSqlExpress:
                    csType = CS.Store.DatabaseType.MsSqlExpress;
                    break;
                case PostInstallDbType.MsSqlServerCore:
                    csType = CS.Store.DatabaseType.MsSqlServerCore;
                    break;
                case PostInstallDbType.MsSqlServerEnterpriseOrBusinessIntelligence:
                    csType = CS.Store.DatabaseType.MsSqlServerEnterpriseOrBusinessIntelligence;
                    break;
                case PostInstallDbType.MsSqlServerPrintOrWeb:
                    csType = CS.Store.DatabaseType.MsSqlServerPrintOrWeb;
                    break;
                case PostInstallDbType.MySQL:
                    csType = CS.Store.DatabaseType.MySql;
                    break;
            }

            return csType;
        }

        /// <summary>
        /// Ensures that the DatabaseType enum is mapped correctly between the UI and Core, as they are separate.
        /// </summary>
        internal static CSPostInstall.PostInstallSettings ConvertToCSPostInstall(PostInstallSettings settings)
        {
            // A null input gives a null result, which PersistSettings does not expect.
            CSPostInstall.PostInstallSettings cSPostInstallSettings = null;
            if (settings != null)
            {
                cSPostInstallSettings = new CSPostInstall.PostInstallSettings();
                cSPostInstallSettings.AdminGroupGuid = settings.AdminGroupGuid;
                cSPostInstallSettings.AdminGroupName = settings.AdminGroupName;
                cSPostInstallSettings.CompanyName = settings.CompanyName;
                cSPostInstallSettings.LandetroAccountPassword = settings.LandetroAccountPassword;
                cSPostInstallSettings.LandetroAccountUsername = settings.LandetroAccountUsername;
                //Proxy Settings
                cSPostInstallSettings.IsEmbedded = settings.IsEmbedded;
                // Proxy fields are copied one by one into a new object, and only when the UI
                // supplied proxy settings; otherwise PostInstallProxySettings is not assigned.
                if (settings.PostInstallProxySettings != null)
                {
                    cSPostInstallSettings.PostInstallProxySettings = new CSPostInstall.PostInstallSettings.ProxySettings();
                    cSPostInstallSettings.PostInstallProxySettings.ProxyAuthenticate =
                        settings.PostInstallProxySettings.ProxyAuthenticate;
                    cSPostInstallSettings.PostInstallProxySettings.ProxyPassword =
                        settings.PostInstallProxySettings.ProxyPassword;
                    cSPostInstallSettings.PostInstallProxySettings.ProxyPort =
                        settings.PostInstallProxySettings.ProxyPort;
                    cSPostInstallSettings.PostInstallProxySettings.ProxyServerAddress =
                        settings.PostInstallProxySettings.ProxyServerAddress;
                    cSPostInstallSettings.PostInstallProxySettings.ProxyUsername =
                        settings.PostInstallProxySettings.ProxyUsername;
                }

                //Database Configs
                if (!settings.IsEmbedded && settings.PostInstallDatabaseSettings != null)
                {
                    // One SqlConfig is added per UI database entry, with IsEmbedded false and the
                    // same connection string for both reading and writing. A null Dbs collection
                    // would throw in the foreach.
                    cSPostInstallSettings.DatabaseConfigs = new List<LANDETRO.SEP.Core.ConfigurationService.Base.Store.DatabaseConfig>();
                    foreach (var conStr in settings.PostInstallDatabaseSettings.Dbs)
                    {
                        cSPostInstallSettings.DatabaseConfigs.Add
                            (new LANDETRO.SEP.Core.ConfigurationService.Base.Store.SqlConfig
                            {
                                DatabaseType = ConvertToCSDbType(conStr.DbType),
                                IsEmbedded = false,
                                ReadConnectionString = conStr.ConnectionString,
                                WriteConnectionString = conStr.ConnectionString
                            });
                    }
                }
                else
                {
                    // Reached both when the UI asked for embedded storage and when it asked for
                    // external storage but sent no database settings. For example, IsEmbedded
                    // false with PostInstallDatabaseSettings null becomes IsEmbedded true with no
                    // DatabaseConfigs.
                    cSPostInstallSettings.IsEmbedded = true;
                }
            }
            return cSPostInstallSettings;
        }
    }
}
