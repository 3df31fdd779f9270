using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base
{
    /// <summary>
    /// Required marks these members for Entity Framework validation, so saving a patch with a
    /// missing title, application or vendor fails.
    /// </summary>
    [DataContract]
    public class Patch : Entry
    {
        /// <summary>
        /// Specifies a patch release date
        /// </summary>
        [DataMember]
        [Required]
        [SqlColumnType("datetime2")]
        public DateTime Date { get; set; }

        /// <summary>
        /// Specifies a patch title
        /// </summary>
        [DataMember]
        [Required]
        public string Title { get; set; }

        /// <summary>
        /// Specifies a  patch file digest - to be used when locating the actual Patch Binary file
        /// </summary>
        [DataMember]
        public string PatchDigest { get; set; }

        /// <summary>
        /// Specifies an application 
        /// </summary>
        [DataMember]
        [Required]
        public string Application { get; set; }

        /// <summary>
        /// Specifies a vendor
        /// </summary>
        [DataMember]
        [Required]
        public string Vendor { get; set; }

        /// <summary>
        /// specifies an Update Type
        /// </summary>
        [DataMember]
        [Required]
        public PatchUpdateType UpdateType { get; set; }

        /// <summary>
        /// Specifies if a patch represents a major version upgrade
        /// </summary>
        [DataMember]
        public bool IsMajorVersionUpgrade { get; set; }

        /// <summary>
        /// Parameterized constructor - allow for creation of a local copy of a Patch
        /// </summary>
        /// <param name="patchFileDigest">Patch Digest</param>
        /// <param name="application">Target application</param>
        /// <param name="vendor">Vendor</param>
        /// <param name="updateType">Patch update type</param>
        /// <param name="patchName">Patch name</param>
        /// <param name="patchDate">Patch date</param>
        public Patch(string patchFileDigest, 
            string application, 
            string vendor, 
            PatchUpdateType updateType, 
            string patchName,
            DateTime patchDate
            )
        {
            // IsMajorVersionUpgrade is not a parameter here, so it stays false unless set
            // afterwards.
            this.PatchDigest = patchFileDigest;
            this.Application = application;
            this.Vendor = vendor;
            this.UpdateType = updateType;
            // The patch name passed in becomes the Title.
            this.Title = patchName;
            this.Date = patchDate;
        }

        //Empty constructor
        public Patch()
        {
        }
    }
}
