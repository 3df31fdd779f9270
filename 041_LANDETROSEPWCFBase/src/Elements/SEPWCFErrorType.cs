/*
 * Lists the numeric error codes of the WCF layer. SEPWCFException turns a member's name into its
 * localization key and its number into its event ID, and SEPError reports the name as its failure
 * reason. Renaming or renumbering a member therefore changes what callers see.
 */
namespace LANDETRO.SEP.WCF.Base.Elements
{
    public enum SEPWCFErrorType
    {
        Unknown = 1000,
        /// <summary>
        /// This has no explicit value, so it takes Unknown plus one, which is 1001.
        /// </summary>
        IncorrectUsernameOrPassword,
        UserLockedOut = 1004,
        PasswordMustBeChanged = 1005,
        /// <summary>
        /// Members are not in numeric order, so a new explicit value must be checked against every
        /// listed one to avoid giving two names the same number.
        /// </summary>
        PasswordExpired = 1003,
        ClaimsExpired = 1012,
        PrincipalTTLExpired = 1008,
        TenantNotFound = 1009,
        SuperUserExpected = 1010,
        SystemExpected = 1011,
        DomainAdministratorExpected = 1013,
        AnUnhandledExceptionHasOccurred = 1014,
        ERROR_USER_AUTHENTICAION_FAILED = 1015,
        ERROR_USER_AUTHENTICATION_COMPANY_NOT_FOUND = 1016,
        ERROR_USER_AUTHENTICATION_PASSWORD_EXPIRED = 1017,
        ERROR_USER_AUTHENTICATION_USERNAME_PASSWORD_INVALID = 1018,
        ERROR_USER_COMPANY_NAME = 1019,
        ERROR_USER_DOMAIN_ADMINISTRATOR_AUTHENTICATION_FAILED = 1020,
        ERROR_USER_INVALID_SYSTEM_IDENTITY = 1021,
        ERROR_USER_OBJECT_DIRECTORY_UNAVAILABLE = 1022,
        ErrorClaimsExpired = 1023,
        ExtensionValidationFailed = 1024,
        LoginInvalidCredentials = 1025,
        LoginNotAuthorized = 1026,
        LoginUserCantChangePassword = 1027,
        MissingAuthenticationHeader = 1028,
        NotFound = 1029,
        NotSuperUser = 1030,
        NotSystem = 1031,
        SuperUserExpectedError = 1032,
        TenantBackendObjectNotSet = 1033,
        Unspecified = 1034,
        UserNotAuthenticated = 1035,
        UserPasswordMustBeChanged = 1036
    }
}
