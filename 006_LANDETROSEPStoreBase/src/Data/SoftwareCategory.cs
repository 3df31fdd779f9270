/*
 * Defines a named software category with a default flag, mapped to the SoftwareCategory table and
 * serialized through data contract attributes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    /// <summary>
    /// With DataContract, only DataMember-marked properties are serialized.
    /// </summary>
    [DataContract]
    [Table("SoftwareCategory")]
    public class SoftwareCategory : Entry
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool IsDefault { get; set; }
    }
}
