/*
 * Holds one process-wide email creator that owns the MIME library context, the messaging and
 * template subsystems, and the per-tenant pickup folder paths. Instance() builds it lazily under a
 * lock. Start() records the config and working directories, initializes the MIME context against
 * the temp folder, constructs both subsystems with this instance as their host, and only then
 * publishes itself as the shared instance. Messages created later read productPath, mimeContext
 * and the subject prefix from here, so Start() has to succeed before any of them work. Stop()
 * releases the MIME context.
 */
using System;
using System.IO;
using LANDETRO.MimeCOM;
using LANDETRO.Common.Utilities;
using System.Collections.Concurrent;

namespace LANDETRO.Common.EmailCreator
{
    public class EmailCreatorService
    {
        static object _lock = new object();
        /// <summary>
        /// Read without the lock in Instance(), so it is volatile; it is assigned only at the end
        /// of a successful Start().
        /// </summary>
        static volatile EmailCreatorService notificationServicesInstance;
        /// <summary>
        /// Prefix put in front of the names of the generated .eml files in the pickup folders.
        /// </summary>
        internal static string _sSkipMe = "skip-b2b5bce4-6a79-4ec2-a38d-130b5abf61cc-";
        protected TemplateEmailSubsystem notificationSubsystemInstance;
        protected EmailMessagingSubsystem messageSubsystem;
        static string LoggingCategory = "EmailCreatorService";

        internal String subjectDataPath;

        internal string productPath;

        internal string messageSubject;

        /// <summary>
        /// Static, so the tenant-to-subfolder map is shared by every instance; the public property
        /// hands out this same dictionary.
        /// </summary>
        static ConcurrentDictionary<string, string> tenantPathInfo = new ConcurrentDictionary<string, string>();
        public ConcurrentDictionary<string, string> TenantPathInfo
        {
            get
            {
                return tenantPathInfo;
            }
        }

        /// <summary>
        /// Stays IntPtr.Zero until MIMEFactory.InitW succeeds; Stop() checks that before
        /// uninitializing, and every MIME message is created from this context.
        /// </summary>
        internal IntPtr mimeContext = IntPtr.Zero;

        // The object creation and initialization cannot be done in private constructor
        // As this will throw exception, so following method Start() is used to create the object
        private EmailCreatorService()
        {
            Logger.Info("Creating new instance of the EmailCreatorService", LoggingCategory);

        }

        public TemplateEmailSubsystem GetNotifications()
        {
            return notificationSubsystemInstance;
        }

        public EmailMessagingSubsystem GetMessaging()
        {
            return messageSubsystem;
        }

        /// <summary>
        /// Double-checked: the outer null test skips the lock once the service exists, and the
        /// inner one stops two threads from both running Start(). Start() stores the new object in
        /// notificationServicesInstance itself, so nothing is assigned here. A failed start throws
        /// and leaves the field null, so the next call tries again.
        /// </summary>
        public static EmailCreatorService Instance()
        {
            if (notificationServicesInstance == null)
            {
                lock (_lock)
                {
                    if ((notificationServicesInstance == null) && (false == new EmailCreatorService().Start()))
                    {
                        Logger.Error("The notification service has failed to be initialized. No messages will be generated until initialization takes place successfully!", LoggingCategory);
                        throw new EmailCreatorException(EmailError.EmailCreatorFailedInitialization);
                    }
                }
            }

            return notificationServicesInstance;
        }

        /// <summary>
        /// The MIME context must exist before the subsystems are built, and the instance is
        /// published only after both are built, so a failure at any step returns false without
        /// exposing a half-built service; exceptions are logged, not rethrown.
        /// </summary>
        public bool Start()
        {
            Logger.Info("Email Creator Service initializing...", LoggingCategory);
            subjectDataPath = EmailCreatorSettings.ConfigDirectory;


            try
            {
                //This critical path is not set by the service, should be called to make sure that it has been setup correctly.
                productPath = System.IO.Directory.GetCurrentDirectory();

                // The temp folder setting is made absolute against the current directory before it
                // reaches the MIME library.
                MIMEFactory.InitW(System.IO.Path.GetFullPath(EmailCreatorSettings.TempFolderPath), out mimeContext);

                Logger.Info("Initializing subsystems...", LoggingCategory);
                messageSubsystem = new EmailMessagingSubsystem(this);
                Logger.Info("Messaging subsystem...ok", LoggingCategory);
                notificationSubsystemInstance = new TemplateEmailSubsystem(this);
                Logger.Info("Email Creator Services subsystem...ok", LoggingCategory);

                notificationServicesInstance = this;

                Logger.Info("Initializing subsystems...ok", LoggingCategory);
                Logger.Info("Email Creator Service initializing...ok", LoggingCategory);

                return true;
            }
            catch (Exception ep)
            {
                Logger.Error("Notification initializing...FAILED [{0}]", LoggingCategory, ep.ToString());
                return false;
            }

        }

        /// <summary>
        /// Releases the MIME context only if Start() got far enough to create it; the subsystems
        /// and the shared instance are left in place.
        /// </summary>
        public void Stop()
        {
            if (mimeContext != IntPtr.Zero)
            {
                MIMEFactory.Uninit(mimeContext);
            }

            Logger.Info("Email Creator uninitialized.", LoggingCategory);
        }

        /// <summary>
        /// Maps a tenant to PickUpDirectory\&lt;tenant&gt; under productPath, caching the relative
        /// part. E.g. productPath C:\svc and tenant acme give C:\svc\PickUpDirectory\acme.
        /// </summary>
        internal string GetPickupPath(string tenantName)
        {
            string subDirectory = string.Empty;
            tenantPathInfo.TryGetValue(tenantName, out subDirectory); //subDirectory will be assigned to null if there is no such key
            if (string.IsNullOrEmpty(subDirectory))
            {
                //first time initialize
                subDirectory = Path.Combine("PickUpDirectory", tenantName);

                // GetOrAdd keeps whichever value was stored first if two threads race; the path
                // built locally here is the same string for the same tenant.
                tenantPathInfo.GetOrAdd(tenantName, subDirectory);
            }

            return Path.Combine(productPath, subDirectory);
        }


        /// <summary>
        /// Reads SubjectPrepend.txt from the config directory once and caches it. Setting
        /// messageSubject to empty before reading means a missing or unreadable file is not retried
        /// on later calls.
        /// </summary>
        internal string GetSubjectPrependingString()
        {
            if (messageSubject == null)
            {
                messageSubject = string.Empty;
                try
                {
                    if (File.Exists(Path.Combine(subjectDataPath, "SubjectPrepend.txt")))
                    {
                        messageSubject = File.ReadAllText(Path.Combine(subjectDataPath, "SubjectPrepend.txt"));

                        // Cut string at 50 chars
                        if (messageSubject.Length > 50)
                        {
                            // A 70-character file keeps only its first 50 characters.
                            messageSubject = messageSubject.Substring(0, 50);
                        }
                        Logger.Info("{0} will be used to prepend designated emails.", LoggingCategory, messageSubject);
                    }
                }
                catch (Exception e)
                {
                    // Only logged; the cached empty string stays, so subjects get no prefix.
                    Logger.Warn(@"An error was encountered while processing the SubjectPrepend.txt file. This does not impact AlraDex functionality and it can be ignored. {0}", LoggingCategory, e.ToString());
                }
            }
            return messageSubject;
        }

    }
}
