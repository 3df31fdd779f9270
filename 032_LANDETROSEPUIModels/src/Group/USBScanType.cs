namespace LANDETRO.SEP.UI.Models.Group
{
    /// <summary>
    /// USB scan types.
    /// </summary>
    public enum USBScanType
    {
        /// <summary>
        /// Implicit values 0 and 1, in declaration order.
        /// </summary>
        InterruptActiveScansToPerformUSBScans,
        SkipIfActiveScansRunning
    }
}
