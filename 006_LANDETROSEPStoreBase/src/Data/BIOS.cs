/*
 * BIOS details sent as a data contract and stored as a complex type, so its columns live inside
 * the owning row rather than in a table of their own.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations.Schema;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    [ComplexType]
    public class BIOS
    {
        [DataMember]
        public string Caption { get; set; }
        [DataMember]
        public string Manufacturer { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        [SqlColumnType("datetime2")]
        public DateTime? ReleaseDate { get; set; }
        [DataMember]
        public string SerialNumber { get; set; }
    }
}
