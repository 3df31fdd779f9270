/*
 * Groups approval actions for security updates, non-security updates and service packs with a list
 * of per-application rules under a vendor name. Each constructor ends with EntityChanged set to
 * true. The override also reports a change when any application's flag is set, and clearing it
 * cascades to the applications. PrepareForConsumption passes the tenant to the base and then to
 * each application.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
	[DataContract]
	public class Vendor : Entity
	{
		public Vendor()
		{
			Guid = System.Guid.NewGuid().ToString();
			InitializeEntityChanged();
		}

		///<summary>
		/// Initializes a new instance of the <see cref="Vendor"/> class.
		///</summary>
		/// <param name="source">The source.</param>
		public Vendor(Vendor source)
		{
			Name = source.Name;
			// Each application is rebuilt with Application's copy constructor, so the copy holds
			// its own objects with the same Guids; a null source list leaves Applications null.
			if (source.Applications != null)
				Applications = new List<Application>(source.Applications.Select(a => new Application(a)));

			SecurityUpdatesAction = source.SecurityUpdatesAction;
			NonSecurityUpdatesAction = source.NonSecurityUpdatesAction;
			ServicePacksAction = source.ServicePacksAction;

			Guid = source.Guid;
			InitializeEntityChanged();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Vendor"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="applications">The applications</param>
		public Vendor(string name, List<Application> applications)
		{
			// Assigns the fields directly and keeps the caller's list reference, so later changes
			// to that list appear in this vendor; the three approval actions keep their enum
			// default.
			this.name = name;
			this.applications = applications;
			Guid = System.Guid.NewGuid().ToString();
			InitializeEntityChanged();
		}

		private void InitializeEntityChanged()
		{
			EntityChanged = true;
		}

		[DataMember]
		string name;

		[DataMember]
		List<Application> applications;

		[DataMember]
		ApprovalAction securityUpdatesAction;

		[DataMember]
		ApprovalAction nonSecurityUpdatesAction;

		[DataMember]
		ApprovalAction servicePacksAction;

		/// <summary>
		/// Name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return name; }
			// Plain setter: renaming, or replacing the Applications list below, leaves
			// EntityChanged untouched, while edits inside individual applications still surface
			// through the getter override.
			set { name = value; }
		}

		/// <summary>
		/// Application list.
		/// </summary>
		public List<Application> Applications
		{
			get { return applications; }
			set { applications = value; }
		}

		/// <summary>
		/// Security Updates Approval action.
		/// </summary>
		public ApprovalAction SecurityUpdatesAction
		{
			get { return securityUpdatesAction; }
			set
			{
				if (securityUpdatesAction != value)
					EntityChanged = true;
				securityUpdatesAction = value;
			}
		}

		/// <summary>
		/// NonSecurity Updates Approval action.
		/// </summary>
		public ApprovalAction NonSecurityUpdatesAction
		{
			get { return nonSecurityUpdatesAction; }
			set
			{
				if (nonSecurityUpdatesAction != value)
					EntityChanged = true;
				nonSecurityUpdatesAction = value;
			}
		}

		/// <summary>
		/// Service Pack Updates Approval action.
		/// </summary>
		public ApprovalAction ServicePacksAction
		{
			get { return servicePacksAction; }
			set
			{
				if (servicePacksAction != value)
					EntityChanged = true;
				servicePacksAction = value;
			}
		}

		public override bool EntityChanged
		{
			get
			{
				bool changed = false;
				if (applications != null)
					if (applications.Any(app => app.EntityChanged))
						changed = true;

				return changed || base.EntityChanged;
			}
			set
			{
				base.EntityChanged = value;
				// Only false cascades, and applications whose flags are already clear are skipped.
				if (!value && applications != null)
					applications.ForEach(app =>
					{
						if (app.EntityChanged)
							app.EntityChanged = false;
					});
			}
		}

		public override void PrepareForConsumption(string forTenant)
		{
			base.PrepareForConsumption(forTenant);
			if (applications != null)
				applications.ForEach(a => a.PrepareForConsumption(forTenant));
		}
	}
}
