/*
 * Access levels valued Read 0, Full 1 implicitly, and Write 2 explicitly.
 */
using System.Runtime.Serialization;
namespace LANDETRO.SEP.Store.Base.Data.EndpointControl
{
    public enum AccessType
    {
        [EnumMember]
        Read = 0,
        [EnumMember]
        Full,
        [EnumMember]
        Write = 2
    }
}
