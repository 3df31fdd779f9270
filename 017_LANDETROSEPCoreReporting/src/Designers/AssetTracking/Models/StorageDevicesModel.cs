using System;

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required for the Storage devices information
    /// </summary>
    public class StorageDevicesModel
    {
        /// <summary>
        /// The Storage device name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The Storage device manufacturer
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// The Storage device type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The Storage device interface
        /// </summary>
        public string Interface { get; set; }

        /// <summary>
        /// The Storage device partitions
        /// </summary>
        public string Partition { get; set; }

        /// <summary>
        /// The Storage device size
        /// </summary>
        public string Size { get; set; }

        /// <summary>
        /// The Storage device serial number
        /// </summary>
        public string SerialNumber { get; set; }

    }
}
