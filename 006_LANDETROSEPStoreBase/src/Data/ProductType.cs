using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    // Summary:
    //     Security products that may be associated with a license.
    [DataContract]
    public enum ProductType
    {
        // Summary:
        //     Antivirus.
        [EnumMember()]
        Antivirus = 0,
        // Summary:
        //     Anti-spyware.
        [EnumMember()]
        Antispyware = 1,
        // Summary:
        //     Desktop firewall.
        [EnumMember()]
        PersonalFirewall = 2,
        // Summary:
        //     Application control.
        [EnumMember()]
        ApplicationFirewall = 3,
        [EnumMember()]
        Office = 4,
        [EnumMember()]
        InfrastructureServer = 5,
        [EnumMember()]
        DynamicsAX = 6,
        [EnumMember()]
        Unknown = 7
    }
}
