/*
 * Bundles one reassignable delegate per configuration query, so a caller can replace any single
 * answer by assigning its field. The constructor gives every field a default that returns an empty
 * or newly built object, so nothing starts out null. Nothing here invokes the delegates; whoever
 * holds the instance calls them.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.PostInstall;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Base.Misc;
using LANDETRO.SEP.Core.PEU.Base.Proxy;
using LANDETRO.SEP.Core.UserSearcher.Base;
using System;
using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class MockRemoteConfiguration
    {
        public Func<InstallProfile> MockGetInstallProfile;
        public Func<EMailSender> MockGetEmailSender;
        public Func<EMailSenderStatus> MockGetEmailSenderStatus;
        public Func<SEPProxySettings> MockGetProxySettings;
        public Func<LogSettings> MockGetLogSettings;
        public Func<RegistryMessage[]> MockGetRegistryMessages;
        public Func<string, string> MockGetSystemSetting;
        public Func<Target> MockGetTarget;
        public Func<string, AccountNaming> MockGetNamingContext;
        public Func<List<String>> MockGetSupportedLanguages;
        public Func<CSTreeItem[]> MockCreateCompanyStructure;
        public Func<AccountSearchResults> MockAccountSearchResults;

        /// <summary>
        /// Every field is filled here, so reading a delegate that was never reassigned still yields
        /// a callable default.
        /// </summary>
        public MockRemoteConfiguration()
        {
            MockGetInstallProfile = () => new InstallProfile();

            MockGetEmailSender = () => new EMailSender();

            MockGetEmailSenderStatus = () => new EMailSenderStatus();

            MockGetProxySettings = () => new SEPProxySettings();

            MockGetLogSettings = () => new LogSettings();

            // A zero-length array rather than null, so a loop over the result runs zero times.
            MockGetRegistryMessages = () => new RegistryMessage[0];

            // The key is ignored and null comes back for every setting name.
            MockGetSystemSetting = (s) => null;

            MockGetTarget = () => new Target();

            MockGetNamingContext = (s) => new AccountNaming();

            MockGetSupportedLanguages = () => new List<string>();

            // Unlike the other collection defaults, this one is not empty: it holds exactly one
            // default CSTreeItem.
            MockCreateCompanyStructure = () => new CSTreeItem[] { new CSTreeItem() };

            MockAccountSearchResults = () => new AccountSearchResults();
        }
    }
}
