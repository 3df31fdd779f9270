/*
 * Pairs a group Guid with a count. Equality and hashing use only GroupGuid, with a null Guid
 * hashing to 0, so Distinct or a HashSet merges items of one group whatever their counts.
 */
using System;

namespace LANDETRO.SEP.UI.Models
{
    public class FilteredItemByGroup : IEquatable<FilteredItemByGroup>
    {
        public string GroupGuid { get; set; }
        public int GroupCount { get; set; }

        public bool Equals(FilteredItemByGroup other)
        {
            return this.GroupGuid == other.GroupGuid;
        }

        public override int GetHashCode()
        {
            return this.GroupGuid == null ? 0 : this.GroupGuid.GetHashCode();
        }
    }
}
