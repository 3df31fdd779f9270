/*
 * Translates role-based access data between the backend RBAC model (roles, permissions, group-role
 * relations, role assignments) and the UI models, and applies UI edits to the configuration's role
 * access object. Each public read or write method fetches CSRoleAccess from
 * RemoteConfiguration.Singleton for the auto-authenticated user, and CSGroups as well when it
 * needs group names. Write methods change that object and assign it back to CSRoleAccess only
 * after every check passes, so a thrown UIInternalException skips the write-back. Conversions
 * nest: list converters call single-assignment converters, which call the role-to-relation
 * converters, which call the role and permission converters.
 */
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Models.Group;
using LANDETRO.SEP.UI.Models.Settings.RolesPermissions;
using System;
using System.Collections.Generic;
using System.Linq;
using cs_model = LANDETRO.SEP.Core.ConfigurationService.Base;
using cs_rbac_model = LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;

using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.Core.ConfigurationService.Base;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Has no fields; every member is static and works on objects fetched from RemoteConfiguration
    /// or passed in by the caller.
    /// </summary>
    public class RolesAndPermissionsHelper
    {

        /// <summary>
        /// Converts csharp>GroupRef to string Guid for group
        /// </summary>
        /// <param name="grpRefLst"></param>
        /// <returns></returns>
        public static List<string> Convert(List<cs_rbac_model.GroupRef> grpRefLst)
        {
            // Keeps the input order, one Guid string per GroupRef; an empty list gives an empty
            // list and a null list throws on ForEach.
            List<string> lstGuids = new List<string>();
            grpRefLst.ForEach(gRef =>
            {
                lstGuids.Add(gRef.GroupGuid);
            });

            return lstGuids;
        }


        /// <summary>
        /// Converts string Guid for group to csharp>GroupRef
        /// </summary>
        /// <param name="grpGuidLst"></param>
        /// <returns></returns>
        public static List<cs_rbac_model.GroupRef> Convert(List<string> grpGuidLst)
        {
            List<cs_rbac_model.GroupRef> lstGrpRefs = new List<cs_rbac_model.GroupRef>();
            // Inverse of the overload above: wraps each string in a GroupRef through its
            // constructor, one per input in the same order, with no check for blank or repeated
            // values.
            grpGuidLst.ForEach(gGuid =>
            {
                lstGrpRefs.Add(new cs_rbac_model.GroupRef(gGuid));
            });

            return lstGrpRefs;
        }

        /// <summary>
        /// Converts the model of roles to backend model of roles
        /// </summary>
        /// <param name="roles"></param>
        /// <returns></returns>
        public static List<cs_rbac_model.GroupRoleRelation> ConvertRolesToRels(List<RoleModel> roles)
        {
            // Flattens each role into backend relations, one per role-and-group pair, which is the
            // shape RoleAssignment.GroupRoleRelations holds.
            List<cs_rbac_model.GroupRoleRelation> lstGrpRel = new List<cs_rbac_model.GroupRoleRelation>();

            roles.ForEach(role =>
            {
                // An operations role yields one relation per associated group, each with its own
                // freshly converted Role, e.g. role R with groups A and B gives (R,A) and (R,B);
                // with an empty group list it yields no relation and the role drops out.
                if (role.RoleType == RoleTypeModel.OperationsRole)
                {
                    role.GroupsAssociatedTo.ForEach(grp =>
                    {
                        lstGrpRel.Add(new cs_rbac_model.GroupRoleRelation()
                        {
                            Role = ConvertModel(role),
                            Group = new cs_rbac_model.GroupRef(grp.Guid)
                        });
                    });
                    // return leaves only this lambda call, acting as continue for ForEach, so the
                    // operations role does not also get the platform relation below.
                    return;
                }

                // Any role not marked as an operations role is tied to the fixed
                // PLATFORM_ROLE_DUMMY_GROUP_GUID, so it produces exactly one relation whatever its
                // GroupsAssociatedTo holds.
                lstGrpRel.Add(new cs_rbac_model.GroupRoleRelation()
                {
                    Role = ConvertModel(role),
                    Group = new cs_rbac_model.GroupRef(cs_model.CSObjects.CSRoleBasedAccess.PLATFORM_ROLE_DUMMY_GROUP_GUID)
                });
            });

            return lstGrpRel;
        }


        /// <summary>
        /// Convert model role assignment to backend role assignment
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static cs_rbac_model.RoleAssignment Convert(RoleAssignmentModel model)
        {
            // Copies Guid, ObjectGuid and Priority as they are; IsUser selects User and otherwise
            // Group, and the roles are flattened by ConvertRolesToRels, making this the inverse of
            // Convert(cs_rbac_model.RoleAssignment).
            return new cs_rbac_model.RoleAssignment()
            {
                Guid = model.Guid,
                ObjectGuid = model.ObjectGuid,
                AdObjectType = model.IsUser ? cs_rbac_model.ADObjectType.User : cs_rbac_model.ADObjectType.Group,
                Priority = model.Priority,
                GroupRoleRelations = ConvertRolesToRels(model.Roles)
            };
        }

        /// <summary>
        /// Convert backend roles model to UI friendly model of roles 
        /// </summary>
        /// <param name="grpRoleRels"></param>
        /// <returns></returns>
        public static List<RoleModel> ConvertRolesToRels(List<cs_rbac_model.GroupRoleRelation> grpRoleRels)
        {
            // Regroups flat relations into one RoleModel per distinct role Guid, in order of first
            // appearance, e.g. (R,A), (P,D), (R,B) becomes [R with A and B, P with D].
            var lstRoles = new List<RoleModel>();
            RoleModel roleInLst = null;

            grpRoleRels.ForEach(grpRoleRel =>
            {
                // Linear search over the roles collected so far using case-sensitive Equals on the
                // Guid; it keeps the relation order at the cost of a scan per relation.
                roleInLst = lstRoles.FirstOrDefault(r => r.Guid.Equals(grpRoleRel.Role.Guid));

                //If its null, convert the model and add to the list
                if (roleInLst == null)
                {
                    // Only the first relation for a role supplies its name, description and
                    // permissions; later relations with the same role Guid add only their group.
                    roleInLst = GetModel(grpRoleRel.Role);
                    lstRoles.Add(roleInLst);
                }

                //add the group guid as the role is associated to the group
                roleInLst.GroupsAssociatedTo.Add(new GroupModel()
                {
                    Guid = grpRoleRel.Group.GroupGuid,
                });
            });

            // Relations are copied as they come, so a platform role stored against the dummy
            // platform group Guid comes back with that Guid in GroupsAssociatedTo.
            return lstRoles;
        }

        /// <summary>
        /// Convert backend data to UI friendly data
        /// </summary>
        /// <param name="csObj"></param>
        /// <returns></returns>
        public static RoleAssignmentModel Convert(cs_rbac_model.RoleAssignment csObj)
        {
            // IsUser is true only for ADObjectType.User; any other type reads as a group. Name is
            // not set here; GetAllRoleAssignments and GetRoleAssignment fill it from the directory
            // afterwards.
            return new RoleAssignmentModel()
            {
                Guid = csObj.Guid,
                ObjectGuid = csObj.ObjectGuid,
                IsUser = csObj.AdObjectType == cs_rbac_model.ADObjectType.User,
                Priority = csObj.Priority,
                Roles = ConvertRolesToRels(csObj.GroupRoleRelations)
            };
        }

        /// <summary>
        /// Converts a list of UI role assignments to list of cs_rbac_model.RoleAssignment
        /// </summary>
        /// <param name="modelLst"></param>
        /// <returns></returns>
        public static List<cs_rbac_model.RoleAssignment> Convert(List<RoleAssignmentModel> modelLst)
        {
            // Converts each UI assignment in order through Convert(RoleAssignmentModel); a null
            // list throws and an empty one gives an empty list.
            List<cs_rbac_model.RoleAssignment> csList = new List<cs_rbac_model.RoleAssignment>();

            modelLst.ForEach(model =>
            {
                csList.Add(Convert(model));
            });

            return csList;
        }

        /// <summary>
        /// Converts a list of cs_rbac_model.RoleAssignment to list of its UI model
        /// </summary>
        /// <param name="csList"></param>
        /// <returns></returns>
        public static List<RoleAssignmentModel> Convert(List<cs_rbac_model.RoleAssignment> csList)
        {
            // Backend direction of the same loop; the results' Name fields stay unset because the
            // single-item Convert does not look them up.
            List<RoleAssignmentModel> modelList = new List<RoleAssignmentModel>();

            csList.ForEach(cs =>
            {
                modelList.Add(Convert(cs));
            });

            return modelList;
        }

        /// <summary>
        /// Checks whether it is in fail safe mode
        /// Failure safe is a mode when the only assignment existing in the database has no permissions to RBAC
        /// </summary>
        /// <returns></returns>
        public static bool IsFailSafe()
        {
            // Negates the backend check: true when no assignment in CSRoleAccess carries RBAC
            // permission, false as soon as one does.
            return !RemoteConfiguration
                .Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                .CSRoleAccess.ExistsAssignmentWithRbacPermission();
        }

        /// <summary>
        /// Retrieves all role assignments as UI models, with display names of users, groups and associated groups
        /// </summary>
        /// <returns></returns>
        public static List<RoleAssignmentModel> GetAllRoleAssignments()
        {
            // Result list; an assignment enters it only after its names and group details were
            // filled without an exception.
            var objectAssignedRoles = new List<RoleAssignmentModel>();

            // AutoAuthUserWithCurrContextActTen is called again for each Singleton lookup; roles
            // come from CSRoleAccess and group names from CSGroups.
            var assignments = RemoteConfiguration
                .Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess;

            var allGroups = RemoteConfiguration
                .Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;

            RoleAssignmentModel raModel = null;
            // A null access object or a null assignment list gives an empty result rather than an
            // error.
            if (assignments != null && assignments.RoleAssignments != null)
            {
                assignments.RoleAssignments.ForEach(ra =>
                {
                    try
                    {
                        // Declared outside the lambda but reassigned at the start of each
                        // iteration, so it only ever holds the current assignment.
                        raModel = Convert(ra);

                        //retrieve display name for each of the role assignments
                        if (raModel.IsUser)
                        {
                            // The display name comes from the directory by ObjectGuid, choosing
                            // the user or the group lookup by IsUser.
                            raModel.Name = DirectoryManagerHelper.GetDisplayNameForUser(raModel.ObjectGuid);
                        }
                        else
                        {
                            raModel.Name = DirectoryManagerHelper.GetDisplayNameForGroup(raModel.ObjectGuid);
                        }

                        raModel.Roles.ForEach(r =>
                        {
                            r.GroupsAssociatedTo.ForEach(g =>
                            {
                                // Group Guids match case-insensitively, so a relation stored with
                                // different letter case still finds its group; allGroups.Groups is
                                // scanned once per associated group.
                                cs_model.Group group = allGroups.Groups.FirstOrDefault(grp =>
                                    grp.Guid.Equals(g.Guid, StringComparison.InvariantCultureIgnoreCase));

                                if (group != null)
                                {
                                    g.Name = group.DisplayName;
                                    // GroupPath is set only for groups found in CSGroups;
                                    // GetRoleAssignment does not set it at all.
                                    g.GroupPath = allGroups.GetClaimsPathForGroup(g.Guid);
                                }
                                else
                                {
                                    // Group Guids not listed in CSGroups, which includes the dummy
                                    // platform group if CSGroups does not hold it, show as "N/A"
                                    // with GroupPath left unset.
                                    g.Name = "N/A";
                                }
                            });
                        });

                        // Added last, so when conversion, a directory lookup or group resolution
                        // throws, the catch below drops just that assignment and the loop moves on
                        // to the next one.
                        objectAssignedRoles.Add(raModel);
                    }
                    catch
                    { 
                    }
                  
                });
            }

            return objectAssignedRoles;
        }

        /// <summary>
        /// Retrieves a role assignment given the guid
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static RoleAssignmentModel GetRoleAssignment(string guid)
        {
            // Same lookups as GetAllRoleAssignments for a single assignment, but exceptions here
            // reach the caller instead of being caught.
            var assignments = RemoteConfiguration
                .Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess;

            var allGroups = RemoteConfiguration
                .Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;

            RoleAssignmentModel roleAssignment = null;
            if (assignments != null && assignments.RoleAssignments != null)
            {
                // Exact, case-sensitive match on the assignment Guid; no match leaves the result
                // null, as does a missing access object.
                var matchedCsAssignment = assignments.RoleAssignments.FirstOrDefault(ra => ra.Guid == guid);

                if (matchedCsAssignment != null)
                {
                    roleAssignment = Convert(matchedCsAssignment);

                    //retrieve display name for each of the role assignments
                    if (roleAssignment.IsUser)
                    {
                        roleAssignment.Name = DirectoryManagerHelper.GetDisplayNameForUser(roleAssignment.ObjectGuid);
                    }
                    else
                    {
                        roleAssignment.Name = DirectoryManagerHelper.GetDisplayNameForGroup(roleAssignment.ObjectGuid);
                    }

                    roleAssignment.Roles.ForEach(r =>
                    {
                        r.GroupsAssociatedTo.ForEach(g =>
                        {
                            // Group names resolve case-insensitively as in GetAllRoleAssignments,
                            // but GroupPath is not filled.
                            cs_model.Group group = allGroups.Groups.FirstOrDefault(grp => grp.Guid.Equals(g.Guid, StringComparison.InvariantCultureIgnoreCase));

                            if (group != null)
                            {
                                g.Name = group.DisplayName;
                            }
                            else
                            {
                                g.Name = "N/A";
                            }
                        });
                    });
                }
            }

            return roleAssignment;
        }


        /// <summary>
        ///  Gets role assignments where users/groups in the given group are assigned to a role in other groups.
        /// </summary>
        /// <param name="grpGuid"></param>
        /// <returns></returns>
        public static List<RoleAssignmentModel> GetRoleAssignmentsForGroup(string grpGuid)
        {
            // Permission on the requested group is checked before any data is read; refusal throws
            // UIInternalException with key AccessDenied.
            if (!PermissionsHelper.IsUserAllowedToViewGroups(grpGuid))
            {
                throw new UIInternalException("AccessDenied");
            }

            // Starts from the fully resolved list, so names and group paths are already filled and
            // assignments that failed to load are absent.
            List<RoleAssignmentModel> modelLst = GetAllRoleAssignments();
            List<RoleAssignmentModel> filteredRoleAssignments = new List<RoleAssignmentModel>();
            modelLst.ForEach(ra =>
            {
                // Check if there is any operation role assigned in the group
                ra.Roles.ForEach(rolesAssigned =>
                {
                    // Matches the group Guid with case-sensitive Equals, unlike the name lookups,
                    // and keeps only operations roles; platform roles are skipped whatever groups
                    // they carry.
                    if (rolesAssigned.GroupsAssociatedTo.FirstOrDefault(g => g.Guid.Equals(grpGuid)) != null &&
                        rolesAssigned.RoleType == RoleTypeModel.OperationsRole)
                    {
                        // Each matching role becomes its own single-role entry, so an assignment
                        // with two operations roles in the group appears twice; Guid is not
                        // copied, while the role keeps its full GroupsAssociatedTo list.
                        filteredRoleAssignments.Add(
                          new RoleAssignmentModel() { Roles= new List<RoleModel> { rolesAssigned }, 
                                                      Name = ra.Name,
                                                      ObjectGuid = ra.ObjectGuid,
                                                      Priority = ra.Priority,
                                                      IsUser = ra.IsUser
                          });

                    }
                });
            });

            return filteredRoleAssignments;

        }

        /// <summary>
        /// Creates an assignment for a user or group that has none yet; ObjectGuid is compared
        /// case-sensitively against the stored assignments.
        /// </summary>
        public static void AddRoleAssignment(RoleAssignmentModel roleAssignment)
        {
            var assignments = RemoteConfiguration
                .Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess;

            var roleAss = assignments.RoleAssignments.FirstOrDefault(ra => ra.ObjectGuid.Equals(roleAssignment.ObjectGuid));
            if (roleAss != null)
            {
                // The model's Name is passed along for the error message.
                throw new UIInternalException("RoleAssForUsrGrpExists", roleAssignment.Name);
            }

            // Validation and the backend adds happen in AddUpdateRoleAssignments; only when it
            // returns is the changed object assigned back to CSRoleAccess.
            AddUpdateRoleAssignments(roleAssignment, assignments, true);
            RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess = assignments;

        }

        /// <summary>
        /// Replaces the roles of an existing assignment while keeping its stored priority.
        /// </summary>
        public static void EditRoleAssignment(RoleAssignmentModel roleAssignmentUpdated)
        {
            var assignments = RemoteConfiguration
                .Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess;

            //keep the same priority for user update
            var existingAssignment = assignments.RoleAssignments.FirstOrDefault(ra => string.Equals(ra.Guid, roleAssignmentUpdated.Guid, StringComparison.InvariantCultureIgnoreCase))
                ?? assignments.RoleAssignments.FirstOrDefault(ra => ra.ObjectGuid.Equals(roleAssignmentUpdated.ObjectGuid, StringComparison.InvariantCultureIgnoreCase));
            // Overwrites whatever priority the UI sent, e.g. an edit posted with priority 1 for an
            // assignment stored at 4 is saved at 4; order changes go through MoveAssignment
            // instead.
            roleAssignmentUpdated.Priority = existingAssignment.Priority;

            // Refuses the edit if a different assignment (its Guid differs, compared
            // case-sensitively) already belongs to the same user or group, as when the edit
            // switches ObjectGuid to one that is already assigned.
            var roleAss = assignments.RoleAssignments.FirstOrDefault(ra => !ra.Guid.Equals(roleAssignmentUpdated.Guid) && ra.ObjectGuid.Equals(roleAssignmentUpdated.ObjectGuid));
            if (roleAss != null)
            {
                throw new UIInternalException("RoleAssForUsrGrpExists", roleAssignmentUpdated.Name);
            }

            // false selects UpdateRoleAssignment instead of AddRoleAssignment inside the helper.
            AddUpdateRoleAssignments(roleAssignmentUpdated, assignments, false);
            RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess = assignments;

        }

        /// <summary>
        /// Validates the roles of one assignment and applies them to csRoles role by role. A group
        /// Guid may appear only once across all roles, an operations role needs a non-null group
        /// list, an operations role Guid may appear once, and there must be exactly one platform
        /// role. With addAssignments true each role is added with its own groups; otherwise every
        /// iteration passes the whole converted assignment to UpdateRoleAssignment.
        /// </summary>
        private static void AddUpdateRoleAssignments(RoleAssignmentModel roleAssignment, cs_model.CSObjects.CSRoleBasedAccess csRoles, bool addAssignments)
        {
            int platformRoleCount = 0;
            // Guids of operations roles seen so far, used to refuse the same operations role
            // twice.
            List<string> opsRolesAss = new List<string>();

            // Shared across all roles, so the same group under two roles fails, e.g. roles R1 and
            // R2 both on group A throw DuplicateGroup when R2 is reached.
            List<string> groupGuidsUsedInAssignments = new List<string>();
            foreach (RoleModel r in roleAssignment.Roles)
            {
                List<string> groupsToBeAssigned = new List<string>();

                // A platform role may have null groups, while a null list on any other role throws
                // AssOpsRoleToGrp; an empty list is not null and passes this check.
                if (r.GroupsAssociatedTo != null)
                {
                    r.GroupsAssociatedTo.ForEach(associatedGroup =>
                    {
                        if (groupGuidsUsedInAssignments.Contains(associatedGroup.Guid))
                        {
                            throw new UIInternalException("DuplicateGroup");
                        }
                        else
                        {
                            groupsToBeAssigned.Add(associatedGroup.Guid);
                            groupGuidsUsedInAssignments.Add(associatedGroup.Guid);
                        }
                    });
                }
                else if (r.RoleType != RoleTypeModel.PlatformRole)
                {
                    //'Associated To' if not defined for operational roles
                    throw new UIInternalException("AssOpsRoleToGrp");
                }

                // Only platform roles are counted; every other role type is handled as an
                // operations role below.
                if (r.RoleType == RoleTypeModel.PlatformRole)
                {
                    //'Associated To' is not defined for platform roles
                    platformRoleCount++;
                }
                else 
                {
                    //operation roles should be defined only once
                    if (opsRolesAss.Contains(r.Guid))
                    {
                        throw new UIInternalException("MoreThanOneOpsRoleAss",
                            r.Name);
                    }

                    opsRolesAss.Add(r.Guid);
                }

                // Checked after each role, so a second platform role throws before it is applied,
                // although the roles before it were already applied to csRoles.
                if (platformRoleCount > 1)
                {
                    throw new UIInternalException("AssOnlyOnePlatRole");
                }

                // Backend calls happen inside the loop, before later roles and the final
                // platform-role check are validated; a later throw leaves csRoles partly changed
                // in memory, and the callers' write-back that follows this method is skipped.
                if (addAssignments)
                {
                    //add
                    cs_rbac_model.ADObjectType type = roleAssignment.IsUser ? cs_rbac_model.ADObjectType.User : cs_rbac_model.ADObjectType.Group;
                    // groupsToBeAssigned is empty for a platform role with null groups, so such a
                    // role is added with no groups.
                    csRoles.AddRoleAssignment(roleAssignment.ObjectGuid, type, r.Guid, groupsToBeAssigned.ToArray());
                }
                else
                {
                    //update
                    csRoles.UpdateRoleAssignment(Convert(roleAssignment));
                }
            }

            //atleast one platform role should be assigned
            if (platformRoleCount < 1)
            {
                // Reached only after all roles pass; an assignment with no roles, or with
                // operations roles only, fails here.
                throw new UIInternalException("OnePlatRoleMustBeAss");
            }
        }

        /// <summary>
        /// Deletes a role assignment using the Guid of its user or group
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public static void DeleteRoleAssignment(string objectGuid)
        {
            var assignments = RemoteConfiguration
                .Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess;

            // Case-insensitive match on ObjectGuid, the user or group Guid, not on the
            // assignment's own Guid.
            cs_model.RBAC.RoleAssignment matchedCsAssignment = assignments.RoleAssignments.FirstOrDefault(ra => ra.ObjectGuid.Equals(objectGuid, StringComparison.InvariantCultureIgnoreCase));

            // Removed first so the check below judges the configuration as it would be after the
            // delete.
            assignments.RemoveRoleAssignment(matchedCsAssignment);

            // Refuses removal of the last assignment carrying RBAC permission, e.g. when two
            // assignments exist and only the one being deleted has it; the removal is then not
            // assigned back and NoUserAssignedRolesPermission is thrown.
            if (assignments.ExistsAssignmentWithRbacPermission())
            {
                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess = assignments;

            }
            else
            {
                throw new UIInternalException("NoUserAssignedRolesPermission");
            }

        }

        /// <summary>
        /// Moves a role assignment (priority of assignment) up or down by one
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <param name="moveUp"></param>
        public static void MoveAssignment(string objectGuid, bool moveUp)
        {
            // Moving up lowers the Priority number and moving down raises it; the move swaps
            // values with the nearest group assignment on that side.
            cs_model.CSObjects.CSRoleBasedAccess assigments = RemoteConfiguration
                .Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess;

            // get the user assignment that needs to be moved
            cs_rbac_model.RoleAssignment raToMove = assigments.RoleAssignments.FirstOrDefault(ra => ra.ObjectGuid.Equals(objectGuid, StringComparison.InvariantCultureIgnoreCase));
            // Nearest group assignment on the side of the move; stays null when there is none.
            cs_rbac_model.RoleAssignment raToReplace = null;

            if (moveUp)
            {
                // Upward: among group assignments with a smaller priority keep the largest, e.g.
                // moving priority 5 with groups at 2 and 4 picks 4.
                assigments.RoleAssignments.ForEach(ra =>
                {
                    //we care only about groups
                    if (ra.Priority < raToMove.Priority && ra.AdObjectType == cs_rbac_model.ADObjectType.Group)
                    {
                        //we want the priority that's closer to move priority
                        if (raToReplace == null || raToReplace.Priority < ra.Priority)
                        {
                            raToReplace = ra;
                        }
                    }
                });

                //reduce the priority of assignment requested to move
                raToMove.Priority--;

                //elevate the priority of assignment that is being replaced, only if its found
                if (raToReplace != null)
                {
                    // Completes the swap: in the example the moved assignment goes to 4 and the
                    // one at 4 goes to 5. With no partner the moved one still drops by one, e.g.
                    // from 1 to 0.
                    raToReplace.Priority++;
                }

            }
            else
            {
                // Downward mirrors it: among group assignments with a larger priority keep the
                // smallest, e.g. moving 2 with groups at 3 and 6 picks 3, then 2 becomes 3 and 3
                // becomes 2.
                assigments.RoleAssignments.ForEach(ra =>
                {
                    //we care only about groups
                    if (ra.Priority > raToMove.Priority && ra.AdObjectType == cs_rbac_model.ADObjectType.Group)
                    {
                        //we want the priority that's closer to move priority
                        if (raToReplace == null || raToReplace.Priority > ra.Priority)
                        {
                            raToReplace = ra;
                        }
                    }
                });

                //increase the priority of assignment requested to move
                raToMove.Priority++;

                //reduce the priority of assignment that is being replaced only if its found
                if (raToReplace != null)
                {
                    raToReplace.Priority--;
                }

            }

            // The write-back happens whether or not a partner was found.
            RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess = assigments;
        }


        /// <summary>
        /// Removes a given role by its guid from a user assignment
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <param name="roleGuid"></param>
        /// <returns></returns>
        public static void RemoveRoleInAssignment(string objectGuid, string roleGuid)
        {
            var assignments = RemoteConfiguration
                 .Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess;

            // Case-insensitive match on the user or group Guid; with no match query stays null and
            // nothing is assigned back.
            cs_model.RBAC.RoleAssignment matchedRoleAssign = assignments.RoleAssignments.FirstOrDefault(ra => ra.ObjectGuid.Equals(objectGuid, StringComparison.InvariantCultureIgnoreCase));

            IEnumerable<cs_rbac_model.GroupRoleRelation> query = null;
            if (matchedRoleAssign != null)
            {
                //Delete a role only if it is an Operations role
                query = matchedRoleAssign.GroupRoleRelations.Where(grpRel =>
                         grpRel.Role.Guid.Equals(roleGuid, StringComparison.InvariantCultureIgnoreCase));
            }

            // query is lazy: Count() runs the filter here and ToList() runs it again, taking a
            // snapshot so relations can be removed from the GroupRoleRelations list while
            // iterating, which a live Where over that list would not allow.
            if (query != null && query.Count() > 0)
            {
                query.ToList().ForEach(gRel =>
                    {
                        // Every relation of an operations role is removed, one per group; a
                        // platform relation throws CannotDissAssPlatformRole, and relations
                        // removed before it stay removed only in memory since the write-back is
                        // skipped.
                        if (gRel.Role.RoleType == cs_rbac_model.RoleType.Platform)
                        {
                            throw new UIInternalException("CannotDissAssPlatformRole");
                        }
                        matchedRoleAssign.GroupRoleRelations.Remove(gRel);
                    });

                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess = assignments;
            }
        }

        /// <summary>
        /// Builds a UI role without groups; GroupsAssociatedTo starts empty and ConvertRolesToRels
        /// fills it. Operations maps to OperationsRole and any other backend type to PlatformRole.
        /// </summary>
        public static RoleModel GetModel(cs_rbac_model.Role csRole)
        {
            RoleModel model = new RoleModel()
            {
                Guid = csRole.Guid,
                Name =csRole.Name,
                Description = csRole.Description,
                RoleType = csRole.RoleType == cs_rbac_model.RoleType.Operations ? RoleTypeModel.OperationsRole : RoleTypeModel.PlatformRole,
                Permissions = new List<PermissionModel>(),
                GroupsAssociatedTo = new List<GroupModel>()
            };

            // A null permission collection leaves the empty list; otherwise each permission goes
            // through GetModel(cs_rbac_model.Permission).
            if (csRole.Permissions != null)
            {
                csRole.Permissions.ToList().ForEach(p =>
                {
                    model.Permissions.Add(GetModel(p));
                });
            }
           

            return model;
        }

        /// <summary>
        /// Converts model role to it's csharp model
        /// </summary>
        /// <param name="roleModel"></param>
        /// <returns></returns>
        public static cs_rbac_model.Role ConvertModel(RoleModel roleModel)
        {
            //set default values
            if (roleModel.Name == null)
            {
                // Nulls are replaced on the passed model itself, so the caller's object changes
                // too; this lets Trim below run without a null check.
                roleModel.Name = "";
            }

            if (roleModel.Description == null)
            {
                roleModel.Description = "";
            }

            if (roleModel.Permissions == null)
            {
                roleModel.Permissions = new List<PermissionModel>();
            }

            // Name and Description are trimmed; permissions start empty and are filled by the
            // switch. Any role type other than OperationsRole becomes Platform.
            cs_rbac_model.Role role = new cs_rbac_model.Role()
            {
                Guid = roleModel.Guid,
                Name = roleModel.Name.Trim(),
                Description = roleModel.Description.Trim(),
                RoleType = roleModel.RoleType == RoleTypeModel.OperationsRole ? cs_rbac_model.RoleType.Operations : cs_rbac_model.RoleType.Platform,
                Permissions = new List<cs_rbac_model.Permission>()

            };

            // Permissions that do not match the role type are dropped silently. For example, a
            // platform role given ViewGroups ends up without it.
            switch (roleModel.RoleType)
            {
                // ConvertModel(PermissionModel) picks the permission class from the permission
                // type alone; the pattern match then keeps only those of the role's class.
                case RoleTypeModel.PlatformRole:
                    roleModel.Permissions.ForEach(p =>
                    {
                        if (ConvertModel(p) is cs_rbac_model.PlatformPermission permission)
                        {
                            role.Permissions.Add(permission);
                        }
                    });
                    break;
                case RoleTypeModel.OperationsRole:
                    roleModel.Permissions.ForEach(p =>
                    {
                        if (ConvertModel(p) is cs_rbac_model.OperationsPermission permission)
                        {
                            role.Permissions.Add(permission);
                        }
                    });
                    break;
            }

            return role;
        }

        /// <summary>
        /// Converts each backend role in order; a null list throws.
        /// </summary>
        public static List<RoleModel> GetModel(List<cs_rbac_model.Role> csRole)
        {
            List<RoleModel> roles = new List<RoleModel>();

            csRole.ForEach(r =>
            {
                roles.Add(GetModel(r));
            });

            return roles;
        }

        /// <summary>
        /// Converts each UI role in order through ConvertModel, which also fills nulls on the input
        /// models.
        /// </summary>
        public static List<cs_rbac_model.Role> Convert(List<RoleModel> model)
        {
            List<cs_rbac_model.Role> roles = new List<cs_rbac_model.Role>();

            model.ForEach(r =>
            {
                roles.Add(ConvertModel(r));
            });

            return roles;
        }

        /// <summary>
        /// Returns an empty list when the access object or its roles are null; the roles come back
        /// with no associated groups.
        /// </summary>
        public static List<RoleModel> GetAllRoles()
        {
            var roles = new List<RoleModel>();

            var csAccess = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess;
            if (csAccess != null && csAccess.Roles != null)
            {
                csAccess.Roles.ForEach(r =>
                {
                    roles.Add(GetModel(r));
                });
            }

            return roles;
        }


        /// <summary>
        /// Gets all the operation roles for a user in the given group
        /// </summary>
        /// <returns></returns>
        public static List<RoleModel> GetOpsRolesForUserInGroup(string userGuid, string grpGuid)
        {
            // userGuid must equal the assignment's ObjectGuid, so roles the user holds through a
            // group assignment are not included; all three comparisons are case-sensitive.
            List<cs_rbac_model.RoleAssignment> lstRoleAssignments = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess.RoleAssignments;
            List<RoleModel> newRoles = new List<RoleModel>();

            lstRoleAssignments.ForEach(ra =>
            {
                ra.GroupRoleRelations.ForEach(grpRole =>
                {
                    if (ra.ObjectGuid.Equals(userGuid) &&
                        grpRole.Role.RoleType == cs_rbac_model.RoleType.Operations &&
                        grpRole.Group.GroupGuid.Equals(grpGuid))
                    {
                        // Each match becomes a new RoleModel, so the same role tied to the group
                        // twice in one assignment would appear twice.
                        newRoles.Add(GetModel(grpRole.Role));
                    }
                });
            });

            return newRoles;
        }

        /// <summary>
        /// Adds a role to the role based access collection
        /// </summary>
        /// <param name="role"></param>
        public static void AddRole(RoleModel role)
        {
            cs_model.CSObjects.CSRoleBasedAccess csRBA = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess;

            if (role.Permissions == null)
            {
                role.Permissions = new List<PermissionModel>();
            }

            // A role must carry at least one permission; null is normalized first so it fails with
            // the same error as an empty list.
            if (role.Permissions.Count == 0)
            {
                throw new Exceptions.UIInternalException("RoleWithoutPermissionsNotAllowed");
            }

            if (role.RoleType == RoleTypeModel.OperationsRole)
            {
                // An operations role that can add or modify must also be able to view, e.g. {Add}
                // alone throws ViewPermOnAddAndMod while {View, Add} passes; platform roles skip
                // this rule.
                if (role.Permissions.FirstOrDefault(p => p.PermissionType == PermissionTypeModel.ModifyPermission) != null ||
                    role.Permissions.FirstOrDefault(p => p.PermissionType == PermissionTypeModel.AddPermission) != null)
                {
                    if (role.Permissions.FirstOrDefault(p => p.PermissionType == PermissionTypeModel.ViewPermission) == null)
                    {
                        throw new UIInternalException("ViewPermOnAddAndMod");
                    }
                }
            }

            //generate new guids for the permissions
            role.Permissions.ForEach(p =>
            {
                //generate new guid always
                p.Guid = Guid.NewGuid().ToString();

            });

            // Every permission Guid was replaced just above on the caller's model, so ConvertModel
            // finds them set and keeps them; the role's own Guid is used as given.
            csRBA.AddRole(ConvertModel(role));
            RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess = csRBA;
        }

        /// <summary>
        /// Edits a role in the role based access structure
        /// </summary>
        /// <param name="role"></param>
        public static void EditRole(RoleModel role)
        {
            cs_model.CSObjects.CSRoleBasedAccess csRBA = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess;


            // Snapshot taken before any change, so the final check can tell whether this edit
            // removed the last assignment with RBAC permission.
            bool hadPlatformPermissions = csRBA.ExistsAssignmentWithRbacPermission();

            //Find the matching role object
            cs_rbac_model.Role csRole =
                csRBA.Roles.FirstOrDefault(r => r.Guid.Equals(role.Guid, StringComparison.InvariantCultureIgnoreCase));


            // Converting the incoming role trims its text and keeps only permissions of the
            // incoming role's type.
            cs_rbac_model.Role newCsRole = ConvertModel(role);
            // Changes go onto the stored role object in place; its Guid and RoleType stay as
            // stored.
            csRole.Name = newCsRole.Name;
            csRole.Description = newCsRole.Description;
               
            //RoleType cannot be changed
            if (csRole.RoleType == cs_rbac_model.RoleType.Operations)
            {
                //copy the permissions as is on the role
                List<cs_rbac_model.OperationsPermissionType> oldPermissionTypes =
                        csRole.Permissions.Select(perm => ((cs_rbac_model.OperationsPermission)perm).PermissionType).ToList();

                // Permissions are compared by type, not by Guid. The casts need every permission
                // on both sides to be OperationsPermission, so the incoming RoleType must match
                // the stored one.
                List<cs_rbac_model.OperationsPermissionType> newPermissionTypes =
                        newCsRole.Permissions.Select(perm => ((cs_rbac_model.OperationsPermission)perm).PermissionType).ToList();


                //permissions to delete
                List<cs_rbac_model.OperationsPermissionType> permissionTobeDeleted = oldPermissionTypes
                    .Where(permissionType => !newPermissionTypes.Contains(permissionType)).ToList();

                // Set difference both ways, e.g. stored {View, Add} and incoming {View, Delete}
                // give delete {Add} and add {Delete}; View stays with its stored Guid.
                List<cs_rbac_model.OperationsPermissionType> permissionsToBeAdded = newPermissionTypes
                    .Where(permissionType => !oldPermissionTypes.Contains(permissionType)).ToList();

                //delete
                foreach (var deletedPermissionType in permissionTobeDeleted)
                {
                    cs_rbac_model.Permission permission = csRole.Permissions
                                        .Where(p => ((cs_rbac_model.OperationsPermission)p).PermissionType == deletedPermissionType)
                                        .FirstOrDefault();

                    // Removal is by the Guid of the first stored permission of that type.
                    csRole.RemovePermission(permission.Guid);
                }

                //add 
                foreach (var addedPermissionType in permissionsToBeAdded)
                {
                    cs_rbac_model.Permission permission = newCsRole.Permissions
                                        .Where(p => ((cs_rbac_model.OperationsPermission)p).PermissionType == addedPermissionType)
                                        .FirstOrDefault();

                    // The added object comes from the converted incoming role, carrying the Guid
                    // the UI sent or a new one if that was blank.
                    csRole.AddPermission(permission);
                }

            }
            else
            {
                //copy the permissions as is on the role
                List<cs_rbac_model.PlatformPermissionType> oldPermissionTypes =
                        csRole.Permissions.Select(perm => ((cs_rbac_model.PlatformPermission)perm).PermissionType).ToList();

                // Same type-based diff for platform roles, with every permission cast to
                // PlatformPermission.
                List<cs_rbac_model.PlatformPermissionType> newPermissionTypes =
                        newCsRole.Permissions.Select(perm => ((cs_rbac_model.PlatformPermission)perm).PermissionType).ToList();


                //permissions to delete
                List<cs_rbac_model.PlatformPermissionType> permissionTobeDeleted = oldPermissionTypes
                    .Where(permissionType => !newPermissionTypes.Contains(permissionType)).ToList();

                List<cs_rbac_model.PlatformPermissionType> permissionsToBeAdded = newPermissionTypes
                    .Where(permissionType => !oldPermissionTypes.Contains(permissionType)).ToList();

                //delete
                foreach (var deletedPermissionType in permissionTobeDeleted)
                {
                    cs_rbac_model.Permission permission = csRole.Permissions
                                        .Where(p => ((cs_rbac_model.PlatformPermission)p).PermissionType == deletedPermissionType)
                                        .FirstOrDefault();

                    csRole.RemovePermission(permission.Guid);

                }

                //add 
                foreach (var addedPermissionType in permissionsToBeAdded)
                {
                    cs_rbac_model.Permission permission = newCsRole.Permissions
                                        .Where(p => ((cs_rbac_model.PlatformPermission)p).PermissionType == addedPermissionType)
                                        .FirstOrDefault();

                    csRole.AddPermission(permission);
                }
            }


            // Only going from some RBAC-capable assignment to none is refused, e.g. taking the
            // RBAC permission off the one role that grants it; if none existed beforehand the edit
            // is allowed. On refusal nothing is assigned back.
            if (hadPlatformPermissions && !csRBA.ExistsAssignmentWithRbacPermission())
            {
                throw new UIInternalException("NoUserAssignedRolesPermission");
            }

            RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess = csRBA;
        }

        /// <summary>
        /// Deletes a role given the Guid of it
        /// </summary>
        /// <param name="guid"></param>
        public static void DeleteRole(string guid)
        {
            cs_model.CSObjects.CSRoleBasedAccess csRBA = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess;

            // SingleOrDefault throws InvalidOperationException if two roles share the Guid; the
            // comparison is case-sensitive.
            var groupRole = csRBA.Roles.SingleOrDefault(r => r.Guid == guid).RoleGroupAssignments;

            // Deletes only when the role has no group assignments, otherwise throws
            // CannotDeleteAssignedRole; the Role handed to RemoveRole carries only the Guid.
            if (groupRole  == null || groupRole.Count() <= 0)
            {
                //remove role from RBA
                csRBA.RemoveRole(new cs_model.RBAC.Role() { Guid =  guid});

                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess = csRBA;
            }
            else
            {
               throw new UIInternalException("CannotDeleteAssignedRole");
            }
        }


        public static PermissionModel GetModel(cs_rbac_model.Permission csPermission)
        {
            // The Guid is copied as is; only PermissionType needs mapping between the two enums.
            PermissionModel model = new PermissionModel
                {
                    Guid = csPermission.Guid
                };

            // Any permission that is not a PlatformPermission is cast to OperationsPermission.
            // This version's types keep their names (ManageAntiVirus, ManagePatchManagement and
            // ManageEndPointControl are ManageAV, ManagePM and ManageEC); unmatched enum values
            // (RefreshGroupEndpoint, JobDelete) leave PermissionType at its default.
            if (csPermission is cs_rbac_model.PlatformPermission)
            {
                switch (((cs_rbac_model.PlatformPermission)csPermission).PermissionType)
                {
                    case cs_rbac_model.PlatformPermissionType.LogConfiguration:
                        model.PermissionType = PermissionTypeModel.LogConfigurationPermission;
                        break;
                    case cs_rbac_model.PlatformPermissionType.LogInformation:
                        model.PermissionType = PermissionTypeModel.LogInformationPermission;
                        break;
                    case cs_rbac_model.PlatformPermissionType.ManageRetentionPolicy:
                        model.PermissionType = PermissionTypeModel.ManageRetentionPolicyPermission;
                        break;
                    case cs_rbac_model.PlatformPermissionType.ConfigureSettings:
                        model.PermissionType = PermissionTypeModel.ConfigureSettings;
                        break;
                    case cs_rbac_model.PlatformPermissionType.ChangeCSAddress:
                        model.PermissionType = PermissionTypeModel.CsaPermission;
                        break;
                    case cs_rbac_model.PlatformPermissionType.Language:
                        model.PermissionType = PermissionTypeModel.LanguagePermission;
                        break;
                    case cs_rbac_model.PlatformPermissionType.ConfigureRolesAndPermissions:
                        model.PermissionType = PermissionTypeModel.ConfigureRolesAndPermissions;
                        break;
                    default:
                        // Enum.TryParse matches by member name, so a platform type whose name also
                        // exists in PermissionTypeModel maps to it; the bool result is ignored.
                        Enum.TryParse(((cs_rbac_model.PlatformPermission)csPermission).PermissionType.ToString(), out PermissionTypeModel platformType);
                        model.PermissionType = platformType;
                        break;
                }
            }
            else
            {
                // Operations types are mapped by hand where the UI names differ, e.g. View becomes
                // ViewPermission.
                switch (((cs_rbac_model.OperationsPermission)csPermission).PermissionType)
                {
                    case cs_rbac_model.OperationsPermissionType.View:
                        model.PermissionType = PermissionTypeModel.ViewPermission;
                        break;
                    case cs_rbac_model.OperationsPermissionType.Add:
                        model.PermissionType = PermissionTypeModel.AddPermission;
                        break;
                    case cs_rbac_model.OperationsPermissionType.Modify:
                        model.PermissionType = PermissionTypeModel.ModifyPermission;
                        break;
                    case cs_rbac_model.OperationsPermissionType.Delete:
                        model.PermissionType = PermissionTypeModel.DeletePermission;
                        break;
                    case cs_rbac_model.OperationsPermissionType.Acknowledge:
                        model.PermissionType = PermissionTypeModel.AcknowledgePermission;
                        break;
                    case cs_rbac_model.OperationsPermissionType.ViewQuarantine:
                        model.PermissionType = PermissionTypeModel.ViewQuarantinePermission;
                        break;
                    case cs_rbac_model.OperationsPermissionType.ReviewQuarantine:
                        model.PermissionType = PermissionTypeModel.ReviewQuarantinePermission;
                        break;
                    case cs_rbac_model.OperationsPermissionType.Archive:
                        model.PermissionType = PermissionTypeModel.ArchivePermission;
                        break;
                    case cs_rbac_model.OperationsPermissionType.MessageCenterRestore:
                        model.PermissionType = PermissionTypeModel.MessageCenterRestore;
                        break;
                    case cs_rbac_model.OperationsPermissionType.ViewAndDesign:
                        model.PermissionType = PermissionTypeModel.ViewAndDesignPermission;
                        break;
                    case cs_rbac_model.OperationsPermissionType.Repair:
                        model.PermissionType = PermissionTypeModel.RepairPermission;
                        break;
                    case cs_rbac_model.OperationsPermissionType.RetryExport:
                        model.PermissionType = PermissionTypeModel.RetryExportPermission;
                        break;
                    case cs_rbac_model.OperationsPermissionType.RequestEntityContent:
                        model.PermissionType = PermissionTypeModel.RequestEntityContentPermission;
                        break;
                    case cs_rbac_model.OperationsPermissionType.ManageAntiVirus:
                        model.PermissionType = PermissionTypeModel.ManageAV;
                        break;
                    case cs_rbac_model.OperationsPermissionType.ManagePatchManagement:
                        model.PermissionType = PermissionTypeModel.ManagePM;
                        break;
                    case cs_rbac_model.OperationsPermissionType.ManageEndPointControl:
                        model.PermissionType = PermissionTypeModel.ManageEC;
                        break;
                    default:
                        // Same name-based fallback as in the platform branch.
                        Enum.TryParse(((cs_rbac_model.OperationsPermission)csPermission).PermissionType.ToString(), out PermissionTypeModel operationsType);
                        model.PermissionType = operationsType;
                        break;
                }
            }

            return model;
        }

        /// <summary>
        /// Converts data model permission to its csharp model
        /// </summary>
        /// <param name="permissionModel"></param>
        /// <returns></returns>
        public static cs_rbac_model.Permission ConvertModel(PermissionModel permissionModel)
        {
            // Anything that is not an operations type falls through to PlatformPermission. This
            // version's types keep their names (ManageAV, ManagePM and ManageEC are ManageAntiVirus,
            // ManagePatchManagement and ManageEndPointControl). An unknown type keeps the default
            // PermissionType.
            switch (permissionModel.PermissionType)
            {
                // This case list alone decides the class, so an operations type added to
                // PermissionTypeModel must also be listed here or it is built as a
                // PlatformPermission.
                case PermissionTypeModel.AddGroups:
                case PermissionTypeModel.ModifyGroups:
                case PermissionTypeModel.ViewGroups:
                case PermissionTypeModel.MoveDevices:
                case PermissionTypeModel.RemoveDevices:
                case PermissionTypeModel.ManageDeviceOperations:
                case PermissionTypeModel.ModifyPolicySettings:
                case PermissionTypeModel.DefinePolicyExceptions:
                case PermissionTypeModel.DisablePolicies:
                case PermissionTypeModel.ManagePM:
                case PermissionTypeModel.ManageAV:
                case PermissionTypeModel.ManageEC:
                case PermissionTypeModel.ManageJobs:
                case PermissionTypeModel.ViewPermission:
                case PermissionTypeModel.AddPermission:
                case PermissionTypeModel.ModifyPermission:
                case PermissionTypeModel.DeletePermission:
                case PermissionTypeModel.AcknowledgePermission:
                case PermissionTypeModel.ViewQuarantinePermission:
                case PermissionTypeModel.ReviewQuarantinePermission:
                case PermissionTypeModel.ArchivePermission:
                case PermissionTypeModel.MessageCenterRestore:
                case PermissionTypeModel.ViewAndDesignPermission:
                case PermissionTypeModel.RepairPermission:
                case PermissionTypeModel.RetryExportPermission:
                case PermissionTypeModel.RequestEntityContentPermission:
                    {
                        var permission = new cs_rbac_model.OperationsPermission { Guid = permissionModel.Guid };

                        // A null, empty or whitespace Guid gets a fresh one, so every converted
                        // permission carries a Guid.
                        if (string.IsNullOrWhiteSpace(permission.Guid))
                        {
                            permission.Guid = Guid.NewGuid().ToString();
                        }

                        // Types whose names differ between the enums are mapped here; the other
                        // listed cases, such as AddGroups or ManageJobs, go to the name-based
                        // parse.
                        switch (permissionModel.PermissionType)
                        {
                            case PermissionTypeModel.ViewPermission:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.View;
                                break;
                            case PermissionTypeModel.AddPermission:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.Add;
                                break;
                            case PermissionTypeModel.ModifyPermission:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.Modify;
                                break;
                            case PermissionTypeModel.DeletePermission:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.Delete;
                                break;
                            case PermissionTypeModel.AcknowledgePermission:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.Acknowledge;
                                break;
                            case PermissionTypeModel.ViewQuarantinePermission:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.ViewQuarantine;
                                break;
                            case PermissionTypeModel.ReviewQuarantinePermission:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.ReviewQuarantine;
                                break;
                            case PermissionTypeModel.ArchivePermission:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.Archive;
                                break;
                            case PermissionTypeModel.MessageCenterRestore:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.MessageCenterRestore;
                                break;
                            case PermissionTypeModel.ViewAndDesignPermission:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.ViewAndDesign;
                                break;
                            case PermissionTypeModel.RepairPermission:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.Repair;
                                break;
                            case PermissionTypeModel.RetryExportPermission:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.RetryExport;
                                break;
                            case PermissionTypeModel.RequestEntityContentPermission:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.RequestEntityContent;
                                break;
                            case PermissionTypeModel.ManageAV:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.ManageAntiVirus;
                                break;
                            case PermissionTypeModel.ManagePM:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.ManagePatchManagement;
                                break;
                            case PermissionTypeModel.ManageEC:
                                permission.PermissionType = cs_rbac_model.OperationsPermissionType.ManageEndPointControl;
                                break;
                            default:
                                // The bool result is ignored; when no OperationsPermissionType
                                // member has that name, operationsType holds the enum's zero
                                // value.
                                Enum.TryParse(permissionModel.PermissionType.ToString(), out cs_rbac_model.OperationsPermissionType operationsType);
                                permission.PermissionType = operationsType;
                                break;
                        }
                        return permission;
                    }
                default:
                    {
                        var permission = new cs_rbac_model.PlatformPermission { Guid = permissionModel.Guid };

                        // Same Guid rule as the operations branch.
                        if (string.IsNullOrWhiteSpace(permission.Guid))
                        {
                            permission.Guid = Guid.NewGuid().ToString();
                        }

                        // Platform types are mapped by hand where names differ, e.g.
                        // RbacPermission becomes ConfigureRolesAndPermissions and CsaPermission
                        // becomes ChangeCSAddress.
                        switch (permissionModel.PermissionType)
                        {
                            case PermissionTypeModel.LogConfigurationPermission:
                                permission.PermissionType = cs_rbac_model.PlatformPermissionType.LogConfiguration;
                                break;
                            case PermissionTypeModel.LogInformationPermission:
                                permission.PermissionType = cs_rbac_model.PlatformPermissionType.LogInformation;
                                break;
                            case PermissionTypeModel.ManageRetentionPolicyPermission:
                                permission.PermissionType = cs_rbac_model.PlatformPermissionType.ManageRetentionPolicy;
                                break;
                            case PermissionTypeModel.SettingsManagerPermission:
                                permission.PermissionType = cs_rbac_model.PlatformPermissionType.ConfigureSettings;
                                break;
                            case PermissionTypeModel.CsaPermission:
                                permission.PermissionType = cs_rbac_model.PlatformPermissionType.ChangeCSAddress;
                                break;
                            case PermissionTypeModel.LanguagePermission:
                                permission.PermissionType = cs_rbac_model.PlatformPermissionType.Language;
                                break;
                            case PermissionTypeModel.RbacPermission:
                                permission.PermissionType = cs_rbac_model.PlatformPermissionType.ConfigureRolesAndPermissions;
                                break;
                            default:
                                // Unlisted types parse by name into PlatformPermissionType, with
                                // the bool result ignored.
                                Enum.TryParse(permissionModel.PermissionType.ToString(), out cs_rbac_model.PlatformPermissionType platformType);
                                permission.PermissionType = platformType;
                                break;
                        }
                        return permission;
                    }
            }

        }

        /// <summary>
        /// Returns one role's permissions as UI models, or an empty list when the access object,
        /// the role (matched by case-sensitive Guid) or its permissions are missing.
        /// </summary>
        public static List<PermissionModel> GetPermissionsForRole(string roleGuid)
        {
            List<PermissionModel> permissions = new List<PermissionModel>();

            var csAccess = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSRoleAccess;
            cs_rbac_model.Role role = null;
            if (csAccess != null && csAccess.Roles != null)
            {
                role = csAccess.Roles.FirstOrDefault(r => r.Guid.Equals(roleGuid));
            }

            if (role != null && role.Permissions != null)
            {
                role.Permissions.ToList().ForEach(p =>
                {
                    permissions.Add(GetModel(p));
                });
            }

            return permissions;
        }



        /// <summary>
        /// Merges the permissions of every operations role the user is directly assigned in the
        /// group, keeping duplicates, e.g. two roles both granting View give View twice.
        /// </summary>
        public static List<PermissionModel> GetPermissionsForGrp(string userGuid, string grpGuid)
        {
            List<RoleModel> roles = GetOpsRolesForUserInGroup(userGuid, grpGuid);
            List<PermissionModel> permModel = new List<PermissionModel>();
            roles.ForEach(roleAssigned =>
            {
                permModel.AddRange(roleAssigned.Permissions);
            });
            return permModel;

        }
    }
}
