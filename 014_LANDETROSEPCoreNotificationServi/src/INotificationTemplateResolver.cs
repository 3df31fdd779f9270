/*
 * Declares a generic contract that builds a template of type T from a notification, its string
 * parameters, owner details and tenant name.
 */
using LANDETRO.SEP.Store.Base;
using System.Collections.Generic;

namespace LANDETRO.SEP.Core.NotificationServices
{
    public interface INotificationTemplateResolver<T>
    {
        T ResolveNotificationTemplate(Notification notification, Dictionary<string, string> parameters, NotificationDetails notificationOwner, string tenantName);
    }
}
