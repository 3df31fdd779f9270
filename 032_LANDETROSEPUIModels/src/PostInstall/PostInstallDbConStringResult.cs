/*
 * Carries a post-install connection-string outcome: its result type, the new connection string and
 * the database type in use.
 */
namespace LANDETRO.SEP.UI.Models.PostInstall
{
    public class PostInstallDbConStringResult
    {
        public PostInstallDbConStringResultType ResultType { get; set; }
        public string NewConnectionString { get; set; }
        public string DatabaseTypeInUse { get; set; }
    }
}
