namespace LANDETRO.SEP.UI.Models.Activity
{
    /// <summary>
    /// Activity job failure sources.
    /// </summary>
    public enum ActivityJobFailureSourceModel
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps their numbers.
        /// </summary>
        Unknown = 0,
        Controller = 1,
        Agent = 2,
        LanGuard = 3,
        Antivirus = 4,
        General = 5
    }
}
