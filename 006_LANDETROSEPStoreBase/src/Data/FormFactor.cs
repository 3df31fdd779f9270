/*
 * Only mobile phones and tablet PCs have members besides NA, which is zero and therefore the
 * default for an unset field.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    // Summary:
    //     A zero-based enum indicating the form factor of an asset. This information is
    //     used for Asset Tracking.
    [DataContract]
    public enum FormFactor
    {
        [EnumMember()]
        NA = 0,
        [EnumMember()]
        MobilePhone = 1,
        [EnumMember()]
        TabletPc = 2,
        [EnumMember()]
        Server = 3,
        [EnumMember()]
        Laptop = 4
    }
}
