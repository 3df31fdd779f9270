namespace LANDETRO.Common.WCF.Base
{
    /// <summary>
    /// How a client authenticates to a service. The callers use several spellings for the same kind;
    /// WCFClient maps each onto one of the four modes its message inspector knows: Guest (no identity
    /// header), SendUserIdentity (the user's forms identity), System (the account the process runs
    /// as) and Administrator (the user's identity, asking for domain administrator rights). None calls
    /// as Guest, but inside the service host as the host's account, as a user mode without a user does.
    /// </summary>
    public enum Authentication
    {
        // No identity.
        Guest,
        GUEST,
        None,
        No,
        Anonymous,
        Unauthenticated,
        Default,

        // The user's forms identity.
        SendUserIdentity,
        Forms,
        Form,
        FormsAuth,
        SEPForms,
        SEP_FORMS,
        ASFormsAuthentication,
        CurrentUser,
        User,
        Yes,
        Credentials,
        Basic,
        UserPasswordClaimAuthentication,

        // The user's identity as a domain administrator.
        Administrator,
        Admin,
        ADMIN,
        admin,

        // The account the process runs as.
        System,
        SystemAccount,
        Machine,
        ServiceProof,
        Windows,
        WindowsAuthentication,
        WindowsWithImpersonation,
        Integrated,
        IntegratedWindows,
        WIA,
        Impersonate,
        MetaWindowsAuthentication,
        RetryUsingWindowsIdentity,
        Certificate,
        CertificateAuthentication,
        CertificateAuthenticationNoFallback,
        CertificateUsingWSHttpBinding,
        KeyPair,
        Token,
        STS,
        SEM,
        NodeBinding,
        PartitionKey,
        Deligate,
    }
}
