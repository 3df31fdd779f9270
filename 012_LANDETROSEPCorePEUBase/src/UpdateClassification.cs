using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.PEU.Base
{
    /// <summary>
    /// Classification of a platform update, in the order of the update engine's status values.
    /// </summary>
    [DataContract]
    public enum UpdateClassification
    {
        [EnumMember]
        Critical,
        [EnumMember]
        Important,
        [EnumMember]
        Enhancement,
        [EnumMember]
        MajorUpgrade
    }
}
