/*
 * Holds one antivirus finding: the host and user, the virus name and description, the file name
 * and restore path, its status and storage location, and two dates. The class has only an empty
 * constructor, so every property is set after creation, and any property left unset keeps its
 * default.
 */
using System;
using System.Runtime.Serialization;
namespace LANDETRO.SEP.Store.Base
{
    /// <summary>
    /// Represents an Antivirus Entry, as retrieved from AV agents
    /// </summary>
    [DataContract]
    public class AntivirusEntry : Entry
    {
        [DataMember]
        public string HostName { get; set; }
        [DataMember]
        public string DaldarioId { get; set; }
        [DataMember]
        public StorageLocation StorageLocation { get; set; }
        /// <summary>
        /// These dates are non-nullable, so when left unset they read as DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime DateFound { get; set; }
        [DataMember]
        public DateTime LastCheckDatabase { get; set; }
        [DataMember]
        public string VirusName { get; set; }
        [DataMember]
        public ObjectStatus ObjectStatus { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string FileName { get; set; }
        [DataMember]
        public string RestorePath { get; set; }
        [DataMember]
        public string UserName { get; set; }

        //  Empty constructor
        public AntivirusEntry()
        {
        }
    }

}
