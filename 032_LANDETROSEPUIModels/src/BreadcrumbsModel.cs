/*
 * LocalizableModel's constructor fills only properties, so these public fields stay null until a
 * caller sets them.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models
{
    [ExcludeFromCodeCoverage]
	public class BreadcrumbsModel : LocalizableModel
	{
		public string Level1Class;
		public string Level1Text;
		public string[] LevelsText;
	}
}
