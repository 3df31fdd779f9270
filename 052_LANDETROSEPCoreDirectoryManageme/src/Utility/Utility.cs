/*
 * Helpers for directory access: one extracts an error code from an extended LDAP error message,
 * the other builds a DirectoryEntry for a server path. GetDirectoryEntry picks authentication
 * flags from whether both credentials are given and whether SSL is enabled, logging the chosen
 * case under the DirectoryUtility category. Every branch passes username and password through as
 * given, even when empty.
 */
using System;
using System.DirectoryServices;
using LANDETRO.Common.Utilities;

namespace LANDETRO.SEP.Core.DirectoryManagement.Base.Utility
{
    public static class Utility
    {
        private static string Category = "DirectoryUtility";

        public static string RetrieveLDAPErrorCodeFromMessage(string extendedErrorMessage)
        {
            // Takes the text after the first "data" up to the next comma, trimmed; for "x data 12,
            // y" it returns "12". With no comma after that point, IndexOf returns -1 and Substring
            // throws.
            int dataStartIndex = extendedErrorMessage.IndexOf("data") + 4;
            int dataEndIndex = extendedErrorMessage.IndexOf(",", dataStartIndex);
            return extendedErrorMessage.Substring(dataStartIndex, dataEndIndex - dataStartIndex).Trim();
        }

        public static DirectoryEntry GetDirectoryEntry(string server, string username, string password, bool isSSLEnabled)
        {
            DirectoryEntry entry = null;

            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                // Without SSL, both credential cases use the same Secure, Signing and Sealing
                // flags; only the log text differs.
                if (!isSSLEnabled)
                {
                    Logger.Info("Using entry with default credentials and normal port", Category);
                    entry = new DirectoryEntry(server, username, password,
                        AuthenticationTypes.Secure | AuthenticationTypes.Signing | AuthenticationTypes.Sealing
                    );
                }
                else
                {
                    Logger.Info("Using entry with default credentials and SSL port", Category);
                    entry = new DirectoryEntry(server, username, password, AuthenticationTypes.Secure | AuthenticationTypes.SecureSocketsLayer);
                }
            }
            else
            {
                if (!isSSLEnabled)
                {
                    Logger.Info("Using entry with user credentials and normal port", Category);
                    entry = new DirectoryEntry(server, username, password,
                        AuthenticationTypes.Secure | AuthenticationTypes.Signing | AuthenticationTypes.Sealing
                    );
                }
                else
                {
                    Logger.Info("Using entry with user credentials and SSL", Category);
                    // The SSL branches differ: without credentials the flags are Secure plus
                    // SecureSocketsLayer, with credentials only Encryption.
                    entry = new DirectoryEntry(server, username, password, AuthenticationTypes.Encryption);
                }
            }

            return entry;
        }
    }
}
