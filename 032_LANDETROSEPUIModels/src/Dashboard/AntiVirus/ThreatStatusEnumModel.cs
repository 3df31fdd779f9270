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
        NotAvailable = 3,
        Undetected = 4,
        Deleted = 5,
        Idle = 6,
        InUserTrustedList = 7,
        IsInDeleted = 8,
        HaveBeenFixed = 9
    }
}
