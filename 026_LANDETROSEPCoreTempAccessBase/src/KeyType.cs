/*
 * Enum serialized as a WCF data contract, each member sent by its name.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.TempAccess.Base
{
    [DataContract]
    public enum KeyType
    {
        [EnumMember]
        RequestKey,

        [EnumMember]
        AccessKey,

        [EnumMember]
        CryptedAccessKey
    }
}
