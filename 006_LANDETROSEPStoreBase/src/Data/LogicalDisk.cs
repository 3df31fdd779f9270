/*
 * One logical disk of an agent system, with nullable drive type, file system, free space, size and
 * names.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class LogicalDisk : Entry
    {
        /// <summary>
        /// Key and back reference to the owning system info. They are not data members, so they are
        /// not serialized.
        /// </summary>
        public int AgentSystemInfoId { get; set; }
        public AgentSystemInfo SystemInfo { get; set; }

        [DataMember]
        public int? DriveType { get; set; }
        [DataMember]
        public string FileSystem { get; set; }
        [DataMember]
        public long? FreeSpace { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public long? Size { get; set; }
        [DataMember]
        public string VolumeName { get; set; }

    }
}
