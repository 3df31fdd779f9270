/*
 * Links a Role, a GroupRef and the RoleAssignment they belong to, as one entity identified by its
 * own random GUID. Reading the change flag combines its own flag with those of the role and the
 * group. Clearing the flag cascades to the role, the group and the assignment. Equality and
 * hashing go by Guid alone, case-insensitively. PrepareForConsumption passes the tenant to the
 * role, and to the assignment only when that assignment has no tenant yet.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using System;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.RBAC
{
    /// <summary>
    /// Represents a GroupRoleRelation contract
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class GroupRoleRelation : Entity, IEquatable<GroupRoleRelation>
    {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Role Role { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public GroupRef Group { get; set; }

        /// <summary>
        /// The owning assignment. It is cleared along with this relation's flag but is not
        /// consulted when reading EntityChanged.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RoleAssignment RoleAssignment { get; set; }

        /// <inheritdoc />
        public GroupRoleRelation()
        {
            Guid = System.Guid.NewGuid().ToString();
        }

        /// <inheritdoc />
        public override bool EntityChanged
        {
            get
            {
                bool changedFlag = false;
                // The role and the group are checked in turn, and a null member adds nothing.
                if (Role != null)
                {
                    if (Role.EntityChanged)
                        changedFlag = true;
                }

                if (Group != null)
                {
                    if (Group.EntityChanged)
                        changedFlag = true;
                }

                // Example: an unchanged relation whose Role has a renamed Name reads as changed
                // here, even though its own flag is false.
                return changedFlag || base.EntityChanged;
            }
            set
            {
                base.EntityChanged = value;
                // Only clearing cascades, in the order role, group, assignment. Each child is
                // written only when it still reports a change, so a child that already reads as
                // unchanged is not written again.
                if (!value)
                {
                    if (Role != null)
                    {
                        if (Role.EntityChanged)
                            Role.EntityChanged = false;
                    }

                    if (Group != null)
                    {
                        if (Group.EntityChanged)
                            Group.EntityChanged = false;
                    }

                    if (RoleAssignment != null)
                    {
                        if (RoleAssignment.EntityChanged)
                            RoleAssignment.EntityChanged = false;
                    }
                }
            }
        }

        /// <inheritdoc />
        public bool Equals(GroupRoleRelation other)
        {
            // A null or empty Guid on either side means the two are not equal.
            if (other == null || string.IsNullOrEmpty(other.Guid) || string.IsNullOrEmpty(this.Guid))
                return false;

            return this.Guid.Equals(other.Guid, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as GroupRoleRelation);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(Guid))
                return 0;

            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(Guid);
        }

        /// <inheritdoc />
        public override void PrepareForConsumption(string forTenant)
        {
            base.PrepareForConsumption(forTenant);

            if (Role != null)
            {
                Role.PrepareForConsumption(forTenant);
            }

            if (RoleAssignment != null)
            {
                // An assignment that already carries a tenant name keeps it; only an unset one is
                // prepared with forTenant. Group is not prepared here.
                if (string.IsNullOrEmpty(RoleAssignment.TenantName))
                {
                    RoleAssignment.PrepareForConsumption(forTenant);
                }
            }
        }
    }
}
