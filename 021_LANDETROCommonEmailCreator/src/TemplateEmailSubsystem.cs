using System;
using System.Collections.Generic;
using System.Xml;

namespace LANDETRO.Common.EmailCreator
{
    /// <summary>
    /// Provides the API calls for template e-mails: a <see cref="TemplateEmailObject"/> and its
    /// attachments hold only instance ids into this subsystem. Templates, messages and attachments
    /// share the table and the id space of <see cref="EmailMessagingSubsystem"/>, whose attachment
    /// commands serve the template attachments as they are.
    /// </summary>
    public class TemplateEmailSubsystem : EmailMessagingSubsystem, IAttManage
    {
        internal TemplateEmailSubsystem(EmailCreatorService host) : base(host)
        {
        }

        #region Notification commands
        public int CreateNotification(string templateUrl, string tenantName)
        {
            int currentId = 0;
            try
            {
                _lock.AcquireWriterLock(-1);
                currentId = NextInstanceId();
                TemplateEmailMessage aMessage = new TemplateEmailMessage(templateUrl, notificationServiceHost, tenantName);
                messageInstances[currentId] = aMessage;
            }
            finally
            {
                _lock.ReleaseWriterLock();
            }
            return currentId;
        }

        public new string GetHeader(int instanceId, string header)
        {
            try
            {
                _lock.AcquireReaderLock(-1);
                return ((TemplateEmailMessage)messageInstances[instanceId])[header];
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }

        public new void SetHeader(int instanceId, string header, string value)
        {
            try
            {
                _lock.AcquireReaderLock(-1);
                ((TemplateEmailMessage)messageInstances[instanceId])[header] = value;
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }

        public ResolvedTemplateObject ResolveTemplates(int instanceId, Dictionary<string, string> dicTagValues)
        {
            try
            {
                _lock.AcquireReaderLock(-1);
                return ((TemplateEmailMessage)messageInstances[instanceId]).ResolveTemplates(dicTagValues);
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }

        public ResolvedTemplateObject ResolveTemplates(int instanceId, string xmlData)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlData);
            try
            {
                _lock.AcquireReaderLock(-1);
                return ((TemplateEmailMessage)messageInstances[instanceId]).ResolveTemplates(xmlDoc);
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }

        public void Submit(int instanceId, EmailMessageEnvelope envelope, bool viaSmtp)
        {
            try
            {
                _lock.AcquireReaderLock(-1);
                ((TemplateEmailMessage)messageInstances[instanceId]).Submit(envelope, viaSmtp);
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }
        #endregion Notification commands

        #region Attachment commands
        /// <summary>
        /// Adds the attachment to the template's message; the other attachment commands are the
        /// messaging subsystem's.
        /// </summary>
        public new int AddAttachment(int instanceId, string contentType, string fileName, bool compressed)
        {
            int currentId = 0;
            try
            {
                _lock.AcquireWriterLock(-1);
                currentId = NextInstanceId();
                Attachment anAttachment = new Attachment(((TemplateEmailMessage)messageInstances[instanceId]).msg, contentType, fileName, compressed);
                messageInstances[currentId] = anAttachment;
            }
            finally
            {
                _lock.ReleaseWriterLock();
            }
            return currentId;
        }
        #endregion Attachment commands

        /// <summary>
        /// The next id, wrapping before it would overflow, as the messaging subsystem counts; call
        /// it under the writer lock.
        /// </summary>
        private int NextInstanceId()
        {
            if (messageInstanceId >= Int32.MaxValue)
            {
                messageInstanceId = 0;
            }
            return ++messageInstanceId;
        }
    }
}
