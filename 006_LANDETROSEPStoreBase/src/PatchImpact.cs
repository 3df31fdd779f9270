/*
 * Ranks patch severity from Low to Critical in rising numbers, with Undefined as the zero default.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base
{
    [DataContract]
    public enum PatchImpact
    {
        [EnumMember()]
        Undefined = 0,
        [EnumMember()]
        Low = 1,
        [EnumMember()]
        Moderate = 2,
        [EnumMember()]
        Important = 3,
        [EnumMember()]
        Critical = 4
    }
}
