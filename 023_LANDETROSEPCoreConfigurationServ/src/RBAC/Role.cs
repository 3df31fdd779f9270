/*
 * Models a named role with a type, its permissions and the group-role relations that use it, and
 * tracks changes across that graph. Reading EntityChanged combines this role's flag with any
 * changed permission. Clearing it cascades to every permission and every relation. AddPermission
 * and RemovePermission match permissions by Guid case-insensitively. PrepareForConsumption
 * forwards the tenant to each permission after the base step. Equality and hashing go by Guid
 * alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.RBAC
{
    /// <summary>
    /// Represents a Role Contract
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class Role : Entity, IEquatable<Role>
    {
        private const string CAT = "Role";

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string name;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string description;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private RoleType roleType;

        /// <summary>
        /// Starts as an empty list only in the parameterless constructor. The other constructors
        /// store whatever list they are given, including null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private List<Permission> permissions;

        /// <inheritdoc />
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<GroupRoleRelation> RoleGroupAssignments { get; set; }

        /// <inheritdoc />
        public Role()
        {
            // This constructor assigns no Guid here and does not explicitly mark the role changed,
            // unlike the other two.
            this.permissions = new List<Permission>();
        }

        /// <inheritdoc />
        public Role(Role source)
        {
            // Values are set through the setters, so any that differ from the defaults mark the
            // role changed before InitializeEntityChanged marks it anyway.
            this.Name = source.Name;
            this.Description = source.Description;
            this.Guid = source.Guid;
            this.RoleType = source.RoleType;
            // The source's permission list is shared by reference, so later additions through
            // either role show up in both.
            this.Permissions = source.Permissions;

            InitializeEntityChanged();
        }

        /// <inheritdoc />
        public Role(string name, string description, string guid, RoleType roleType, List<Permission> permissions)
        {
            this.Name = name;
            this.Description = description;
            this.Guid = guid;
            this.RoleType = roleType;
            this.Permissions = permissions;

            InitializeEntityChanged();
        }

        private void InitializeEntityChanged()
        {
            this.EntityChanged = true;
        }

        /// <summary>
        /// The name of this role.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Any different value, including null, marks the role changed.
                if (this.name != value)
                {
                    this.EntityChanged = true;
                }

                this.name = value;
            }
        }

        /// <summary>
        /// The text description about what this role is, usually helps describe and clarify the difference between multiple roles.
        /// </summary>
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                if (this.description != value)
                {
                    this.EntityChanged = true;
                }

                this.description = value;
            }
        }

        /// <summary>
        /// The category of this role.
        /// </summary>
        public RoleType RoleType
        {
            get
            {
                return this.roleType;
            }
            set
            {
                if (this.roleType != value)
                {
                    this.EntityChanged = true;
                }

                this.roleType = value;
            }
        }

        /// <summary>
        /// List of permissions this role has.
        /// </summary>
        public List<Permission> Permissions
        {
            get
            {
                return this.permissions;
            }
            set
            {
                // Replacing the whole list does not set EntityChanged, though the getter still
                // reports changes among the new list's permissions.
                this.permissions = value;
            }
        }

        /// <inheritdoc />
        public override bool EntityChanged
        {
            get
            {
                bool permissionChanged = false;
                if (this.Permissions != null)
                {
                    // Example: a role with two permissions, one of them changed, reads as changed
                    // even when its own flag is false.
                    if (this.Permissions.Any(p => p.EntityChanged))
                        permissionChanged = true;
                }

                return permissionChanged || base.EntityChanged;
            }
            set
            {
                base.EntityChanged = value;
                
                // Only clearing cascades, permissions first and then relations.
                // RoleGroupAssignments is not consulted when reading the flag.
                if (!value)
                {
                    if (this.Permissions != null)
                    {
                        this.Permissions.ForEach(p =>
                        {
                            if (p.EntityChanged)
                                p.EntityChanged = false;
                        });
                    }

                    if (RoleGroupAssignments != null)
                    {
                        RoleGroupAssignments.ForEach(grr =>
                        {
                            if (grr.EntityChanged)
                                grr.EntityChanged = false;
                        });
                    }
                }
            }
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            Role other = obj as Role;
            return Equals(other);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(Guid))
                return 0;

            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(Guid);
        }

        /// <inheritdoc />
        public bool Equals(Role other)
        {
            if (other == null)
                return false;

            if (string.IsNullOrEmpty(this.Guid))
                return false;

            return this.Guid.Equals(other.Guid, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Add new permission to role
        /// </summary>
        public void AddPermission(Permission permission)
        {
            // Requires a non-null Permissions list, a non-null argument and non-null Guids on the
            // listed permissions. The Guid match ignores letter case.
            Permission current = this.Permissions.FirstOrDefault(p => p.Guid.Equals(permission.Guid, StringComparison.InvariantCultureIgnoreCase));

            // A permission whose Guid is already present is not added a second time, yet the role
            // is still marked changed.
            if (current == null)
            {
                this.Permissions.Add(permission);
            }

            this.EntityChanged = true;
        }

        /// <summary>
        /// Remove permission from role
        /// </summary>
        public void RemovePermission(string permissionGuid)
        {
            Permission current = this.Permissions.FirstOrDefault(p => p.Guid.Equals(permissionGuid, StringComparison.InvariantCultureIgnoreCase));

            // Removes only the first match, and marks the role changed only when something was
            // removed. An unknown GUID leaves both the list and the flag alone.
            if (current != null)
            {
                this.Permissions.Remove(current);
                this.EntityChanged = true;
            }
        }

        /// <inheritdoc />
        public override void PrepareForConsumption(string forTenant)
        {
            base.PrepareForConsumption(forTenant);

            if (this.Permissions != null)
            {
                // Each permission is prepared for the same tenant; the roles held by those
                // permissions are not visited here.
                this.Permissions.ForEach(p =>
                {
                    p.PrepareForConsumption(forTenant);
                });
            }
        }
    }
}
