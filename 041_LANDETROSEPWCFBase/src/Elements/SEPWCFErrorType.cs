namespace LANDETRO.SEP.WCF.Base.Elements
{
    /// <summary>
    /// Values are fixed codes, so don't renumber them. IncorrectUsernameOrPassword is implicitly
    /// 1001.
    /// </summary>
    public enum SEPWCFErrorType
    {
        Unknown = 1000,
        IncorrectUsernameOrPassword,
        UserLockedOut = 1004,
        PasswordMustBeChanged = 1005,
        PasswordExpired = 1003,
        ClaimsExpired = 1012,
        PrincipalTTLExpired = 1008,
        TenantNotFound = 1009,
        SuperUserExpected = 1010,
        SystemExpected = 1011,
        DomainAdministratorExpected = 1013
    }
}
