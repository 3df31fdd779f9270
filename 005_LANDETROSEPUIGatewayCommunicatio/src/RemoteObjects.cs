namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// The remote objects the gateway calls. The value is passed to
    /// SingletonManagement.RemoteFuncCall as the number of frames to skip, so the logged method is
    /// the gateway member that made the call.
    /// </summary>
    public enum RemoteObjects
    {
        /// <summary>The configuration service.</summary>
        ConfigurationService = 1
    }
}
