namespace LANDETRO.Common.WCF.Base
{
    using LANDETRO.Common.DirectoryElements;

    /// <summary>
    /// Checks a user's credentials against a directory and looks users up in it.
    /// </summary>
    public interface IDirectoryAuthentication
    {
        /// <summary>
        /// Throws when the credentials are refused.
        /// </summary>
        void Authenticate(string userName, string password);

        Person ResolveUser(string name);
    }
}
