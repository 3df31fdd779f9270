namespace AgentFramework
{
    /// <summary>
    /// Marks a service that hands settings to the agents (SettingsId) and tells them of new ones
    /// </summary>
    public interface IAgentSettings
    {
    }

    /// <summary>
    /// Kind of settings an agent asks for or is told of (GetSettingsParameters.type,
    /// NewSettingsParameters.settingsId)
    /// </summary>
    public enum SettingsId
    {
        antivirusSettings = 3,
        endPointSecuritySettings = 4
    }
}
