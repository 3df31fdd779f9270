using System;

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required for the Motherboard information
    /// </summary>
    public class MotherboardsModel
    {
        /// <summary>
        /// The Motherboard manufacturer
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// The Motherboard version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The Motherboard serial number
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// The Bios name
        /// </summary>
        public string BIOSName { get; set; }

        /// <summary>
        /// The Bios vendor
        /// </summary>
        public string BIOSVendor { get; set; }

        /// <summary>
        /// The Bios release date
        /// </summary>
        public string BiosReleaseDate { get; set; }

        /// <summary>
        /// The Bios serial number
        /// </summary>
        public string BiosSerial { get; set; }
    }
}
