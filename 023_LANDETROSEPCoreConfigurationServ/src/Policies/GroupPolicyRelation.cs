/*
 * Links one group to a list of policies for a service type, with enabled and inherited flags, and
 * tracks unsaved edits across the whole graph. The EntityChanged override reports a change when
 * the relation's own flag, the group's flag or any policy's flag is set, and clearing it cascades
 * false to the group and policies. The list-editing methods all set the flag, and
 * PrepareForConsumption passes the tenant to the base and then to each policy. Identity is the
 * Guid, compared ignoring case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
	[DataContract]
	[Table("GroupPolicyRelation")]
	public class GroupPolicyRelation : Entity
	{
		/// <summary>
		/// Starts with an empty list and a fresh Guid, but does not set EntityChanged, unlike the
		/// policy entities it holds.
		/// </summary>
		public GroupPolicyRelation()
		{
			policies = new List<Policy>();
			Guid = System.Guid.NewGuid().ToString();
		}

		[DataMember]
		bool enabled;
		[DataMember]
		bool inherited;

		[DataMember]
		Service serviceType;

		public bool Inherited
		{
			get { return inherited; }
			set
			{
				if (inherited != value)
					EntityChanged = true;
				inherited = value;
			}
		}

		public bool Enabled
		{
			get { return enabled; }
			set
			{
				if (enabled != value)
					EntityChanged = true;
				enabled = value;
			}
		}

		public Service ServiceType
		{
			get { return serviceType; }
			set
			{
				if (serviceType != value)
					EntityChanged = true;
				serviceType = value;
			}
		}

		[DataMember]
		public Group Group
		{
			get;
			set;
		}

		[DataMember]
		public int GroupId
		{
			get;
			set;
		}

		[DataMember]
		List<Policy> policies;
		public List<Policy> Policies
		{
			get { return policies; }
			set
			{
				// Compares references, so Add or Remove on the current list does not set the flag
				// here; the getter below still sees any policy whose own flag is set.
				if (policies != value)
					EntityChanged = true;
				policies = value;
			}
		}

		public override bool EntityChanged
		{
			get
			{
				bool changed = false;
				if (policies != null)
					if (policies.Any(p => p.EntityChanged))
						changed = true;
				if (Group != null && Group.EntityChanged)
					changed = true;
				return changed || base.EntityChanged;
			}
			set
			{
				base.EntityChanged = value;
				if (!value)
				{
					if (policies != null)
						policies.ForEach(p =>
						{
							if (p.EntityChanged)
								p.EntityChanged = false;
						});
					if (Group != null && Group.EntityChanged)
						Group.EntityChanged = false;
				}
			}
		}

		public override bool Equals(object obj)
		{
			var gp = obj as GroupPolicyRelation;
			if (gp == null)
				return false;
			else
				return gp.Guid.Equals(Guid, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Hashes the Guid with the same case-insensitive comparer Equals uses, so the two stay
		/// consistent; change them together.
		/// </summary>
		public override int GetHashCode()
		{
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode(Guid);
		}

		public void AddPolicy(Policy policy)
		{
			if (policies == null)
				policies = new List<Policy>();

			// No duplicate check: adding the same policy twice leaves two entries.
			policies.Add(policy);
			EntityChanged = true;
		}

		public void AddManyPolicies(IEnumerable<Policy> pPolicies)
		{
			if (policies == null)
				policies = new List<Policy>();

			policies.AddRange(pPolicies);
			EntityChanged = true;
		}

		public void UpdatePolicy(Policy policy)
		{
			if (policies == null || policies.Count == 0)
				return;

			// Matches by Guid ignoring case; the replacement is appended after removal, so the
			// updated policy moves to the end of the list.
			var policyToUpdate = policies.FirstOrDefault(p => p.Guid.Equals(policy.Guid, StringComparison.InvariantCultureIgnoreCase));

			if (policyToUpdate == null)
				return;

			policies.Remove(policyToUpdate);
			policies.Add(policy);
			EntityChanged = true;
		}

		public void RemovePolicy(Policy policy)
		{
			if (policies == null || policies.Count == 0)
				return;

			// List.Remove uses Policy.Equals, so the first entry with the same Guid, ignoring
			// case, is removed; the flag is set even when nothing matched.
			policies.Remove(policy);
			EntityChanged = true;
		}

		public override void PrepareForConsumption(string forTenant)
		{
			base.PrepareForConsumption(forTenant);
			if (policies != null)
				policies.ForEach(p => p.PrepareForConsumption(forTenant));
		}
	}
}
