namespace LANDETRO.SEP.UI.Models.Dashboard.AntiVirus
{
    /// <summary>
    ///  AntiVirus scan result status (threat status).
    /// </summary>
    public enum ThreatStatusEnumModel
    {
        /// <summary>
        /// NotAvailable is 3, after the three real statuses.
        /// </summary>
        Quarantined = 0,
        Unprocessed = 1,
        Blocked = 2,
        NotAvailable = 3
    }
}
