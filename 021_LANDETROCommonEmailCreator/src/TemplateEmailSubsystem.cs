using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Xml;

namespace LANDETRO.Common.EmailCreator
{
    /// <summary>
    /// Provides the API calls for template e-mails: a <see cref="TemplateEmailObject"/> and its
    /// attachments hold only instance ids into this subsystem, messages and attachments sharing one
    /// id space, as in <see cref="EmailMessagingSubsystem"/>.
    /// </summary>
    public class TemplateEmailSubsystem : MarshalByRefObject, IAttManage
    {
        #region Fields
        protected EmailCreatorService notificationServiceHost;

        private Hashtable messageInstances = new Hashtable();

        protected int messageInstanceId;

        /// <summary>
        /// The writer lock guards changes to the table; calls on an existing instance take a reader lock.
        /// </summary>
        protected ReaderWriterLock _lock = new ReaderWriterLock();
        #endregion

        internal TemplateEmailSubsystem(EmailCreatorService host)
        {
            notificationServiceHost = host;
        }

        #region Notification commands
        public int CreateNotification(string templateUrl, string tenantName)
        {
            int currentId = 0;
            try
            {
                _lock.AcquireWriterLock(-1);
                if (messageInstanceId >= Int32.MaxValue)
                {
                    messageInstanceId = 0;
                }
                currentId = ++messageInstanceId;
                TemplateEmailMessage aMessage = new TemplateEmailMessage(templateUrl, notificationServiceHost, tenantName);
                messageInstances[currentId] = aMessage;
            }
            finally
            {
                _lock.ReleaseWriterLock();
            }
            return currentId;
        }

        public string GetHeader(int instanceId, string header)
        {
            string result = string.Empty;
            try
            {
                _lock.AcquireReaderLock(-1);
                result = ((TemplateEmailMessage)messageInstances[instanceId])[header];
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
            return result;
        }

        public void SetHeader(int instanceId, string header, string value)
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

        public void FreeInstance(int instanceId)
        {
            try
            {
                _lock.AcquireWriterLock(-1);
                messageInstances.Remove(instanceId);
            }
            finally
            {
                _lock.ReleaseWriterLock();
            }
        }
        #endregion Notification commands

        #region Attachment commands
        public int AddAttachment(int instanceId, string contentType, string fileName, bool compressed)
        {
            int currentId = 0;
            try
            {
                _lock.AcquireWriterLock(-1);
                if (messageInstanceId >= Int32.MaxValue)
                {
                    messageInstanceId = 0;
                }
                currentId = ++messageInstanceId;
                Attachment anAttachment = new Attachment(((TemplateEmailMessage)messageInstances[instanceId]).msg, contentType, fileName, compressed);
                messageInstances[currentId] = anAttachment;
            }
            finally
            {
                _lock.ReleaseWriterLock();
            }
            return currentId;
        }

        public string GetAttHeader(int instanceId, string sHeader)
        {
            string result = string.Empty;
            try
            {
                _lock.AcquireReaderLock(-1);
                result = ((Attachment)messageInstances[instanceId])[sHeader];
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
            return result;
        }

        public void SetAttHeader(int instanceId, string header, string value)
        {
            try
            {
                _lock.AcquireReaderLock(-1);
                ((Attachment)messageInstances[instanceId])[header] = value;
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }

        public void Flush(int instanceId)
        {
            try
            {
                _lock.AcquireReaderLock(-1);
                ((Attachment)messageInstances[instanceId]).Flush();
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }

        public void Write(int instanceId, string data)
        {
            Write(instanceId, data, true);
        }

        public void Write(int instanceId, string data, bool writeLine)
        {
            try
            {
                _lock.AcquireReaderLock(-1);
                ((Attachment)messageInstances[instanceId]).Write(data, writeLine);
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }

        public void Write(int instanceId, byte[] data)
        {
            try
            {
                _lock.AcquireReaderLock(-1);
                ((Attachment)messageInstances[instanceId]).Write(data);
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }
        #endregion Attachment commands
    }
}
