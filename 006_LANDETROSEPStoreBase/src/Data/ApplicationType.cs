/*
 * As a data contract enum it serializes by member name. NA is zero, so a field that is never set
 * reads as NA rather than OperatingSystem.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    // Summary:
    //     This value indicates if the application is an operating system. Proper assessment
    //     of the security risk of an application may hinge upon knowing the application
    //     type.As to array indexing this is a zero-based enum.
    [DataContract]
    public enum ApplicationType
    {
        [EnumMember()]
        NA = 0,
        [EnumMember()]
        OperatingSystem = 1,
        [EnumMember()]
        Generic = 2,
        [EnumMember()]
        Security = 3
    }
}
