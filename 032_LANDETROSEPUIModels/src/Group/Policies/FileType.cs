namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Model for FileType that stores the Extension and Description properties
    /// </summary>
    public class FileType
    {
        /// <summary>
        /// Extension and description of one file type, used in rule file lists.
        /// </summary>
        public string Extension { get; set; }
        public string Description { get; set; }
    }
}
