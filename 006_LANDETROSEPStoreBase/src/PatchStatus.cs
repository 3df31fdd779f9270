/*
 * Lists the state of a patch on a device. Missing is zero, so an unset PatchStatus field reads as
 * Missing.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base
{
    [DataContract]
    public enum PatchStatus
    {
        [EnumMember()]
        Missing = 0,
        [EnumMember()]
        Installed = 1,
        [EnumMember()]
        Failed = 2,
        [EnumMember()]
        Ignored = 3,
        [EnumMember()]
        Approved = 4
    }
}
