/*
 * Serializable entry combining board identity and version with BIOS name, vendor, version, serial
 * number and release date, plus a board serial number and description.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class Motherboard : Entry
    {
        [DataMember]
        public string BoardProductName { get; set; }
        [DataMember]
        public string BoardManufacturer { get; set; }
        [DataMember]
        public string BoardVersion { get; set; }
        [DataMember]
        public string BiosName { get; set; }
        [DataMember]
        public string BiosVendor { get; set; }
        [DataMember]
        public string BiosVersion { get; set; }
        [DataMember]
        public string BiosSerialNumber { get; set; }
        /// <summary>
        /// BiosReleaseDate is nullable, and unlike BIOS.ReleaseDate it has no datetime2 column
        /// type.
        /// </summary>
        [DataMember]
        public DateTime? BiosReleaseDate { get; set; }
        [DataMember]
        public string SerialNumber { get; set; }
        [DataMember]
        public string Description { get; set; }
    }
}
