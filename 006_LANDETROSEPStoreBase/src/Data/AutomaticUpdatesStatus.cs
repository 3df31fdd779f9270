/*
 * NA is zero, so an unset status reads as NA. The other members run from a disabled agent, through
 * the two notify modes, to automatic updating.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    // Summary:
    //     The possible values for the automatic updates status. A zero-based enum.
    [DataContract]
    public enum AutomaticUpdatesStatus
    {
        [EnumMember()]
        NA = 0,
        [EnumMember()]
        AgentDisabled = 1,
        [EnumMember()]
        NotifyBeforeDownload = 2,
        [EnumMember()]
        NotifyBeforeInstall = 3,
        [EnumMember()]
        AutoUpdate = 4,
        [EnumMember()]
        NotConfigured = 5
    }
}
