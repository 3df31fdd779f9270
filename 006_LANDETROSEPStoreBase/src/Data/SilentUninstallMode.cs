/*
 * Says whether silent uninstall exists and is approved. Unknown at zero is the default.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public enum SilentUninstallMode
    {
        [EnumMember()]
        Unknown = 0,
        [EnumMember()]
        Unavailable = 1,
        [EnumMember()]
        AvailableAndApproved = 2,
        [EnumMember()]
        AvailableAndUnapproved = 3,
        [EnumMember()]
        Supported = 4,
        [EnumMember()]
        Unsupported = 5,
        [EnumMember()]
        Restricted = 6
    }
}
