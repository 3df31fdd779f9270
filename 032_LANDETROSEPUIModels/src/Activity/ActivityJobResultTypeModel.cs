namespace LANDETRO.SEP.UI.Models.Activity
{
    /// <summary>
    /// Activity job result type.
    /// </summary>
    public enum ActivityJobResultTypeModel
    {
        /// <summary>
        /// Implicit values 0 to 2. ResultIcon and ResultTypeClass switch on these members.
        /// </summary>
        Success,
        Warning,
        Error
    }
}
