/*
 * Implicitly numbered: FileExes = 0, HighRiskExt = 1, FileManipulation = 2.
 */
namespace LANDETRO.SEP.UI.Models.Group
{
    public enum ActiveProtectionOn
    {
        FileExes,
        HighRiskExt,
        FileManipulation
    }
}
