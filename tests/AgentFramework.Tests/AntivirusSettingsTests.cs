using LANDETRO.SEP.Core.ControllerManager.Utility;
using LANDETRO.SEP.UI.Helpers;
using Xunit;

namespace AgentFramework.Tests
{
    public class AntivirusSettingsTests
    {
        /// <summary>
        /// The console's default antivirus policy (the root group's, which the other groups inherit),
        /// converted as the controller manager's settings request converts a policy for the agent.
        /// </summary>
        [Fact]
        public void Console_default_policy_converts_to_the_agents_settings()
        {
            AntivirusSettingsPolicy settings = AVHelper.GetDefaultAVPolicy().ConvertToPolicySettings();
            Assert.Equal(AntivirusSettingsPolicy.ScanMode.SmartMode, settings.scanMode);
            Assert.Equal(AntivirusSettingsPolicy.SecurityLevel.Medium, settings.securityLevel);
        }
    }
}
