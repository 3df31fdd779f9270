namespace LANDETRO.Common.WCF.Base
{
    /// <summary>
    /// Errors of the WCF base: publishing services in the host, finding client endpoints, and the
    /// client-side checks. Same numbering as the copy in the directory management contracts.
    /// </summary>
    public enum WCFError
    {
        Unknown = 6101,
        SettingsLoadFailed = 6103,
        AssemblyNotFound = 6104,
        TypeNotFound = 6105,
        TypeNotSupported = 6106,
        InitFailed = 6107,
        PublishFailed = 6108,
        EndPointReferenceNotFound = 6109,
        WCFClientSettingsFileNotFound = 6110,
        Client_InvalidParameters = 6113,
        IncorrectUsernameOrPassword = 6114,
    }
}
