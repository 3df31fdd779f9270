using System;
using System.Linq;
using System.Threading;
using System.Security.Claims;

using LANDETRO.SEP.Base;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Should never be unit tested.
    /// </summary>
    public class PermissionsHelper : HelperBase
    {
        //logging variables
        private const string Category = "PermissionsHelper";

        /// <summary>
        /// Returns true when the signed-in user is a superuser or holds a permission claim naming the
        /// permission, compared case-insensitively. It is not tied to a group, so a claim granted for
        /// one group is enough.
        /// </summary>
        public static bool IsUserAllowedPermissionType(UIPermissionType PermissionType)
        {
            try
            {
                //superusers always have access
                if (AuthenticationHelper.LoggedInIsSuperUser)
                {
                    return true;
                }

                SEPPrincipal mainThreadPrincipal = Thread.CurrentPrincipal as SEPPrincipal;
                // A permission claim's value is the group guid and the permission name, tab-separated;
                // the name must equal the permission's, and claims of other types (names, roles) don't count.
                if (mainThreadPrincipal != null && mainThreadPrincipal.Claims.ToList().FirstOrDefault(c => c.Type == ClaimTypes.AuthorizationDecision && c.Value.Split('\t').Last().ToLower().Equals(PermissionType.ToString().ToLower())) != null)
                {
                    return true;
                }

                //default return
                return false;
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "Getting IsUserAllowedPermissionType failed");
                // Errors are logged and then rethrown, so callers see the failure rather than a
                // false result.
                throw;
            }
        }
        #region Permissions
        public static bool IsUserAllowedToGenerateReports()
        {
            return IsUserAllowedPermissionType(UIPermissionType.GenerateReports);
        }

        public static bool IsUserAllowedToShareReports()
        {
            return IsUserAllowedPermissionType(UIPermissionType.ShareReports);
        }

        public static bool IsUserAllowedToConfigureSettings()
        {
            return IsUserAllowedPermissionType(UIPermissionType.ConfigureSettings);
        }

        public static bool IsUserAllowedToConfigureRolesAndPermissions()
        {
            return IsUserAllowedPermissionType(UIPermissionType.ConfigureRolesAndPermissions);
        }

        public static bool IsUserAllowedToConfigureAuditing()
        {
            return IsUserAllowedPermissionType(UIPermissionType.ConfigureAuditing);
        }

        public static bool IsUserAllowedToGenerateAuditingReports()
        {
            return IsUserAllowedPermissionType(UIPermissionType.GenerateAuditingReports);
        }

        public static bool IsUserAllowedToViewActivityMonitor()
        {
            return IsUserAllowedPermissionType(UIPermissionType.ViewActivityMonitor);
        }

        public static bool IsUserAllowedToAddGroups(string grpGuid)
        {
            return IsGroupPermissionsAllowed(grpGuid, UIPermissionType.AddGroups);
        }

        public static bool IsUserAllowedToModifyGroups(string grpGuid)
        {
            return IsGroupPermissionsAllowed(grpGuid, UIPermissionType.ModifyGroups);
        }

        public static bool IsUserAllowedToViewGroups(string grpGuid)
        {
            return IsGroupPermissionsAllowed(grpGuid, UIPermissionType.ViewGroups);
        }

        public static bool IsUserAllowedToMoveDevices(string grpGuid)
        {
            return IsGroupPermissionsAllowed(grpGuid, UIPermissionType.MoveDevices);
        }

        /// <summary>
        /// The "Any" variants ask whether the permission is held for at least one group. They are
        /// meant for showing menus, not for checking a particular group.
        /// </summary>
        public static bool IsUserAllowedToAnyMoveDevices()
        {
            return IsUserAllowedPermissionType(UIPermissionType.MoveDevices);
        }

        public static bool IsUserAllowedToRemoveDevices(string grpGuid)
        {
            return IsGroupPermissionsAllowed(grpGuid, UIPermissionType.RemoveDevices);
        }

        public static bool IsUserAllowedToManageDevicesOperations(string grpGuid)
        {
            return IsGroupPermissionsAllowed(grpGuid, UIPermissionType.ManageDeviceOperations);
        }

        public static bool IsUserAllowedToModifyPolicySettings(string grpGuid)
        {
            return IsGroupPermissionsAllowed(grpGuid, UIPermissionType.ModifyPolicySettings);
        }

        public static bool IsUserAllowedToDefinePolicyExceptions(string grpGuid)
        {
            return IsGroupPermissionsAllowed(grpGuid, UIPermissionType.DefinePolicyExceptions);
        }

        public static bool IsUserAllowedToDisablePolicies(string grpGuid)
        {
            return IsGroupPermissionsAllowed(grpGuid, UIPermissionType.DisablePolicies);
        }

        public static bool IsUserAllowedToManagePM(string grpGuid)
        {
            return IsGroupPermissionsAllowed(grpGuid, UIPermissionType.ManagePatchManagement);
        }

        public static bool IsUserAllowedToAnyManagePM()
        {
            return IsUserAllowedPermissionType(UIPermissionType.ManagePatchManagement);
        }

        public static bool IsUserAllowedToManageAV(string grpGuid)
        {
            return IsGroupPermissionsAllowed(grpGuid, UIPermissionType.ManageAntiVirus);
        }

        public static bool IsUserAllowedToAnyManageAV()
        {
            return IsUserAllowedPermissionType(UIPermissionType.ManageAntiVirus);
        }


        public static bool IsUserAllowedToManageEC(string grpGuid)
        {
            return IsGroupPermissionsAllowed(grpGuid, UIPermissionType.ManageEndPointControl);
        }

        public static bool IsUserAllowedToAnyManageEC()
        {
            return IsUserAllowedPermissionType(UIPermissionType.ManageEndPointControl);
        }

        public static bool IsUserAllowedToManageJobs(string grpGuid)
        {
            return IsGroupPermissionsAllowed(grpGuid, UIPermissionType.ManageJobs);
        }

        public static bool IsUserAllowedToAnyManageJobs()
        {
            return IsUserAllowedPermissionType(UIPermissionType.ManageJobs);
        }

        /// <summary>
        /// Returns true when the user is a superuser, or when at least one claim both contains the
        /// group guid and has the permission name as its second tab-separated field. A null grpGuid
        /// throws once the superuser check has passed.
        /// </summary>
        private static bool IsGroupPermissionsAllowed(string grpGuid, UIPermissionType PermissionType)
        {
            try
            {
                //superusers always have access
                if (AuthenticationHelper.LoggedInIsSuperUser)
                {
                    return true;
                }
                // Claims are reloaded for the active tenant once a request, before its first check, so grants
                // changed since sign-in take effect here (a page's group tree checks each group many times).
                var request = System.Web.HttpContext.Current;
                if (request == null || request.Items[Category] == null)
                {
                    AuthenticationHelper.RefreshAuthenticationClaimsForThisTenant();
                    if (request != null) request.Items[Category] = true;
                }

                SEPPrincipal mainThreadPrincipal = Thread.CurrentPrincipal as SEPPrincipal;
                // A claim value with no tab throws IndexOutOfRangeException once it matches the
                // guid. If several claims match the same group and permission, any one of them
                // grants access.
                if (mainThreadPrincipal != null && mainThreadPrincipal.Claims.ToList().Where(c => c.Value.ToLower().Contains(grpGuid.ToLower())).FirstOrDefault(c => c.Value.Split('\t')[1].ToLower().Equals(PermissionType.ToString().ToLower())) != null)
                {
                    return true;
                }

                //default return
                return false;
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, Category, "Getting IsGroupPermissionsAllowed failed");
                throw;
            }
        }
        #endregion
    }
}
