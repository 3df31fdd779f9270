/*
 * Role names kept as string constants, so every caller spells each role the same way.
 */
namespace LANDETRO.SEP.Base
{
    public static class SEPRoles
    {
        public const string System = "System";
        public const string SuperUser = "SuperUser";
        public const string Guest = "Guest";
        public const string DomainAdministrator = "DomainAdministrator";
    }
}
