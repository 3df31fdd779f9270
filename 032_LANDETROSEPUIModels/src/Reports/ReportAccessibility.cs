/*
 * Three accessibility values with implicit numbers. Private is 0 and therefore the default.
 */
namespace LANDETRO.SEP.UI.Models.Reports
{
    public enum ReportAccessibility
    {
        Private,
        Public,
        Shared
    }
}
