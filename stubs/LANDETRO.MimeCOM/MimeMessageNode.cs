// Stands in for the message objects of the native MIME library (mimecom.dll); MimeKit parses,
// encodes and writes the message.
namespace LANDETRO.MimeCOM
{
    using System;
    using System.Linq;
    using LANDETRO.Common.Utilities;
    using MimeKit;
    using IStream = System.Runtime.InteropServices.ComTypes.IStream;

    public class MimeMessageNode : MimeNode, IMimeMessage
    {
        public bool MimeFormatted { get; set; }

        public IMimeEntity AddAttachment(string contentType, string fileName, bool inline)
        {
            if (!string.Equals(ContentType, "multipart/mixed", StringComparison.OrdinalIgnoreCase))
            {
                if (children.Count > 0 || data.Length > 0 || headers.Contains(HeaderId.ContentType))
                {
                    // The message's own content and its Content-* headers move into the first part.
                    MimeNode body = new MimeNode();
                    foreach (Header header in headers.Where(h => h.Field.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)).ToList())
                    {
                        headers.Remove(header);
                        body.headers.Add(header);
                    }

                    body.children.AddRange(children);
                    body.data = data;
                    children.Clear();
                    data = new System.IO.MemoryStream();
                    children.Add(body);
                }

                SetHeader("Content-Type", "multipart/mixed");
            }

            MimeNode part = (MimeNode)AddBodyPart(contentType);
            if (!string.IsNullOrEmpty(fileName))
            {
                ContentDisposition disposition = new ContentDisposition(inline ? ContentDisposition.Inline : ContentDisposition.Attachment);
                disposition.FileName = fileName;
                part.headers.Add(new Header(HeaderId.ContentDisposition, disposition.ToString().Substring("Content-Disposition:".Length).Trim()));
            }

            return part;
        }

        public void Save(IStream stream, bool includeHeaders)
        {
            MimeEntity entity = ToEntity();
            if (MimeFormatted && !entity.Headers.Contains(HeaderId.MimeVersion))
            {
                entity.Headers.Insert(0, new Header(HeaderId.MimeVersion, "1.0"));
            }

            entity.Prepare(EncodingConstraint.SevenBit);
            FormatOptions options = FormatOptions.Default.Clone();
            options.NewLineFormat = NewLineFormat.Dos;
            using (StreamOnIStream target = new StreamOnIStream(stream, false))
            {
                entity.WriteTo(options, target, !includeHeaders);
                target.Flush();
            }
        }

        public void Load(IStream stream)
        {
            using (StreamOnIStream source = new StreamOnIStream(stream, false))
            {
                FromEntity(MimeEntity.Load(source));
            }
        }
    }
}
