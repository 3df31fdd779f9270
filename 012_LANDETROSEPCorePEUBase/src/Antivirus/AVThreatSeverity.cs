namespace LANDETRO.SEP.Core.PEU.Base.Antivirus
{
    /// <summary>
    /// Severity of an antivirus threat as shown in its notification; None when the object's
    /// status says nothing about it.
    /// </summary>
    public enum AVThreatSeverity
    {
        None,
        Low,
        Medium,
        High
    }
}
