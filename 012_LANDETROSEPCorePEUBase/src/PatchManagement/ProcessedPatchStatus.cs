using System;

namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    /// <summary>
    /// Represents the structure containing the status informaiton about the processed patch.
    /// </summary>
    public class ProcessedPatchStatus
    {
        /// <summary>
        /// Gets or sets the patch date.
        /// </summary>
        /// <value>The patch date.</value>
        public DateTime PatchDate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the patch.
        /// </summary>
        /// <value>The name of the patch.</value>
        public string PatchTitle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether patch deployment was successful.
        /// </summary>
        /// <value><c>true</c> if successful; otherwise, <c>false</c>.</value>
        public bool Success { get; set; }

        /// <summary>
        /// Gets or sets a value indicating that reboot is required after deploying the patch.
        /// </summary>
        /// <value><c>true</c> if [reboot required]; otherwise, <c>false</c>.</value>
        public bool RebootRequired { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessedPatchStatus"/> class.
        /// </summary>
        /// <param name="patchTitle">The patch title.</param>
        /// <param name="patchDate">The patch date.</param>
        /// <param name="installed">The patch was successfully installed or not</param>
        /// <param name="rebootRequired">if set to <c>true</c> [reboot required].</param>
        public ProcessedPatchStatus(string patchTitle, DateTime patchDate, bool installed, bool rebootRequired)
        {
            // The constructor is the only place Success is set from the caller's installed
            // argument; the property names differ from the parameter names.
            PatchDate = patchDate;
            PatchTitle = patchTitle;
            Success = installed;
            RebootRequired = rebootRequired;
        }
    }
}
