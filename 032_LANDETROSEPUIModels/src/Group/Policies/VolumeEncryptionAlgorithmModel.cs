namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Encryption algorithms.
    /// </summary>
    public enum VolumeEncryptionAlgorithmModel
    {
        /// <summary>
        /// Aes128 is 0, so an unassigned field reads as Aes128.
        /// </summary>
        Aes128 = 0,
        Aes256 = 1
    }
}
