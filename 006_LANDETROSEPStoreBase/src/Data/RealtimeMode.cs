/*
 * NotDetected is zero, so an unset value reads as NotDetected, which is distinct from NotSupported
 * at 1.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    // Summary:
    //     The possible values for the on-access scanning status. A zero-based enum.
    [DataContract]
    public enum RealtimeMode
    {
        [EnumMember()]
        NotDetected = 0,
        [EnumMember()]
        NotSupported = 1,
        [EnumMember()]
        Enabled = 2,
        [EnumMember()]
        Disabled = 3,
        [EnumMember()]
        NoRealtime = 4,
        [EnumMember()]
        Calculating = 5
    }
}
