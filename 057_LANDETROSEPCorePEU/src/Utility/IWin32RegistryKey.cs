namespace LANDETRO.SEP.Core.PEU.Utility
{
    /// <summary>
    /// Interface for an unmanaged resource that represent a Win32 registry key, or virtual key.<para/>
    /// This interface should be used instead of <see cref="Microsoft.Win32.RegistryKey"/> where it is imperatively needed to modify content on the registry key.
    /// </summary>
    public interface IWin32RegistryKey
    {
        /// <summary>
        /// Opens a sub key of the current key.<para/>
        /// This method is recursive and supports using the backslash character '\' as a path delimiter.
        /// </summary>
        /// <param name="name">Name or path in the registry of a subkey of the current key.</param>
        /// <returns> The subkey requested, else returns null.</returns>
        IWin32RegistryKey OpenSubKey(string name);

        /// <summary>
        /// Retrieves the value associated with the specified name.  If the name is not found, returns null.<para/>
        /// This method does not provide a value for the default key (unnamed key).
        /// </summary>
        /// <param name="name">Name of the value to retrieve.</param>
        /// <returns> The value associated with name, else returns null if value doesn't exist or key has been closed.</returns>
        object GetValue(string name);

        /// <summary>
        /// Closes the key and flushes it to disk if the contents have been modified.
        /// </summary>
        void Close();
    }
}
