using System.Collections.Generic;
using System.Linq;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.Store.Core
{
    /// <summary>
    /// Base class for Store WCF contract classes
    /// </summary>
    /// <example><code source="..\Examples.cs" lang="cs" region="ContractServiceBase" /></example>
    public abstract class ContractServiceBase : LANDETRO.Common.WCF.Base.WCFServiceBase
    {
        /// <summary>
        /// <para>Gets the greatest list of devices for the user whose guid is passed to the function</para>
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <param name="reportOriginatorGuid">Guid of the user requesting the devices list</param>
        /// <returns>A list of device ids</returns>
        protected internal virtual IEnumerable<string> GetAvailableDevicesWithPermissionForReporting(string tenantName, string reportOriginatorGuid)
        {
            // Both clients are disposed on every exit path, including the early super user return.
            using (var directoryManagerClient = new SEPClient<IDirectoryManagement, SEPFormsInspector>(Authentication.Forms))
            using (var csCli = new CsClient(tenantName, true))
            {
                // check if the incoming user guid is a super user, and if so give all devices
                if (directoryManagerClient.Client.GetAllSuperUsers(tenantName).Any(superUser => superUser.ObjectGuid
                        .Equals(reportOriginatorGuid, System.StringComparison.Ordinal)))
                {
                    // get all devices and return
                    return csCli.GetDevices(tenantName).Devices.Select(device => device.FriendlyName);
                }

                //else get list of all devices for this user
                var allAvailableGroupsForUser = directoryManagerClient.Client.GetAllGroupsForUser(reportOriginatorGuid, tenantName).Select(p => p.ObjectGuid);
                // Non-super users get only devices granted ViewGroups to their own guid or to any of
                // their group guids. Guid matching throughout is ordinal, so case must match
                // exactly.
                return csCli.GetUserDevicesForPermission(reportOriginatorGuid, allAvailableGroupsForUser, OperationsPermissionType.ViewGroups, tenantName);
            }
        }

        /// <summary>
        /// Checks if a console user has proper permissions to generate reports
        /// </summary>
        protected internal static bool UserCanGenerateReports(string tenantName, string reportOriginatorGuid)
        {
            // Checks run in order: direct user grant, then super user, then group membership. The
            // direct grant needs no directory call, so it goes first.
            using (var csClient = new CsClient(tenantName, true))
            {
                var csRbac = csClient.GetRoleBasedAccess(tenantName);

                // first checking if the user guid is directly within the list of accepted users
                if (csRbac.GetOwnersForPermission(PlatformPermissionType.GenerateReports, ADObjectType.User)
                    .Any(userGuid => string.Equals(userGuid, reportOriginatorGuid, System.StringComparison.Ordinal)))
                {
                    return true;
                }

                // get user groups, and check if any of the groups within the list of accepted users is any of the user groups
                var splUserGroups = csRbac.GetOwnersForPermission(PlatformPermissionType.GenerateReports, ADObjectType.Group);
                // The directory client is only opened once the direct user grant has failed.
                using (var directoryManagerClient = new SEPClient<IDirectoryManagement, SEPFormsInspector>(Authentication.Forms))
                {
                    if (directoryManagerClient.Client.GetAllSuperUsers(tenantName).Any(
                            superUser => superUser.ObjectGuid.Equals(reportOriginatorGuid, System.StringComparison.Ordinal)))
                    {
                        return true;
                    }

                    // Each granted group costs one directory call, and the loop stops at the first
                    // group containing the user. If no groups are granted, the loop does nothing
                    // and false is returned.
                    foreach (var operationalUserGroup in splUserGroups)
                    {
                        if (directoryManagerClient.Client.GetAllUsersInGroup(operationalUserGroup, tenantName)
                                .Any(user =>
                                    string.Equals(user.ObjectGuid, reportOriginatorGuid, System.StringComparison.Ordinal)))
                        {
                            return true;
                        }
                    }

                    // Reached only when the user is not directly granted, not a super user and not
                    // in any granted group.
                    return false;
                }
            }
        }
    }
}
