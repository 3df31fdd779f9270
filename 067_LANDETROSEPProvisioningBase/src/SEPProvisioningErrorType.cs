using System;

namespace LANDETRO.SEP.Provisioning.Base
{
    [Serializable]
    public enum SEPProvisioningErrorType
    {
        /// <summary>
        /// The values are sent as event IDs, starting at 1100, and clients may depend on them, so
        /// keep existing numbers fixed.
        /// </summary>
        NullTenant = 1100, // This should never happend if the client is implemented correctly
        InvalidTenantName = 1101,
        InvalidTenantKey = 1102,
        InvalidSuperUserName = 1103,
        InvalidDisplayName = 1104,
        TenantAlreadyExists = 1105, // Any tenant conflict will return an exception that just states that conflicts were found
        DirectoryObjectCreationFailed = 1106, //used when a Directory Object creation fails
        SuperUserNotInDirectory = 1107,
        PasswordComplexityFailure = 1108,
        LdapUrlFailure = 1109,
        /// <summary>
        /// UnknownError is the fallback for the parameterless and string constructors.
        /// </summary>
        UnknownError = 1110
    }
}
