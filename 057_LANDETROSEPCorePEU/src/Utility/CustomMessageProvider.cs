/*
 * Keeps an in-memory set of localized notification messages read from XML files in one configured
 * directory, and serves them filtered by language, start date and platform version. The single
 * instance, created on first access, loads whatever files are already on disk. An update clears
 * the set, downloads one fresh file into the directory using the proxy settings of the first
 * tenant whose attempt succeeds, and then reloads from disk. Loading drops expired entries and
 * deletes files that add nothing new. A separate method picks a random delay for the next update,
 * today or tomorrow depending on whether any file was created today, and a static lock guards the
 * set.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;

namespace LANDETRO.SEP.Core.PEU.Utility
{
    public class CustomMessageProvider
    {
        static string LoggingCategory = "CustomMessageProvider";
        /// <summary>
        /// Static lock held by both GetMessages and UpdateNagwareMessages. The constructor loads
        /// without it and relies on Lazy to run it once.
        /// </summary>
        static object _lock = new object();
        /// <summary>
        /// A thread-safe Lazy, so the constructor, and with it the first directory load, runs once
        /// on the first read of Value, and concurrent first readers get that same instance.
        /// </summary>
        public static Lazy<CustomMessageProvider> Instance = new Lazy<CustomMessageProvider>(() => new CustomMessageProvider(), true);

        /// <summary>
        /// Because this is a HashSet, a message equal to one already held (by CustomMessage's own
        /// equality) is not added again, and loading relies on Add reporting that.
        /// </summary>
        HashSet<CustomMessage> nagwareMessages;

        #region Constructor
        CustomMessageProvider()
        {
            nagwareMessages = new HashSet<CustomMessage>();
            RefreshMessagesFromDirectory(NagwareSettings.NagwareDirectory);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Expiry is not checked here, only when a file is loaded, so a message that expires
        /// afterwards is served until the next reload. GetPlatformVersion runs twice for each
        /// message tested, each time reading the registry and logging.
        /// </summary>
        public IEnumerable<CustomMessage> GetMessages(NotificationLanguage language, string tenantName)
        {
            lock (_lock)
            {
                // The filter runs inside the lock and the result is copied to a list. Version "0"
                // matches every platform. Otherwise the platform version is
                // cut to the message version's length and compared: message "5" matches platform
                // "5.2", message "5.2" matches only "5.2". With no registry version the platform
                // string is empty, so only "0" messages match.
                return nagwareMessages.Where(message => (message.StartingDate <= DateTime.Now &&
                                                                 message.Language == language &&
                                                                 (message.Version == "0" || (message.Version == GetPlatformVersion().Substring(0, Math.Min(message.Version.Length, GetPlatformVersion().Length)))))).ToList();
            }
        }

        /// <summary>
        /// Errors from listing tenants or reloading are logged and swallowed, leaving the set as it
        /// was at that point, which after Clear is empty or partly loaded.
        /// </summary>
        public void UpdateNagwareMessages()
        {
            lock (_lock)
            {
                try
                {
                    Logger.Info("Updating custom messages. Removing older ones...", LoggingCategory);
                    // Because the set is cleared first, if no tenant's download succeeds it stays
                    // empty until a later successful update, even if files remain on disk.
                    nagwareMessages.Clear();

                    Logger.Info("Starting custom message update...", LoggingCategory);
                    // The URL and directory are the same for every tenant; tenants differ only in
                    // the proxy settings used, and the loop stops at the first successful
                    // download.
                    foreach (var tenant in GetTenants())
                    {
                        if (RetrieveMessageFomLandetro(NagwareSettings.HomeURL, NagwareSettings.NagwareDirectory, tenant))
                        {
                            RefreshMessagesFromDirectory(NagwareSettings.NagwareDirectory);
                            break;
                        }
                    }
                    Logger.Info("Custom message update complete.", LoggingCategory);
                }
                catch (Exception ex)
                {
                    Logger.Error("An error has occurred when attempting to update the custom messages...", LoggingCategory, ex.ToString());
                }
            }
        }

        public TimeSpan CalculateUpdaterStartTime()
        {
            // The value is used as a number of seconds, so 30 gives a 30-second delay, and zero or
            // a negative value throws instead of scheduling.
            var qaInMillisenconds = NagwareSettings.RunNagwareInXSeconds;
            if (qaInMillisenconds != null)
            {
                Logger.Info("QA flag found. Starting updater within the next {0} seconds.", LoggingCategory, qaInMillisenconds.Value);

                if (qaInMillisenconds < 1)
                {
                    throw new SEPPEUException(SEPPEUErrorType.CustomMessageUpdaterScheduleTimeLessThenOneSecond);
                }
                return TimeSpan.FromSeconds(qaInMillisenconds.Value);
            }

            // With no file created today, the run is picked at a random moment before roughly the
            // end of today. Example at 22:30:10: 1 h plus 31 min plus 51 s of padding, so up to
            // about 5,511 seconds; the padding can push the run slightly past midnight.
            if (IsMessageExpired())
            {
                Logger.Info("No message files generated today where found. Calculating a time to run the schedule today...", LoggingCategory);
                var localTime = DateTime.Now;
                var localTimeToEndOfDay = TimeSpan.FromHours(23 - localTime.Hour)
                                            .Add(TimeSpan.FromMinutes(60 - localTime.Minute + 1));
                var localTimeToEndOfDayInSeconds = localTimeToEndOfDay
                                                        .Add(TimeSpan.FromSeconds(60 - localTime.Second + 1));
                // Random.Next with one bound returns a value from 0 up to one less than the bound,
                // so a zero delay is possible.
                return TimeSpan.FromSeconds(new Random().Next((int)localTimeToEndOfDayInSeconds.TotalSeconds));
            }
            else
            {
                Logger.Info("Message files generated today where found. Calculating a time to run the schedule some time next day...", LoggingCategory);

                var today = DateTime.Now;
                var tomorrow = today.AddHours(24);
                // Time from now until 00:00:01 tomorrow. At 22:00:00 that is 2 hours and 1 second,
                // or 7,201 seconds.
                var localTimeToEndOfDay = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, 0, 0, 1)
                                            .Subtract(today);


                var offsetInSeconds = (int)localTimeToEndOfDay.TotalSeconds;
                // Continuing the example, the upper bound is 91,801, and since Next excludes it
                // the delay falls between 7,202 and 91,800 seconds, always after 00:00:01
                // tomorrow.
                var offsetTomorrow = offsetInSeconds + 84600;

                return TimeSpan.FromSeconds(new Random().Next(offsetInSeconds + 1, offsetTomorrow));
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Treats the cache as expired when no XML file anywhere under the directory was created
        /// today. Creation dates are compared as full calendar dates, including the year.
        /// </summary>
        private static bool IsMessageExpired()
        {
            var path = NagwareSettings.NagwareDirectory;
            // A missing directory is created and reported as expired, so the first run is
            // scheduled for today.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
                return true;
            }

            bool isExpired = true;
            var today = DateTime.Now.Date;
            var dirInfo = new DirectoryInfo(path);
            foreach (FileInfo file in dirInfo.GetFiles("*.xml", SearchOption.AllDirectories))
            {
                if (file.CreationTime.Date >= today)
                {
                    isExpired = false;
                }
            }
            return isExpired;
        }

        private void RefreshMessagesFromDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                Logger.Info("Refreshing from directory...", LoggingCategory);

                var dirInfo = new DirectoryInfo(path);
                // Only the top level is read here, while the expiry check also searches
                // subdirectories, and the extension test is case-sensitive, so a file ending in
                // .XML is skipped. Files are taken newest first, so when two files hold equal
                // messages the copy from the newest one is kept.
                var fileEntries = (from file in dirInfo.GetFileSystemInfos()
                                    where Path.GetExtension(file.FullName) == ".xml"
                                    orderby file.CreationTimeUtc descending
                                    select file.FullName).ToList();

                foreach (var targetFile in fileEntries)
                {
                    try
                    {
                        Logger.Info("Processing file {0}...", LoggingCategory, targetFile);
                        // Stays true unless some message from this file is newly added, so a file
                        // whose messages are all expired, or all already loaded from newer files,
                        // is deleted below.
                        bool isFileOutdated = true;
                        // The stream and reader close at the end of these using blocks, which has
                        // to happen before File.Delete below can remove the file.
                        using (var fileStream = new FileStream(targetFile, FileMode.Open))
                        using (var reader = XmlReader.Create(fileStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                        {
                            var document = XDocument.Load(reader);
                            foreach (var messageElement in document.Descendants("message"))
                            {
                                // Dates are parsed with the current culture. A missing element or
                                // an unparsable date ends this file's processing, but messages
                                // already added from it stay in the set and the file is kept.
                                var starting_date = DateTime.Parse(messageElement.Element("starting_date").Value);
                                var expiry_date = DateTime.Parse(messageElement.Element("expiry_date").Value);


                                // Messages whose start lies in the future are still loaded;
                                // GetMessages holds them back until their starting date.
                                if (DateTime.Now <= expiry_date)
                                {
                                    var constructedMessages = ConstructMessages(messageElement, starting_date, expiry_date);
                                    foreach (var message in constructedMessages)
                                    {
                                        if (this.nagwareMessages.Add(message))
                                        {
                                            isFileOutdated = false;
                                        }
                                    }
                                }
                            }
                        }

                        if (isFileOutdated)
                        {
                            Logger.Info("Removing the following file: {0} since it contains only outdated information.", LoggingCategory, targetFile);
                            File.Delete(targetFile);
                        }
                        Logger.Info("File {0} processed successfully.", LoggingCategory, targetFile);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Error when processing file {0}. {1}", LoggingCategory, targetFile, ex.ToString());
                    }
                }
                Logger.Info("Refreshing from directory completed", LoggingCategory);
            }
            else
            {
                Logger.Warn("Directory not found. Creating it now...", LoggingCategory);
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// Returns false instead of throwing on any failure. Settings are fetched before anything
        /// is deleted, so a settings failure leaves existing files in place, while a failed
        /// download after the deletion leaves the directory without top-level files.
        /// </summary>
        private bool RetrieveMessageFomLandetro(string url, string basePath, string tenantName)
        {
            try
            {
                Logger.Info("Attempting to retrieve file from LANDETRO servers at URL: {0}...", LoggingCategory, url);

                using (var CSClient = new CsClient())
                {

                    var settings = CSClient.GetSettings(tenantName).Settings;
                    var webCient = new WebClient();

                    // With no settings, or the proxy turned off, Proxy is set to null, which makes
                    // WebClient connect directly.
                    if (settings != null && settings.UseProxy)
                    {
                        var proxyName = settings.ProxyUserName;
                        var proxyPassword = settings.ProxyPassword;
                        var proxyServerAddress = settings.ProxyServerAddress;
                        var proxyServerPort = settings.ProxyServerPort;

                        // GetCredential on a NetworkCredential returns that same credential, so
                        // the proxy is given the configured user name and password.
                        webCient.Proxy = new WebProxy(proxyServerAddress, proxyServerPort)
                        {
                            Credentials = new NetworkCredential(proxyName, proxyPassword)
                                                .GetCredential(url, proxyServerPort, "Basic")
                        };
                    }
                    else
                    {
                        webCient.Proxy = null;
                    }

                    if (!Directory.Exists(basePath))
                    {
                        Directory.CreateDirectory(basePath);
                    }

                    Logger.Info("Deleting existing files...", LoggingCategory);
                    // Every top-level file is deleted, not only XML files; subdirectories are left
                    // alone.
                    foreach (var file in Directory.EnumerateFiles(basePath))
                    {
                        File.Delete(file);
                    }

                    Logger.Info("Downloading new file from {0} and saving it in the following directory: {1}...", LoggingCategory, url, basePath);
                    webCient.DownloadFile(url, Path.Combine(basePath, Guid.NewGuid().ToString() + ".xml"));

                    Logger.Info("Download successful.", LoggingCategory);
                }

                Logger.Info("File from LANDETRO available at URL: {0} retrieved successfully.", LoggingCategory, url);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when attempting to retrieve the custom message file from LANDETRO at URL {0}. {1}", LoggingCategory, url, ex.ToString());
                return false;
            }
            return true;
        }

        private static IEnumerable<CustomMessage> ConstructMessages(XElement source, DateTime startingDate, DateTime endingDate)
        {

            var messages = new List<CustomMessage>();

            // The id and version are shared by every language variant built from this message
            // element.
            var guid = source.Element("id").Value;
            var version = source.Element("version").Value;
            // Only the first lang element is used, and if there is none, First throws and the
            // caller's catch skips the whole file. Each child of that element yields one message,
            // so a lang element with de and fr children produces two.
            var langauge = source.Descendants("lang").First();
            foreach (var languageElement in langauge.Elements())
            {
                messages.Add(ConstructMessage(languageElement, startingDate, endingDate, guid, version));
            }

            return messages;
        }

        private static CustomMessage ConstructMessage(XElement element, DateTime startingDate, DateTime endingDate, string guid, string version)
        {
            var language = NotificationLanguage.English;
            // The element name is compared in lower case, and any name not listed, en included,
            // falls back to English.
            switch (element.Name.ToString().ToLower())
            {
                case "de":
                    language = NotificationLanguage.German;
                    break;
                case "it":
                    language = NotificationLanguage.Italian;
                    break;
                case "es":
                    language = NotificationLanguage.Spanish;
                    break;
                case "fr":
                    language = NotificationLanguage.French;
                    break;
            }
            // Each language element needs title, msg, text and url children; if one is missing, a
            // NullReferenceException fails the whole file.
            return new CustomMessage(guid,
                                     language,
                                     startingDate,
                                     endingDate,
                                     element.Element("title").Value,
                                     element.Element("msg").Value,
                                     element.Element("text").Value,
                                     element.Element("url").Value,
                                     version);
        }

        private static IEnumerable<string> GetTenants()
        {
            using (var client = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.None))
            {
                return client.Client.GetTenantNames();
            }
        }

        private static string GetPlatformVersion()
        {
            string VersionNumber = string.Empty;

            string versionFromRegistry = new RegistryHelper(new Win32RegistryKey()).GetVersion();

            if (!string.IsNullOrWhiteSpace(versionFromRegistry))
            {
                Version registryVersion = new Version(versionFromRegistry);

                Logger.Info("PlatformVersionNumber: {0} retrieved successfully.", LoggingCategory, versionFromRegistry);
                VersionNumber = registryVersion.Major.ToString() + "." + registryVersion.Minor.ToString();
            }
            else
            {
                Logger.Info("PlatformVersionNumber: is Null or WhiteSpace.", LoggingCategory);
            }

            Logger.Info("PlatformVersionNumber << {0}", LoggingCategory, VersionNumber);

            return VersionNumber;
        }

        #endregion
    }
}
