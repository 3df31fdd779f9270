/*
 * Lists four patch actions, implicitly numbered from 0 (Approve) to 3 (Uninstall).
 */
namespace LANDETRO.SEP.UI.Helpers
{
    public enum PatchAction
    {
        Approve,
        Install,
        Ignore,
        Uninstall
    }
}
