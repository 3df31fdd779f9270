using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base.Data
{
    /// <summary>
    /// A DataContract which is the base for all data entities.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Entity
    {
        /// <summary>
        /// Gets or sets record id of the dataentity
        /// </summary>
        [DataMember, Key]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets timestamp of last database update
        /// </summary>
        [DataMember]
        public DateTime Timestamp { get; set; }
    }
}
