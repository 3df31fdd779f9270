using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
	/// <summary>
	/// Approval actions for one application under a vendor.
	/// </summary>
	[DataContract]
	public class Application : Entity
	{
		public Application()
		{
			Guid = System.Guid.NewGuid().ToString();
			InitializeEntityChanged();
		}

		///<summary>
		/// Initializes a new instance of the <see cref="Application"/> class.
		///</summary>
		/// <param name="source">The source.</param>
		public Application(Application source)
		{
			// Copies every field and keeps the source Guid, then marks the copy as changed.
			Name = source.Name;
			SecurityUpdatesAction = source.SecurityUpdatesAction;
			NonSecurityUpdatesAction = source.NonSecurityUpdatesAction;
			ServicePacksAction = source.ServicePacksAction;
			Guid = source.Guid;
			InitializeEntityChanged();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Application"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="securityUpdatesAction">The security updates action.</param>
		/// <param name="nonSecurityUpdatesAction">The non security updates action.</param>
		/// <param name="servicePacksAction">The service packs action.</param>
		public Application(string name, ApprovalAction securityUpdatesAction, ApprovalAction nonSecurityUpdatesAction, ApprovalAction servicePacksAction)
		{
			// Setters run here, then the instance is marked changed whatever the values are.
			Name = name;
			SecurityUpdatesAction = securityUpdatesAction;
			NonSecurityUpdatesAction = nonSecurityUpdatesAction;
			ServicePacksAction = servicePacksAction;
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
		ApprovalAction securityUpdatesAction;
		[DataMember]
		ApprovalAction nonSecurityUpdatesAction;
		[DataMember]
		ApprovalAction servicePacksAction;

		/// <summary>
		/// Name.
		/// </summary>
		public string Name
		{
			get { return name; }
			// Setting a different Name marks the application as changed.
			set
			{
				if (name != value)
					EntityChanged = true;
				name = value;
			}
		}

		/// <summary>
		/// Security updates action.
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
		/// NonSecurity updates action.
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
		/// Service Pack updates action.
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

	}
}
