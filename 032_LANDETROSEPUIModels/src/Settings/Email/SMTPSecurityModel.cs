/*
 * Implicit values are SSL 0, TLS 1 and NONE 2, so the default is SSL, not NONE.
 */
namespace LANDETRO.SEP.UI.Models.Settings.Email
{
    public enum SMTPSecurityModel
    {
        SSL,
        TLS,
        NONE
    }
}
