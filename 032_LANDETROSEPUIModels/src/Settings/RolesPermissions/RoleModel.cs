/*
 * Describes a role with its type, associated groups and permissions. The parameterless constructor
 * chains to the bool one with false, so a default-built role keeps a null Guid. RoleTypeTxt
 * derives its label from RoleType on every read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Models.Group;

namespace LANDETRO.SEP.UI.Models.Settings.RolesPermissions
{
    public class RoleModel
    {
        /// <summary>
        /// Passing true assigns a fresh random Guid in the default hyphenated string form.
        /// </summary>
        public RoleModel(bool generateGuid)
        {
            if (generateGuid)
            {
                Guid = System.Guid.NewGuid().ToString();
            }
        }

        public RoleModel() : this(false) { }

        public string Guid { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public RoleTypeModel RoleType { get; set; }

        public List<GroupModel> GroupsAssociatedTo { get; set; }

        /// <summary>
        /// Any role type other than OperationsRole shows "Platform"; this English text is not
        /// localized.
        /// </summary>
        public string RoleTypeTxt
        {
            get { if (RoleType == RoleTypeModel.OperationsRole)
                {
                    return "Manage group";
                }
                return "Platform";
            }
        }

        public List<PermissionModel> Permissions { get; set; }
    }
}
