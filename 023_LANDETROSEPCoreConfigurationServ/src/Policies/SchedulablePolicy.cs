/*
 * Adds a Schedule to Policy: EntityChanged is true when the policy's own flag or the schedule's
 * flag is set, and PrepareForConsumption passes the tenant to the base and then to the schedule.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
	[DataContract]
	public abstract class SchedulablePolicy : Policy
	{
		[DataMember]
		Schedule schedule;

		/// <summary>
		/// Gets or sets the schedule.
		/// </summary>
		/// <value>The schedule.</value>
		public Schedule Schedule
		{
			get { return schedule; }
			set
			{
				if (schedule != value)
					EntityChanged = true;
				schedule = value;
			}
		}

		public SchedulablePolicy()
		{
		}

		public override bool EntityChanged
		{
			get
			{
				bool changed = false;
				if (Schedule != null && Schedule.EntityChanged)
					changed = true;
				return changed || base.EntityChanged;
			}
			set
			{
				// After the base flag is set, the schedule's flag is set to false for any assigned
				// value, true or false.
				base.EntityChanged = value;
				if (Schedule != null)
					Schedule.EntityChanged = false;
			}
		}

		public override void PrepareForConsumption(string forTenant)
		{
			base.PrepareForConsumption(forTenant);
			if (Schedule != null)
				Schedule.PrepareForConsumption(forTenant);
		}
	}
}
