/*
 * None is zero and so the default. Whitelist and Blacklist are the two marked outcomes.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    // Summary:
    //     If this file name was hit for whitelisting
    [DataContract]
    public enum WhiteStatus
    {
        [EnumMember()]
        None = 0,
        [EnumMember()]
        Whitelist = 1,
        [EnumMember()]
        Blacklist = 2
    }
}
