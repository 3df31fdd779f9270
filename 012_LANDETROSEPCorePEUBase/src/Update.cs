using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using LANDETRO.SEP.Core.NotificationServices.Base;

namespace LANDETRO.SEP.Core.PEU.Base
{
    /// <summary>
    /// Data contract for one update entry. Every DataMember here is part of the wire format, so
    /// renaming a property changes the serialized element name.
    /// </summary>
    [DataContract]
    public class Update
    {
        /// <summary>
        /// Name of the update
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Number of the update
        /// </summary>
        [DataMember]
        public int Number { get; set; }

        /// <summary>
        /// Release date of the update
        /// </summary>
        [DataMember]
        public DateTime ReleaseDate { get; set; }

        /// <summary>
        /// File to be downloaded name
        /// </summary>
        [DataMember]
        public string FileName { get; set; }

        /// <summary>
        /// Size in KB of the update
        /// </summary>
        [DataMember]
        public int Size { get; set; }

        /// <summary>
        /// Classification of the update
        /// </summary>
        [DataMember]
        public UpdateClassification Classification { get; set; }

        /// <summary>
        /// Description of the update
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Info of the update
        /// </summary>
        [DataMember]
        public string Info { get; set; }
    }

    #region Places Updates
    /// <summary>
    /// A manual major upgrade message
    /// </summary>
    [DataContract]
    public class ManualMajorUpgrade
    {
        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public string FolderPath { get; set; }

        [DataMember]
        public string Info { get; set; }

    }

    /// <summary>
    /// All the updates
    /// </summary>
    [DataContract]
    public class UpdatesListMessage
    {
        [DataMember]
        public List<Update> Updates { get; set; }
    } 
    #endregion
}
