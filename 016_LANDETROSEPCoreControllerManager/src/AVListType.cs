/*
 * Data-contract enum of AV list kinds. The unnumbered values run Quarantine 1, Backup 2 and
 * UnprocessedFiles 3, so Main's explicit 4 continues the sequence.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [DataContract]
    public enum AVListType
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
        Main = 4,
        [EnumMember]
        Excluded = 5
    }
}
