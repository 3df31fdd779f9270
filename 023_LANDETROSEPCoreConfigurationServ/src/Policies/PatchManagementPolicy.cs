/*
 * Holds patch-management settings (scanning and reboot switches, alert and digest options,
 * recipient lists and per-vendor approval rules) on top of the schedule inherited from
 * SchedulablePolicy. Each setter sets EntityChanged only when the new value differs, and list
 * setters compare references. Four read-only properties split the recipient lists by whether each
 * entry's Data passes EmailAddressAttribute. The EntityChanged override folds in the flags of
 * recipients and vendors and cascades a clear to them, and PrepareForConsumption forwards the
 * tenant to the base first and then to each child list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
	[DataContract]
	public class PatchManagementPolicy : SchedulablePolicy
	{
		[DataMember]
		bool autoScan;
		[DataMember]
		bool immediateScanOnNewDefs;
		[DataMember]
		TimeSpan immediateScanTime;
		[DataMember]
		bool immediateInstallIfMissed;

		[DataMember]
		bool autoReboot;

		[DataMember]
		bool forwardAlertsToAllAdmins;
		[DataMember]
		bool sendAlertOnFailedPatchInstall;

		[DataMember]
		bool sendEmailDigest;
		[DataMember]
		DigestFrequency digestFrequency;
		[DataMember]
		//if a bit is set to 0, it means do not notify. If set to 1, it means do notify
		bool notifySecurityUpdates;
		[DataMember]
		bool notifyNonSecurityUpdates;
		[DataMember]
		bool notifyServicePacks;
		[DataMember]
		bool notifyPatchSuccess;
		[DataMember]
		bool notifyPatchFailure;
		[DataMember]
		bool notifyNewPatches;

		[DataMember]
		bool forwardDigestToAllAdmins;

		[DataMember]
		List<Recipient> digestRecipients;
		[DataMember]
		List<Recipient> alertRecipients;

		[DataMember]
		bool enableAutoApprovals;

		[DataMember]
		List<Vendor> vendorApprovals;

		private const string CAT = "PatchManagementPolicy";

		public PatchManagementPolicy()
		{
			// ServiceType has a protected setter in Policy, so fixing it here ties every instance
			// to Service.PatchManagement, the same value Policy.ToService returns for this type.
			ServiceType = Service.PatchManagement;
		}

		#region Computer Administration Tab
		///<summary>
		///Enable AutoScan
		///</summary>
		public bool AutoScan
		{
			get
			{
				return autoScan;
			}
			set
			{
				if (autoScan != value)
					EntityChanged = true;
				autoScan = value;
			}
		}

		///<summary>
		///Immediate Scan on New Definitions.
		///</summary>
		public bool ImmediateScanOnNewDefs
		{
			get
			{
				return immediateScanOnNewDefs;
			}
			set
			{
				if (immediateScanOnNewDefs != value)
					EntityChanged = true;
				immediateScanOnNewDefs = value;
			}
		}

		///<summary>
		/// Scan Time that manages the Immediate Scan on New Definitions.
		/// </summary>
		public TimeSpan ImmediateScanTime
		{
			get
			{
				return immediateScanTime;
			}
			set
			{
				// TimeSpan compares by value, so assigning the same duration again leaves the flag
				// untouched.
				if (immediateScanTime != value)
					EntityChanged = true;
				immediateScanTime = value;
			}
		}

		///<summary>
		/// Immediate Install if Missed?
		/// </summary>
		public bool ImmediateInstallIfMissed
		{
			get
			{
				return immediateInstallIfMissed;
			}
			set
			{
				if (immediateInstallIfMissed != value)
					EntityChanged = true;
				immediateInstallIfMissed = value;
			}
		}

		///<summary>
		/// Automatically Reboot in XXX Minutes?
		/// </summary>
		public bool AutoReboot
		{
			get
			{
				return autoReboot;
			}
			set
			{
				if (autoReboot != value)
					EntityChanged = true;
				autoReboot = value;
			}
		}
		#endregion

		#region Administrators&Digest Tab
		///<summary>
		/// Forward alert email to all admins?
		/// </summary>
		public bool ForwardAlertsToAllAdmins
		{
			get
			{
				return forwardAlertsToAllAdmins;
			}
			set
			{
				if (forwardAlertsToAllAdmins != value)
					EntityChanged = true;
				forwardAlertsToAllAdmins = value;
			}
		}

		///<summary>
		/// Send alerts upon failed patch Installation
		/// </summary>
		public bool SendAlertOnFailedPatchInstall
		{
			get
			{
				return sendAlertOnFailedPatchInstall;
			}
			set
			{
				if (sendAlertOnFailedPatchInstall != value)
					EntityChanged = true;
				sendAlertOnFailedPatchInstall = value;
			}
		}

		/// <summary>
		/// Send Email Digest
		/// </summary>
		public bool SendEmailDigest
		{
			get
			{
				return sendEmailDigest;
			}
			set
			{
				if (sendEmailDigest != value)
					EntityChanged = true;
				sendEmailDigest = value;
			}
		}

		/// <summary>
		/// Specify the frequency of email digests (daily or weekly)
		/// </summary>
		public DigestFrequency DigestFrequency
		{
			get
			{
				return digestFrequency;
			}
			set
			{
				if (digestFrequency != value)
					EntityChanged = true;
				digestFrequency = value;
			}
		}

		/// <summary>
		/// Send email digest for Security Updates
		/// </summary>
		public bool NotifySecurityUpdates
		{
			get
			{
				return notifySecurityUpdates;
			}
			set
			{
				if (notifySecurityUpdates != value)
					EntityChanged = true;
				notifySecurityUpdates = value;
			}
		}

		/// <summary>
		/// Send email digest for Non-Security Updates
		/// </summary>
		public bool NotifyNonSecurityUpdates
		{
			get
			{
				return notifyNonSecurityUpdates;
			}
			set
			{
				if (notifyNonSecurityUpdates != value)
					EntityChanged = true;
				notifyNonSecurityUpdates = value;
			}
		}

		/// <summary>
		/// Send email digest for Service Pack Updates
		/// </summary>
		public bool NotifyServicePacks
		{
			get
			{
				return notifyServicePacks;
			}
			set
			{
				if (notifyServicePacks != value)
					EntityChanged = true;
				notifyServicePacks = value;
			}
		}

		/// <summary>
		/// Send email digest for Successfuly patched machines
		/// </summary>
		public bool NotifyPatchSuccess
		{
			get
			{
				return notifyPatchSuccess;
			}
			set
			{
				if (notifyPatchSuccess != value)
					EntityChanged = true;
				notifyPatchSuccess = value;
			}
		}

		/// <summary>
		/// Send email digest when failing to patch a programming
		/// </summary>
		public bool NotifyPatchFailure
		{
			get
			{
				return notifyPatchFailure;
			}
			set
			{
				if (notifyPatchFailure != value)
					EntityChanged = true;
				notifyPatchFailure = value;
			}
		}

		/// <summary>
		/// Send email digest for New Patch Definitions
		/// </summary>
		public bool NotifyNewPatches
		{
			get
			{
				return notifyNewPatches;
			}
			set
			{
				if (notifyNewPatches != value)
					EntityChanged = true;
				notifyNewPatches = value;
			}
		}

		/// <summary>
		/// Forward email to all admins
		/// </summary>
		public bool ForwardDigestToAllAdmins
		{
			get
			{
				return forwardDigestToAllAdmins;
			}
			set
			{
				if (forwardDigestToAllAdmins != value)
					EntityChanged = true;
				forwardDigestToAllAdmins = value;
			}
		}

		/// <summary>
		/// Digest Recipients
		/// </summary>
		public List<Recipient> DigestRecipients
		{
			get
			{
				return digestRecipients;
			}
			set
			{
				// Reference comparison: assigning a different list with identical contents still
				// sets the flag, while Add or Remove on the current list does not; an added
				// recipient only shows up through the EntityChanged getter if its own flag is set,
				// as Recipient(string) ensures.
				if (digestRecipients != value)
					EntityChanged = true;
				digestRecipients = value;
			}
		}

		/// <summary>
		/// Alert Recipients
		/// </summary>
		public List<Recipient> AlertRecipients
		{
			get
			{
				return alertRecipients;
			}
			set
			{
				if (alertRecipients != value)
					EntityChanged = true;
				alertRecipients = value;
			}
		}

		/// <summary>
		/// Digest Emails Recipients
		/// </summary>
		public List<String> DigestEmailRecipients
		{
			get
			{
				// A null list yields a new empty list rather than null, so callers can enumerate
				// without a check; the result is always a fresh list of Data strings, so editing
				// it does not change the policy.
				if (digestRecipients == null)
					return new List<string>();

				// Entries whose Data passes the validator go here and every other non-null entry
				// goes to DigestGuidRecipients, so the two lists together cover each non-null
				// recipient exactly once; null entries are dropped from both.
				EmailAddressAttribute validator = new EmailAddressAttribute();

				return digestRecipients.Where(
					dr => dr != null && validator.IsValid(dr.Data)
					).Select(p => p.Data).ToList();
			}
		}

		/// <summary>
		/// Guid recipients for the digest
		/// </summary>
		public List<String> DigestGuidRecipients
		{
			get
			{
				if (digestRecipients == null)
					return new List<string>();

				// Same filter as DigestEmailRecipients with the test negated; keep the two
				// predicates exact opposites or a recipient could land in both lists or in
				// neither.
				EmailAddressAttribute validator = new EmailAddressAttribute();

				return digestRecipients.Where(
					dr => dr != null && !validator.IsValid(dr.Data)
					).Select(p => p.Data).ToList();
			}
		}

		/// <summary>
		/// Alert-list counterpart of DigestEmailRecipients, with the same empty-list result for a
		/// null list and the same skipping of null entries.
		/// </summary>
		public List<String> AlertEmailRecipients
		{
			get
			{
				if (alertRecipients == null)
					return new List<string>();

				EmailAddressAttribute validator = new EmailAddressAttribute();

				return alertRecipients.Where(
					ar => ar != null && validator.IsValid(ar.Data)
					).Select(p => p.Data).ToList();
			}
		}

		/// <summary>
		/// Alert-list counterpart of DigestGuidRecipients: the non-null alert entries that fail the
		/// email validator.
		/// </summary>
		public List<String> AlertGuidRecipients
		{
			get
			{
				if (alertRecipients == null)
					return new List<string>();

				EmailAddressAttribute validator = new EmailAddressAttribute();

				return alertRecipients.Where(
					ar => ar != null && !validator.IsValid(ar.Data)
					).Select(p => p.Data).ToList();
			}
		}
		#endregion

		#region Vendor Approval
		/// <summary>
		/// Enable Auto Approvals for Security, Non-Security, & Service Pack
		/// </summary>
		public bool EnableAutoApprovals
		{
			get
			{
				return enableAutoApprovals;
			}
			set
			{
				if (enableAutoApprovals != value)
					EntityChanged = true;
				enableAutoApprovals = value;
			}
		}

		/// <summary>
		/// Vendor Approvals
		/// </summary>
		public List<Vendor> VendorApprovals
		{
			get
			{
				return vendorApprovals;
			}
			set
			{
				// Reference comparison as for the recipient lists; edits inside a vendor surface
				// through Vendor's EntityChanged getter, which in turn counts its applications.
				if (vendorApprovals != value)
					EntityChanged = true;
				vendorApprovals = value;
			}
		}
		#endregion

		/// <summary>
		/// Example: after the policy is saved and its flag cleared, changing one vendor's
		/// SecurityUpdatesAction makes that vendor report true, so this getter returns true even
		/// though no property of the policy itself changed. base.EntityChanged reaches
		/// SchedulablePolicy, which adds the schedule.
		/// </summary>
		public override bool EntityChanged
		{
			get
			{
				bool changed = false;
				// Each lambda reads a property of every element, so these lists must not contain
				// null entries here, unlike the recipient filters above, which skip nulls.
				if (alertRecipients != null)
					if (alertRecipients.Any(ar => ar.EntityChanged))
						changed = true;
				if (digestRecipients != null)
					if (digestRecipients.Any(dr => dr.EntityChanged))
						changed = true;
				if (vendorApprovals != null)
					if (vendorApprovals.Any(va => va.EntityChanged))
						changed = true;
				return changed || base.EntityChanged;
			}
			set
			{
				// The base is set first, and only a false value cascades; setting true marks the
				// policy without touching the recipient or vendor flags.
				base.EntityChanged = value;
				if (!value)
				{
					if (alertRecipients != null)
						alertRecipients.ForEach(ar =>
						{
							if (ar.EntityChanged)
								ar.EntityChanged = false;
						});

					if (digestRecipients != null)
						digestRecipients.ForEach(dr =>
						{
							if (dr.EntityChanged)
								dr.EntityChanged = false;
						});

					if (vendorApprovals != null)
						vendorApprovals.ForEach(va =>
						{
							if (va.EntityChanged)
								va.EntityChanged = false;
						});
				}
			}
		}

		public override void PrepareForConsumption(string forTenant)
		{
			// The base call runs first and, through SchedulablePolicy, also reaches the schedule;
			// null child lists are skipped.
			base.PrepareForConsumption(forTenant);
			if (alertRecipients != null)
				alertRecipients.ForEach(ar => ar.PrepareForConsumption(forTenant));
			if (digestRecipients != null)
				digestRecipients.ForEach(dr => dr.PrepareForConsumption(forTenant));
			if (vendorApprovals != null)
				vendorApprovals.ForEach(va => va.PrepareForConsumption(forTenant));
		}
	}
}
