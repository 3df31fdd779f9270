/*
 * The base constructor fills SomethingWrong from the key ErrorModel_SomethingWrong.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models
{
    [ExcludeFromCodeCoverage]
    public class ErrorModel : LocalizableModel
    {
	    public string SomethingWrong { get; set; }
    }
}
