/*
 * Serializable entry for a machine's identity: maker, model, serial number and service tag, plus
 * optional OS install and warranty dates and a form factor.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class ComputerSystem : Entry
    {
        [DataMember]
        public string Manufacturer { get; set; }

        [DataMember]
        public string ModelName { get; set; }

        [DataMember]
        public string ModelNumber { get; set; }
        
        [DataMember]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Nullable dates let an unknown install or warranty date stay empty instead of taking a
        /// default value.
        /// </summary>
        [DataMember]
        public DateTime? OsInstallDate { get; set; }

        [DataMember]
        public DateTime? WarrantyExpiration { get; set; }

        [DataMember]
        public FormFactor FormFactor { get; set; }

        [DataMember]
        public string ServiceTag { get; set; }
    }
}
