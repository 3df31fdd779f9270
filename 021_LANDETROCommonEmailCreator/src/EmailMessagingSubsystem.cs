/*
 * Keeps live messages and attachments in one table keyed by integer ids and runs each call against
 * the instance an id names. The public handle objects hold only these ids. Creating and freeing
 * instances takes the writer lock, while operations on an existing instance take the reader lock.
 * Messages and attachments draw ids from one counter. Flush and byte Write therefore check the
 * stored type to decide which class to call. An unknown id yields null from the table, and the
 * call then throws.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Collections;
using System.Threading;

namespace LANDETRO.Common.EmailCreator
{
    /// <summary>
    /// Provides the API calls to the object model.
    /// Creation of an object is done by the public object.
    /// Deletion of the object should be done by the public object.
    /// After a delete, none of the public object's methods should be called.
    /// 
    /// NOTE: This object is running in a appdomain and is called by atransparent
    /// proxy when used from other appdomains or processes.
    /// </summary>
    public class EmailMessagingSubsystem : MarshalByRefObject, IAttManage
    {
        #region Fields
        /// <summary>
        /// The emailcreator instance
        /// </summary>
        protected EmailCreatorService notificationServiceHost;
        /// <summary>
        /// Maps each id to either an EmailMessage or an Attachment.
        /// </summary>
        protected Hashtable messageInstances = new Hashtable();

        /// <summary>
        /// Last id handed out, shared by messages and attachments.
        /// </summary>
        protected int messageInstanceId;

        /// <summary>
        /// -1 is passed on every acquire, which means wait without a timeout.
        /// </summary>
        protected ReaderWriterLock _lock = new ReaderWriterLock();
        #endregion

        internal EmailMessagingSubsystem(EmailCreatorService host)
        {
            notificationServiceHost = host;
        }

        #region Message commands
        public string GetHeader(int instanceId, string header)
        {
            string result = string.Empty;
            try
            {
                _lock.AcquireReaderLock(-1);
                result = ((EmailMessage)messageInstances[instanceId])[header];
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
                ((EmailMessage)messageInstances[instanceId])[header] = value;
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Takes the next id from the shared counter and stores a new EmailMessage under it. If the
        /// EmailMessage constructor throws, the counter has still advanced but nothing is stored.
        /// </summary>
        public int CreateMessage(bool compressed, string tenantName)
        {
            int currentId = 0;
            try
            {
                _lock.AcquireWriterLock(-1);
                // Wraps the counter: at Int32.MaxValue it resets to 0, so the next id is 1.
                if (messageInstanceId >= Int32.MaxValue)
                {
                    messageInstanceId = 0;
                }
                currentId = ++messageInstanceId;
                EmailMessage aMessage = new EmailMessage(notificationServiceHost, compressed, tenantName);
                messageInstances[currentId] = aMessage;
            }
            finally
            {
                _lock.ReleaseWriterLock();
            }
            return currentId;
        }

        /// <summary>
        /// Removes only the table entry. Removing an unknown id does nothing.
        /// </summary>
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

        public void Submit(int instanceId, EmailMessageEnvelope envelope)
        {
            try
            {
                _lock.AcquireReaderLock(-1);
                ((EmailMessage)messageInstances[instanceId]).Submit(envelope);
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }

        public void SetHtmlBody(int instanceId, string body)
        {
            try
            {
                _lock.AcquireReaderLock(-1);
                ((EmailMessage)messageInstances[instanceId]).HTMLBody = body;
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }

        }

        public string GetHtmlBody(int instanceId)
        {
            string result = string.Empty;

            try
            {
                _lock.AcquireReaderLock(-1);
                result = ((EmailMessage)messageInstances[instanceId]).HTMLBody;
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }

            return result;
        }

        public string GetTextBody(int instanceId)
        {
            string result = string.Empty;

            try
            {
                _lock.AcquireReaderLock(-1);
                result = ((EmailMessage)messageInstances[instanceId]).TextBody;
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
            return result;
        }

        public void SetTextBody(int instanceId, string body)
        {
            try
            {
                _lock.AcquireReaderLock(-1);
                ((EmailMessage)messageInstances[instanceId]).TextBody = body;
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }

        #endregion Message commands

        #region Attachment commands
        /// <summary>
        /// Looks up the parent message by instanceId, builds an Attachment on its MIME object, and
        /// stores it under a new id from the same counter.
        /// </summary>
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
                Attachment anAttachment = new Attachment(((EmailMessage)messageInstances[instanceId]).msg, contentType, fileName, compressed);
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

        /// <summary>
        /// The id may name either an attachment or a message, so the type check picks which Flush
        /// to call.
        /// </summary>
        public void Flush(int instanceId)
        {
            try
            {
                _lock.AcquireReaderLock(-1);
                Attachment anAttachment = messageInstances[instanceId] as Attachment;
                if (anAttachment != null)
                {
                    anAttachment.Flush();
                }
                else
                {
                    ((EmailMessage)messageInstances[instanceId]).Flush();
                }
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Forwards with writeLine set to true, so CRLF is added when it is missing.
        /// </summary>
        public void Write(int instanceId, string data)
        {
            Write(instanceId, data, true);
        }

        public void Write(int instanceId, string data, bool writeLine)
        {
            try
            {
                _lock.AcquireReaderLock(-1);
                ((EmailMessage)messageInstances[instanceId]).Write(data, writeLine);
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Like Flush, this sends the bytes to an Attachment when the id names one, and otherwise
        /// to the EmailMessage.
        /// </summary>
        public void Write(int instanceId, byte[] data)
        {
            try
            {
                _lock.AcquireReaderLock(-1);
                Attachment anAttachment = messageInstances[instanceId] as Attachment;
                if (anAttachment != null)
                {
                    anAttachment.Write(data);
                }
                else
                {
                    ((EmailMessage)messageInstances[instanceId]).Write(data);
                }
            }
            finally
            {
                _lock.ReleaseReaderLock();
            }
        }

        #endregion Attachment commands
    }
}
