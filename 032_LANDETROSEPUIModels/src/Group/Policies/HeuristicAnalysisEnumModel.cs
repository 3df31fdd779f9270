namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Heuristic analysis level.
    /// </summary>
    public enum HeuristicAnalysisEnumModel
    {
        /// <summary>
        /// Numbers rise as analysis gets lighter; Off is 3.
        /// </summary>
        Deep = 0,
        Medium = 1,
        Light = 2,
        Off = 3
    }
}
