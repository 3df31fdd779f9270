/*
 * Reports whether the auto-update server's installation has finished by asking the remote
 * auto-update service under the current request's auto-authentication delegate.
 */
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Models;

namespace LANDETRO.SEP.UI.Helpers
{
    public class AutoUpdateHelper : HelperBase
    {
        private const string CAT = "AutoUpdateHelper";
        
        /// <summary>
        /// get the auto update server is inited
        /// </summary>
        public static bool InstallationFinished()
        {
            return RemoteAutoUpdate.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).InstallationFinished();
        }
    }
}
