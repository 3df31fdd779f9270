/*
 * Scan threat types with explicit values from VirusesAndWorms = 0 to MultipackedFiles = 7, so
 * reordering members keeps each number.
 */
namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// AntiVirus Scan threat types.
    /// </summary>
    public enum ThreatTypeEnumModel
    {
        VirusesAndWorms = 0,
        TrojanPrograms = 1,
        MaliciousTools = 2,
        Adware = 3,
        Autodialers = 4,
        Others = 5,
        FilesThatMayCauseHarm = 6,
        MultipackedFiles = 7
    }
}
