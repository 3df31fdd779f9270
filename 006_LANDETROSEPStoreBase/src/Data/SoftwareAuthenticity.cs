/*
 * Result of a software signature check. NA at zero is the default, and Unknown at 6 is a separate,
 * explicit outcome.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public enum SoftwareAuthenticity
    {
        [EnumMember()]
        NA = 0,
        [EnumMember()]
        SignedAndTrusted = 1,
        [EnumMember()]
        NotSigned = 2,
        [EnumMember()]
        InvalidSig = 3,
        [EnumMember()]
        NotTrusted = 4,
        [EnumMember()]
        AccessDenied = 5,
        [EnumMember()]
        Unknown = 6,
        [EnumMember()]
        InvalidCertificateChain = 7,
        [EnumMember()]
        CertificateTrustListError = 8,
        [EnumMember()]
        Other = 9
    }
}
