/*
 * Holds three independent strings on LocalizableModel with no logic; each stays null until
 * something assigns it.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group.Page
{
    [ExcludeFromCodeCoverage]
    public class GroupTreeCardPageModel : LocalizableModel
    {
        public String SelectGroup { get; set; }
        public String Select { get; set; }
        public String Cancel { get; set; }
    }
}
