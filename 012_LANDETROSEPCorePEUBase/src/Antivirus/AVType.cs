using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.PEU.Base.Antivirus
{
    /// <summary>
    /// Antivirus lists and actions on a threat. The list members keep the numbers of the
    /// controller's AVListType.
    /// </summary>
    [DataContract]
    public enum AVType
    {
        [EnumMember]
        NotAvailable = 0,
        [EnumMember]
        Quarantine,
        [EnumMember]
        Backup,
        [EnumMember]
        UnprocessedFiles,
        [EnumMember]
        Allow,
        [EnumMember]
        Delete,
        [EnumMember]
        Block,
        [EnumMember]
        Repair
    }
}
