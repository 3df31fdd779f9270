/*
 * Status enum returned by IsRequestKeyValid and carried in RequestKeyInfo; EnumMember makes WCF
 * exchange values by member name.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.TempAccess.Base
{
    [DataContract]
    public enum RequestKeyCode
    {
        [EnumMember]
        NoDevice,

        [EnumMember]
        AgentNotInstalled,

        [EnumMember]
        InvalidRequesstKey,

        [EnumMember]
        Error,

        [EnumMember]
        ValidKey
    }
}
