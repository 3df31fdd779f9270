/*
 * Carries a patch action's outcome: a device count starting at zero and an initially empty list of
 * patch titles.
 */
using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Helpers
{
    public class PatchActionResult
    {
        public int DevicesCount=0;
        public List<string> PatchTitles = new List<string>();
    }
}
