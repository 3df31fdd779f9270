/*
 * Maps five language culture codes to fixed integer values from 0 to 4.
 */
namespace LANDETRO.SEP.UI.Helpers.WebProfile
{
    public enum LanguageCulture
    {
        En = 0,
        It = 1,
        Fr = 2,
        Sp = 3,
        Ge = 4
    }
}
