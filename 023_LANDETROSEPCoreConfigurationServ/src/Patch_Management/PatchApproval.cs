/*
 * Represents one approval decision for a patch, with a title, a date and an ApprovalAction,
 * serialized through its private fields. A fresh GUID string is given to each new instance. Each
 * setter raises EntityChanged only when the new value differs from the stored one. Equality
 * compares title without case, plus date and action, but an approval with an empty title or a
 * DateTime.MinValue date equals nothing, not even itself.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Patch_Management
{
    [DataContract]
    public class PatchApproval : Entity, IEquatable<PatchApproval>
    {
        [DataMember]
        private string patchTitle;
        [DataMember]
        private DateTime patchDate;
        [DataMember]
        private Policies.ApprovalAction action;

        public PatchApproval()
        {
            // Each new instance gets its own GUID; CSDevices.AddMany pairs approvals by this value
            // when copying Ids.
            Guid = System.Guid.NewGuid().ToString();
        }

        public string PatchTitle
        {
            get { return patchTitle; }
            // The setters only ever set EntityChanged to true; clearing it is left to other code.
            set
            {
                if (patchTitle != value)
                {
                    EntityChanged = true;
                }
                patchTitle = value;
            }
        }

        /// <summary>
        /// Tells the schema mapping to store this value as a datetime column.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column(TypeName = "datetime")]
        public DateTime PatchDate
        {
            get { return patchDate; }
            set
            {
                if (patchDate != value)
                {
                    EntityChanged = true;
                }
                patchDate = value;
            }
        }

        public Policies.ApprovalAction Action
        {
            get { return action; }
            set
            {
                if (action != value)
                {
                    EntityChanged = true;
                }
                action = value;
            }
        }

        public bool Equals(PatchApproval other)
        {
            if (other == null)
            {
                return false;
            }

            // Both sides must have a title and a non-MinValue date before any field is compared.
            if (AreValuesInitial(patchTitle, patchDate))
            {
                return false;
            }

            if (AreValuesInitial(other.PatchTitle, other.PatchDate))
            {
                return false;
            }

            // Guid and Id are not compared, so two approvals with different GUIDs but the same
            // title, date and action count as equal.
            return ArePatchTitlesEqual(PatchTitle, other.PatchTitle) && ArePatchDatesEqual(PatchDate, other.PatchDate)
                   && AreActionsEqual(Action, other.Action);
        }

        private static bool AreValuesInitial(string title, DateTime patchDate)
        {
            return string.IsNullOrEmpty(title) || patchDate == DateTime.MinValue;
        }

        private static bool ArePatchTitlesEqual(string mypatchTitle, string otherPatchTitle)
        {
            return mypatchTitle.Equals(otherPatchTitle, StringComparison.InvariantCultureIgnoreCase);
        }

        private static bool ArePatchDatesEqual(DateTime mypatchDate, DateTime otherPatchDate)
        {
            return mypatchDate == otherPatchDate;
        }

        private static bool AreActionsEqual(Policies.ApprovalAction myAction, Policies.ApprovalAction otherAction)
        {
            return myAction == otherAction;
        }
    }
}
