using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.PEU.Base
{
    /// <summary>
    /// The services that can be installed on a device, when creating the SEP PEU Controller job.
    /// </summary>
    [DataContract]
    public enum SEPPEUServiceType
    {
        [EnumMember]
        SEP = 0,
        [EnumMember]
        PatchManagement = 1,
        [EnumMember]
        Antivirus = 2,
        [EnumMember]
        AssetTracking = 3,
        [EnumMember]
        EndpointControl = 4,
        [EnumMember]
        Antispam = 5,
        [EnumMember]
        Antimalware = 6,
        [EnumMember]
        DataLeakPrevention = 7,
        [EnumMember]
        LanguardService = 8,
        [EnumMember]
        AVService = 9,
        [EnumMember]
        EndPointSecurityService = 10
    }
}
