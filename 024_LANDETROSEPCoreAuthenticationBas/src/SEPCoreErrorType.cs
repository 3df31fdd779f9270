namespace LANDETRO.SEP.Core.Authentication.Base
{
    /// <summary>
    /// Represents exception error types.
    /// </summary>
    public enum SEPCoreErrorType
    {
        /// <summary>
        /// The Unknown
        /// </summary>
        Unknown = 1000,

        /// <summary>
        /// The password history conflict error
        /// </summary>
        PasswordHistConflict = 1006,

        /// <summary>
        /// The SEP identity expected error
        /// </summary>
        SEPIdentityExpected = 1012,       
    }
}
