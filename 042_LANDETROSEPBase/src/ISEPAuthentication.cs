namespace LANDETRO.SEP.Base
{
    using LANDETRO.Common.WCF.Base;

    public interface ISEPAuthentication : IDirectoryAuthentication
    {
        /// <summary>Identifies whether the current identity is for an admin user or not</summary>
        /// <param name="userName">Logon name of the user</param>
        /// <returns>True if the identity is an admin otherwise false</returns>
        bool IsAdministrator(string userName);

        /// <summary>
        /// User whether the current user is a domain administrator or not.
        /// </summary>
        /// <param name="userGuid">ObjectGuid of the user</param>
        /// <returns>True if the identity is an domain admin otherwise false</returns>
        bool IsDomainAdministrator(string userGuid);

        /// <summary>
        /// Identifies whether hte current identity is a superuser or not
        /// </summary>
        /// <param name="userName">Logon name of the user</param>
        /// <returns>True if the identity is an superuser otherwise false</returns>
        bool IsSuperUser(string userName);

        /// <summary>
        /// Gets the name of the active company or null if no company is selected
        /// </summary>
        string TenantName
        {
            get;
        }
    }
}
