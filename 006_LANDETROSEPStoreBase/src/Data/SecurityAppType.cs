/*
 * Marks an application as normal, antivirus or antispyware. Normal is zero and the default.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public enum SecurityAppType
    {
        [EnumMember()]
        Normal = 0,
        [EnumMember()]
        Antivirus = 1,
        [EnumMember()]
        Antispyware = 2,
        [EnumMember()]
        Unknown = 3
    }
}
