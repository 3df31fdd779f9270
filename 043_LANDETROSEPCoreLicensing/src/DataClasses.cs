/*
 * Holds every tenant's license account in memory and saves the whole set as one XML file through
 * DataContractSerializer. AccountsSettings is the entry point. Load reads the file or recreates
 * it, and each change takes the shared static write lock, edits the case-insensitive UserAccounts
 * dictionary and rewrites the file at once. Each UserAccount carries tokens, a client id and an
 * array of ServiceDetails, and each ServiceDetails pairs a LicInfo with TenantSettings notice
 * flags. Dates, device counts and the expiry flag are kept on disk only as encrypted strings, and
 * they are decrypted again on every read.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;
using System.IO;
using System.Globalization;
using LANDETRO.Common.Utilities;
using Lic = LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.Core.Licensing.Base;

namespace LANDETRO.SEP.Core.Licensing
{
    /// <summary>
    /// Keys are compared ignoring case, so "TenantA" and "tenanta" address one account. The
    /// contract names fix the XML element names, so renaming them makes files written earlier
    /// unreadable.
    /// </summary>
    [CollectionDataContract(Name = "Accounts", ItemName = "Account", KeyName = "Tenant", ValueName = "Settings", Namespace = Config.XMLNamespace)]
    internal class UserAccounts : Dictionary<string, UserAccount>
    {
        public UserAccounts()
            : base(StringComparer.OrdinalIgnoreCase) { }
    }

    // configure by users -
    [DataContract(Name = "AccountsSettings", Namespace = Config.XMLNamespace)]
    internal class AccountsSettings
    {
        /// <summary>
        /// Load and Save both join this name with Config.DataFolder, so the data folder must be set
        /// before either one runs.
        /// </summary>
        internal const string fileName = "AccountsSettings.xml";

        /// <summary>
        /// Holds the encrypted text behind LastRecordedTime. Only this string is serialized, not
        /// the DateTime.
        /// </summary>
        [DataMember(Name = "LRT")]
        private string lastRecordedTime { get; set; } // last recorded time, this field is encrypted

        // Last known local time is free to discover.
        // - This field is used to prevent user from changing their system time back into the trial period
        internal DateTime LastRecordedTime // last recorded time
        {
            // Decrypts and parses the value on every read. A value that can't be decrypted or
            // parsed yields DateTime.MaxValue, which is later than any real clock time, so no
            // exception is thrown.
            get
            {
                try
                {
                    return DateTime.Parse(Crypto.DecryptStringAES(lastRecordedTime), CultureInfo.InvariantCulture);
                }
                catch(Exception e)
                {
                    Logger.Error("Failed to parse LRT. Accounts will be invalidated. {0}", Config.TraceCategory, e.Message); // while we need to log this error, this error is not fatal (as app can still run normally)
                    return DateTime.MaxValue; // Hence this default value is set.
                }
            }
            // Each assignment rewrites the whole file. The write lock is taken here, so this must
            // not be set from inside another call that already holds lckAccounts, because
            // ReaderWriterLockSlim does not allow recursion by default.
            set
            {
                lckAccounts.EnterWriteLock(); // perform write lock during save
                try
                {
                    lastRecordedTime = Crypto.EncryptStringAES(value.ToString(Crypto.dateFormat, CultureInfo.InvariantCulture));
                    Save();
                }
                finally
                {
                    lckAccounts.ExitWriteLock(); // release write lock
                }
            }
        }

        /// <summary>
        /// The true default applies to new objects only. A loaded file that lacks this element
        /// gives false, because the serializer skips constructors and initializers. When false,
        /// client ids are looked up under the empty tenant key.
        /// </summary>
        [DataMember(Name = "TenantsHaveOwnAccount")]
        internal bool TenantsHaveOwnAccount { get; set; } = true;

        [DataMember(Name = "Accounts")]
        private UserAccounts accounts;

        /// <summary>
        /// Starts the recorded time at DateTime.MinValue, so any real time is later than it.
        /// Objects read by Load do not pass through here.
        /// </summary>
        public AccountsSettings()
        {
            lastRecordedTime = Crypto.EncryptStringAES(DateTime.MinValue.ToString(Crypto.dateFormat, CultureInfo.InvariantCulture));
            accounts = new UserAccounts();
        }

        /// <summary>
        /// Inserts or replaces the account by tenant name and saves at once. A user with a null
        /// TenantName makes the dictionary throw.
        /// </summary>
        internal void Add(UserAccount user)
        {
            lckAccounts.EnterWriteLock(); // perform write lock during save
            try
            {
                accounts[user.TenantName] = user;
                Save();
            }
            finally
            {
                lckAccounts.ExitWriteLock(); // release write lock
            }
        }

        /// <summary>
        /// Unlike Add, this does nothing for an unknown tenant. The file is rewritten only when an
        /// existing entry is replaced.
        /// </summary>
        internal void Update(UserAccount user)
        {
            lckAccounts.EnterWriteLock(); // perform write lock during save
            try
            {
                if (accounts.ContainsKey(user.TenantName))
                {
                    accounts[user.TenantName] = user;
                    Save();
                }
            }
            finally
            {
                lckAccounts.ExitWriteLock(); // release write lock
            }
        }

        /// <summary>
        /// Returns null when the tenant has no account. The object returned is the live one, so
        /// changes to it reach disk only when a later call saves the file.
        /// </summary>
        internal UserAccount Get(string tenantName)
        {
            lckAccounts.EnterReadLock(); // perform read lock during search
            try
            {
                UserAccount target = null;
                accounts.TryGetValue(tenantName, out target);
                return target;
            }
            finally
            {
                lckAccounts.ExitReadLock(); // release read lock
            }
        }

        internal void Remove(string tenantName)
        {
            lckAccounts.EnterWriteLock(); // perform write lock during save
            try
            {
                if (accounts.Remove(tenantName))
                {
                    Save();
                }
            }
            finally
            {
                lckAccounts.ExitWriteLock(); // release write lock
            }
        }

        /// <summary>
        /// Generate a client Id from tenantName and mac address of the machine.
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="forceNewClientId"></param>
        /// <returns></returns>
        internal string RetrieveOrGenerateClientId(string tenantName, bool forceNewClientId)
        {
            lckAccounts.EnterReadLock(); // perform read lock during search
            try
            {
            // A blank name and the shared-account mode both fall back to the empty key. Such
            // callers therefore all reuse the client id of the account stored under that key.
            if (String.IsNullOrWhiteSpace(tenantName))
            {
                tenantName = String.Empty;
            }
            if (!TenantsHaveOwnAccount)
            {
                tenantName = String.Empty;
            }

            UserAccount account;
            // A stored id is reused unless forceNewClientId is set. A newly built id is returned
            // but not stored here, so it persists only if the caller puts it in an account that
            // gets saved.
            if (!forceNewClientId && accounts.TryGetValue(tenantName, out account))
            {
                return account.ClientId;
            }

            // Gets the first network interface's physical address
            String macAddress = String.Empty;
            // Only the first interface reported is used. If there is none, or the query fails, the
            // MAC part stays empty.
            try
            {
                System.Net.NetworkInformation.NetworkInterface[] nis = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
                if (nis.Length > 0)
                    macAddress = nis[0].GetPhysicalAddress().ToString();
            }
            catch (System.Net.NetworkInformation.NetworkInformationException niex)
            {
                Logger.Error("Failed to get MAC address: {0}", Config.TraceCategory, niex.ToString());
            }

            // Example: tenant "TenantA" with MAC 001122334455 gives "<guid>-TenantA-001122334455".
            // With no MAC the result ends in a hyphen. The new GUID makes each generated id
            // distinct.
            return String.Format(CultureInfo.InvariantCulture, "{0}-{1}-{2}", Guid.NewGuid().ToString(), tenantName, macAddress);
            }
            finally
            {
                lckAccounts.ExitReadLock(); // release read lock
            }
        }

        /// <summary>
        /// Copies the values into a new array under the read lock, so callers can walk it while
        /// other threads change the dictionary. The account objects themselves are still shared.
        /// </summary>
        internal UserAccount[] ToArray()
        {
            lckAccounts.EnterReadLock(); // perform read lock during search
            try
            {
                return accounts.Values.ToArray();
            }
            finally
            {
                lckAccounts.ExitReadLock(); // release read lock
            }
        }

        /// <summary>
        /// Skips the save when there is nothing to remove, so clearing an empty set leaves the file
        /// untouched.
        /// </summary>
        internal void Clear()
        {
            lckAccounts.EnterWriteLock(); // perform write lock during save
            try
            {
                if (accounts.Count > 0)
                {
                    accounts.Clear();
                    Save();
                }
            }
            finally
            {
                lckAccounts.ExitWriteLock(); // release write lock
            }
        }

        /// <summary>
        /// Any failure while reading or deserializing deletes the file and returns fresh defaults,
        /// so every stored account is lost. The attributes are reset to Normal first so a read-only
        /// file can still be deleted, and errors from the delete are ignored. A missing file also
        /// yields defaults.
        /// </summary>
        internal static AccountsSettings Load()
        {
            string filePath = Path.Combine(Config.DataFolder, fileName);
            if (File.Exists(filePath))
            {
                try
                {
                    using (XmlReader sr = XmlReader.Create(filePath))
                    {
                        DataContractSerializer serializer = new DataContractSerializer(typeof(AccountsSettings));
                        AccountsSettings accountsSettings = (AccountsSettings)serializer.ReadObject(sr);
                        return accountsSettings;
                    }
                }
                catch (Exception) // exception during loading the file
                {
                    // delete the file then apply default value.
                    try
                    {
                        File.SetAttributes(filePath, FileAttributes.Normal);
                        File.Delete(filePath);
                    }
                    catch { }

                }
            }
            return new AccountsSettings();
        }

        /// <summary>
        /// Serializes the whole object, every account included. Write failures are logged and
        /// swallowed, so the caller sees no error, and memory can differ from disk after a failed
        /// save.
        /// </summary>
        void Save()
        {
            // lock is done in casing method
            string filePath = Path.Combine(Config.DataFolder, fileName);
            try
            {
                XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                settings.Indent = true;
                settings.CloseOutput = true;

                using (XmlWriter sw = XmlWriter.Create(filePath, settings))
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(AccountsSettings));
                    serializer.WriteObject(sw, this);
                    sw.Flush();
                }
            }
            catch (Exception ex)
            {
                // Logs the full text of the exception and of its inner exception, not just the
                // message.
                string errMessage = ex.ToString();
                if (ex.InnerException != null)
                {
                    errMessage += $"\nInner Exception: {ex.InnerException.ToString()}";
                }
                Logger.Error("Failed to save account information in {0}: {1}", Config.TraceCategory, fileName, errMessage);
            }
        }

        /// <summary>
        /// Static, so all AccountsSettings instances share this one lock even though each instance
        /// has its own dictionary.
        /// </summary>
        static ReaderWriterLockSlim lckAccounts = new ReaderWriterLockSlim(); // for declaring a Lock
    }





    // internal only -----
    [DataContract(Namespace = Config.XMLNamespace)]
    internal class UserAccount
    {
        object lck;
        /// <summary>
        /// Created lazily because deserialization skips constructors and leaves lck null. Locking
        /// on this keeps two threads from creating two different objects.
        /// </summary>
        internal object Lock
        {
            get
            {
                lock (this)
                {
                    if (lck == null)
                        lck = new object();
                }
                return lck;
            }
        }

        [DataMember(Name = "TenantName")]
        internal string TenantName { get; set; }
        [DataMember(Name = "AuthorizationToken")]
        internal string AuthorizationToken { get; set; } //  This is used for authentication to Unicorn
        [DataMember(Name = "RefreshToken")]
        internal string RefreshToken { get; set; }
        [DataMember(Name = "ProductInstanceId")]
        internal string ProductInstanceId { get; set; }
        [DataMember(Name = "ClientId")]
        internal string ClientId { get; set; }
        [DataMember(Name = "Username")]
        internal string Username { get; set; }

        // This is the START time when MANAGE cannot connet to Unicort.
        // Once we are able to connect to Unicorn, we need to reset this time.
        // There is an overlapping issue, it cannot find the license from the File AND cannot connect to Unicorn at same time - which is reported against Product Instance Id.
        // So, the duration CANNOT reset when failing at connecting to Unicorn. Hence, the business logic of this ACCEPTABLE FAILURE PERIOD must keep track of this reset time i.e. who ever use this FailedConnectUnicornStartDate should reset the value
        [DataMember(Name = "FCUSD")]
        private string failedConnectUnicornStartDate; // the START time when MANAGE cannot connet to Unicort
        /// <summary>
        /// Returns MinValue when the stored text can't be decrypted or parsed. That time lies far
        /// in the past, which makes ForceLicenseToExpire true. DateTime.MaxValue means no
        /// connection failure is being tracked.
        /// </summary>
        internal DateTime FailedConnectUnicornStartDate
        {
            get
            {
                try
                {
                    return DateTime.Parse(Crypto.DecryptStringAES(failedConnectUnicornStartDate), CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    Logger.Error("Failed to parse FCUSD. Account will be invalidated. {0}", Config.TraceCategory, e.Message); // while we need to log this error, this error is not fatal (as app can still run normally)
                    return DateTime.MinValue; // Hence this default value is set.
                }
            }
            // Keeps the first failure time. A real time is stored only while the stored value is
            // MaxValue, and assigning MaxValue always resets it. Example: stored Max, then set T1
            // gives T1; setting T2 later still leaves T1; setting Max gives Max. Unlike the
            // getter, a bad stored value makes this setter throw.
            set
            {
                // allow to get updated if FailedConnectUnicornStartDate is from not-invalidated -> invalidated
                if (value != DateTime.MaxValue &&
                    DateTime.Parse(Crypto.DecryptStringAES(failedConnectUnicornStartDate), CultureInfo.InvariantCulture) == DateTime.MaxValue)
                {
                    failedConnectUnicornStartDate = Crypto.EncryptStringAES(value.ToString(Crypto.dateFormat, CultureInfo.InvariantCulture));
                }

                if (value == DateTime.MaxValue)
                {
                    failedConnectUnicornStartDate = Crypto.EncryptStringAES(DateTime.MaxValue.ToString(Crypto.dateFormat, CultureInfo.InvariantCulture));
                }
            }
        }

        internal bool ForceLicenseToExpire
        {
            get
            {
                // True only while a failure is being tracked and has lasted longer than
                // Config.FailConnectUnicornAllowed. With the 15-day limit, a failure that began 16
                // days ago forces expiry, and one that began 14 days ago does not.
                return FailedConnectUnicornStartDate != DateTime.MaxValue && DateTime.Now - FailedConnectUnicornStartDate > Config.FailConnectUnicornAllowed;
            }
        }

        [DataMember(Name = "NotifyCannotReachUnicornSentDate")]
        internal DateTime? NotifyCannotReachUnicornSentDate { get; set; }

        [DataMember(Name = "Services")]
        private ServiceDetails[] services; // DO NOT ALLOW CALL TO ServiceDetails[] unless through Services.Gett null will get crash if called
        /// <summary>
        /// Never returns null. A Services element missing from a loaded file leaves the field null,
        /// and the getter replaces it with an empty array.
        /// </summary>
        internal ServiceDetails[] Services
        {
            get
            {
                if (services == null)
                    services = new ServiceDetails[0];
                return services;
            }
            set { services = value; }
        }

        /// <summary>
        /// Starts at MaxValue, so a new account has no failure period running.
        /// </summary>
        public UserAccount()
        {
            failedConnectUnicornStartDate = Crypto.EncryptStringAES(DateTime.MaxValue.ToString(Crypto.dateFormat, CultureInfo.InvariantCulture));
        }
    }

    [DataContract(Name = "Service", Namespace = Config.XMLNamespace)]
    internal class ServiceDetails
    {
        [DataMember(Name = "Code")]
        internal ServiceCode Code { get; set; }

        [DataMember(Name = "License")]
        internal LicInfo License { get; set; }

        [DataMember(Name = "ServiceSettings")]
        internal TenantSettings Settings { get; set; }

        /// <summary>
        /// The license starts from the LicInfo defaults, which describe an expired placeholder.
        /// Only the notice settings carry licenseId.
        /// </summary>
        internal ServiceDetails(int licenseId)
        {
            this.License = new LicInfo();
            Settings = new TenantSettings(licenseId);
        }
        internal ServiceDetails()
            : this(0)
        {
        }

        /// <summary>
        /// Delegates to Convertors.ToLicenseInfo, so the text depends on that conversion.
        /// </summary>
        public override string ToString()
        {
            return Convertors.ToLicenseInfo(this).ToString();
        }
    }

    [DataContract(Namespace = Config.XMLNamespace)]
    internal class TenantSettings
    {
        /// <summary>
        /// Static and not serialized, so it is the same for every tenant and is never read from the
        /// file.
        /// </summary>
        internal static TimeSpan EvaluationProcessDays
        {
            get
            {
                return TimeSpan.FromDays(5); // = 5 days, before Evaluation expired
            }
        }
        [DataMember(Name = "EvaluationProcessLastSentDate")]
        internal DateTime? EvaluationProcessLastSentDate { get; set; }

        [DataMember(Name = "EvaluationExpiredSent")]
        internal bool EvaluationExpiredSent { get; set; }

        [DataMember(Name = "SubscriptionNotice60DaysSent")]
        internal bool SubscriptionNotice60DaysSent { get; set; }

        [DataMember(Name = "SubscriptionNotice30DaysSent")]
        internal bool SubscriptionNotice30DaysSent { get; set; }

        [DataMember(Name = "SubscriptionNotice5DaysSent")]
        internal bool SubscriptionNotice5DaysSent { get; set; }

        [DataMember(Name = "SubscriptionExpiredSent")]
        internal bool SubscriptionExpiredSent { get; set; }

        [DataMember(Name = "GracePeriodExpiredSent")]
        internal bool GracePeriodExpiredSent { get; set; }

        [DataMember(Name = "LicenseId")]
        internal int LicenseId { get; set; }

        internal TenantSettings(int licenseId)
            : this()
        {
            this.LicenseId = licenseId;
        }
        /// <summary>
        /// Clears every notice flag explicitly. Loaded objects skip this constructor and take
        /// whatever the file holds, or false where an element is missing.
        /// </summary>
        internal TenantSettings()
        {
            EvaluationExpiredSent = false;

            SubscriptionNotice60DaysSent = false;
            SubscriptionNotice30DaysSent = false;
            SubscriptionNotice5DaysSent = false;
            SubscriptionExpiredSent = false;

            GracePeriodExpiredSent = false;
        }
    }

    // These variables are copied to UI, so
    // variable needs to be engineered, hence it is no
    // longer a plain text in the network file.
    [DataContract(Namespace = Config.XMLNamespace)]
    internal class LicInfo
    {
        /// <summary>
        /// Not a data member, so it is lost on save, and every loaded LicInfo reports IsDummy as
        /// false.
        /// </summary>
        private bool isDummy = false;

        /// <summary>
        /// Holds the encrypted text of isExpired. The private properties below convert the other
        /// encrypted fields the same way.
        /// </summary>
        [DataMember(Name = "IEx")]
        private string isExp;      // Is Expired

        [DataMember(Name = "IsTrial")]
        private bool isTrial;

        [DataMember(Name = "IsNFR")]
        private bool isNotForResale;

        [DataMember(Name = "Status")]
        private BillingStatus billStatus;

        /// <summary>
        /// isTrial, isNotForResale, billStatus and billingStatusTime are stored as plain values,
        /// unlike the encrypted fields.
        /// </summary>
        [DataMember(Name = "StatusTime")]
        private TimeSpan billingStatusTime;

        [DataMember(Name = "Dev")]
        private string devAllowed; // Device Allowed

        [DataMember(Name = "SD")] // Start Date
        private string licStartDate;

        [DataMember(Name = "ED")] // End Date
        private string licEndDate;

        [DataMember(Name = "GP")]
        private string gp; // gracePeriod

        /// <summary>
        /// Stored with the invariant "c" format so TimeSpan.Parse reads it back exactly. None of
        /// these encrypted properties catches errors, so a bad stored value throws to whoever calls
        /// the public getter.
        /// </summary>
        private TimeSpan gracePeriod
        {
            get
            {
                return TimeSpan.Parse(Crypto.DecryptStringAES(gp), CultureInfo.InvariantCulture);
            }
            set
            {
                gp = Crypto.EncryptStringAES(value.ToString("c", CultureInfo.InvariantCulture));
            }
        }

        private bool isExpired
        {
            get
            {
                return Boolean.Parse(Crypto.DecryptStringAES(isExp));
            }
            set
            {
                isExp = Crypto.EncryptStringAES(value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private int devicesAllowed
        {
            get
            {
                return Int32.Parse(Crypto.DecryptStringAES(devAllowed), CultureInfo.InvariantCulture);
            }
            set
            {
                devAllowed = Crypto.EncryptStringAES(value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private DateTime licenseStartDate
        {
            get
            {
                return DateTime.Parse(Crypto.DecryptStringAES(licStartDate), CultureInfo.InvariantCulture);
            }
            set
            {
                licStartDate = Crypto.EncryptStringAES(value.ToString(Crypto.dateFormat, CultureInfo.InvariantCulture));
            }
        }

        private DateTime licenseEndDate
        {
            get
            {
                return DateTime.Parse(Crypto.DecryptStringAES(licEndDate), CultureInfo.InvariantCulture);
            }
            set
            {
                licEndDate = Crypto.EncryptStringAES(value.ToString(Crypto.dateFormat, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// The defaults describe an expired license with no devices allowed, both dates at MinValue
        /// and a zero grace period.
        /// </summary>
        internal LicInfo()
            : this(false, false, true, false, default(BillingStatus), 0, default(DateTime?), DateTime.MinValue, default(TimeSpan?), default(DateTime?))
        {
        }

        internal LicInfo(
            bool isDummy,
            bool isTrial, bool isExpired, bool isNotForResale, BillingStatus billStatus, int? devicesAllowed, DateTime? licenseStartDate, DateTime? licenseEndDate, TimeSpan? billingStatusTime, DateTime? serverTime)
        {
            this.isDummy = isDummy;
            this.isTrial = isTrial;
            this.isExpired = isExpired;
            this.isNotForResale = isNotForResale;
            this.billStatus = billStatus;
            // A null count stores 0, a null start date stores MinValue, and a null end date stores
            // MaxValue, the latest possible date.
            this.devicesAllowed = devicesAllowed.HasValue ? devicesAllowed.Value : 0;
            this.licenseStartDate = licenseStartDate.HasValue ? licenseStartDate.Value : DateTime.MinValue;
            this.licenseEndDate = licenseEndDate.HasValue ? licenseEndDate.Value : DateTime.MaxValue;
            this.billingStatusTime = billingStatusTime.HasValue ? billingStatusTime.Value : new TimeSpan(0);
            // licenseEndDate must be assigned before this line, because it is read back here.
            // Example: an expired license with its end date at day 0 and a server time at day 10
            // gets a ten-day grace period. A license that is not expired, or has no server time,
            // gets zero. A server time earlier than the end date gives a negative span.
            this.gracePeriod = serverTime.HasValue & isExpired ? serverTime.Value - this.licenseEndDate : new TimeSpan(0);
        }

        internal bool IsDummy
        {
            get { return isDummy; }
        }

        internal bool IsExpired
        {
            get { return isExpired; }
        }

        internal bool IsTrial
        {
            get { return isTrial; }
        }

        internal bool IsNotForResale
        {
            get { return isNotForResale; }
        }

        internal BillingStatus BillStatus
        {
            get { return billStatus; }
        }

        internal int DevicesAllowed
        {
            get { return devicesAllowed; }
        }

        internal DateTime LicenseStartDate
        {
            get { return licenseStartDate; }
        }

        internal DateTime LicenseEndDate
        {
            get { return licenseEndDate; }
        }

        internal TimeSpan BillingStatusTime
        {
            get { return billingStatusTime; }
        }

        internal TimeSpan GracePeriod
        {
            get { return gracePeriod; }
        }
    }
}
