/*
 * Exposes a .NET Stream to COM code as an IStream. Reads, writes, seeks and size changes go
 * straight to the wrapped stream, and Commit flushes it. The counts COM asks for are written back
 * through the optional out pointers, which may be zero and are then skipped. Revert, Clone and
 * region locks throw NotSupportedException.
 */
namespace LANDETRO.Common.Utilities
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

    /// <summary>
    /// A .NET stream seen as a COM IStream. Disposing it leaves the wrapped stream open, so the
    /// caller can go on writing to it.
    /// </summary>
    public class ManagedIStream : IStream, IDisposable
    {
        private Stream stream;

        public ManagedIStream(Stream s)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }

            stream = s;
        }

        /// <summary>
        /// Keeps reading until cb bytes arrive or the stream ends, so a short count in pcbRead
        /// means end of stream rather than a partial read.
        /// </summary>
        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int total = 0;
            while (total < cb)
            {
                int read = stream.Read(pv, total, cb - total);
                if (read == 0)
                {
                    break;
                }

                total += read;
            }

            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbRead, total);
            }
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            // The whole count is reported as written, since Stream.Write either writes all of it
            // or throws.
            stream.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbWritten, cb);
            }
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // The IStream origins SET, CUR and END are 0, 1 and 2, the same values as SeekOrigin's
            // Begin, Current and End, so a cast is enough.
            long position = stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, position);
            }
        }

        public void SetSize(long libNewSize)
        {
            stream.SetLength(libNewSize);
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            // Copies in chunks of at most 64 KiB and stops at cb bytes or at end of stream. The
            // same total is reported as both read and written, because each chunk is written
            // whole.
            byte[] buffer = new byte[65536];
            long total = 0;
            while (total < cb)
            {
                int read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, cb - total));
                if (read == 0)
                {
                    break;
                }

                pstm.Write(buffer, read, IntPtr.Zero);
                total += read;
            }

            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt64(pcbRead, total);
            }

            if (pcbWritten != IntPtr.Zero)
            {
                Marshal.WriteInt64(pcbWritten, total);
            }
        }

        public void Commit(int grfCommitFlags)
        {
            stream.Flush();
        }

        public void Revert()
        {
            throw new NotSupportedException();
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new NotSupportedException();
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new NotSupportedException();
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new STATSTG();
            // STGTY_STREAM
            pstatstg.type = 2;
            pstatstg.cbSize = stream.Length;
            // Sets grfMode to read-write (2) when the stream can both read and write, to
            // write-only (1) when it only writes, and to read (0) otherwise.
            pstatstg.grfMode = stream.CanWrite ? (stream.CanRead ? 2 : 1) : 0;
        }

        public void Clone(out IStream ppstm)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only drops the reference; the wrapped stream is neither flushed nor closed.
        /// </summary>
        public void Dispose()
        {
            stream = null;
        }
    }
}
