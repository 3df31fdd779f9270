/*
 * Holds a scan mode together with a Schedule as one serializable entity, and gives each new
 * instance a fresh random GUID string. The schedule's own change flag is folded into this entity's
 * flag, so a change to either one shows through EntityChanged. Clearing the flag also clears it on
 * the attached schedule. PrepareForConsumption runs the base step and then stamps the schedule
 * with the same tenant name.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using System;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
    /// <summary>
    /// Represents an AntivirusSchedule contract.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class AntivirusSchedule : Entity
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        private AntivirusScanMode scanMode;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private Schedule schedule;


        /// <inheritdoc />
        public AntivirusSchedule()
        {
            Guid = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The antivirus scan mode.
        /// </summary>
        public AntivirusScanMode ScanMode
        {
            get
            {
                return scanMode;
            }
            set
            {
                if (this.scanMode != value)
                {
                    this.EntityChanged = true;
                }
                this.scanMode = value;
            }
        }

        /// <summary>
        /// The associated schedule.
        /// </summary>
        public Schedule Schedule
        {
            get
            {
                return schedule;
            }
            set
            {
                // Schedule changes are detected by reference. Assigning a different Schedule
                // object with identical contents still marks this entity changed. Editing the
                // current schedule in place does not set this flag, but it still appears through
                // the EntityChanged getter.
                if (!object.ReferenceEquals(this.schedule, value))
                {
                    this.EntityChanged = true;
                }

                this.schedule = value;
            }
        }

        /// <inheritdoc />
        public override bool EntityChanged
        {
            get
            {
                // True when either this entity or its non-null schedule is marked changed; a null
                // schedule counts as unchanged.
                return base.EntityChanged || (this.schedule != null && this.schedule.EntityChanged);
            }
            set
            {
                base.EntityChanged = value;
                // Only clearing cascades. Setting true marks this entity alone and leaves the
                // schedule's flag as it was.
                if ((!value && this.schedule != null && this.schedule.EntityChanged))
                {
                    this.schedule.EntityChanged = false;
                }
            }
        }

        /// <inheritdoc />
        public override void PrepareForConsumption(string forTenant)
        {
            base.PrepareForConsumption(forTenant);
            if (schedule != null)
            {
                schedule.TenantName = forTenant;
            }
        }
    }
}
