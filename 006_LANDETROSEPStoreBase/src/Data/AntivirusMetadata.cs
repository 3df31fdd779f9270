using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    /// <summary>
    /// Class that represents versioned date entries.
    /// </summary>
    [DataContract]
    public class AntivirusMetadata : Entry
    {
        /// <summary>
        /// The hostname of the antivirus service
        /// </summary>
        [DataMember]
        public string HostName { get; set; }

        /// <summary>
        /// Serialisable last update definitions property.
        /// </summary>
        [DataMember]
        public DateTime? LastUpdateDefinitions { get; set; }

        /// <summary>
        /// Serialisable last quick scan property.
        /// </summary>
        [DataMember]
        public DateTime? LastQuickScan { get; set; }

        /// <summary>
        /// Serialisable last full scan property.
        /// </summary>
        [DataMember]
        public DateTime? LastFullScan { get; set; }
    }
}
