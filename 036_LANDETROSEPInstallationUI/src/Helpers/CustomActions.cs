/*
 * Declares an empty helper class with no members.
 */
namespace LANDETRO.SEP.Installation.UI.Helpers
{
    public class CustomActions
    {
    }
}
