using System.Linq;
using System.ServiceModel;
namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// Invalid is 1, so the explicit values from 2 to 9 continue the implicit sequence, and
    /// LoginLimitExceeded follows as 10.
    /// </summary>
    public enum AuthResult
    {
        /// <summary>
        /// Successful authentication.
        /// </summary>
        Authenticated,
        /// <summary>
        /// Invalid authentication.
        /// </summary>
        Invalid,
        /// <summary>
        /// Password already used error. A password is inactive until it is 
        /// removed from the password history.
        /// </summary>
        PasswordHistConflict = 2,
        /// <summary>
        /// Password expired.
        /// </summary>
        PasswordExpired = 3,
        /// <summary>
        /// Password doesn't meet the complexity requirements
        /// </summary>
        PasswordNotComplexEnough = 4,
        /// <summary>
        /// User's del. account password is not allowed and needs to be changed
        /// </summary>
        UserPasswordMustBeChanged = 5,
        /// <summary>
        /// The account is locked out.
        /// </summary>
        UserLockedOut = 6,
        /// <summary>
        /// ConfirmPassword don't match.
        /// </summary>
        ConfirmPasswordNotMatch = 7,
        /// <summary>
        /// Change password failed.
        /// </summary>
        ChangePwdFailed = 8,
        /// <summary>
        /// The configured Admin account for a domain no longer has administrator's rights
        /// </summary>
        NotDomainAdminAccount = 9,
        /// <summary>
        /// Concurrent users session limit reached
        /// </summary>
        LoginLimitExceeded
    }

    /// <summary>
    /// Values run from 0 to 7 in declared order, so inserting a member shifts every later value.
    /// </summary>
    public enum DbConStringResultType
    {
        /// <summary>
        /// Successful transaction
        /// </summary>
        Successful = 0,
        /// <summary>
        /// Connection string has an invalid format.
        /// </summary>
        InvalidFormat,
        /// <summary>
        /// Server Not Found.
        /// </summary>
        ServerNotFound,
        /// <summary>
        /// Database supplied not found.
        /// </summary>
        DatabaseNotFound,
        /// <summary>
        /// Sql or Windows Authentication are not allowed.
        /// The account hasn't access to the database.
        /// </summary>
        InvalidCredentials,
        /// <summary>
        /// Account has no enough permissions to alter the schema.
        /// </summary>
        AlterSchemaDenied,
        /// <summary>
        /// The database is in use.
        /// </summary>
        DatabaseInUse,
        /// <summary>
        /// Unknown exception
        /// </summary>
        Unknown,
        /// <summary>
        /// The connection string can be reused.
        /// </summary>
        Reuse,
        /// <summary>
        /// The connection string is already given for another database.
        /// </summary>
        Duplicate
    }
}
