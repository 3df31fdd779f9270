/*
 * Represents a node in a group tree, linked to its parent by ParentGuid and ordered by OrderId,
 * with a per-group list of patch approvals keyed by title and date. Property setters and the
 * approval methods raise EntityChanged. The EntityChanged override also reports true while any
 * approval reports its own change, so edits to nested approvals surface on the group. Clearing the
 * flag cascades to every approval. Equality and hashing use only the Guid.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base.Patch_Management;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base
{
    [DataContract]
    public class Group : Entity, IGroupable, IEquatable<Group>
    {
        [DataMember]
        private string displayName;
        [DataMember]
        private string notes;
        [DataMember]
        private string description;
        [DataMember]
        private string parentGuid;
        [DataMember]
        private int orderId;
        [DataMember]
        private List<PatchApproval> patchApprovals; //a list that contains patch titles and dates plus their approval actions
        private readonly MemberType type;

        public const string MASTER_GUID = "26AC4382-696A-4C03-A8D1-284DF0303D3B";
        const string CAT = "Group";

        #region "Constructors"

        public Group()
        {
        }

        /// <summary>
        /// Copies every field except Id and TenantName. PatchApprovals gets a new list, but it
        /// holds the same PatchApproval objects, so changing an approval's Action on the copy also
        /// changes it on the source.
        /// </summary>
        public Group(Group source)
        {
            this.DisplayName = source.DisplayName;
            this.Notes = source.Notes;
            this.Description = source.Description;
            this.Guid = source.Guid;
            this.ParentGuid = source.ParentGuid;
            this.OrderId = source.OrderId;
            if (source.PatchApprovals != null)
            {
                this.PatchApprovals = new List<PatchApproval>(source.PatchApprovals);
            }
            // The new instance starts flagged as changed, whatever the copied values were.
            InitializeEntityChanged();
        }

        public Group(string displayName, string notes, string description, string groupGuid, string parentGuid, int orderId)
        {
            this.DisplayName = displayName;
            this.Notes = notes;
            this.Description = description;
            this.Guid = groupGuid;
            this.ParentGuid = parentGuid;
            this.OrderId = orderId;
            InitializeEntityChanged();
        }

        #endregion

        private void InitializeEntityChanged()
        {
            this.EntityChanged = true;
        }

        #region "Properties"

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                // Unlike the other setters, this one raises EntityChanged even when the same name
                // is assigned again.
                EntityChanged = true;
                displayName = value;
            }
        }
        public string Notes
        {
            get
            {
                return notes;
            }
            set
            {
                if (notes != value)
                {
                    EntityChanged = true;
                }
                notes = value;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                if (description != value)
                {
                    EntityChanged = true;
                }
                description = value;
            }
        }

        public string ParentGuid
        {
            get { return parentGuid; }
            set
            {
                if (parentGuid != value)
                {
                    EntityChanged = true;
                }
                parentGuid = value;
            }
        }

        public int OrderId
        {
            get { return orderId; }
            set
            {
                if (orderId != value)
                {
                    EntityChanged = true;
                }
                orderId = value;
            }
        }

        public List<PatchApproval> PatchApprovals
        {
            get { return patchApprovals; }
            set
            {
                // This compares list references, not contents, so editing the current list through
                // the getter never passes through here.
                if (patchApprovals != value)
                {
                    EntityChanged = true;
                }
                patchApprovals = value;
            }
        }

        public static string ROOT_GRP_GUID = "7E08C1BD-2B82-487E-987F-8DF007B8C94E";
        public static string UNCLASSIFIED_GRP_GUID = "23CD9694-32D2-46CD-B31C-89BCB77D859F";
        public static string MANUALLY_INSTALLED_GRP_GUID = "1709B903-2618-41DB-9901-14C5EEA1FF0E";

        /// <summary>
        /// This type cannot be changed in any child class.
        /// </summary>
        public MemberType Type
        {
            get { return type; }
        }

        public override bool EntityChanged
        {
            get
            {
                // The group counts as changed when the base flag is set or any approval reports a
                // change. For example, with the base flag false and one of three approvals
                // flagged, the getter returns true.
                bool changed = false;

                if (patchApprovals != null)
                {
                    if (patchApprovals.Any(pa => pa.EntityChanged))
                    {
                        changed = true;
                    }
                }
                
                return changed || base.EntityChanged;
            }
            set
            {
                // Setting true marks only the group. Setting false also clears every approval;
                // otherwise the getter would keep returning true from a leftover approval flag.
                base.EntityChanged = value;
                if (!value && patchApprovals != null)
                {
                    patchApprovals.ForEach(pa =>
                    {
                        if (pa.EntityChanged)
                        {
                            pa.EntityChanged = false;
                        }
                    });
                }
            }
        }
        #endregion

        #region "Methods"

        /// <summary>
        /// This method will actually do the moving so that there will be a change in the EntityChanged property if it has been assigned to another group.
        /// </summary>
        public void MoveToGroup(string groupGuid)
        {
            this.ParentGuid = groupGuid;
        }

        /// <summary>
        /// Creates the list on first use, then appends a new approval if none matches the title and
        /// date. Otherwise it updates the existing entry's Action through SetActionForPatch.
        /// </summary>
        public void AddPatchApproval(string patchTitle, DateTime patchDate, ApprovalAction action)
        {
            if (patchApprovals == null)
            {
                // Assigning the field directly skips the setter, so creating the list does not
                // raise the flag on its own.
                patchApprovals = new List<PatchApproval>();
            }

            if (this.GetPatchApproval(patchTitle, patchDate) == null)
            {
                patchApprovals.Add(new PatchApproval
                {
                    PatchTitle = patchTitle,
                    PatchDate = patchDate,
                    Action = action
                });
                // Set explicitly, because Add on the list does not go through the PatchApprovals
                // setter.
                EntityChanged = true;
            }
            else
            {
                this.SetActionForPatch(patchTitle, patchDate, action);
            }
        }

        public PatchApproval GetPatchApproval(string patchTitle, DateTime patchDate)
        {
            if (patchApprovals == null || patchApprovals.Count == 0)
            {
                return null;     
            }

            // The title matches ignoring case, and the date must match to the tick. DateTime
            // equality ignores Kind, so the same ticks match even with a different Kind.
            return patchApprovals.FirstOrDefault(pa => pa.PatchTitle.Equals(patchTitle, StringComparison.InvariantCultureIgnoreCase) && pa.PatchDate == patchDate);
        }

        /// <summary>
        /// Null means no approval exists for this title and date, which is distinct from every
        /// ApprovalAction value.
        /// </summary>
        public ApprovalAction? GetActionForPatch(string patchTitle, DateTime patchDate)
        {
            PatchApproval approval = this.GetPatchApproval(patchTitle, patchDate);
            if (approval == null)
            {
                return null;
            }

            return approval.Action;
        }

        /// <summary>
        /// This method and AddPatchApproval each call the other only for the case the other
        /// handles, so the mutual call stops after one hop. The flag is raised even when the action
        /// is unchanged.
        /// </summary>
        public void SetActionForPatch(string patchTitle, DateTime patchDate, ApprovalAction action)
        {
            PatchApproval approval = this.GetPatchApproval(patchTitle, patchDate);
            if (approval != null)
            {
                approval.Action = action;
                EntityChanged = true;
            }
            else
            {
                this.AddPatchApproval(patchTitle, patchDate, action);
            }
        }

        /// <summary>
        /// Only the title, date and action are copied; the passed object itself is never stored in
        /// the list.
        /// </summary>
        public void SetActionForPatch(PatchApproval approval)
        {
            if (approval == null)
            {
                return;
            }

            PatchApproval existing = this.GetPatchApproval(approval.PatchTitle, approval.PatchDate);
            if (existing == null)
            {
                this.AddPatchApproval(approval.PatchTitle, approval.PatchDate, approval.Action);
            }
            else
            {
                existing.Action = approval.Action;
                EntityChanged = true;
            }
        }

        #endregion

        public override bool Equals(object obj)
        {
            return this.Equals(obj as Group);
        }

        /// <summary>
        /// Hashes the parsed Guid, so strings of the same Guid that differ only in case hash alike,
        /// in line with the case-insensitive Equals. A string that fails to parse hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            Guid parsed;
            if (string.IsNullOrEmpty(this.Guid) || !System.Guid.TryParse(this.Guid, out parsed))
            {
                return 0;
            }

            return parsed.GetHashCode();
        }

        /// <summary>
        /// Unlike Entity.Equals, no reference check comes first, so a group with a null or empty
        /// Guid is not equal even to itself.
        /// </summary>
        public bool Equals(Group other)
        {
            if (other == null || string.IsNullOrEmpty(Guid) || string.IsNullOrEmpty(other.Guid))
            {
                return false;
            }

            return this.Guid.Equals(other.Guid, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
