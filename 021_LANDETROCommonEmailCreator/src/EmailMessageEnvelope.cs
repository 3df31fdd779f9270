/*
 * Serializable SMTP envelope: one sender and an ordered list of recipients.
 * EmailMessage.WriteMessageToFile writes these as the MAIL FROM and RCPT TO lines.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.Common.EmailCreator
{
    [Serializable]
    public class EmailMessageEnvelope
    {
        protected string messageSender = string.Empty;
        /// <summary>
        /// Starts with room for five recipients and grows as needed. Duplicates are kept.
        /// </summary>
        protected List<string> mailRecipients = new List<string>(5);

        public EmailMessageEnvelope()
        { }

        public void AddRecipient(string recipient)
        {
            this.mailRecipients.Add(recipient);
        }

        public void ClearRecipients()
        {
            this.mailRecipients.Clear();
        }

        public void RemoveRecipient(string recipient)
        {
            // Removes only the first matching recipient, if there is one.
            this.mailRecipients.Remove(recipient);
        }

        public void RemoveRecipient(int index)
        {
            this.mailRecipients.RemoveAt(index);
        }

        public string Sender
        {
            get
            {
                return this.messageSender;
            }
            set
            {
                this.messageSender = value;
            }
        }

        /// <summary>
        /// Returns a new array on each read, so changing the array does not change the envelope.
        /// </summary>
        public string[] Recipients
        {
            get
            {
                return this.mailRecipients.ToArray();
            }
        }
    }
}
