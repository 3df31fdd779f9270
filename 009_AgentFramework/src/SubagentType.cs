namespace AgentFramework
{
    /// <summary>
    /// Subagents a master agent runs; numbered as the server's Subagents.
    /// </summary>
    public enum SubagentType
    {
        LangaurdSubagent = 1,
        AntivirusSubagent = 2,
        EndpointSecuritySubagent = 3
    }
}
