using System;

using LANDETRO.SEP.UI.Gateway.Communication;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Should never be unit tested.
    /// </summary>
    public class RegistryHelper : HelperBase
    {
        private const string _cat = "RegistryHelper";

        /// <summary>
        /// Reads the value from the registry messages call. If that call fails, the error is logged
        /// and an empty string is returned.
        /// </summary>
        public static string GetVersion()
        {
            string version = String.Empty;
            // The remote proxy is created outside the try block, so failures here reach the
            // caller.
            var registry = RemoteRegistry.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
            try
            {
                //this is not really the version of the messages; the registry message value is logged and returned as the version
                var msgVersion = registry.GetRegistryMessages();
                HelperBase.LogInfo(String.Format("RegistryMessages version: {0}", msgVersion.Value), _cat);
                version = msgVersion.Value;
            }
            catch (Exception ex)
            {
                HelperBase.LogError(ex, _cat, "Failed while getting messages in GetMessages.");
            }

            HelperBase.LogInfo(String.Format("GetVersion result: {0}", version), _cat);
            return version;
        }
    }
}
