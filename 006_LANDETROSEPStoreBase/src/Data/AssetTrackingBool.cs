/*
 * A three-state flag whose zero default, NA, keeps an unreported value apart from False.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public enum AssetTrackingBool
    {
        [EnumMember()]
        NA = 0,
        [EnumMember()]
        False = 1,
        [EnumMember()]
        True = 2
    }
}
