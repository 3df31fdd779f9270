using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Models.Settings.RolesPermissions;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Threading;

namespace LANDETRO.SEP.UI.Controllers
{
    public class RolesPermissionsController : AuthorizationController
    {
        // GET: RolesPermissions
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Returns List containing all the roles defined in the policy family
        /// </summary>
        /// <returns>
        /// Returns a Json object with a list of all the roles defined in the policy family
        /// List of RoleModel
        /// </returns>
        [ALRADEXAuthorize(UIPermissionType.ConfigureRolesAndPermissions)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetAllRoles()
        {
            return this.CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    result = JSON_OK,
                    roles = RolesAndPermissionsHelper.GetAllRoles()
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Returns List containing the permissions defined for the given role
        /// </summary>
        /// <returns>
        /// Returns a Json object with a list of the permissions of the given role
        /// List of PermissionModel
        /// </returns>
        [ALRADEXAuthorize(UIPermissionType.ConfigureRolesAndPermissions)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetPermissionsForRole(string roleGuid)
        {
            return this.CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    result = JSON_OK,
                    rolePermissions = RolesAndPermissionsHelper.GetPermissionsForRole(roleGuid)
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Returns List containing all the current assignment of roles to users/groups defined in the policy family
        /// </summary>
        /// <returns>
        /// Returns a Json object with a list of all the assignments of roles to users/groups defined in the policy family
        /// List of RoleAssignmentModel
        /// </returns>
        [ALRADEXAuthorize(UIPermissionType.ConfigureRolesAndPermissions)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetAllRoleAssignments()
        {
            return this.CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    result = JSON_OK,
                    roleAssignments = RolesAndPermissionsHelper.GetAllRoleAssignments()
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Returns whether the roles and permissions are in fail-safe state
        /// </summary>
        /// <returns>
        /// Returns a Json object with the fail-safe flag
        /// </returns>
        [ALRADEXAuthorize(UIPermissionType.ConfigureRolesAndPermissions)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult IsFailSafe()
        {
            return this.CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    result = JSON_OK,
                    isFailsafe = RolesAndPermissionsHelper.IsFailSafe()
                }, JsonRequestBehavior.AllowGet);
            });
        }

        [ALRADEXAuthorize(UIPermissionType.ConfigureRolesAndPermissions)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetPermissionForGroup(string grpGuid)
        {
            return this.CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    result = JSON_OK,
                    rolePermissions = RolesAndPermissionsHelper.GetRoleAssignmentsForGroup(grpGuid)
                }, JsonRequestBehavior.AllowGet);
            });
        }
        /// <summary>
        /// Method that allows to add a new assignment of a role to a user/group
        /// </summary>
        /// <param name="roleAssignment">RoleAssignmentModel object with the information to add</param>
        /// <returns>
        /// Returns a Json object with a reply to the performed action 
        /// </returns>
        [ALRADEXAuthorize(UIPermissionType.ConfigureRolesAndPermissions)]
        public ActionResult AddRoleAssignment(RoleAssignmentModel roleAssignment)
        {
            return this.CallHandlingJsonException(() =>
            {
                bool isGlobalAdmin = AuthenticationHelper.IsUserAdministrator(roleAssignment.ObjectGuid);
                bool isSuperUser = AuthenticationHelper.IsUserSuperUser(roleAssignment.ObjectGuid);
                 
                // only administrators that are not super users can be assigned
                if ((!isGlobalAdmin) || (isSuperUser))
                    throw new UIInternalException("NotAnAdmin");
                //no exception handling necessary, helper method handles its own exceptions
                RolesAndPermissionsHelper.AddRoleAssignment(roleAssignment);

                //the logged in user was assigned. need to refresh his permissions
                if (roleAssignment.ObjectGuid.Equals(AuthenticationHelper.LoggedInGuid, StringComparison.InvariantCultureIgnoreCase))
                {
                    //refresh authentication claims
                    AuthenticationHelper.RefreshAuthenticationClaimsForThisTenant();
                }

                return Json(new
                {
                    result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Method that allows to edit an assignment of a role to a user/group
        /// </summary>
        /// <param name="roleAssignment">RoleAssignmentModel object with the information to edit</param>
        /// <returns>
        /// Returns a Json object with a reply to the performed action 
        /// </returns>
        [ALRADEXAuthorize(UIPermissionType.ConfigureRolesAndPermissions)]
        public ActionResult EditRoleAssignment(RoleAssignmentModel roleAssignment)
        {
            return this.CallHandlingJsonException(() =>
            {
                //no exception handling necessary, helper method handles its own exceptions
                RolesAndPermissionsHelper.EditRoleAssignment(roleAssignment);

                //the logged in user was assigned. need to refresh his permissions
                if (roleAssignment.ObjectGuid.Equals(AuthenticationHelper.LoggedInGuid, StringComparison.InvariantCultureIgnoreCase))
                {
                    //refresh authentication claims
                    AuthenticationHelper.RefreshAuthenticationClaimsForThisTenant();
                }

                return Json(new
                {
                    result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Method that allows to remove the assignment of a role to a user/group and all roles assigned to that object
        /// </summary>
        /// <param name="objectGuid">Guid of the user/group to remove all roles assigned</param>
        /// <returns>
        /// Returns a Json object with a reply to the performed action 
        /// </returns>
        [ALRADEXAuthorize(UIPermissionType.ConfigureRolesAndPermissions)]
        public ActionResult DeleteRoleAssignment(string objectGuid)
        {
            return this.CallHandlingJsonException(() =>
            {
                //no exception handling necessary, helper method handles its own exceptions
                RolesAndPermissionsHelper.DeleteRoleAssignment(objectGuid);

                //the logged in user was removed. kill its session and need to refresh permissions
                if (objectGuid.Equals(AuthenticationHelper.LoggedInGuid, StringComparison.InvariantCultureIgnoreCase))
                {
                    //logout user
                    SignOut();
                }

                //refresh authentication claims
                AuthenticationHelper.RefreshAuthenticationClaimsForThisTenant();

                return Json(new
                {
                    result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Method that allows to move a role assignment in the hierarchy
        /// </summary>
        /// <param name="grpGuid">Guid of the group to move the role</param>
        /// <param name="moveUp">Flag to move up (True) or down (False)</param>
        /// <returns>
        /// Returns a Json object with a reply to the performed action 
        /// </returns>
        [ALRADEXAuthorize(UIPermissionType.ConfigureRolesAndPermissions)]
        public ActionResult MoveAssignment(string grpGuid, bool moveUp)
        {
            return this.CallHandlingJsonException(() =>
            {
                //no exception handling necessary, helper method handles its own exceptions
                RolesAndPermissionsHelper.MoveAssignment(grpGuid, moveUp);
                // update authentication claims
                AuthenticationHelper.RefreshAuthenticationClaimsForThisTenant();

                return Json(new
                {
                    result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Method that allows to remove the role assignment to a user/group
        /// </summary>
        /// <param name="objectGuid">Guid object to remove the permission</param>
        /// <param name="roleGuid">Guid role to remove</param>
        /// <returns>
        /// Returns a Json object with a reply to the performed action 
        /// </returns>
        [ALRADEXAuthorize(UIPermissionType.ConfigureRolesAndPermissions)]
        public ActionResult RemoveRoleInAssignment(string objectGuid, string roleGuid)
        {
            return this.CallHandlingJsonException(() =>
            {
                //no exception handling necessary, helper method handles its own exceptions
                RolesAndPermissionsHelper.RemoveRoleInAssignment(objectGuid, roleGuid);
                //refresh authentication claims
                AuthenticationHelper.RefreshAuthenticationClaimsForThisTenant();
                return Json(new
                {
                    result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Method that allows to add a new role definition
        /// </summary>
        /// <param name="role">RoleModel object with the information to add</param>
        /// <returns>
        /// Returns a Json object with a reply to the performed action 
        /// </returns>
        [ALRADEXAuthorize(UIPermissionType.ConfigureRolesAndPermissions)]
        public ActionResult AddRole(RoleModel role)
        {
            return this.CallHandlingJsonException(() =>
            {
                //assign new guid
                role.Guid = Guid.NewGuid().ToString();

                //no exception handling necessary, helper method handles its own exceptions
                RolesAndPermissionsHelper.AddRole(role);

                return Json(new
                {
                    result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Method that allows to edit a role definition
        /// </summary>
        /// <param name="role">RoleModel object with the information to edit</param>
        /// <returns>
        /// Returns a Json object with a reply to the performed action 
        /// </returns>
        [ALRADEXAuthorize(UIPermissionType.ConfigureRolesAndPermissions)]
        public ActionResult EditRole(RoleModel role)
        {
            return this.CallHandlingJsonException(() =>
            {
                //no exception handling necessary, helper method handles its own exceptions
                RolesAndPermissionsHelper.EditRole(role);

                //force refresh since the role got updated.
                if (role != null)
                {
                    Session["user"] = null;
                }

                Thread.CurrentPrincipal = null;

                return Json(new
                {
                    result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Method that allows to delete a role definition along with its assignments to groups and users
        /// </summary>
        /// <param name="guid">Guid of the role definition to remove</param>
        /// <value>
        /// Returns a Json object with a reply to the performed action 
        /// </value>
        [ALRADEXAuthorize(UIPermissionType.ConfigureRolesAndPermissions)]
        public ActionResult DeleteRole(string guid)
        {
            return this.CallHandlingJsonException(() =>
            {
                //no exception handling necessary, helper method handles its own exceptions
                RolesAndPermissionsHelper.DeleteRole(guid);
                
                return Json(new
                {
                    result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }
    }
}
