/*
 * Names the antivirus entry fields that a filter can target, plus All. DataContract and EnumMember
 * let the data contract serializer carry each value by name.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    [DataContract]
    public enum AntivirusEntryType
    {
        [EnumMember]
        DaldarioId,
        [EnumMember]
        DateFound,
        [EnumMember]
        Description,
        [EnumMember]
        FileName,
        [EnumMember]
        HostName,
        [EnumMember]
        LastCheckDb,
        [EnumMember]
        ObjectStatus,
        [EnumMember]
        RestorePath,
        [EnumMember]
        StorageLocation,
        [EnumMember]
        UserName,
        [EnumMember]
        VirusName,
        [EnumMember]
        VirusDetection,
        /// <summary>
        /// All is last, so its implicit value is 12.
        /// </summary>
        [EnumMember]
        All
    }
}
