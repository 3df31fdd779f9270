namespace LANDETRO.Common.WCF.Base
{
    /// <summary>
    /// How long a WCFClient keeps its channel: the per-call kinds open a channel for each call and
    /// close it after; the others keep one channel until the client is disposed. A client with a
    /// callback, or of a session contract, always keeps its channel, since the session carries it.
    /// </summary>
    public enum ClientLifeTime
    {
        CreateClientForCall,
        PerCall,
        PER_CALL,
        PerRequest,
        PerWorkflow,
        Permanent,
    }
}
