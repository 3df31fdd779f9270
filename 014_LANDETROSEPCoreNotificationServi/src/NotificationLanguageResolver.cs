using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.NotificationServices
{
    /// <summary>
    /// Resolves the language to be used for showing the notification in the UX.
    /// </summary>
    public class NotificationLanguageResolver
    {
        private static NotificationLanguageResolver instance;
        private static object _lock = new object();
        
        /// <summary>
        /// Prevents a default instance of the <see cref="NotificationLanguageResolver"/> class from being created.
        /// </summary>
        private NotificationLanguageResolver()
        {
        }

        /// <summary>
        /// Gets the instance of the singleton class, NotificationLanguageResolver.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static NotificationLanguageResolver Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                        {
                            instance = new NotificationLanguageResolver();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Resolves the owner language for the notification to be used for showing the notification in the UX.
        /// </summary>
        /// <param name="notification">The notification.</param>
        public void ResolveOwnerLanguage(Notification notification)
        {
            // This throws without an inner exception, unlike the other resolvers.
            if (notification == null)
            {
                throw new SEPNotificationServiceException(NotificationServiceErrorType.InvalidNotification);
            }

            // Every owner is set to Unknown, which the template resolvers map to "en", so after
            // this step all owners receive English templates whatever language they had before.
            foreach (NotificationDetails owner in notification.Owners)
            {
                owner.Language = NotificationLanguage.Unknown;
            }
        }
    }
}
