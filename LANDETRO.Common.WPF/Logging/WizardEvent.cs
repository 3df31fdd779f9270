namespace LANDETRO.Common.WPF.Logging
{
    /// <summary>
    /// Event a wizard page fires when it is reached (the page's event code in the wizard's
    /// configuration; a negative code fires none).
    /// </summary>
    public enum WizardEvent
    {
        Initialize = 0,
        Generate = 1
    }
}
