/*
 * Device access outcomes; Allow is zero, so a default value means Allow.
 */
using System.Runtime.Serialization;
namespace LANDETRO.SEP.Store.Base.Data.EndpointControl
{
    public enum AccessStatus
    {
        [EnumMember]
        Allow = 0,
        [EnumMember]
        Block,
        [EnumMember]
        Encrypted
    }
}
