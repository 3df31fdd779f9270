/*
 * Refers to a group by its GUID and carries the group-role relations attached to it. Its identity
 * comes from its own Guid, not from the referenced group. Equality and hashing both compare Guid
 * case-insensitively under the invariant culture, so two references to the same group with
 * different Guids are unequal. Clearing EntityChanged also clears it on every attached relation,
 * but the getter reports only this entity's own flag.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.RBAC
{
    /// <summary>
    /// Represents a GroupRef contract.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    public class GroupRef : Entity, IEquatable<GroupRef>
    {
        /// <summary>
        /// Reported through EntityChanged because the setter below marks the entity changed
        /// when the value differs.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string groupGuid;

        /// <inheritdoc />
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<GroupRoleRelation> RoleGroupAssignments { get; set; }

        /// <summary>
        /// The ID of the group that this groupRef is pointing to.
        /// </summary>
        public string GroupGuid
        {
            get
            {
                return this.groupGuid;
            }
            set
            {
                // The field is written only when the value differs, which gives the same stored
                // result and also flags the change.
                if (this.groupGuid != value)
                {
                    this.groupGuid = value;
                    this.EntityChanged = true;
                }
            }
        }

        /// <inheritdoc />
        public override bool EntityChanged
        {
            get
            {
                return base.EntityChanged;
            }
            set
            {
                base.EntityChanged = value;
                // Setting true leaves the relations untouched, and a null list is skipped.
                if (!value && RoleGroupAssignments != null)
                {
                    RoleGroupAssignments.ForEach(gpr =>
                    {
                        if (gpr.EntityChanged)
                            gpr.EntityChanged = false;
                    });
                }
            }
        }

        public GroupRef()
        {
            Guid = System.Guid.NewGuid().ToString();
        }

        /// <inheritdoc />
        public GroupRef(string groupGuid)
        {
            Guid = System.Guid.NewGuid().ToString();
            // Going through the property means any non-null groupGuid marks the new instance
            // changed, because the field starts out null.
            this.GroupGuid = groupGuid;
        }

        /// <inheritdoc />
        public bool Equals(GroupRef other)
        {
            // An empty or null Guid on either side makes the two unequal, even when an instance is
            // compared with itself.
            if (other == null || string.IsNullOrEmpty(this.Guid) || string.IsNullOrEmpty(other.Guid))
                return false;
            
            return this.Guid.Equals(other.Guid, StringComparison.InvariantCultureIgnoreCase);
        }
        
        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            GroupRef other = obj as GroupRef;
            return Equals(other);
        }
        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Returns 0 for a missing Guid; such instances are never equal to anything under
            // Equals.
            if (string.IsNullOrEmpty(Guid))
                return 0;

            // Uses the same invariant case-insensitive comparer as Equals, so "ABC" and "abc" hash
            // alike and compare equal.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(Guid);
        }
    }
}
