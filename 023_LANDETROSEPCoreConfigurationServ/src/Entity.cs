using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base
{
    [DataContract(IsReference = true)]
    public class Entity : IEquatable<Entity>
    {
        [Key, DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Guid { get; set; }

        /// <summary>
        /// Indicator that an entity has changed in this instance and its persistence by components in the server should probably consider this.
        /// Flag is used by repositories to know what to do with entity.
        /// </summary>
        [NotMapped, DataMember]
        public virtual bool EntityChanged { get; set; }

        [NotMapped, DataMember]
        public string TenantName { get; set; }

        public Entity()
        {
        }

        /// <summary>
        ///  Updates all necessary properties for an entity when being transferred from server to agent side.
        /// </summary>
        public virtual void PrepareForConsumption(string forTenant)
        {
            EntityChanged = false;
            TenantName = forTenant;
        }

        public virtual bool Equals(Entity other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other == null || string.IsNullOrEmpty(other.Guid) || string.IsNullOrEmpty(Guid))
            {
                return false;
            }

            return this.Guid.Equals(other.Guid, StringComparison.InvariantCultureIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as Entity);
        }

        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(Guid))
            {
                return 0;
            }

            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(Guid);
        }
    }
}
