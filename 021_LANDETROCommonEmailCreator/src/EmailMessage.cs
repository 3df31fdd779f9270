/*
 * Holds one outgoing MIME message from creation to submission. Raw message content can be streamed
 * in with Write or WriteLine, which buffer it in a temp file that deletes itself on close. Flush
 * rewinds that file and loads it into the COM message. Submit then adds the HTML and plain-text
 * bodies as UTF-8 quoted-printable parts of a multipart/alternative part. It writes the result
 * into a tenant pickup folder as an SMTP-style file. Raw content must therefore be flushed before
 * Submit, or it is never loaded into the message.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using LANDETRO.Common.Utilities;

namespace LANDETRO.Common.EmailCreator
{
    using System.Diagnostics.CodeAnalysis;
    using LANDETRO.MimeCOM;
    using IStream = System.Runtime.InteropServices.ComTypes.IStream;

    internal class EmailMessage : IDisposable
    {
        // Fields
        internal LANDETRO.MimeCOM.IMimeMessage msg;
        /// <summary>
        /// Both bodies start empty, so Submit adds no body part for a body that was never set.
        /// </summary>
        string plainText = String.Empty;
        string htmlText = String.Empty;
        /// <summary>
        /// Temp-file buffer for raw content. It is created on the first write and closed and nulled
        /// by Flush.
        /// </summary>
        internal Stream messageStream;
        private EmailCreatorService notificationServiceHost;
        private bool bodyCompressed;

        // Properties
        internal string TextBody
        {
            get
            {
                return plainText;
            }
            set
            {
                plainText = value;
            }
        }

        internal string HTMLBody
        {
            get
            {
                return htmlText;
            }
            set
            {
                htmlText = value;
            }
        }

        internal string this[string Header]
        {
            get
            {
                // Returns the first header field for the name, or an empty string when that field
                // is null.
                LANDETRO.MimeCOM.IHeaderField field = ((LANDETRO.MimeCOM.IMimeEntity)msg).GetHeader(Header)[0];
                if (field != null)
                {
                    return field.Value;
                }
                return string.Empty;
            }
            set
            {
                ((LANDETRO.MimeCOM.IMimeEntity)msg).SetHeader(Header, value);
            }
        }

        internal string tenantName { get; set; }

        // Methods
        internal EmailMessage(EmailCreatorService host, bool compressed, string tenantName)
        {
            // Both checks wrap the argument error in an EmailCreatorException carrying a specific
            // EmailError.
            if (host == null)
            {
                throw new EmailCreatorException(EmailError.EmailCreatorNotInitialized, new ArgumentNullException("host", "host cannot be null!"));
            }
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new EmailCreatorException(EmailError.EmptyTenantId, new ArgumentException("tenantName cannot be empty!", "tenantName"));
            }
            notificationServiceHost = host;
            // The MIME message is created in the host's mimeContext, so it depends on that context
            // staying valid.
            msg = LANDETRO.MimeCOM.MIMEFactory.CreateMimeMessage(notificationServiceHost.mimeContext);
            msg.MimeFormatted = true;
            bodyCompressed = compressed;
            this.tenantName = tenantName;
        }

        /// <summary>
        /// Body parts are added only now, at submit time, so the bodies can be set at any point
        /// before this call. The file name is EmailCreatorService._sSkipMe plus a new GUID plus
        /// ".eml", placed in the folder GetFilePath chooses.
        /// </summary>
        internal void Submit(EmailMessageEnvelope env)
        {
            //add html and Text body
            if (htmlText.Length > 0 || plainText.Length > 0)
            {
                BodyExtractor bodyExt = new BodyExtractor(msg);
                // An existing multipart/alternative part is reused, so both bodies end up under
                // the same container.
                IMimeEntity alternativeMsg = bodyExt.FindPart("multipart/alternative");
                if (alternativeMsg == null)
                {
                    alternativeMsg = msg.AddAttachment("multipart/alternative", null, false);
                }
                if (htmlText.Length > 0)
                {
                    IMimeEntity htmlTextMsg = alternativeMsg.AddBodyPart("text/html; charset=\"utf-8\"");
                    // The part is marked quoted-printable, while the bytes written below are the
                    // raw UTF-8 text.
                    htmlTextMsg.SetHeader("Content-Transfer-Encoding", "quoted-printable");
                    IStream htmlTextStream = (IStream)htmlTextMsg.GetData();
                    Byte[] htmlBytes = System.Text.Encoding.UTF8.GetBytes(htmlText);
                    // IntPtr.Zero tells IStream.Write not to report the number of bytes written.
                    htmlTextStream.Write(htmlBytes, htmlBytes.Length, IntPtr.Zero);
                    // Commits the written data, then releases the COM stream right away rather
                    // than waiting for finalization.
                    htmlTextStream.Commit(0);
                    if (Marshal.IsComObject(htmlTextStream)) Marshal.ReleaseComObject(htmlTextStream);
                }

                if (plainText.Length > 0)
                {
                    IMimeEntity utfTextMsg = alternativeMsg.AddBodyPart("text/plain; charset=\"utf-8\"");
                    utfTextMsg.SetHeader("Content-Transfer-Encoding", "quoted-printable");
                    IStream utfTextStream = (IStream)utfTextMsg.GetData();
                    Byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
                    utfTextStream.Write(plainTextBytes, plainTextBytes.Length, IntPtr.Zero);

                    utfTextStream.Commit(0);
                    if (Marshal.IsComObject(utfTextStream)) Marshal.ReleaseComObject(utfTextStream);
                }
            }

            //copy file to pickup folder
            WriteMessageToFile(env, Path.Combine(GetFilePath(notificationServiceHost.GetPickupPath(tenantName), tenantName), EmailCreatorService._sSkipMe + Guid.NewGuid().ToString() + ".eml"));

        }

        /// <summary>
        /// Writes SMTP envelope lines, then the saved MIME message, then a blank line and a lone
        /// "." as terminator, all into one file.
        /// </summary>
        private void WriteMessageToFile(EmailMessageEnvelope env, string path)
        {
            using (StreamWriter fs = new StreamWriter(path))
            {
                fs.WriteLine("MAIL FROM: <{0}>", env.Sender.Trim('<', '>'));
                foreach (string recipient in env.Recipients)
                {
                    fs.WriteLine("RCPT TO: <{0}>", recipient.Trim('<', '>'));
                }
                fs.WriteLine("DATA");
                // The writer must flush its buffered text before Save writes straight to
                // BaseStream. Otherwise the envelope lines would land after the message body.
                fs.Flush();
                using (ManagedIStream nstream = new ManagedIStream(fs.BaseStream))
                {
                    msg.Save(nstream, true);
                }
                fs.Flush();
                fs.WriteLine("");
                fs.WriteLine(".");
                fs.Flush();
            }
        }

        /// <summary>
        /// Adds CRLF only when the text lacks it. For example, "abc" becomes "abc\r\n", while
        /// "abc\r\n" is left unchanged.
        /// </summary>
        internal void WriteLine(string data)
        {
            if (messageStream == null)
            {
                messageStream = CreateTempFile();
            }
            if (!data.EndsWith("\r\n", StringComparison.Ordinal))
            {
                data = data + "\r\n";
            }
            // Text is encoded with Encoding.Default, unlike the body parts, which Submit encodes
            // as UTF-8.
            byte[] bBuff = System.Text.Encoding.Default.GetBytes(data);
            messageStream.Write(bBuff, 0, bBuff.Length);
        }

        internal void Write(string data, bool bLine)
        {
            if (messageStream == null)
            {
                messageStream = CreateTempFile();
            }
            if (bLine && !data.EndsWith("\r\n", StringComparison.Ordinal))
            {
                data = data + "\r\n";
            }
            byte[] bBuff = System.Text.Encoding.Default.GetBytes(data);
            messageStream.Write(bBuff, 0, bBuff.Length);
        }

        /// <summary>
        /// The compression wrapper is chosen only when the buffer is created. If a text write comes
        /// first, later byte writes go to the bare temp file.
        /// </summary>
        internal void Write(byte[] byData)
        {
            if (messageStream == null)
            {
                Stream str = CreateTempFile();
                if (bodyCompressed)
                {
                    messageStream = new LANDETRO.Common.Utilities.InflaterOutputStream(str, true);
                }
                else
                {
                    messageStream = str;
                }
            }
            messageStream.Write(byData, 0, byData.Length);
        }

        /// <summary>
        /// Does nothing if nothing was written. Otherwise it loads everything buffered so far into
        /// the MIME message.
        /// </summary>
        internal void Flush()
        {
            if (messageStream != null)
            {
                messageStream.Flush();

                InflaterOutputStream infStr = messageStream as InflaterOutputStream;
                Stream outStream = null;
                if (infStr != null)
                {
                    // Loading reads the temp file underneath the wrapper, not the wrapper itself.
                    outStream = infStr.UnderlyingStream;
                }
                else
                {
                    outStream = messageStream;
                }
                // Writing left the position at the end, so the stream is rewound to let Load read
                // from the first byte.
                outStream.Seek(0, SeekOrigin.Begin);
                using (ManagedIStream s0 = new ManagedIStream(outStream))
                {
                    msg.Load(s0);
                }
                // Closing the temp file deletes it, because CreateTempFile opens it with
                // DeleteOnClose. A later write starts a fresh file.
                messageStream.Close();
                messageStream = null;
            }

        }

        /// <summary>
        /// Creates basePath if it is missing and picks its most recently created subfolder. If
        /// there is none, it makes a GUID-named one. If the chosen folder already holds
        /// MaxFileCount files, it makes a new GUID folder beside it. Example: with MaxFileCount 5
        /// and a newest folder holding 5 files, a new folder is returned. With 4 files, the same
        /// folder is returned.
        /// </summary>
        private string GetFilePath(string basePath, string pTenantName)
        {
            if (!Directory.Exists(basePath))
            {
                Directory.CreateDirectory(basePath);
            }
            DateTime time = DateTime.MinValue;
            string[] paths = Directory.GetDirectories(basePath);
            if (paths.Length != 0)
            {
                foreach (string path in paths)
                {
                    DateTime time2 = Directory.GetCreationTime(path);
                    if (time2 > time)
                    {
                        time = time2;
                        basePath = path;
                    }
                }
            }
            else
            {
                basePath = Path.Combine(basePath, Guid.NewGuid().ToString());
                Directory.CreateDirectory(basePath);
            }
            if (Directory.GetFiles(basePath).Length >= EmailCreatorSettings.MaxFileCount)
            {
                // The parent of the chosen subfolder is the original base path, so the new folder
                // is created as its sibling.
                basePath = Directory.GetParent(basePath).FullName;
                basePath = Path.Combine(basePath, Guid.NewGuid().ToString());
                Directory.CreateDirectory(basePath);
            }

            return basePath;
        }

        /// <summary>
        /// Opens a GUID-named file with a 64 KB buffer, exclusive access and DeleteOnClose.
        /// TempFolderPath must already exist, or the FileStream constructor throws.
        /// </summary>
        Stream CreateTempFile()
        {
            return new FileStream(Path.Combine(EmailCreatorSettings.TempFolderPath, Guid.NewGuid().ToString()), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 65536, FileOptions.DeleteOnClose);
        }

        #region IDisposable Members

        /// <summary>
        /// Releases the COM message and closes any open temp buffer, which deletes its file.
        /// </summary>
        public void Dispose()
        {
            if (Marshal.IsComObject(msg)) Marshal.ReleaseComObject(msg);
            if (messageStream != null)
            {
                messageStream.Close();
            }
        }

        #endregion
    }
}
