/*
 * Operating system details sent as a data contract and stored as a complex type inside the owning
 * row. They cover build, caption, computer name, architecture, service pack versions and system
 * drive.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations.Schema;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    [ComplexType]
    public class OperatingSystem
    {
        [DataMember]
        public string BuildNumber { get; set; }
        [DataMember]
        public string Caption { get; set; }
        [DataMember]
        public string CSName { get; set; }
        [DataMember]
        public string OSArchitecture { get; set; }
        /// <summary>
        /// Service pack versions are nullable shorts, so a system without one stays null.
        /// </summary>
        [DataMember]
        public short? ServicePackMajorVersion { get; set; }
        [DataMember]
        public short? ServicePackMinorVersion { get; set; }
        [DataMember]
        public string SystemDrive { get; set; }
    }
}
