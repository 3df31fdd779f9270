namespace LANDETRO.SEP.UI.Models.Dashboard.EndpointControl
{
    /// <summary>
    /// Dashboard widget status enum.
    /// </summary>
    public enum AccessStatusEnumModel
    {
        /// <summary>
        /// Explicit values: Allow is 0 and Block is 1.
        /// </summary>
        Allow = 0,
        Block = 1        
    }
}
