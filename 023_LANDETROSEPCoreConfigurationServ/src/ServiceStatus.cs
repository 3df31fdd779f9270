/*
 * Records the state of one service: its Service value, enabled and licensed flags, registration
 * date and subagent status. Each setter raises EntityChanged only when the value actually differs.
 * Both constructors assign a new random Guid, and the three-argument one also marks the instance
 * as changed. Equals compares every field by value rather than by Guid alone.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base
{
    [DataContract]
    public class ServiceStatus : Entity, IEquatable<ServiceStatus>
    {
        [DataMember]
        private Service service;
        [DataMember]
        private bool enabled;        
        [DataMember]
        private bool isLicensed;        
        [DataMember]
        private DateTime? registeredDate;
        [DataMember]
        private AgentStatus subagentStatus;

        public Service Service
        {
            get
            {
                return service;
            }

            set
            {
                if (this.service != value)
                {
                    this.EntityChanged = true;
                }

                this.service = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return this.enabled;
            }

            set
            {
                if (this.enabled != value)
                {
                    this.EntityChanged = true;
                }
                this.enabled = value;
            }
        }

        public bool IsLicensed
        {
            get { return this.isLicensed; }
            set
            {
                if (this.isLicensed != value)
                {
                    EntityChanged = true;
                }

                this.isLicensed = value;
            }
        }

        public DateTime? RegisteredDate
        {
            get
            {
                return registeredDate;
            }

            set
            {
                // This is a lifted comparison: null against null counts as equal and null against
                // a date as different, so clearing a set date raises the flag.
                if (this.registeredDate != value)
                {
                    EntityChanged = true;
                }

                this.registeredDate = value;
            }
        }

        public AgentStatus SubagentStatus
        {
            get
            {
                return subagentStatus;
            }

            set
            {
                if (this.subagentStatus != value)
                {
                    this.EntityChanged = true;
                }

                this.subagentStatus = value;
            }
        }

        /// <summary>
        /// Assigns a Guid without marking the entity as changed, unlike the other constructor.
        /// </summary>
        public ServiceStatus()
        {
			this.Guid = System.Guid.NewGuid().ToString();
        }

        public ServiceStatus(Service service, bool enabled, AgentStatus agentStatus)
        {
            // The setters run first and may raise the flag. InitializeEntityChanged then sets it
            // regardless, including when service, enabled and agentStatus all equal the field
            // defaults and no setter fired.
            this.Service = service;
            this.Enabled = enabled;
            this.SubagentStatus = agentStatus;
			this.Guid = System.Guid.NewGuid().ToString();
            this.InitializeEntityChanged();
        }

        private void InitializeEntityChanged()
        {
            this.EntityChanged = true;
        }

        /// <summary>
        /// Do not change this to use Equals, it might break this method!
        /// </summary>
        public bool Equals(ServiceStatus other)
        {
            // Returns false for null. Otherwise each field below must match, and the date check
            // comes last and decides the result.
            if (other == null) return false;

            // Uses ordinal, case-sensitive string equality, unlike the case-insensitive match in
            // Entity.Equals.
            if (!this.Guid.Equals(other.Guid)) return false;
            if (this.Enabled != other.Enabled) return false;
            if (this.Service != other.Service) return false;
            if (this.SubagentStatus != other.SubagentStatus) return false;
            if (this.IsLicensed != other.IsLicensed) return false;

            // Two null dates, or two set and equal dates, give true. One null and one set, or two
            // different dates, fall through to false.
            if (!this.RegisteredDate.HasValue)
            {
                if (!other.RegisteredDate.HasValue)
                {
                    return true;
                }
            }

            if (this.RegisteredDate.HasValue)
            {
                if (other.RegisteredDate.HasValue)
                {
                    if (this.RegisteredDate.Value == other.RegisteredDate.Value)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
