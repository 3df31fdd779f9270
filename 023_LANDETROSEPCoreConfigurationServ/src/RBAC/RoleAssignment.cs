/*
 * Ties a directory object, identified by its object GUID and type, to a prioritized set of
 * group-role relations, and tracks changes across those relations. Reading EntityChanged combines
 * this assignment's flag with any changed relation, and clearing it cascades to each relation.
 * Relations are matched by Guid case-insensitively: AddRelation replaces an existing match,
 * UpdateRelation makes the same call, and RemoveRelation deletes the match. Equality and hashing
 * go by Guid alone. PrepareForConsumption forwards the tenant to each relation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.RBAC
{
    /// <summary>
    /// Represents a RoleAssignment Contract.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class RoleAssignment : Entity, IEquatable<RoleAssignment>
    {
        private const string CAT = "RoleAssignment";
        [System.Runtime.Serialization.DataMemberAttribute()]
        private int priority;


        [System.Runtime.Serialization.DataMemberAttribute()]
        private string objectGuid;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private ADObjectType adObjectType;

        /// <summary>
        /// Left null by the parameterless constructor; AddRelation and RemoveRelation need it to be
        /// non-null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<GroupRoleRelation> GroupRoleRelations { get; set; }
        /// <summary>
        /// Neither marks the instance changed nor creates the relation list, unlike the other
        /// constructors.
        /// </summary>
        public RoleAssignment() { }

        /// <inheritdoc />
        public RoleAssignment(RoleAssignment source)
        {
            this.Priority = source.Priority;
            this.Guid = source.Guid;
            // The tenant name is copied too. This matters because
            // GroupRoleRelation.PrepareForConsumption skips an assignment that already has a
            // tenant name.
            this.TenantName = source.TenantName;
            this.ObjectGuid = source.ObjectGuid;
            this.AdObjectType = source.AdObjectType;

            if (source.GroupRoleRelations != null)
            {
                // A new list is made, but it holds the same relation objects. Editing a relation
                // through one assignment is seen by the other, while adding or removing relations
                // is not.
                this.GroupRoleRelations = new List<GroupRoleRelation>(source.GroupRoleRelations);
            }

            InitializeEntityChanged();
        }

        /// <inheritdoc />
        public RoleAssignment(int priority)
        {
            // Goes through the setter with no range check, so any value other than 0 marks the
            // instance changed before InitializeEntityChanged does so anyway.
            this.Priority = priority;
            this.GroupRoleRelations = new List<GroupRoleRelation>();
            InitializeEntityChanged();
        }

        private void InitializeEntityChanged()
        {
            this.EntityChanged = true;
        }

        /// <summary>
        /// The priority of this role assignment.
        /// </summary>
        public int Priority
        {
            get
            {
                return this.priority;
            }
            set
            {
                if (this.priority != value)
                {
                    this.EntityChanged = true;
                }

                this.priority = value;
            }
        }


        /// <summary>
        /// The objectGuid of the ad object that defines this assignment.
        /// </summary>
        public string ObjectGuid
        {
            get
            {
                return this.objectGuid;
            }
            set
            {
                if (this.objectGuid != value)
                {
                    this.EntityChanged = true;
                }

                this.objectGuid = value;
            }
        }

        /// <summary>
        /// The AD object type (user or group) that defines this assignment.
        /// </summary>
        public ADObjectType AdObjectType
        {
            get
            {
                return this.adObjectType;
            }
            set
            {
                if (this.adObjectType != value)
                {
                    this.EntityChanged = true;
                }

                this.adObjectType = value;
            }
        }

        /// <inheritdoc />
        public override bool EntityChanged
        {
            get
            {
                bool relationChanged = false;
                if (this.GroupRoleRelations != null)
                {
                    // Example: with relations A and B where only B is changed, Any stops at B and
                    // the assignment reads as changed.
                    if (this.GroupRoleRelations.Any(grr => grr.EntityChanged))
                        relationChanged = true;
                }

                return relationChanged || base.EntityChanged;
            }
            set
            {
                base.EntityChanged = value;

                // Only clearing cascades to the relations; a null list is skipped.
                if (!value && this.GroupRoleRelations != null)
                {
                    this.GroupRoleRelations.ForEach(grr =>
                    {
                        if (grr.EntityChanged)
                            grr.EntityChanged = false;
                    });
                }
            }
        }

        /// <summary>
        /// Add a new relation mapping role to group
        /// </summary>
        public void AddRelation(GroupRoleRelation relation)
        {
            // The comparison ignores letter case, so a relation whose Guid differs only in case
            // replaces the existing one.
            GroupRoleRelation current = this.GroupRoleRelations.FirstOrDefault(grr => grr.Guid.Equals(relation.Guid, StringComparison.InvariantCultureIgnoreCase));

            if (current != null)
            {
                this.GroupRoleRelations.Remove(current);
            }

            // The incoming object is appended, so a replaced relation moves to the end of the
            // list.
            this.GroupRoleRelations.Add(relation);

            // The assignment is marked changed even when the added relation is the same object
            // already held.
            this.EntityChanged = true;
        }

        /// <summary>
        /// Update relation between role to group
        /// </summary>
        public void UpdateRelation(GroupRoleRelation relation)
        {
            // Update is an add with replacement, so updating an unknown relation adds it.
            this.AddRelation(relation);
        }

        /// <summary>
        /// Remove relation between role to group
        /// </summary>
        public void RemoveRelation(GroupRoleRelation relation)
        {
            GroupRoleRelation current = this.GroupRoleRelations.FirstOrDefault(grr => grr.Guid.Equals(relation.Guid, StringComparison.InvariantCultureIgnoreCase));

            if (current != null)
            {
                this.GroupRoleRelations.Remove(current);
            }

            // Unlike Role.RemovePermission, the flag is set even when no match was found.
            this.EntityChanged = true;
        }

        /// <inheritdoc />
        public bool Equals(RoleAssignment other)
        {
            // A null or empty Guid on either side means the two are not equal.
            if (other == null || string.IsNullOrEmpty(other.Guid) || string.IsNullOrEmpty(this.Guid))
                return false;

            return this.Guid.Equals(other.Guid, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as RoleAssignment);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(Guid))
                return 0;

            // Matches Equals by using the same invariant case-insensitive comparer, and returns 0
            // for a missing Guid.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(Guid);
        }

        /// <inheritdoc />
        public override void PrepareForConsumption(string forTenant)
        {
            base.PrepareForConsumption(forTenant);

            if (this.GroupRoleRelations != null)
            {
                this.GroupRoleRelations.ForEach(grr =>
                {
                    // Each relation forwards the tenant to its role, and to its own assignment
                    // only when that assignment's TenantName is empty.
                    grr.PrepareForConsumption(forTenant);
                });
            }
        }
    }
}
