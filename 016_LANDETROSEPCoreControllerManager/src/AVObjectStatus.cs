/*
 * Data-contract enum of the statuses an AV object can carry. The unnumbered members count up from
 * NotAvailable 0 to NeedSendToKL at 10.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [DataContract]
    public enum AVObjectStatus
    {
        [EnumMember]
        NotAvailable = 0,
                [EnumMember]
        Infected,
                [EnumMember]
        Warning,
                [EnumMember]
        Suspicious,
                [EnumMember]
        ByUser,
                [EnumMember]
        FalseAlarm,
                [EnumMember]
        Cured,
                [EnumMember]
        Clean,
                [EnumMember]
        PasswordProtected,
                [EnumMember]
        Deleted,
                [EnumMember]
        NeedSendToKL,
        /// <summary>
        /// Explicit values start at 11, directly after NeedSendToKL's implicit 10. Inserting an
        /// unnumbered member above would make two names share 11.
        /// </summary>
        [EnumMember]
        Corrupted = 11,
        [EnumMember]
        Inaccessible = 12,
        [EnumMember]
        Moved = 13,
        [EnumMember]
        NotCured = 14,
        [EnumMember]
        NotDeleted = 15,
        [EnumMember]
        NotMoved = 16,
        [EnumMember]
        VirusCureFailed = 17
    }
}
