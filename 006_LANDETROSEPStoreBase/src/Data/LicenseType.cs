using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    // Summary:
    //     Type of license.
    [DataContract]
    public enum LicenseType
    {
        // Summary:
        //     Unknown license type.
        [EnumMember()]
        NA = 0,
        // Summary:
        //     Trial license.
        [EnumMember()]
        Trial = 1,
        // Summary:
        //     Monthly subscription license.
        [EnumMember()]
        MonthlySubscription = 2,
        // Summary:
        //     Yearly subscription license.
        [EnumMember()]
        Annual = 3,
        // Summary:
        //     Standard license with unlimited lifetime.
        [EnumMember()]
        Perpetual = 4,
        // Summary:
        //     Unlicensed anti-virus.
        [EnumMember()]
        Unlicensed = 5,
        [EnumMember()]
        Full = 6,
        [EnumMember()]
        Bundle = 7,
        [EnumMember()]
        Beta = 8,
        [EnumMember()]
        AdditionalLicense = 9
    }
}
