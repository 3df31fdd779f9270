using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Provisioning.Base
{
    /// <summary>
    /// Object that represents the LANDETRO Spam Actions portal multi-tenancy configuration.
    /// </summary>
    [DataContract]
    public class Provisioning
    {
        /// <summary>
        /// List of existing tenants for this portal configuration
        /// </summary>
        [DataMember]
        public List<Tenant> Tenants { get; set; }

        /// <summary>
        /// MasterTenant name or null if in single domain config
        /// </summary>
        [DataMember]
        public string MasterTenant { get; set; }

        /// <summary>
        /// Default constructor - initializes the Tenants list
        /// </summary>
        public Provisioning()
        {
            // The list is created here, but data-contract deserialization skips constructors, so
            // Tenants can be null after deserialization if the data holds none.
            Tenants = new List<Tenant>();
        }
    }
}
