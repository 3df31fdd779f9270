/*
 * Exposes a COM IStream to .NET code as a Stream. Every operation goes through Current, which
 * throws ObjectDisposedException once the wrapper is disposed. Counts and positions come back
 * through small unmanaged buffers that are allocated per call and freed in finally blocks. Reads
 * and writes that don't start at offset 0 are staged in a separate array, because IStream works
 * from the start of an array.
 */
namespace LANDETRO.Common.Utilities
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

    /// <summary>
    /// A COM IStream seen as a .NET stream. Flush commits the COM stream; when the wrapper owns the
    /// COM stream, closing it releases the COM object as well.
    /// </summary>
    public class StreamOnIStream : Stream
    {
        private IStream stream;
        private readonly bool ownsStream;

        public StreamOnIStream(IStream s, bool ownsStream)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }

            stream = s;
            this.ownsStream = ownsStream;
        }

        /// <summary>
        /// All three capabilities are claimed while the wrapper is open and none after disposal;
        /// the COM stream itself is never asked.
        /// </summary>
        public override bool CanRead
        {
            get { return stream != null; }
        }

        public override bool CanSeek
        {
            get { return stream != null; }
        }

        public override bool CanWrite
        {
            get { return stream != null; }
        }

        public override long Length
        {
            get
            {
                STATSTG stat;
                // Flag 1 is STATFLAG_NONAME: only the size is wanted, so no name string is
                // allocated.
                Current.Stat(out stat, 1);
                return stat.cbSize;
            }
        }

        public override long Position
        {
            // Seeking 0 from the current place returns the position without moving it.
            get { return Seek(0, SeekOrigin.Current); }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // An offset read fills a temporary array from index 0, then copies the n bytes
            // actually read into place. For example, offset 10 with count 4 fills a 4-byte array,
            // then copies it to buffer[10..13].
            byte[] data = offset == 0 ? buffer : new byte[count];
            // IStream reports the byte count through a pointer, so the count needs a small
            // unmanaged buffer.
            IntPtr read = Marshal.AllocHGlobal(sizeof(int));
            try
            {
                Current.Read(data, count, read);
                int n = Marshal.ReadInt32(read);
                if (offset != 0)
                {
                    Buffer.BlockCopy(data, 0, buffer, offset, n);
                }

                return n;
            }
            finally
            {
                Marshal.FreeHGlobal(read);
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] data = buffer;
            if (offset != 0)
            {
                data = new byte[count];
                Buffer.BlockCopy(buffer, offset, data, 0, count);
            }

            Current.Write(data, count, IntPtr.Zero);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            IntPtr position = Marshal.AllocHGlobal(sizeof(long));
            try
            {
                Current.Seek(offset, (int)origin, position);
                return Marshal.ReadInt64(position);
            }
            finally
            {
                Marshal.FreeHGlobal(position);
            }
        }

        public override void SetLength(long value)
        {
            Current.SetSize(value);
        }

        public override void Flush()
        {
            // Commit flag 0 is STGC_DEFAULT.
            Current.Commit(0);
        }

        protected override void Dispose(bool disposing)
        {
            // Only an owned runtime-callable wrapper is released. A managed IStream, such as a
            // ManagedIStream passed in, is not a COM object and is just dropped.
            if (stream != null && ownsStream && Marshal.IsComObject(stream))
            {
                Marshal.ReleaseComObject(stream);
            }

            stream = null;
            base.Dispose(disposing);
        }

        private IStream Current
        {
            get
            {
                if (stream == null)
                {
                    throw new ObjectDisposedException("StreamOnIStream");
                }

                return stream;
            }
        }
    }
}
