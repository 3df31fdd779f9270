namespace LANDETRO.SEP.Core.PEU.Utility
{
    /// <summary>
    /// Interface for a helper to use the windows registry.<para/>
    /// It is preferrable to use this helper to access the Windows registry instead of calling directly to <see cref="Microsoft.Win32.Registry"/>.<para/>
    /// The Windows registry is a hierarchical database that stores vital operating system and application setup configuration information.
    /// </summary>
    public interface IRegistryHelper
    {
        /// <summary>
        /// Gets the version of SEP in the local machine.
        /// </summary>
        /// <returns>
        /// The version of SEP in the local machine or null if the version cannot be obtained.
        /// </returns>
        string GetVersion();
    }
}
