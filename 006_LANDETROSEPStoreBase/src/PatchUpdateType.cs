/*
 * Classifies a patch as a security update, a non-security update or a service pack, with NotSet as
 * the zero default.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base
{
    [DataContract]
    public enum PatchUpdateType
    {
        [EnumMember()]
        NotSet = 0,     // value: field has no value
        [EnumMember()]
        SecurityUpdate = 1,
        [EnumMember()]
        NonSecurityUpdate = 2,
        [EnumMember()]
        ServicePack = 3,
        [EnumMember()]
        Critical = 4,
        [EnumMember()]
        FeaturePack = 5,
        [EnumMember()]
        Functional = 6
    }
}
