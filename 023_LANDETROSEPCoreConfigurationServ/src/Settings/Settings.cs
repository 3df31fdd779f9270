/*
 * Holds the global service settings as one change-tracked entity. It covers proxy and SMTP
 * connection details, network control credentials, the controller list, notification
 * administrators and recipients, and the automatic-update schedule and timestamps. Every scalar
 * setter raises EntityChanged only when the new value differs. Each password is kept only as the
 * string returned by Crypto.EncryptPassword, behind a plain-text property that encrypts on write
 * and decrypts on each read. Controllers are matched by IP address when added or updated but by
 * Guid when found or deleted, while administrators are matched by ObjectGuid. The EntityChanged
 * getter combines the entity's own flag with the flags of its child objects, and clearing it
 * clears all of them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Settings
{
    [DataContract]
    public class Settings : Entity
    {
        /// <summary>
        /// Proxy fields: the constructor sets the port to 8080, and the others keep their type
        /// defaults (false or null).
        /// </summary>
        [DataMember] private bool useProxy;
        [DataMember] private string proxyServerAddress;
        [DataMember] private int proxyServerPort;
        [DataMember] private bool proxyRequiresAuth;
        [DataMember] private string proxyUserName;
        /// <summary>
        /// Only the encrypted proxy password is a data member, so serialization carries the
        /// encrypted string and never the plain-text property.
        /// </summary>
        [DataMember] private string encryptedProxyPassword;

        [DataMember] private string smtpEmailAddress;
        [DataMember] private string smtpServerAddress;
        [DataMember] private int smtpServerPort;
        /// <summary>
        /// The constructor sets the SMTP port to 25 and the security mode to SMTPSecurity.None.
        /// </summary>
        [DataMember] private SMTPSecurity smtpSecurity;
        [DataMember] private bool smtpRequiresAuth;
        [DataMember] private string smtpUserName;
        [DataMember] private string encryptedSmtpPassword;
        /// <summary>
        /// Administrators to notify, managed by the methods below and matched by ObjectGuid
        /// ignoring case.
        /// </summary>
        [DataMember] private List<Administrator> notificationAdmins;

        [DataMember] private string networkControlUserName;
        [DataMember] private string encryptedNetworkControlPassword;
        /// <summary>
        /// Controllers, matched by IP address in AddController and UpdateController, and by Guid in
        /// FindController and DeleteController.
        /// </summary>
        [DataMember] private List<Controller> controllers;

        [DataMember] private bool autoInstallUpdates;
        [DataMember] private bool installMajorUpdates;
        /// <summary>
        /// The constructor fills this with a weekly Tuesday occurrence at a random early-morning
        /// time.
        /// </summary>
        [DataMember] private Schedule schedule;

        [DataMember] private bool notifyNewUpdatesAvailable;
        [DataMember] private bool notifyUpdatesInstalled;
        [DataMember] private bool updatesNotifyAdmins;
        [DataMember] private List<Recipient> updatesNotificationsRecipients;

        /// <summary>
        /// Update bookkeeping; the constructor seeds all four timestamps from the clock.
        /// </summary>
        [DataMember] private bool updatingInProgress;
        [DataMember] private DateTime lastUpdateCheckTime;
        [DataMember] private DateTime nextUpdateCheckTime;
        [DataMember] private DateTime lastUpdateTime;
        [DataMember] private DateTime nextUpdateTime;

        public Settings()
        {
            notificationAdmins = new List<Administrator>();
            controllers = new List<Controller>();
            proxyServerPort = 8080;
            smtpServerPort = 25;
            smtpSecurity = SMTPSecurity.None;
            Guid = System.Guid.NewGuid().ToString();
            // Defaults: install updates automatically but not major updates, and send both update
            // notifications to the administrators.
            autoInstallUpdates = true;
            installMajorUpdates = false;
            // Date is its own DateTime.Now reading, separate from the one captured below for the
            // timestamps.
            schedule = new Schedule
            {
                Date = DateTime.Now,
                Occurrence = ScanOccurrence.Weekly,
                DaysOfWeek = new List<DayOfWeek> {DayOfWeek.Tuesday},
                Time = GetRandomNightTime()
            };
            notifyNewUpdatesAvailable = true;
            notifyUpdatesInstalled = true;
            updatesNotifyAdmins = true;
            updatesNotificationsRecipients = new List<Recipient>();
            updatingInProgress = false;
            // One captured "now" is reused, so the last check, last update and next update times
            // are identical and the next check falls on the same calendar day.
            DateTime dateTimeNow = DateTime.Now;
            Random rnd = new Random();
            lastUpdateCheckTime = dateTimeNow;
            // Keeps today's date but draws the hour from 0 to 23 and the minute from 0 to 59, with
            // seconds 0. For example, 14 and 5 give today at 14:05:00, which may be earlier than
            // the construction time.
            nextUpdateCheckTime = new DateTime(dateTimeNow.Year, dateTimeNow.Month, dateTimeNow.Day, rnd.Next(0, 24),
                rnd.Next(0, 60), 0);
            lastUpdateTime = dateTimeNow;
            // The next update starts equal to the last update, both at the construction moment.
            nextUpdateTime = dateTimeNow;
        }

        /// <summary>
        /// Next(0, 7) excludes its upper bound, so the hour is 0 to 6 and the minute 0 to 59. That
        /// gives a time from 00:00:00 to 06:59:00, with seconds always zero.
        /// </summary>
        private static TimeSpan GetRandomNightTime()
        {
            Random random = new Random();
            return new TimeSpan(random.Next(0, 7), random.Next(0, 60), 0);
        }

        public bool UseProxy
        {
            get { return useProxy; }
            set
            {
                // Every scalar setter follows this pattern: compare with the stored value, raise
                // the flag on a difference, then store. None of them clears the flag.
                if (useProxy != value)
                    this.EntityChanged = true;
                useProxy = value;
            }
        }

        public string ProxyServerAddress
        {
            get { return proxyServerAddress; }
            set
            {
                // String comparison here is ordinal and case-sensitive, so changing "Proxy" to
                // "proxy" counts as a change.
                if (proxyServerAddress != value)
                    this.EntityChanged = true;
                proxyServerAddress = value;
            }
        }

        public int ProxyServerPort
        {
            get { return proxyServerPort; }
            set
            {
                if (proxyServerPort != value)
                    this.EntityChanged = true;
                proxyServerPort = value;
            }
        }

        public bool ProxyRequiresAuth
        {
            get { return proxyRequiresAuth; }
            set
            {
                if (proxyRequiresAuth != value)
                    this.EntityChanged = true;
                proxyRequiresAuth = value;
            }
        }

        public string ProxyUserName
        {
            get { return proxyUserName; }
            set
            {
                if (proxyUserName != value)
                    this.EntityChanged = true;
                proxyUserName = value;
            }
        }

        /// <summary>
        /// NotMapped keeps this plain-text property out of the database mapping. It has no field of
        /// its own, and every read calls DecryptPassword on the stored value.
        /// </summary>
        [NotMapped]
        public string ProxyPassword
        {
            get { return Crypto.DecryptPassword(EncryptedProxyPassword); }
            // Writes go through EncryptedProxyPassword, so the change check compares the encrypted
            // strings.
            set { EncryptedProxyPassword = Crypto.EncryptPassword(value); }
        }

        /// <summary>
        /// Maps to the ProxyPassword column, so that column holds the encrypted value under the
        /// plain-text property's name.
        /// </summary>
        [Column("ProxyPassword")]
        public string EncryptedProxyPassword
        {
            get { return encryptedProxyPassword; }
            set
            {
                if (encryptedProxyPassword != value)
                    this.EntityChanged = true;
                encryptedProxyPassword = value;
            }
        }

        public string SmtpEmailAddress
        {
            get { return smtpEmailAddress; }
            set
            {
                if (smtpEmailAddress != value)
                    this.EntityChanged = true;
                smtpEmailAddress = value;
            }
        }

        public string SmtpServerAddress
        {
            get { return smtpServerAddress; }
            set
            {
                if (smtpServerAddress != value)
                    this.EntityChanged = true;
                smtpServerAddress = value;
            }
        }

        public int SmtpServerPort
        {
            get { return smtpServerPort; }
            set
            {
                if (smtpServerPort != value)
                    this.EntityChanged = true;
                smtpServerPort = value;
            }
        }

        public SMTPSecurity SmtpSecurity
        {
            get { return smtpSecurity; }
            set
            {
                if (smtpSecurity != value)
                    this.EntityChanged = true;
                smtpSecurity = value;
            }
        }

        public bool SmtpRequiresAuth
        {
            get { return smtpRequiresAuth; }
            set
            {
                if (smtpRequiresAuth != value)
                    this.EntityChanged = true;
                smtpRequiresAuth = value;
            }
        }

        public string SmtpUserName
        {
            get { return smtpUserName; }
            set
            {
                if (smtpUserName != value)
                    this.EntityChanged = true;
                smtpUserName = value;
            }
        }

        /// <summary>
        /// Uses the same encrypt-on-write, decrypt-on-read pair as the proxy password, for the SMTP
        /// credential.
        /// </summary>
        [NotMapped]
        public string SmtpPassword
        {
            get { return Crypto.DecryptPassword(EncryptedSmtpPassword); }
            set { EncryptedSmtpPassword = Crypto.EncryptPassword(value); }
        }

        /// <summary>
        /// The SmtpPassword column stores the encrypted value.
        /// </summary>
        [Column("SmtpPassword")]
        public string EncryptedSmtpPassword
        {
            get { return encryptedSmtpPassword; }
            set
            {
                if (encryptedSmtpPassword != value)
                    this.EntityChanged = true;
                encryptedSmtpPassword = value;
            }
        }

        public List<Administrator> NotificationAdmins
        {
            get { return notificationAdmins; }
            set
            {
                // Replacing the list with another instance raises the flag, but adding to the
                // current list through the getter does not; AddNotificationAdmin does.
                if (notificationAdmins != value)
                    this.EntityChanged = true;
                notificationAdmins = value;
            }
        }

        public string NetworkControlUserName
        {
            get { return networkControlUserName; }
            set
            {
                if (networkControlUserName != value)
                    this.EntityChanged = true;
                networkControlUserName = value;
            }
        }

        /// <summary>
        /// Uses the same encrypt-on-write, decrypt-on-read pair, for the network control
        /// credential.
        /// </summary>
        [NotMapped]
        public string NetworkControlPassword
        {
            get { return Crypto.DecryptPassword(EncryptedNetworkControlPassword); }
            set { EncryptedNetworkControlPassword = Crypto.EncryptPassword(value); }
        }

        /// <summary>
        /// The NetworkControlPassword column stores the encrypted value.
        /// </summary>
        [Column("NetworkControlPassword")]
        public string EncryptedNetworkControlPassword
        {
            get { return encryptedNetworkControlPassword; }
            set
            {
                if (encryptedNetworkControlPassword != value)
                    this.EntityChanged = true;
                encryptedNetworkControlPassword = value;
            }
        }

        public List<Controller> Controllers
        {
            get { return controllers; }
            set
            {
                // This is a reference comparison, so in-place edits of the current list do not
                // raise the entity's own flag; the controller methods below do.
                if (controllers != value)
                    this.EntityChanged = true;
                controllers = value;
            }
        }

        public override bool EntityChanged
        {
            get
            {
                bool entityChanged = false;

                // Each child collection and the schedule are null-checked, because their setters
                // accept null.
                if (controllers != null)
                {
                    if (controllers.Any(c => c.EntityChanged))
                        entityChanged = true;
                }

                if (notificationAdmins != null)
                {
                    if (notificationAdmins.Any(na => na.EntityChanged))
                        entityChanged = true;
                }

                if (schedule != null && schedule.EntityChanged)
                    entityChanged = true;

                if (updatesNotificationsRecipients != null)
                {
                    if (updatesNotificationsRecipients.Any(r => r.EntityChanged))
                        entityChanged = true;
                }

                // Any child flag decides the result by itself, so the own flag only matters when
                // every child is clean.
                return entityChanged || base.EntityChanged;
            }
            set
            {
                base.EntityChanged = value;
                // Setting true touches only the base flag. Clearing walks every child, because a
                // child still dirty would keep the getter true.
                if (!value)
                {
                    controllers?.ForEach(c =>
                    {
                        if (c.EntityChanged)
                            c.EntityChanged = false;
                    });

                    notificationAdmins?.ForEach(na =>
                    {
                        if (na.EntityChanged)
                            na.EntityChanged = false;
                    });

                    // The schedule is cleared without checking its flag first, unlike the list
                    // items.
                    if (schedule != null)
                        schedule.EntityChanged = false;

                    updatesNotificationsRecipients?.ForEach(r =>
                    {
                        if (r.EntityChanged)
                            r.EntityChanged = false;
                    });
                }
            }
        }

        public void AddController(Controller controller)
        {
            // With a null list the call does nothing and the flag is not raised; the other helper
            // methods follow the same rule.
            if (controllers == null)
                return;

            // When the IP address is already present, UpdateController searches again and replaces
            // the stored object with the one passed in.
            Controller matchController = controllers.FirstOrDefault(c => c.IpAddress.Equals(controller.IpAddress, StringComparison.InvariantCultureIgnoreCase));
            if (matchController == null)
                controllers.Add(controller);
            else
                UpdateController(controller);

            // This is raised whether the controller was appended or replaced.
            this.EntityChanged = true;
        }

        public Controller FindController(string controllerGuid)
        {
            if (controllers == null)
                return null;

            // Returns the first controller whose Guid matches ignoring case, or null when none
            // matches.
            return controllers.FirstOrDefault(c => c.Guid.Equals(controllerGuid, StringComparison.InvariantCultureIgnoreCase));
        }

        public Controller FindControllerByIp(string controllerIp)
        {
            if (controllers == null)
                return null;

            // Returns the first controller with this IP address ignoring case, the same key that
            // AddController uses.
            return controllers.FirstOrDefault(c => c.IpAddress.Equals(controllerIp, StringComparison.InvariantCultureIgnoreCase));
        }

        public void UpdateController(Controller controller)
        {
            if (controllers == null)
                return;

            // Replacement removes the old object and appends the new one, so the updated
            // controller moves to the end. For example, updating A in [A, B, C] gives [B, C, A'].
            var matchController = controllers.FirstOrDefault(x => x.IpAddress.Equals(controller.IpAddress, StringComparison.InvariantCultureIgnoreCase));
            if (matchController != null)
            {
                controllers.Remove(matchController);
                controllers.Add(controller);
                // When no controller has that IP address, nothing changes and the flag stays as it
                // was.
                this.EntityChanged = true;
            }
        }

        public void DeleteController(string controllerGuid)
        {
            if (controllers == null)
                return;

            // Deletion matches by Guid, while add and update match by IP address.
            Controller match = controllers.FirstOrDefault(c => c.Guid.Equals(controllerGuid, StringComparison.InvariantCultureIgnoreCase));
            if (match != null)
            {
                controllers.Remove(match);
                this.EntityChanged = true;
            }
        }

        public void AddNotificationAdmin(Administrator administrator)
        {
            if (notificationAdmins == null)
                return;

            // An administrator whose ObjectGuid is already present is replaced through
            // UpdateAdministrator rather than added twice.
            Administrator matchAdmin = notificationAdmins.FirstOrDefault(ad => ad.ObjectGuid.Equals(administrator.ObjectGuid, StringComparison.InvariantCultureIgnoreCase));
            if (matchAdmin == null)
                notificationAdmins.Add(administrator);
            else
                UpdateAdministrator(administrator);

            this.EntityChanged = true;
        }

        public Administrator FindAdministrator(string objectGuid)
        {
            if (notificationAdmins == null)
                return null;

            return notificationAdmins.FirstOrDefault(ad => ad.ObjectGuid.Equals(objectGuid, StringComparison.InvariantCultureIgnoreCase));
        }

        public void UpdateAdministrator(Administrator administrator)
        {
            if (notificationAdmins == null)
                return;

            var matchAdmin = notificationAdmins.FirstOrDefault(ad => ad.ObjectGuid.Equals(administrator.ObjectGuid, StringComparison.InvariantCultureIgnoreCase));
            if (matchAdmin != null)
            {
                notificationAdmins.Remove(matchAdmin);
                // As with controllers, the replacement is appended, so the updated administrator
                // moves to the end of the list.
                notificationAdmins.Add(administrator);
                this.EntityChanged = true;
            }
        }

        public void DeleteAdministrator(string objectGuid)
        {
            if (notificationAdmins == null)
                return;

            Administrator match = notificationAdmins.FirstOrDefault(ad => ad.ObjectGuid.Equals(objectGuid, StringComparison.InvariantCultureIgnoreCase));
            if (match != null)
            {
                notificationAdmins.Remove(match);
                // The flag is raised only when a matching administrator was removed.
                this.EntityChanged = true;
            }
        }

        public void DeleteAllAdministrators()
        {
            if (notificationAdmins == null)
                return;

            // Empties the list in place, and the flag is raised even if the list was already
            // empty.
            notificationAdmins.Clear();
            this.EntityChanged = true;
        }

        public bool AutoInstallUpdates
        {
            get { return autoInstallUpdates; }
            set
            {
                if (autoInstallUpdates != value)
                    this.EntityChanged = true;
                autoInstallUpdates = value;
            }
        }

        public bool InstallMajorUpdates
        {
            get { return installMajorUpdates; }
            set
            {
                if (installMajorUpdates != value)
                    this.EntityChanged = true;
                installMajorUpdates = value;
            }
        }

        public Schedule Schedule
        {
            get { return schedule; }
            set
            {
                // This is a reference comparison, so assigning a different Schedule with
                // equal contents still counts as a change.
                if (schedule != value)
                    this.EntityChanged = true;
                schedule = value;
            }
        }

        public bool NotifyNewUpdatesAvailable
        {
            get { return notifyNewUpdatesAvailable; }
            set
            {
                if (notifyNewUpdatesAvailable != value)
                    this.EntityChanged = true;
                notifyNewUpdatesAvailable = value;
            }
        }

        public bool NotifyUpdatesInstalled
        {
            get { return notifyUpdatesInstalled; }
            set
            {
                if (notifyUpdatesInstalled != value)
                    this.EntityChanged = true;
                notifyUpdatesInstalled = value;
            }
        }

        public bool UpdatesNotifyAdmins
        {
            get { return updatesNotifyAdmins; }
            set
            {
                if (updatesNotifyAdmins != value)
                    this.EntityChanged = true;
                updatesNotifyAdmins = value;
            }
        }

        public List<Recipient> UpdatesNotificationsRecipients
        {
            get { return updatesNotificationsRecipients; }
            set
            {
                // This is a reference comparison, so adding recipients to the current list through
                // the getter does not raise the entity's own flag.
                if (updatesNotificationsRecipients != value)
                    this.EntityChanged = true;
                updatesNotificationsRecipients = value;
            }
        }

        public bool UpdatingInProgress
        {
            get { return updatingInProgress; }
            set
            {
                // The in-progress marker is tracked like any other field, so toggling it counts as
                // a settings change.
                if (updatingInProgress != value)
                    this.EntityChanged = true;
                updatingInProgress = value;
            }
        }

        public DateTime LastUpdateCheckTime
        {
            get { return lastUpdateCheckTime; }
            set
            {
                // DateTime equality compares ticks and ignores Kind, so the same clock reading
                // marked local or UTC counts as unchanged.
                if (lastUpdateCheckTime != value)
                    this.EntityChanged = true;
                lastUpdateCheckTime = value;
            }
        }

        public DateTime NextUpdateCheckTime
        {
            get { return nextUpdateCheckTime; }
            set
            {
                if (nextUpdateCheckTime != value)
                    this.EntityChanged = true;
                nextUpdateCheckTime = value;
            }
        }

        public DateTime LastUpdateTime
        {
            get { return lastUpdateTime; }
            set
            {
                if (lastUpdateTime != value)
                    this.EntityChanged = true;
                lastUpdateTime = value;
            }
        }

        public DateTime NextUpdateTime
        {
            get { return nextUpdateTime; }
            set
            {
                // Uses the same tick comparison, so reassigning the identical time leaves the flag
                // untouched.
                if (nextUpdateTime != value)
                    this.EntityChanged = true;
                nextUpdateTime = value;
            }
        }
    }
}
