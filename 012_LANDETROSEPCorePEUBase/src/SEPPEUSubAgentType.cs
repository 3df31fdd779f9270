namespace LANDETRO.SEP.Core.PEU.Base
{
    /// <summary>
    /// The sub-agents whose jobs the licensing facades check. SEPANTIVIRUS is the antivirus
    /// facade's name for the AntiVirus sub-agent.
    /// </summary>
    public enum SEPPEUSubAgentType
    {
        LightAgent = 0,
        PatchManagementAgent = 1,
        AntiVirus = 2,
        SEPANTIVIRUS = AntiVirus,
        Firewall = 3,
        EndPointControl = 4
    }
}
