/*
 * Antivirus security levels set explicitly from High = 0 to Paranoid = 7; Custom is 3, between Low
 * and Normal.
 */
namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Antivirus security levels.
    /// </summary>
    public enum SecurityLevelEnumModel
    {
        High = 0,
        Medium = 1,
        Low = 2,
        Custom = 3,
        Normal = 4,
        UnwantedFiles = 5,
        SecurityRisks = 6,
        Paranoid = 7
    }
}
