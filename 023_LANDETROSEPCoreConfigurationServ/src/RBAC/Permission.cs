/*
 * Abstract base for permissions that holds the roles a permission participates in. Both concrete
 * subtypes are registered as known types, so either one can be deserialized where a Permission is
 * expected. Every constructor marks the new instance changed. Identity is the Guid, compared
 * case-insensitively under the invariant culture, and hashing uses the same comparer. Clearing
 * EntityChanged also clears it on each listed role, but reading it reports only this permission's
 * own flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.RBAC
{
    /// <summary>
    /// Represents an abstract Permission contract. 
    /// Implemented by PlatformPermission and OperationsPermission.
    /// </summary>
    [System.Runtime.Serialization.KnownType(typeof(PlatformPermission))]
    [System.Runtime.Serialization.KnownType(typeof(OperationsPermission))]
    [System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    public abstract class Permission : Entity, IEquatable<Permission>
    {
        private const string CAT = "Permission";

        [System.Runtime.Serialization.DataMemberAttribute()]
        private List<Role> roles;

        /// <inheritdoc />
        public Permission()
        {
            this.roles = new List<Role>();
            InitializeEntityChanged();
        }

        /// <inheritdoc />
        public Permission(Permission source)
        {
            this.Guid = source.Guid;
            // The source's list instance is shared, not copied, so adding or removing roles
            // through either permission affects both.
            this.roles = source.Roles;
            InitializeEntityChanged();
        }

        /// <inheritdoc />
        public Permission(string guid, List<Role> roles)
        {
            // Both values are taken as given. A null roles list is kept and later skipped when
            // clearing.
            this.Guid = guid;
            this.roles = roles;
            InitializeEntityChanged();
        }

        private void InitializeEntityChanged()
        {
            this.EntityChanged = true;
        }

        /// <summary>
        /// List of roles that this permission participates in.
        /// </summary>
        public List<Role> Roles
        {
            get
            {
                return this.roles;
            }
            set
            {
                // Replacing the list does not mark the permission changed.
                this.roles = value;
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
                // Only clearing cascades; setting true leaves the roles' flags alone.
                if (!value && Roles != null)
                {
                    Roles.ForEach(r =>
                    {
                        if (r.EntityChanged)
                            r.EntityChanged = false;
                    });
                }
            }
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            Permission other = obj as Permission;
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
        public bool Equals(Permission other)
        {
            if (other == null)
                return false;

            // An empty Guid on this side makes the result false. An empty Guid on other goes
            // through the string comparison and is unequal to any non-empty Guid.
            if (string.IsNullOrEmpty(this.Guid))
                return false;

            return this.Guid.Equals(other.Guid, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
