using System;
using System.Collections.Generic;
using System.Globalization;
using LANDETRO.Common.EmailCreator;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.NotificationServices
{
    /// <summary>
    /// Resolves the email template for notifications.
    /// </summary>
    public class EmailTemplateResolver : INotificationTemplateResolver<TemplateEmailObject>
    {
        /// <summary>
        /// The field is volatile so that the unlocked null check in Instance never sees a reference
        /// to a partly constructed object.
        /// </summary>
        private static volatile EmailTemplateResolver instance;
        private static object _lock = new object();

        /// <summary>
        /// Gets the singleton instance of the EmailTemplateResolver.
        /// </summary>
        public static EmailTemplateResolver Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (_lock)
                    {
                        // This second check is needed because another thread may have created the
                        // instance while this one waited for the lock; without it two instances
                        // could be built.
                        if (instance == null)
                        {
                            instance = new EmailTemplateResolver();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="EmailTemplateResolver"/> class from being created.
        /// </summary>
        private EmailTemplateResolver()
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
        public TemplateEmailObject ResolveNotificationTemplate(Notification notification,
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
            TemplateEmailObject emailData = new TemplateEmailObject(GetTemplateUrl(notification, notificationOwner), tenantName);
            // The template body is read in the constructor and placeholders are filled only here,
            // so a failure to find the template surfaces before any parameter is used.
            emailData.ResolveTemplates(parameters);

            return emailData;
        }

        /// <summary>
        /// Gets the template URL.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <param name="notificationOwner">The notification owner.</param>
        /// <returns></returns>
        private static string GetTemplateUrl(Notification notification, NotificationDetails notificationOwner)
        {
            // Any language without a case below, including Unknown, falls back to "en"; a new enum
            // value needs its own case or it silently gets English.
            string language;
            // Default language
            language = "en";
            // The lower-cased reason name becomes the last path segment, so renaming a
            // NotificationDetail member changes which template folder is looked up. For example,
            // OsUpdate maps to ".../email/en/osupdate".
            string notificationType = notification.Reason.ToString().ToLower();
            CultureInfo culture = CultureInfo.CurrentCulture;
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

            // The culture argument has no effect on this string, since both arguments are already
            // strings.
            return string.Format(culture, "http://templates.landetro.com/alradex/email/{0}/{1}", language,
                notificationType);
        }
    }
}
