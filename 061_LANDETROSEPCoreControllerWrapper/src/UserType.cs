namespace LANDETRO.SEP.Core.ControllerWrapper
{
    /// <summary>
    /// The method used to get users
    /// </summary>
    public enum UserType
    {
        /// <summary>
        /// only get active users
        /// </summary>
        ActiveOnly,
        /// <summary>
        /// include inactive users
        /// </summary>
        IncludeInactive
    }
}
