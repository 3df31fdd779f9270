namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// The security error types.
    /// </summary>
    public enum SecurityErrorType
    {
        /// <summary>Empty</summary>
        Empty = 0,

        /// <summary>
        /// The login process failed.
        /// To know why see the <see cref="AuthResult"/> enum.
        /// </summary>
        Unknown = 1000,

        /// <summary>Authentication failed.</summary>
        IncorrectUsernameOrPassword,

        /// <summary>User not found in system.</summary>
        NotFound,

        /// <summary>The password has expired.</summary>
        PasswordExpired,

        /// <summary>The account is locked-out.</summary>
        LockedOut,

        /// <summary>The password must be changed.</summary>
        PasswordMustBeChanged,

        /// <summary>A password history conflict.</summary>
        PasswordHistConflict,

        /// <summary>Security idle time expired.</summary>
        Unhandled,

        /// <summary>Client identification has expired.</summary>
        PrincipalTimedOut = Unhandled,

        /// <summary>SEP login process failed. Tenant was not found.</summary>
        TenantNotFound,

        /// <summary>SEP login process failed. Specified user is not a super user.</summary>
        NotSuperUser = 1010,

        /// <summary>SEP login process failed. This operation can only be executed by SEP's SYSTEM user.</summary>
        NotSystem,

        /// <summary>SEP login process failed. The SEP identity is expected.</summary>
        SEPIdentityExpected,


        /// <summary>Port switch process failed. A switch to a non-super user is not needed.</summary>
        SwitchNotAllowedForNonSuperUser = 2000,

        /// <summary>Port switch process failed. The specified company was not found by SEP.</summary>
        CompanyNotFound,

    }
}
