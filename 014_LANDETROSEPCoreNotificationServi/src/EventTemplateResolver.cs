using System;
using System.Collections.Generic;
using System.Globalization;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.NotificationServices
{
    /// <summary>
    /// Resolves the event template for notifications.
    /// </summary>
    public class EventTemplateResolver : INotificationTemplateResolver<TemplateEventObject>
    {
        /// <summary>
        /// The field is volatile so that the unlocked null check in Instance never sees a reference
        /// to a partly constructed object.
        /// </summary>
        private static volatile EventTemplateResolver instance;
        private static object _lock = new object();

        /// <summary>
        /// Gets the singleton instance of the EventTemplateResolver.
        /// </summary>
        public static EventTemplateResolver Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (_lock)
                    {
                        // Another thread may have created the instance while this one waited for
                        // the lock, so the null check is repeated inside it.
                        if (instance == null)
                        {
                            instance = new EventTemplateResolver();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="EventTemplateResolver"/> class from being created.
        /// </summary>
        private EventTemplateResolver()
        {
        }

        /// <summary>
        /// Resolves the notification template.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <param name="parameters">The parameters to resolve in the template.</param>
        /// <param name="notificationOwner">The notification owner.</param>
        /// <param name="tenantName">The tenant name where the notification should be resolved</param>
        /// <returns></returns>
        /// <exception cref="SEPNotificationServiceException">
        /// - Notification is null
        /// - Parameters is null
        /// - NotificationOwner is null
        /// - Tenant name is empty
        /// </exception>
        public TemplateEventObject ResolveNotificationTemplate(Notification notification,
            Dictionary<string, string> parameters, NotificationDetails notificationOwner, string tenantName)
        {
            if (notification == null)
            {
                throw new SEPNotificationServiceException(NotificationServiceErrorType.InvalidNotification,
                    new ArgumentNullException("notification"));
            }

            if (parameters == null)
            {
                throw new SEPNotificationServiceException(NotificationServiceErrorType.NullNotificationArgs,
                    new ArgumentNullException("parameters"));
            }

            if (notificationOwner == null)
            {
                throw new SEPNotificationServiceException(NotificationServiceErrorType.NullNotificationOwner,
                    new ArgumentNullException("notificationOwner"));
            }

            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPNotificationServiceException(NotificationServiceErrorType.MissingTenantId,
                    new ArgumentException("tenantName cannot be empty", "tenantName"));
            }

            // Resolve the template
            TemplateEventObject eventData = new TemplateEventObject(GetTemplateUrl(notification, notificationOwner));

            // Only ResolvedNotificationBody receives the filled-in text; Body keeps the raw
            // template, so the template can be resolved again with other parameters.
            eventData.ResolveTemplates(parameters);

            return eventData;
        }

        /// <summary>
        /// Gets the template URL.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <param name="notificationOwner">The notification owner.</param>
        /// <returns></returns>
        private static string GetTemplateUrl(Notification notification, NotificationDetails notificationOwner)
        {
            string language;
            // Default to english
            language = "en";
            // The lower-cased reason name becomes the last path segment, so a French owner of an
            // OsPatch notification gets ".../events/fr/ospatch".
            string notificationType = notification.Reason.ToString().ToLower();
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Languages without a case here, including Unknown, keep the "en" default.
            switch (notificationOwner.Language)
            {
                case NotificationLanguage.French:
                    language = "fr";
                    break;
                case NotificationLanguage.German:
                    language = "de";
                    break;
                case NotificationLanguage.Italian:
                    language = "it";
                    break;
                case NotificationLanguage.Spanish:
                    language = "es";
                    break;
            }

            return string.Format(culture, "http://templates.landetro.com/alradex/events/{0}/{1}", language, notificationType);
        }
    }
}
