/*
 * Permission subtype that adds a platform permission type and inherits roles, identity and change
 * tracking from Permission.
 */
namespace LANDETRO.SEP.Core.ConfigurationService.Base.RBAC
{
    /// <summary>
    /// Represents a PlatformPermission Contract
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    public class PlatformPermission : Permission
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        private PlatformPermissionType permissionType;

        /// <summary>
        /// The base constructor runs implicitly, so a new instance starts with an empty role list
        /// and is marked changed.
        /// </summary>
        public PlatformPermission()
        {
        }

        /// <summary>
        /// The type of platform operation that this permission control.
        /// </summary>
        public PlatformPermissionType PermissionType
        {
            get
            {
                return permissionType;
            }
            set
            {
                // Only a different value raises EntityChanged.
                if (this.permissionType != value)
                {
                    this.EntityChanged = true;
                }

                this.permissionType = value;
            }
        }
    }
}
