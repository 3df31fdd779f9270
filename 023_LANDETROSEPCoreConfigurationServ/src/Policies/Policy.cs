using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
	/// <summary>
	/// Abstract base class for all policies.
	/// </summary>
	/// <remarks>
	/// Contains all the fields and properties common to all of the 
	/// specific policy subclasses.
	/// </remarks>
	[DataContract]
	[KnownType(typeof(SchedulablePolicy))]
	[KnownType(typeof(PatchManagementPolicy))]
	[KnownType(typeof(AntivirusPolicy))]
	[KnownType(typeof(AssetTrackingPolicy))]
	[KnownType(typeof(EndPointControlProtectionPolicy))]
	[Table("Policies")]
	public abstract class Policy : Entity
	{
		/// <summary>
		/// Group assignments are not part of EntityChanged. Editing them does not mark the policy
		/// dirty.
		/// </summary>
		[DataMember]
		public List<GroupPolicyRelation> PolicyGroupAssignments
		{
			get;
			set;
		}

		[DataMember]
		string name;

		[DataMember]
		Service serviceType;

		[DataMember]
		bool enableAlerts;

		[DataMember]
		int version;

		[DataMember]
		bool enabled;

		public Policy()
		{
		}

		///<summary>
		/// Initializes a new instance of the <see cref="Policy"/> class.
		///</summary>
		/// <param name="source">The source.</param>
		public Policy(Policy source)
		{
			// Copies only Name, Guid and ServiceType. EnableAlerts, Version and subclass settings
			// keep their defaults. The copy shares the source Guid, so it is Equal to the source.
			Name = source.Name;
			Guid = source.Guid;
			ServiceType = source.ServiceType;

			// Marks the new instance as changed so it is saved.
			InitializeEntityChanged();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Policy"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="guid">The Guid.</param>
		/// <param name="enabled">if set to <c>true</c> [enabled].</param>
		/// <param name="serviceType">Type of the service.</param>
		public Policy(string name, string guid, bool enabled, Service serviceType)
		{
			Name = name;
			Guid = guid;
			Enabled = enabled;
			ServiceType = serviceType;

			InitializeEntityChanged();
		}

		private void InitializeEntityChanged()
		{
			EntityChanged = true;
		}

		/// <summary>
		/// Name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return name; }
			set
			{
				if (name != value)
					EntityChanged = true;
				name = value;
			}
		}

		/// <summary>
		/// Service type.
		/// </summary>
		[NotMapped]
		public Service ServiceType
		{
			get { return serviceType; }
			// Protected set with no change flag: each subclass fixes the type once in its
			// constructor.
			protected set { serviceType = value; }
		}

		/// <summary>
		/// Enable alerts.
		/// </summary>
		public bool EnableAlerts
		{
			get { return enableAlerts; }
			set
			{
				if (enableAlerts != value)
					EntityChanged = true;
				enableAlerts = value;
			}
		}

		public bool Enabled
		{
			get { return true; }
			set
			{
				if (enabled != value)
					EntityChanged = true;
				enabled = value;
			}
		}

		/// <summary>
		/// Setting Version never marks the policy as changed.
		/// </summary>
		public int Version
		{
			get { return version; }
			set { version = value; }
		}

		///<summary>
		/// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
		///</summary>
		/// <returns>
		/// true if the specified <see cref="System.Object"/> is equal to this instance; otherwise, false.
		/// </returns>
		/// <param name="obj">The object.</param>
		public override bool Equals(object obj)
		{
			// Policies are equal when their Guids match ignoring case, regardless of subclass or
			// other fields.
			var policy = obj as Policy;

			if (policy == null)
				return false;
			else
				return Guid.Equals(policy.Guid, StringComparison.InvariantCultureIgnoreCase);
		}

		///<summary>
		/// Returns a hash code for this instance.
		///</summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
		/// </returns>
		public override int GetHashCode()
		{
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode(Guid);
		}

		#region Static Members

		///<summary>
		/// Converts from type to service.
		///</summary>
		/// <param name="type">The type.</param>
		/// <returns></returns>
		public static Service ToService(Type type)
		{
			// Matches exact types only. A subclass of one of these, or any other type, falls
			// through to PatchManagement.
			if (type == typeof(PatchManagementPolicy))
				return Service.PatchManagement;

			if (type == typeof(AntivirusPolicy))
				return Service.AntiVirus;

			if (type == typeof(AssetTrackingPolicy))
				return Service.AssetTracking;

			if (type == typeof(EndPointControlProtectionPolicy))
				return Service.EndPointControl;

			// for now, default to patch Management
			return Service.PatchManagement;
		}

		#endregion
	}
}
