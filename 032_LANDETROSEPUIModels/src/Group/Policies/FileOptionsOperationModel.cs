namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// File filter operation type.
    /// </summary>
    public enum FileOptionsOperationModel
    {
        /// <summary>
        /// Explicit values; Ignore is 0.
        /// </summary>
        Ignore = 0,
        Block = 1
    }
}
