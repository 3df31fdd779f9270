namespace LANDETRO.Common.Utilities
{
    using System;
    using System.IO;
    using System.IO.Compression;

    /// <summary>
    /// A write-only stream that takes deflate-compressed bytes (zlib-wrapped or raw) and writes
    /// them inflated to the underlying stream. The compressed data is inflated when the stream is
    /// flushed or closed, so a flush ends the compressed input written so far.
    /// </summary>
    public class InflaterOutputStream : Stream
    {
        private Stream underlying;
        private readonly bool ownsStream;
        private MemoryStream pending = new MemoryStream();

        public InflaterOutputStream(Stream s, bool ownsStream)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }

            underlying = s;
            this.ownsStream = ownsStream;
        }

        /// <summary>
        /// The stream that receives the inflated bytes.
        /// </summary>
        public Stream UnderlyingStream
        {
            get { return underlying; }
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return pending != null; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (pending == null)
            {
                throw new ObjectDisposedException("InflaterOutputStream");
            }

            pending.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            if (pending == null || pending.Length == 0)
            {
                return;
            }

            byte[] data = pending.ToArray();
            pending.SetLength(0);
            // A zlib header (RFC 1950) is two bytes: CM 8 in the low nibble and a check making the
            // pair a multiple of 31; the raw deflate data follows it.
            int start = data.Length >= 2 && (data[0] & 0x0F) == 8 && ((data[0] << 8) | data[1]) % 31 == 0 ? 2 : 0;
            using (DeflateStream inflater = new DeflateStream(new MemoryStream(data, start, data.Length - start), CompressionMode.Decompress))
            {
                inflater.CopyTo(underlying);
            }

            underlying.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && pending != null)
            {
                try
                {
                    Flush();
                }
                finally
                {
                    pending = null;
                    if (ownsStream)
                    {
                        underlying.Dispose();
                    }
                }
            }

            base.Dispose(disposing);
        }
    }
}
