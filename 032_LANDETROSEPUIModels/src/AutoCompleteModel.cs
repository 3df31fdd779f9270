/*
 * Holds one autocomplete entry: a display label, its value and an SID.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models
{
    [ExcludeFromCodeCoverage]
    public class AutoCompleteModel
    {
        public string label { get; set; }
        public string value { get; set; }
        public string SID { get; set; }
    }
}
