/*
 * Connection string check outcomes; Successful is set to 0 and the others follow by one, up to
 * Duplicate = 9.
 */
namespace LANDETRO.SEP.UI.Models.PostInstall
{
    /// <summary>
    /// Connection strqing result type.
    /// </summary>
    public enum PostInstallDbConStringResultType
    {
        Successful = 0,
        InvalidFormat,
        ServerNotFound,
        DatabaseNotFound,
        InvalidCredentials,
        AlterSchemaDenied,
        DatabaseInUse,
        Unknown,
        Reuse,
        Duplicate
    }
}
