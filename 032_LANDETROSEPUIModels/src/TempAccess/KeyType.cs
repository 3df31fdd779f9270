/*
 * Explicit values are RequestKey 0, AccessKey 1 and CryptedAccessKey 2. RequestKey is the default.
 */
namespace LANDETRO.SEP.UI.Models.TempAccess
{
    public enum KeyType
    {
        RequestKey=0, 

        AccessKey=1,

        CryptedAccessKey=2

    }
}
