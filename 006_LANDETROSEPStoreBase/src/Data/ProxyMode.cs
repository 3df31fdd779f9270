/*
 * Proxy setting mode. NA at zero is the default and is separate from the explicit None at 3.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public enum ProxyMode
    {
        [EnumMember()]
        NA = 0,
        [EnumMember()]
        Manual = 1,
        [EnumMember()]
        Automatic = 2,
        [EnumMember()]
        None = 3,
        [EnumMember()]
        AutoDetect = 4
    }
}
