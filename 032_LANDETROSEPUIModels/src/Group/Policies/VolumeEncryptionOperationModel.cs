namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Volume encryption operation type.
    /// </summary>
    public enum VolumeEncryptionOperationModel
    {
        /// <summary>
        /// Explicit values; AllInList is 0.
        /// </summary>
        AllInList = 0,
        AllNotInList = 1
    }
}
