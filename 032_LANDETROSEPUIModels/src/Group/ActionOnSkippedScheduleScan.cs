namespace LANDETRO.SEP.UI.Models.Group
{
    /// <summary>
    /// Action to perform on skipped schedule scan.
    /// </summary>
    public enum ActionOnSkippedScheduleScan
    {
        /// <summary>
        /// Implicit values 0 to 2; Nothing is 2.
        /// </summary>
        QuickScanAfterStartup,
        PromptManualScan,
        Nothing
    }
}
