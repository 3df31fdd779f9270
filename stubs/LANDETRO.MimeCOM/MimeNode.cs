// Stands in for the MIME entity objects of the native MIME library (mimecom.dll); MimeKit parses,
// encodes and writes the parts.
namespace LANDETRO.MimeCOM
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using LANDETRO.Common.Utilities;
    using MimeKit;

    /// <summary>
    /// A part kept as its header list and either its children or its decoded data; it becomes a
    /// MimeKit entity when the message is written, so a content type set at any time decides the
    /// kind of part.
    /// </summary>
    public class MimeNode : IMimeEntity
    {
        internal HeaderList headers = new HeaderList();
        internal List<MimeNode> children = new List<MimeNode>();
        internal MemoryStream data = new MemoryStream();

        public IHeaderFieldCollection GetHeader(string name)
        {
            return new HeaderFields(headers.Where(h => string.Equals(h.Field, name, StringComparison.OrdinalIgnoreCase)).ToList());
        }

        public void SetHeader(string name, string value)
        {
            headers[name] = value ?? string.Empty;
        }

        public IMimeEntity AddBodyPart(string contentType)
        {
            MimeNode part = new MimeNode();
            part.SetHeader("Content-Type", contentType);
            children.Add(part);
            return part;
        }

        public object GetData()
        {
            data.Position = 0;
            return new ManagedIStream(data);
        }

        public bool IsMultipart
        {
            get { return ParsedContentType.IsMimeType("multipart", "*"); }
        }

        public IMimeEntityCollection Children
        {
            get { return new MimeNodes(children); }
        }

        public string FileName
        {
            get
            {
                ContentDisposition disposition;
                string value = headers[HeaderId.ContentDisposition];
                if (value != null && ContentDisposition.TryParse(value, out disposition) && !string.IsNullOrEmpty(disposition.FileName))
                {
                    return disposition.FileName;
                }

                return ParsedContentType.Name;
            }
        }

        public string ContentType
        {
            get { return ParsedContentType.MimeType; }
        }

        private ContentType ParsedContentType
        {
            get
            {
                ContentType type;
                string value = headers[HeaderId.ContentType];
                if (value == null || !MimeKit.ContentType.TryParse(value, out type))
                {
                    type = new ContentType("text", "plain");
                }

                return type;
            }
        }

        /// <summary>
        /// The MimeKit entity for this part and its children.
        /// </summary>
        internal MimeEntity ToEntity()
        {
            ContentType type = ParsedContentType;
            MimeEntity entity;
            if (IsMultipart)
            {
                Multipart multipart = new Multipart(type.MediaSubtype);
                foreach (MimeNode child in children)
                {
                    multipart.Add(child.ToEntity());
                }

                entity = multipart;
            }
            else
            {
                MimePart part = new MimePart(type.MediaType, type.MediaSubtype);
                part.Content = new MimeContent(new MemoryStream(data.ToArray()));
                entity = part;
            }

            foreach (Parameter parameter in type.Parameters)
            {
                entity.ContentType.Parameters[parameter.Name] = parameter.Value;
            }

            foreach (Header header in headers)
            {
                if (header.Id != HeaderId.ContentType)
                {
                    entity.Headers.Add(header.Clone());
                }
            }

            return entity;
        }

        /// <summary>
        /// Takes over the headers and content of a parsed MimeKit entity.
        /// </summary>
        internal void FromEntity(MimeEntity entity)
        {
            headers.Clear();
            children.Clear();
            data = new MemoryStream();
            foreach (Header header in entity.Headers)
            {
                headers.Add(header.Clone());
            }

            Multipart multipart = entity as Multipart;
            MimePart part = entity as MimePart;
            MessagePart message = entity as MessagePart;
            if (multipart != null)
            {
                foreach (MimeEntity child in multipart)
                {
                    MimeNode node = new MimeNode();
                    node.FromEntity(child);
                    children.Add(node);
                }
            }
            else if (part != null && part.Content != null)
            {
                part.Content.DecodeTo(data);
            }
            else if (message != null && message.Message != null)
            {
                message.Message.WriteTo(data);
            }
        }

        private class HeaderFields : IHeaderFieldCollection
        {
            private readonly List<Header> fields;

            internal HeaderFields(List<Header> fields)
            {
                this.fields = fields;
            }

            public IHeaderField this[int index]
            {
                get { return index >= 0 && index < fields.Count ? new HeaderField(fields[index]) : null; }
            }
        }

        private class HeaderField : IHeaderField
        {
            private readonly Header header;

            internal HeaderField(Header header)
            {
                this.header = header;
            }

            public string Value
            {
                get { return header.Value.Trim(); }
            }
        }

        private class MimeNodes : IMimeEntityCollection
        {
            private readonly List<MimeNode> nodes;

            internal MimeNodes(List<MimeNode> nodes)
            {
                this.nodes = nodes;
            }

            public int Length
            {
                get { return nodes.Count; }
            }

            public IMimeEntity this[int index]
            {
                get { return nodes[index]; }
            }

            public IEnumerator GetEnumerator()
            {
                return nodes.GetEnumerator();
            }
        }
    }
}
