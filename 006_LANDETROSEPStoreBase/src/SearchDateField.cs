/*
 * Names the stored date a search filters on. TimeStamp is zero, so it is the default when no field
 * is chosen.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base
{
    [DataContract]
    public enum SearchDateField
    {
        [EnumMember()]
        TimeStamp = 0,
        [EnumMember()]
        Date = 1,
        [EnumMember()]
        ScanDate = 2,
        [EnumMember()]
        FoundDate = 3,
        [EnumMember()]
        InstalledDate = 4,
        [EnumMember()]
        FailedDate = 5
    }
}
