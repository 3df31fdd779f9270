/*
 * NA at zero is the default. Members serialize by name, so a new member must be known to both
 * sides before it is sent.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    // Summary:
    //     The VpnType identifies VPN clients. This information is used for Asset Tracking.
    [DataContract]
    public enum VpnType
    {
        [EnumMember()]
        NA = 0,
        [EnumMember()]
        IPSEC = 1,
        [EnumMember()]
        SSL = 2,
        [EnumMember()]
        MobileVPN = 3,
        [EnumMember()]
        Pptp = 4,
        [EnumMember()]
        Sstp = 5,
        [EnumMember()]
        Ras = 6
    }
}
