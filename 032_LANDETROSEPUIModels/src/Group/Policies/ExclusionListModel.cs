using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// The model to represent an exclusion list
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ExclusionListModel
    {
        /// <summary>
        /// The path that should be excluded from scanning
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// A short comment that represents the reason for excluding this path from the scan
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// If the comment and path is read only
        /// </summary>
        public bool ReadOnly { get; set; }
    }
}
