/*
 * Public handle for one email message that callers use directly. The constructors fetch the shared
 * EmailMessagingSubsystem from EmailCreatorService and register a new message under an id. Every
 * member forwards that id to the subsystem, which holds the real message. Typical order: write raw
 * content, Flush, set the bodies and headers, add attachments, Submit, then Dispose to free the
 * id.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.Common.EmailCreator
{
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Needs a major refactor to implement IDisposable correctly.")]
    public class EmailMessageObject : IDisposable
    {
        /// <summary>
        /// Id of this message in the subsystem's instance table.
        /// </summary>
        protected int messageInstanceId;
        private EmailMessagingSubsystem messagingSubSystem;

        public string HTMLBody
        {
            get
            {
                return messagingSubSystem.GetHtmlBody(messageInstanceId);
            }
            set
            {
                messagingSubSystem.SetHtmlBody(messageInstanceId, value);
            }
        }

        public string TextBody
        {
            get
            {
                return messagingSubSystem.GetTextBody(messageInstanceId);
            }
            set
            {
                messagingSubSystem.SetTextBody(messageInstanceId, value);
            }
        }

        public string this[string header]
        {
            get
            {
                return messagingSubSystem.GetHeader(messageInstanceId, header);
            }
            set
            {
                messagingSubSystem.SetHeader(messageInstanceId, header, value);
            }
        }

        /// <summary>
        /// Equivalent to the other constructor with compressed set to false.
        /// </summary>
        public EmailMessageObject(string tenantName)
        {
            messagingSubSystem = EmailCreatorService.Instance().GetMessaging();
            messageInstanceId = messagingSubSystem.CreateMessage(false, tenantName);
        }

        public EmailMessageObject(bool compressed, string tenantName)
        {
            messagingSubSystem = EmailCreatorService.Instance().GetMessaging();
            messageInstanceId = messagingSubSystem.CreateMessage(compressed, tenantName);
        }

        /// <summary>
        /// Adds the body parts and writes the message into the tenant's pickup folder using the
        /// envelope's addresses.
        /// </summary>
        public void Submit(EmailMessageEnvelope envelope)
        {
            messagingSubSystem.Submit(messageInstanceId, envelope);
        }

        public void Write(string data, bool writeLine)
        {
            messagingSubSystem.Write(messageInstanceId, data, writeLine);
        }

        public void Write(byte[] byData)
        {
            messagingSubSystem.Write(messageInstanceId, byData);
        }


        /// <summary>
        /// Loads any buffered raw content into the message. This must come before Submit for that
        /// content to be included.
        /// </summary>
        public void Flush()
        {
            messagingSubSystem.Flush(messageInstanceId);
        }


        /// <summary>
        /// The attachment gets its own id, bound to this message, and must be flushed and disposed
        /// separately.
        /// </summary>
        public AttachmentObject AddAttachment(string contentType, string fileName)
        {
            return new AttachmentObject(messagingSubSystem, messageInstanceId, contentType, fileName, false);
        }

        public AttachmentObject AddAttachment(string contentType, string fileName, bool compressed)
        {
            return new AttachmentObject(messagingSubSystem, messageInstanceId, contentType, fileName, compressed);
        }

        #region IDisposable Members

        /// <summary>
        /// Removes the id from the subsystem. After this, no other member should be called.
        /// </summary>
        public void Dispose()
        {
            messagingSubSystem.FreeInstance(messageInstanceId);
        }

        #endregion
    }
}
