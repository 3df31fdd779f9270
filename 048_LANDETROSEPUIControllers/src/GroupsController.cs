using System.Web.Mvc;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Models.Group;
using LANDETRO.SEP.UI.Models.Notifications;
using System;

namespace LANDETRO.SEP.UI.Controllers
{
    /// <summary>
    /// The Groups Controller
    /// </summary>
    public class GroupsController : AuthorizationController
    {
        #region Actions

        /// <summary>
        /// The main page for the Groups Controller
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }


        /// <summary>
        /// Get all the groups
        /// </summary>
        public ActionResult GetAllGroups()
        {
            var grpModel = GroupsHelper.GetGroupsModel();

            if (grpModel != null && grpModel.guid == GroupsHelper.UnClassifiedGroupID) //for uncl group update the title
            {
                grpModel.title = StringProvider.GetString("GroupsController_UnClassifiedGroup");
            }
            else if(grpModel != null && grpModel.guid == GroupsHelper.RootGroupID) //for root group update the title
            {
                grpModel.title = String.Format(StringProvider.GetString("GroupsController_RootGroup"), AuthenticationHelper.ActiveTenant);
            }

            return Json(new List<GroupNodeModel>() { grpModel }, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Get the group details for a given group guid
        /// </summary>
        /// <param name="grpGuid">The group guid</param>
        /// <returns>A json model for the group details</returns>
        public ActionResult GetGroup(string grpGuid)
        {
            return CallHandlingJsonException(() =>
            {
                //Allow root group as well as a non-classified group
                //Allow any group where "Group View" permission is granted
                if (grpGuid.Equals(GroupsHelper.UnClassifiedGroupID, StringComparison.InvariantCultureIgnoreCase)
                        || PermissionsHelper.IsUserAllowedToViewGroups(grpGuid))
                {
                    var grp = GroupsHelper.GetGroup(grpGuid);
                    if (grp.Guid == GroupsHelper.RootGroupID) //the root group will have the tenant for the name and a specific desciption
                    {
                        grp.Name = String.Format(StringProvider.GetString("GroupsController_RootGroup"), AuthenticationHelper.ActiveTenant);
                        grp.Description = StringProvider.GetString("GroupsController_RootGroupDescription");
                    }

                    return Json(new
                    {
                        Result = JSON_OK,
                        Record = grp, ErrMsg = ""
                    }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(new
                    {
                        Result = JSON_FAILED,
                        Message = JSON_ACCESS_DENIED
                    }, JsonRequestBehavior.AllowGet);
                }
            });
        }

        /// <summary>
        /// Get number of services for a given group guid
        /// </summary>
        /// <param name="grpGuid">The group guid</param>
        /// <returns>A json number of active services</returns>
        public ActionResult GetNumberOfActiveServicesByGroup(string grpGuid)
        {
            return CallHandlingJsonException(() =>
            {
                //Allow root group as well as a non-classified group
                //Allow any group where "Group View" permission is granted
                if (grpGuid.Equals(GroupsHelper.UnClassifiedGroupID, StringComparison.InvariantCultureIgnoreCase)
                        || PermissionsHelper.IsUserAllowedToViewGroups(grpGuid))
                {
                    var numberOfActiveServices = GroupsHelper.GetNumberOfServicesByGroup(grpGuid, true);

                    return Json(new
                    {
                        Result = JSON_OK,
                        RecordCount = numberOfActiveServices, ErrMsg = ""
                    }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(new
                    {
                        Result = JSON_FAILED,
                        Message = JSON_ACCESS_DENIED
                    }, JsonRequestBehavior.AllowGet);
                }
            });
        }


        /// <summary>
        /// Get the latest notifications for a given group guid
        /// </summary>
        /// <param name="grpGuid">The group guid</param>
        /// <returns>A json notifications record</returns>
        public ActionResult GetNotificationsByGroup(string grpGuid)
        {
            return CallHandlingJsonException(() =>
            {
                var grpGuids = new[] { grpGuid };
                var filterModel = new FilterNotificationModel()
                {
                    NotificationType = NotificationTypeModel.ChangeManagement, 
                    DateFrom = DateTime.UtcNow.AddDays(-1).Ticks,
                    GroupGuids = grpGuids.ToList()
                };

                return new JsonResult()
                {
                    Data = new
                    {
                        Result = JSON_OK,
                        Record = NotificationsHelper.GetFilteredNotifications(filterModel, $"{Request.Url.Host}:{Request.Url.Port}")
                    },
                    JsonRequestBehavior = JsonRequestBehavior.AllowGet,
                    MaxJsonLength = Int32.MaxValue
                };
            });
        }


        /// <summary>
        /// Get the notes for a given group guid
        /// </summary>
        /// <param name="grpGuid">The group guid</param>
        /// <returns>A json notes record</returns>
        public ActionResult GetGroupNotes(string grpGuid)
        {
            return CallHandlingJsonException(() =>
            {
                //Allow root group as well as a non-classified group
                //Allow any group where "Group View" permission is granted
                if (grpGuid.Equals(GroupsHelper.UnClassifiedGroupID, StringComparison.InvariantCultureIgnoreCase)
                    || PermissionsHelper.IsUserAllowedToViewGroups(grpGuid))
                {
                    string grpNotes = GroupsHelper.GetGroupNotes(grpGuid);

                    return Json(new
                    {
                        Result = JSON_OK,
                        Record = grpNotes,
                        ErrMsg = ""
                    }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(new
                    {
                        Result = JSON_FAILED,
                        Message = JSON_ACCESS_DENIED
                    }, JsonRequestBehavior.AllowGet);
                }
            });
        }


        /// <summary>
        /// Save a given group notes
        /// </summary>
        /// <param name="grpGuid">The group guid</param>
        /// <param name="notes">The notes of the group</param>
        /// <returns>An empty message for success</returns>
        public ActionResult SaveGroupNotes(string grpGuid, string notes)
        {
            return CallHandlingJsonException(() =>
            {
                //Allow root group as well as a non-classified group
                //Allow any group where "Group Add" permission is granted
                if (PermissionsHelper.IsUserAllowedToModifyGroups(grpGuid))
                {
                    GroupsHelper.SaveGroupNotes(grpGuid, notes);

                    return Json(new
                    {
                        Result = JSON_OK,
                        Message = ""
                    }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(new
                    {
                        Result = JSON_FAILED,
                        Message = JSON_ACCESS_DENIED
                    }, JsonRequestBehavior.AllowGet);
                }
            });
        }


        /// <summary>
        /// Add a new group
        /// </summary>
        /// <param name="grpName">The name of the group to be added</param>
        /// <param name="parentGrpGuid">The group guid of the parent group the group is added to</param>
        /// <returns>A json model encapsulating the group guid</returns>
        public ActionResult AddGroup(string grpName, string parentGrpGuid)
        {
            return CallHandlingJsonException(() =>
            {
                //Allow root group as well as a non-classified group
                //Allow any group where "Group Add" permission is granted
                if (PermissionsHelper.IsUserAllowedToAddGroups(parentGrpGuid))
                {
                    if (string.IsNullOrWhiteSpace(grpName))
                    {
                        return Json(new
                        {
                            Result = JSON_FAILED,
                            Record = "",
                            ErrMsg = "grpnameempty",
                        }, JsonRequestBehavior.AllowGet);
                    }
                    if(GroupsHelper.GroupNameInUse(grpName, parentGrpGuid))
                    {
                        return Json(new
                        {
                            Result = JSON_FAILED,
                            Record = "",
                            ErrMsg = "grpinuse",
                        }, JsonRequestBehavior.AllowGet);
                    }

                    var grpGuid = GroupsHelper.AddGroup(grpName, parentGrpGuid);

                    //adding a group will affect the permissions claims set for the user...
                    AuthenticationHelper.RefreshAuthenticationClaimsForThisTenant();

                    return Json(new
                    {
                        Result = JSON_OK,
                        Record = grpGuid,
                        ErrMsg = ""
                    }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(new
                    {
                        Result = JSON_FAILED,
                        Message = JSON_ACCESS_DENIED
                    }, JsonRequestBehavior.AllowGet);
                }
            });
        }


        /// <summary>
        /// Delete an existing group
        /// </summary>
        /// <param name="grpGuid">The group guid</param>
        /// <returns>An empty message for success</returns>
        public ActionResult DeleteGroup(string grpGuid)
        {
            return CallHandlingJsonException(() =>
            {
                //Allow root group as well as a non-classified group
                //Allow any group where "Group Delete" permission is granted
                if (PermissionsHelper.IsUserAllowedToModifyGroups(grpGuid))
                {
                    GroupsHelper.DeleteGroup(grpGuid);

                    return Json(new
                    {
                        Result = JSON_OK,
                        Message = ""
                    }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(new
                    {
                        Result = JSON_FAILED,
                        Message = JSON_ACCESS_DENIED
                    }, JsonRequestBehavior.AllowGet);
                }
            });
        }

        /// <summary>
        /// Save the changes to an existing group
        /// </summary>
        /// <param name="grp">A json model encapsulating the group details</param>
        /// <returns>An empty message for success</returns>
        public ActionResult SaveGroup(GroupModel grp)
        {
            return CallHandlingJsonException(() =>
            {
                //Allow root group as well as a non-classified group
                //Allow any group where "Group Edit" permission is granted
                if (PermissionsHelper.IsUserAllowedToModifyGroups(grp.Guid))
                {
                    GroupsHelper.SaveGroup(grp);

                    return Json(new
                    {
                        Result = JSON_OK,
                        Message = ""
                    }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(new
                    {
                        Result = JSON_FAILED,
                        Message = JSON_ACCESS_DENIED
                    }, JsonRequestBehavior.AllowGet);
                }
            });
        }


        /// <summary>
        /// Get the content for the Group Overview section
        /// </summary>
        /// <param name="groupGuid">The group guid</param>
        /// <returns>A json model encapsulating the chart details</returns>
        public ActionResult GetOverviewChartData(string groupGuid)
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    Result = JSON_OK,
                    Record = GroupsHelper.GetOverviewChartModel(groupGuid)
                }, JsonRequestBehavior.AllowGet);
            });
        }
        #endregion
    }
}
