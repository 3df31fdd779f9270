namespace LANDETRO.SEP.UI.Models.Group
{
    /// <summary>
    /// Policy exlcusion types
    /// </summary>
    public enum ExclusionType
    {
        /// <summary>
        /// Implicit values: File is 0 and Folder is 2.
        /// </summary>
        File,
        FilePath,
        Folder
    }
}
