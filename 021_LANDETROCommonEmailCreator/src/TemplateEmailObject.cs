/*
 * Public handle to one templated email kept by the template subsystem of the shared service. The
 * constructor gets the service, starting it if needed, asks the subsystem to create a notification
 * and keeps only the returned id. Every other member passes that id to the subsystem, and Dispose
 * asks it to free the instance.
 */
using System;
using System.Collections.Generic;
using LANDETRO.MimeCOM;

namespace LANDETRO.Common.EmailCreator
{
    public class TemplateEmailObject : IDisposable
    {
        protected int messageInstanceId;
        protected TemplateEmailSubsystem notificationSubSystem;

        public string this[string header]
        {
            get
            {
                return notificationSubSystem.GetHeader(messageInstanceId, header);
            }
            set
            {
                notificationSubSystem.SetHeader(messageInstanceId, header, value);
            }
        }
        public Int32 MessageId { get { return messageInstanceId; } }

        /// <summary>
        /// Instance() throws if the service can't start, so construction fails before any
        /// notification id exists.
        /// </summary>
        public TemplateEmailObject(String templateURL, string tenantName)
        {
            notificationSubSystem = EmailCreatorService.Instance().GetNotifications();
            messageInstanceId = notificationSubSystem.CreateNotification(templateURL, tenantName);
        }

        public ResolvedTemplateObject ResolveTemplates(Dictionary<string, string> dicTagValues)
        {
            return notificationSubSystem.ResolveTemplates(this.messageInstanceId, dicTagValues);
        }

        public ResolvedTemplateObject ResolveTemplates(String xmlData)
        {
            return notificationSubSystem.ResolveTemplates(this.messageInstanceId, xmlData);
        }

        /// <summary>
        /// Defaults to SMTP pickup output.
        /// </summary>
        public void Submit(EmailMessageEnvelope envelope)
        {
            Submit(envelope, true);
        }

        public void Submit(EmailMessageEnvelope envelope, bool viaSmtp)
        {
            notificationSubSystem.Submit(messageInstanceId, envelope, viaSmtp);
        }

        /// <summary>
        /// Attachments added through this overload are not compressed.
        /// </summary>
        public AttachmentObject AddAttachment(String contentType, String fileName)
        {
            return new AttachmentObject(notificationSubSystem, messageInstanceId, contentType, fileName, false);
        }

        public AttachmentObject AddAttachment(String contentType, String fileName, bool compressed)
        {
            return new AttachmentObject(notificationSubSystem, messageInstanceId, contentType, fileName, compressed);
        }

        public void Dispose()
        {
            notificationSubSystem.FreeInstance(this.messageInstanceId);
        }
    }
}
