/*
 * Groups the post-install values into one data contract: account credentials, an optional proxy,
 * the administrators group, the notification administrators, the company name and the database
 * configurations. Every member is a plain auto-property with no validation or change tracking. Any
 * of them, including the lists and the nested proxy, may therefore be null after deserialization.
 * The nested ProxySettings type is its own data contract and is serialized inside this one through
 * PostInstallProxySettings.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using System.Collections.Generic;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.PostInstall
{
    /// <summary>
    /// Represents a PostInstallSettings contract.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class PostInstallSettings
    {
        /// <summary>
        /// A flag serialized with the rest of the settings; nothing in this type reads it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsEmbedded { get; set; }

        /// <summary>
        /// Landetro account username.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LandetroAccountUsername { get; set; }

        /// <summary>
        /// Landetro account password.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LandetroAccountPassword { get; set; }

        /// <summary>
        /// Proxy Settings.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ProxySettings PostInstallProxySettings { get; set; }

        /// <summary>
        /// Administrators group name.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AdminGroupName { get; set; }

        /// <summary>
        /// Administrators group guid.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AdminGroupGuid { get; set; }

        /// <summary>
        /// Notification administrators list.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<Administrator> NotificationAdmins { get; set; }

        /// <summary>
        /// Company name.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CompanyName { get; set; }

        /// <summary>
        /// Database configuration.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<DatabaseConfig> DatabaseConfigs { get; set; }

        /// <summary>
        /// Represents a ProxySettings contract.
        /// </summary>
        [System.Runtime.Serialization.DataContractAttribute()]
        public class ProxySettings
        {
            /// <summary>
            /// Proxy credentials are stored and serialized as given, and this type does not check
            /// them against ProxyAuthenticate.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string ProxyUsername { get; set; }

            [System.Runtime.Serialization.DataMemberAttribute()]
            public string ProxyPassword { get; set; }

            [System.Runtime.Serialization.DataMemberAttribute()]
            public string ProxyServerAddress { get; set; }

            /// <summary>
            /// Kept as a plain int with no range enforced here, so zero or a negative port passes
            /// through unchanged.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int ProxyPort { get; set; }

            /// <summary>
            /// Stored alongside the credentials; this type does not tie it to whether ProxyUsername
            /// and ProxyPassword are set.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool ProxyAuthenticate { get; set; }
        }
    }
}
