namespace LANDETRO.Common.DirectoryElements.ActiveDirectory
{
    using System;
    using System.DirectoryServices;
    using System.Reflection;

    /// <summary>
    /// The state of a directory account, from the attributes the directory computes for it.
    /// </summary>
    internal static class AccountState
    {
        /// <summary>
        /// Bits of msDS-User-Account-Control-Computed.
        /// </summary>
        public const int LockedOut = 0x10;

        public const int PasswordExpired = 0x800000;

        private const string ComputedAccountControl = "msDS-User-Account-Control-Computed";

        /// <summary>
        /// The computed flags; the attribute is constructed, so it is only there once asked for.
        /// </summary>
        public static int GetComputedAccountControl(DirectoryEntry entry)
        {
            entry.RefreshCache(new[] { ComputedAccountControl });
            return UserSearcher.DirectoryExtensions.GetProperty<int>(entry, ComputedAccountControl);
        }

        /// <summary>
        /// pwdLastSet 0 means the password must be changed at next logon. The value is a large
        /// integer object (high and low part) or a plain number, depending on the directory client.
        /// </summary>
        public static bool MustChangePassword(DirectoryEntry entry)
        {
            object value = entry.Properties["pwdLastSet"].Value;
            if (value == null)
            {
                return false;
            }

            long pwdLastSet;
            if (value is long || value is int || value is string)
            {
                pwdLastSet = Convert.ToInt64(value);
            }
            else
            {
                Type type = value.GetType();
                int high = (int)type.InvokeMember("HighPart", BindingFlags.GetProperty, null, value, null);
                int low = (int)type.InvokeMember("LowPart", BindingFlags.GetProperty, null, value, null);
                pwdLastSet = ((long)high << 32) | (uint)low;
            }

            return pwdLastSet == 0;
        }
    }
}
