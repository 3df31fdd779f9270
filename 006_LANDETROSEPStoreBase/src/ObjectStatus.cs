/*
 * Gives the status of a scanned object. As a data contract enum it crosses the wire by member
 * name, so renaming a member breaks peers. default(ObjectStatus) is NotAvailable.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base
{
    [DataContract]
    public enum ObjectStatus
    {
        [EnumMember()]
        NotAvailable = 0,
        [EnumMember()]
        Infected = 1,
        [EnumMember()]
        Warning = 2,
        [EnumMember()]
        Suspicious = 3,
        [EnumMember()]
        ByUser = 4,
        [EnumMember()]
        FalseAlarm = 5,
        [EnumMember()]
        Cured = 6,
        [EnumMember()]
        Clean = 7,
        [EnumMember()]
        PasswordProtected = 8,
        [EnumMember()]
        Deleted = 9,
        [EnumMember()]
        NeedSendToKL = 10,
        [EnumMember()]
        CleanFail = 11,
        [EnumMember()]
        DeleteFail = 12,
        [EnumMember()]
        ReplaceFail = 13,
        [EnumMember()]
        Quarantined = 14,
        [EnumMember()]
        IoError = 15,
        [EnumMember()]
        AccessError = 16,
        [EnumMember()]
        Replaced = 17,
        [EnumMember()]
        Excluded = 18,
        [EnumMember()]
        Corrupted = 19,
        [EnumMember()]
        NotMoved = 20,
        [EnumMember()]
        Moved = 21,
        [EnumMember()]
        VirusCureFailed = 22,
        [EnumMember()]
        Medium = 23,
        [EnumMember()]
        Severe = 24,
        [EnumMember()]
        CoreTrojan = 25,
        [EnumMember()]
        Security = 26,
        [EnumMember()]
        Backdoor = 27,
        [EnumMember()]
        Critical = 28,
        [EnumMember()]
        Malicious = 29,
        [EnumMember()]
        LowThreat = 30,
        [EnumMember()]
        Generic = 31,
        [EnumMember()]
        Network = 32,
        [EnumMember()]
        Virus = 33
    }
}
