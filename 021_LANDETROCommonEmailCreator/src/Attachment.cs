/*
 * Builds one attachment part on a MIME message and gives callers a .NET stream that writes into
 * it. The constructor adds the part, takes the part's COM data stream and wraps it in a
 * StreamOnIStream. When compressed is set, the first constructor also wraps that in an
 * InflaterOutputStream. Byte writes go through this chain until Flush closes and drops it. The
 * indexer reads and sets the part's headers directly on the COM entity. Dispose releases the COM
 * part.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using LANDETRO.Common.Utilities;

namespace LANDETRO.Common.EmailCreator
{
    using LANDETRO.MimeCOM;
    using IStream = System.Runtime.InteropServices.ComTypes.IStream;

    internal class Attachment : IDisposable
    {
        /// <summary>
        /// COM data stream of the attachment part, as returned by GetData.
        /// </summary>
        IStream bodyStream;
        IMimeEntity bodyPart = null;
        bool bodyCompressed;
        /// <summary>
        /// Stream that Write targets. It is null once Flush or Dispose has run.
        /// </summary>
        Stream attachmentStream;

        internal Attachment(IMimeMessage msg, string sContentType, string sFileName, bool compressed)
        {
            bodyPart = msg.AddAttachment(sContentType, sFileName, false);
            bodyStream = (IStream)bodyPart.GetData();
            bodyCompressed = compressed;

            // Adapts the COM IStream so that ordinary Stream.Write calls reach the part's data.
            StreamOnIStream str = new StreamOnIStream(bodyStream, false);
            if (bodyCompressed)
            {
                // With compression on, bytes pass through InflaterOutputStream before they reach
                // the part's stream.
                attachmentStream = new InflaterOutputStream(str, false);
            }
            else
            {
                attachmentStream = str;
            }
        }

        /// <summary>
        /// This overload always uses the content type application/octet-stream. Its stream is the
        /// bare StreamOnIStream whatever compressed is; the flag is only stored.
        /// </summary>
        internal Attachment(IMimeMessage msg, string sFileName, bool compressed)
        {
            bodyPart = msg.AddAttachment("application/octet-stream", sFileName, false);
            bodyStream = (IStream)bodyPart.GetData();
            attachmentStream = new StreamOnIStream(bodyStream, false);
            bodyCompressed = compressed;
            
        }

        internal void Write(string sData)
        {

            throw new NotImplementedException("Non-binary data is not supported");
        }

        internal void Write(string sData, bool bWriteLine)
        {
            throw new NotImplementedException("Non-binary data is not supported");
        }

        internal void Write(byte[] byData)
        {
            // Works only before Flush, because Flush sets attachmentStream to null. A null byData
            // throws.
            attachmentStream.Write(byData, 0, byData.Length);
        }

        /// <summary>
        /// Flushes, closes and drops the stream, which ends writing for this attachment. A second
        /// call does nothing because the field is then null.
        /// </summary>
        internal void Flush()
        {
            if (attachmentStream != null)
            {
                attachmentStream.Flush();
                attachmentStream.Close();
                attachmentStream.Dispose();
                attachmentStream = null;
            }
        }

        internal string this[string sHeader]
        {
            get
            {
                // Takes the first header field returned for the name and answers an empty string
                // when that entry is null.
                IHeaderField header = bodyPart.GetHeader(sHeader)[0];
                if (header != null)
                {
                    return header.Value;
                }
                return string.Empty;
            }
            set
            {
                bodyPart.SetHeader(sHeader, value);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Closes the stream only if Flush has not already done so, then releases the COM part once
        /// and clears the field.
        /// </summary>
        public void Dispose()
        {
            if (attachmentStream != null)
            {
                attachmentStream.Close();
            }
            attachmentStream = null;
            if (bodyPart != null)
            {
                if (Marshal.IsComObject(bodyPart)) Marshal.ReleaseComObject(bodyPart);
            }
            bodyPart = null;
        }

        #endregion
    }
}
