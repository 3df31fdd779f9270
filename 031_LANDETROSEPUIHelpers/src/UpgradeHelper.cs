/*
 * Supports the upgrade screens: it lists tenants, checks that a tenant's EndPointControl
 * connection string does not clash with strings already in use, and saves the chosen strings per
 * tenant. Validation first gathers every possible conflict: the other tenants' endpoint strings
 * and all non-blank strings stored in configuration for each database type. It then hands the
 * comparison to PostInstallHelper and rewrites the reported in-use database name as display text.
 * Convert maps the store's database types onto the post-install types used by that comparison.
 */
using System.Linq;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Models.PostInstall;
using static LANDETRO.SEP.UI.Models.PostInstall.PostInstallSettings.DatabaseSettings;
using LANDETRO.SEP.UI.Models.Upgrade;

namespace LANDETRO.SEP.UI.Helpers
{
    public class UpgradeHelper : HelperBase
    {
        /// <summary>
        /// Copies the provisioning service's tenant names into a new array on each call.
        /// </summary>
        public static string[] GetTenantNames()
        {
            return RemoteProvisioning.Singleton.GetTenantNames().ToArray();
        }

        /// <summary>
        /// currentSetting supplies the string under test. The endpoint strings in otherSettings
        /// count as already taken. A null or empty otherSettings just leaves that group out of the
        /// comparison.
        /// </summary>
        public static PostInstallDbConStringResult ValidateDbConnectionString(UpgradeSetting currentSetting,
            UpgradeSetting[] otherSettings)
        {
            var existingConnStrings = new System.Collections.Generic.List<PostInstallDb>();

            if (otherSettings != null && otherSettings.Length > 0)
            {
                existingConnStrings.AddRange(otherSettings.Select(st => new PostInstallDb
                {
                    ConnectionString = st.EndPointConnectionString,
                    DbType = PostInstallDbType.EndpointControl
                }));
            }

            // Iterates every DatabaseType member. A member without a case in Convert therefore
            // makes this method throw ArgumentOutOfRangeException.
            var allDbTypes = System.Enum.GetValues(typeof(Core.ConfigurationService.Base.Store.DatabaseType));
            foreach (Core.ConfigurationService.Base.Store.DatabaseType crtDbType in allDbTypes)
            {
                // A configuration client is obtained once per database type. Only the values of
                // the returned collection, the connection strings themselves, are compared.
                System.Collections.Generic.IEnumerable<string> dbConStrings =
                    RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                        .GetConnectionStrings(crtDbType).Values;
                foreach (string crtConStr in dbConStrings)
                {
                    // Blank or whitespace entries are skipped so that databases with no string set
                    // cannot be reported as conflicts.
                    if (string.IsNullOrWhiteSpace(crtConStr)) continue;
                    existingConnStrings.Add(new PostInstallDb
                    {
                        ConnectionString = crtConStr,
                        DbType = Convert(crtDbType)
                    });
                }
            }

            var result = PostInstallHelper.ValidateDbConnectionString(new PostInstallDb
            {
                ConnectionString = currentSetting.EndPointConnectionString,
                DbType = PostInstallDbType.EndpointControl
            }, existingConnStrings.ToArray());

            // Only a DatabaseInUse result carries a type name to translate. For example, Antivirus
            // becomes the Antivirus database label followed by the UpgradeHelper_Database text.
            if (result.ResultType == PostInstallDbConStringResultType.DatabaseInUse)
                result.DatabaseTypeInUse = ConvertDatabaseTypeInUse(result.DatabaseTypeInUse);

            return result;
        }

        public static void PersistSettings(UpgradeSetting[] upgradeSettings)
        {
            // Only the EndPointControl connection string is written for each tenant, keyed by CompanyName.
            // Convert pairs EndPointControl with EndpointControl.
            var dbType = Core.ConfigurationService.Base.Store.DatabaseType.EndPointControl;
            // Makes one SetConnectionString call per setting, in array order. A null array throws
            // before any write.
            foreach (var setting in upgradeSettings)
            {
                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                    .SetConnectionString(setting.CompanyName, dbType, setting.EndPointConnectionString);
            }
        }

        /// <summary>
        /// The case labels are the PostInstallDbType member names that Convert produces. Each case
        /// returns the matching label from a fresh PostInstallModel, then a space, then the text
        /// GetString returns for UpgradeHelper_Database. An unrecognised string, including null, is
        /// returned unchanged.
        /// </summary>
        internal static string ConvertDatabaseTypeInUse(string databaseInUseStr)
        {
            var model = new PostInstallModel();
            var databaseText = GetString("UpgradeHelper_Database");
            switch (databaseInUseStr)
            {
                case "ConfigurationServices":
                    return $"{model.AdvancedDatabasesAlraDexDb} {databaseText}";
                case "Antivirus":
                    return $"{model.AdvancedDatabasesAntivirusDb} {databaseText}";
                case "PatchReporting":
                    return $"{model.AdvancedDatabasesPatchManagmentDb} {databaseText}";
                case "AssetTracking":
                    return $"{model.AdvancedDatabasesAssetTrackingDb} {databaseText}";
                case "Reporting":
                    return $"{model.AdvancedDatabasesReportingDb} {databaseText}";
                case "Notifications":
                    return $"{model.AdvancedDatabasesNotificationsDb} {databaseText}";
                case "AgentSystemInfo":
                    return $"{model.AdvancedDatabasesAgentSystemInfoDb} {databaseText}";
                case "EndpointControl":
                    return $"{model.AdvancedDatabasesEndpointControlDb} {databaseText}";
                default:
                    return databaseInUseStr;
            }
        }

        /// <summary>
        /// Maps the eight store database types by meaning rather than by name, for example
        /// Configuration to ConfigurationServices and PatchManagement to PatchReporting. Unlike the
        /// schedule conversions, an unmatched value throws instead of falling back.
        /// </summary>
        public static PostInstallDbType Convert(Core.ConfigurationService.Base.Store.DatabaseType dbType)
        {
            switch (dbType)
            {
                case Core.ConfigurationService.Base.Store.DatabaseType.Configuration:
                    return PostInstallDbType.ConfigurationServices;
                case Core.ConfigurationService.Base.Store.DatabaseType.Antivirus:
                    return PostInstallDbType.Antivirus;
                case Core.ConfigurationService.Base.Store.DatabaseType.PatchManagement:
                    return PostInstallDbType.PatchReporting;
                case Core.ConfigurationService.Base.Store.DatabaseType.Reporting:
                    return PostInstallDbType.Reporting;
                case Core.ConfigurationService.Base.Store.DatabaseType.Notifications:
                    return PostInstallDbType.Notifications;
                case Core.ConfigurationService.Base.Store.DatabaseType.AssetTracking:
                    return PostInstallDbType.AssetTracking;
                case Core.ConfigurationService.Base.Store.DatabaseType.AgentSystemInfo:
                    return PostInstallDbType.AgentSystemInfo;
                case Core.ConfigurationService.Base.Store.DatabaseType.EndPointControl:
                    return PostInstallDbType.EndpointControl;
                default:
                    throw new System.ArgumentOutOfRangeException("dbType",
                        "The provided Database Type value is not one of the enum values.");
            }
        }
    }
}
