namespace LANDETRO.SEP.UI.Models.Dashboard.PatchManagement
{
    /// <summary>
    /// Dashboard widget patch impact enum.
    /// </summary>
    public enum PatchImpactModel
    {
        /// <summary>
        /// Numbers rise with impact, and Undefined is 0.
        /// </summary>
        Undefined = 0,
        Low = 1,
        Moderate = 2,
        Important = 3,
        Critical = 4
    }
}
