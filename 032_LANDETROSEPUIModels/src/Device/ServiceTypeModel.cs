namespace LANDETRO.SEP.UI.Models.Device
{
    /// <summary>
    /// Device service type.
    /// </summary>
    public enum ServiceTypeModel
    {
        /// <summary>
        /// Implicit numbering; Unknown is 4.
        /// </summary>
        AntiVirus,
        PatchManagement,
        AssetTracking,
        EndPointControl,
        Unknown,
        OperatingSystemAndSoftware,
        Monitoring,
        PeerToPeer,
        RemoteControl
    }
}
