/*
 * Represents one node of a group tree in the shape a fancytree widget reads, with lowercase
 * property names, per-group permission flags and a recursive list of child nodes. The constructor
 * sets children to an empty list, so a new node has no children but a list that can be added to at
 * once.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class GroupNodeModel
    {
        public GroupNodeModel()
        {
            children = new List<GroupNodeModel>();
        }

        public string guid { get; set; }
        /// <summary>
        /// Read-only alias of guid: changing guid changes key, and a null guid gives a null key.
        /// </summary>
        public string key { get { return guid; } }
        public bool AddGroupAllowed { get; set; }
        public bool ModifyGroupAllowed { get; set; }
        public bool ViewGroupAllowed { get; set; }
        public bool MoveDevsGroupAllowed { get; set; }
        public bool RemoveDevsGroupAllowed { get; set; }
        public bool ManageOpsDevsGroupAllowed { get; set; }
        public bool ModifyPolicyAllowed { get; set; }
        public bool DefinePolicyAllowed { get; set; }
        public bool DisablePolicyAllowed { get; set; }
        public bool ManagePMAllowed { get; set; }
        public bool ManageAVAllowed { get; set; }
        public bool ManageECAllowed { get; set; }

        //fancytree settings
        public string title { get; set; }
        public bool expanded { get; set; }
        public bool folder { get; set; }
        public bool lazy { get; set; }
        public string extraClasses { get; set; }
        /// <summary>
        /// Callers can still replace this list or set it to null after construction.
        /// </summary>
        public List<GroupNodeModel> children { get; set; }
    }
}
