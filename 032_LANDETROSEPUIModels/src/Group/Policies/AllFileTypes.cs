using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Model that holds the list of all known file types
    /// </summary>
    public class AllFileTypes
    {
        /// <summary>
        /// Starts null; the list is not created here.
        /// </summary>
        public List<FileType> FileTypes { get; set; }
    }
}
