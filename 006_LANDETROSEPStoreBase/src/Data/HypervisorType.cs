/*
 * Kind of hypervisor. NA, the zero default, is kept separate from Unknown at 1.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public enum HypervisorType
    {
        [EnumMember()]
        NA = 0,
        [EnumMember()]
        Unknown = 1,
        [EnumMember()]
        BareMetal = 2,
        [EnumMember()]
        Hosted = 3
    }
}
