/*
 * Tells where a handled file is kept: quarantine, backup, unprocessed, restored or deleted.
 * Quarantine is zero and so the default.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base
{
    [DataContract]
    public enum StorageLocation
    {
        [EnumMember()]
        Quarantine = 0,
        [EnumMember()]
        Backup = 1,
        [EnumMember()]
        UnprocessedFiles = 2,
        [EnumMember()]
        Restored = 3,
        [EnumMember()]
        Deleted = 4,
        [EnumMember()]
        Mail = 5,
        [EnumMember()]
        LocalFile = 6,
        [EnumMember()]
        LocalExchange = 7,
        [EnumMember()]
        LocalShare = 8,
        [EnumMember()]
        SharePoint = 9,
        [EnumMember()]
        Main = 10,
        [EnumMember()]
        Excluded = 11,
        [EnumMember()]
        Blocked = 12,
        [EnumMember()]
        None = 13
    }
}
