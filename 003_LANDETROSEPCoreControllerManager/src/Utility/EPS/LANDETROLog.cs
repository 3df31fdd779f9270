using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using AgentFramework;

namespace LANDETRO.SEP.Core.ControllerManager.Utility.EPS
{
    /// <summary>
    /// Writes errors under a fixed category name.
    /// </summary>
    class LANDETROLog
    {
        private static string CAT = "EPSPolicySettings";
        public static void LogError(string message, params object[] args)
        {
            // The args are handed on to the logger, which formats them into the message.
            LANDETRO.Common.Utilities.Logger.Error(message, CAT, args);
        }
    }
}
