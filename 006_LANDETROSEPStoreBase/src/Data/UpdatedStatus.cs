/*
 * NotDetected is zero and the default, so an unset value cannot be told apart from a real
 * NotDetected report.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    // Summary:
    //     The possible values for the up-to-date status. A zero-based enum.
    [DataContract]
    public enum UpdatedStatus
    {
        [EnumMember()]
        NotDetected = 0,
        [EnumMember()]
        UpToDate = 1,
        [EnumMember()]
        NotUpToDate = 2,
        [EnumMember()]
        NotSupported = 3,
        [EnumMember()]
        Calculating = 4
    }
}
