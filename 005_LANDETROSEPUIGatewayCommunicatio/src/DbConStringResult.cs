/*
 * Carries a result type, a connection string and a database type name as settable properties with
 * no behaviour.
 */
using LANDETRO.SEP.Core.PostInstall.Base;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class DbConStringResult
    {
        public DbConStringResultType ResultType { get; set; }
        public string NewConnectionString { get; set; }
        public string DatabaseTypeInUse { get; set; }
    }
}
