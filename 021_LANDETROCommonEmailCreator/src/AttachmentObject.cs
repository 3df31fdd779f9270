/*
 * Public handle for one attachment of a message. The constructor asks the IAttManage subsystem to
 * create the attachment and keeps the id it returns. Every later call forwards that id to the
 * subsystem, which does the real work. Callers write data, set headers, call Flush to end writing,
 * and finally Dispose to free the id.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.Common.EmailCreator
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Needs a major refactor to decrease class coupling.")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Needs a major refactor to implement IDisposable correctly.")]
    public class AttachmentObject : IDisposable
    {
        /// <summary>
        /// Despite the name, this holds the attachment's own id from AddAttachment, not the id of
        /// the parent message.
        /// </summary>
        protected int messageInstanceId;

        /// <summary>
        /// Attachment manager
        /// </summary>
        protected IAttManage attSubsystem;

        /// <summary>
        /// iMsgInstance is the id of the parent message. The subsystem uses it to find that
        /// message's MIME object.
        /// </summary>
        internal AttachmentObject(IAttManage attSubsystem, int iMsgInstance, string sContentType, string sFileName, bool compressed)
        {
            this.attSubsystem = attSubsystem;
            messageInstanceId = attSubsystem.AddAttachment(iMsgInstance, sContentType, sFileName, compressed);
        }

        public void Write(string data)
        {
            attSubsystem.Write(messageInstanceId, data);
        }

        public void Write(string data, bool writeLine)
        {
            attSubsystem.Write(messageInstanceId, data, writeLine);
        }

        public void Write(byte[] byData)
        {
            attSubsystem.Write(messageInstanceId, byData);
        }

        /// <summary>
        /// Ends writing for this attachment. After this, the subsystem's attachment no longer has a
        /// stream to write to.
        /// </summary>
        public void Flush()
        {
            attSubsystem.Flush(messageInstanceId);
        }

        public string this[string header]
        {
            get
            {
                return attSubsystem.GetAttHeader(messageInstanceId, header);
            }
            set
            {
                attSubsystem.SetAttHeader(messageInstanceId, header, value);
            }
        }

        #region IDisposable Members

        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Needs a major refactor to implement IDisposable correctly.")]
        public void Dispose()
        {
            // Frees the id in the subsystem. After this, no other member of this object should be
            // called.
            attSubsystem.FreeInstance(messageInstanceId);
        }

        #endregion

    }
}
