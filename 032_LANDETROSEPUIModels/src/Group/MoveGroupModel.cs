/*
 * Holds the localizable labels and button captions of a move-to-group dialog: new group, select,
 * search, move and cancel.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class MoveGroupModel : LocalizableModel
    {
        public string NewGroup { get; set; }
        public string SelectGroup { get; set; }
        public string SearchGroup { get; set; }

        public string BtnMove { get; set; }
        public string BtnCancel { get; set; }
    }
}
