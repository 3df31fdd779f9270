/*
 * Pairs a threat type with a detect flag as one serializable entity, and gives each new instance a
 * fresh random GUID string. Both setters compare the incoming value with the stored one and raise
 * EntityChanged only when they differ. Reassigning the same value leaves the flag untouched.
 */
using System;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
    /// <summary>
    /// Represents a ThreatDetection contract.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class ThreatDetection : Entity
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        private ThreatType threatType;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private bool detect;

        /// <inheritdoc />
        public ThreatDetection()
        {
            this.Guid = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The threat type
        /// </summary>
        public ThreatType ThreatType
        {
            get
            {
                return threatType;
            }
            set
            {
                if (this.threatType != value)
                {
                    this.EntityChanged = true;
                }
                this.threatType = value;    
            }
        }

        /// <summary>
        /// Whether threats of this type are detected. A real change sets EntityChanged; an equal
        /// value does not.
        /// </summary>
        public bool Detect
        {
            get
            {
                return detect;
            }
            set
            {
                if (this.detect != value)
                {
                    this.EntityChanged = true;
                }
                
                this.detect = value;
            }
        }
    }
}
