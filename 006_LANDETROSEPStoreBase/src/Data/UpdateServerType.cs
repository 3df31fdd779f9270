/*
 * The update source an agent uses, from the system default to a managed server, Windows Update or
 * an offline server. NA at zero is the default.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public enum UpdateServerType
    {
        [EnumMember()]
        NA = 0,
        [EnumMember()]
        SystemDefault = 1,
        [EnumMember()]
        ManagedServer = 2,
        [EnumMember()]
        WindowsUpdate = 3,
        [EnumMember()]
        ServerOffline = 4,
        [EnumMember()]
        Wsus = 5,
        [EnumMember()]
        Sccm = 6,
        [EnumMember()]
        Ws4b = 7
    }
}
