/*
 * Represents an administrator entity whose setters raise EntityChanged only on real changes and
 * whose identity is ObjectGuid rather than the inherited Guid. Equality ignores case, and an
 * administrator with a null or empty ObjectGuid equals nothing, not even itself, while GetHashCode
 * returns 0 for it.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Settings
{
    /// <summary>
    /// SQL administrator abstraction
    /// </summary>
    /// 
    [DataContract]
    public class Administrator : Entity, IEquatable<Administrator>
    {
        #region Private Variables

        [DataMember]
        private String displayName;
        [DataMember]
        private String objectGuid;
        #endregion

        /// <summary>
        /// Default administrator constructor
        /// </summary>
        public Administrator()
        {
            // Each new instance gets a fresh random GUID string as its entity Guid, independent of
            // ObjectGuid.
            Guid = System.Guid.NewGuid().ToString();

        }

        #region Public Properties

        public String DisplayName
        {
            get { return displayName; }
            set
            {
                if (displayName != value) EntityChanged = true;
                displayName = value;
            }
        }

        public String ObjectGuid
        {
            get { return objectGuid; }
            set
            {
                if (objectGuid != value) EntityChanged = true;
                objectGuid = value;
            }
        }

        #endregion

        #region IEquatable Implementation
        public bool Equals(Administrator other)
        {
            // Both sides need an ObjectGuid: two instances that both have an empty one are
            // unequal, so they never merge in a set or match in a lookup.
            if (other == null || String.IsNullOrEmpty(ObjectGuid) || String.IsNullOrEmpty(other.ObjectGuid)) return false;
            return ObjectGuid.Equals(other.ObjectGuid, StringComparison.InvariantCultureIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            var admin = obj as Administrator;
            if (admin == null || String.IsNullOrEmpty(admin.ObjectGuid) || String.IsNullOrEmpty(ObjectGuid)) return false;
            return ObjectGuid.Equals(admin.ObjectGuid, StringComparison.InvariantCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(ObjectGuid)) return 0;
            // This hash ignores case, as Equals does, so ObjectGuids that differ
            // only in case hash the same.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(ObjectGuid);
        }
        #endregion
    }
}
