/*
 * Kind of storage media, from fixed to floppy. NA at zero is the default for an unset value.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public enum MediaType
    {
        [EnumMember()]
        NA = 0,
        [EnumMember()]
        Fixed = 1,
        [EnumMember()]
        Removable = 2,
        [EnumMember()]
        External = 3,
        [EnumMember()]
        Optical = 4,
        [EnumMember()]
        Floppy = 5,
        [EnumMember()]
        SoftwareDisk = 6
    }
}
