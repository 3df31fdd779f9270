namespace IntegratorEndPointSecurity
{
    /// <summary>
    /// Method ids of the endpoint security service on the agent.
    /// </summary>
    public enum ServiceCallback
    {
        GetDebugLevel = 1,
        SetDebugLevel = 2,
        CollectDebugLogs = 3
    }
}
