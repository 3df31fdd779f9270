using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.RBAC
{
    /// <summary>
    /// Represents an OperationsPermission contract.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    public class OperationsPermission : Permission
    {
        /// <summary>
        /// Stored in the private field, so this is what goes on the wire.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private OperationsPermissionType permissionType;

        /// <summary>
        /// Inherits the base setup: an empty role list and the entity marked changed.
        /// </summary>
        public OperationsPermission()
        {
        }

        /// <summary>
        /// The type of operation that this operation type control permission for.
        /// </summary>
        public OperationsPermissionType PermissionType
        {
            get
            {
                return permissionType;
            }
            set
            {
                if (this.permissionType != value)
                {
                    this.EntityChanged = true;
                }

                this.permissionType = value;
            }
        }
    }
}
