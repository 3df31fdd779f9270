using System;
using System.Runtime.InteropServices;

namespace Updater
{
    /// <summary>
    ///     Update details
    /// </summary>
    public class UpdateEntry
    {
        /// <summary>
        /// Product name
        /// </summary>
        public string productName;

        /// <summary>
        /// Section id
        /// </summary>
        public string sectionID;

        /// <summary>
        /// Update name
        /// </summary>
        public string name;

        /// <summary>
        /// Patch number
        /// </summary>
        public int patchNumber;

        /// <summary>
        /// Update patch file name
        /// </summary>
        public string fileName;

        /// <summary>
        /// Update publish/create date
        /// </summary>
        public DateTime date;

        /// <summary>
        /// Update size in bytes
        /// </summary>
        public int updateSize;

        /// <summary>
        /// Patch description
        /// </summary>
        public string description;

        /// <summary>
        /// Update package checksum
        /// </summary>
        public string checksum;

        /// <summary>
        /// Status of update
        /// </summary>
        public UpdateStatus updateStatus;

        /// <summary>
        /// Result information
        /// </summary>
        public string updateInfo;
    }

    /// <summary>
    ///     This class introduce native structures and convert functions
    /// </summary>
    internal static class UpdateEntryMarshal
    {
        /// <summary>
        ///     Matching native struct
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct NativeUpdateEntry
        {
            /// <summary>
            /// Field order and types must match the native struct exactly, since entries are read
            /// and written by offset with Marshal.SizeOf as the stride.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)] public string productName;
            [MarshalAs(UnmanagedType.LPWStr)] public string sectionID;
            [MarshalAs(UnmanagedType.LPWStr)] public string name;
            public Int32 patchNumber;
            [MarshalAs(UnmanagedType.LPWStr)] public string fileName;
            /// <summary>
            /// Seconds since 1970-01-01 UTC; converted to and from DateTime by FromUnixTime and
            /// ToUnixTime.
            /// </summary>
            public Int64 date;
            public Int32 updateSize;
            [MarshalAs(UnmanagedType.LPWStr)] public string description;
            [MarshalAs(UnmanagedType.LPWStr)] public string checksum;
            public UpdateStatus updateStatus;
            [MarshalAs(UnmanagedType.LPWStr)] public string updateInfo;
        }

        /// <summary>
        ///     Converts and gets managed list of native array
        /// </summary>
        /// <param name="p">Pointer to array start</param>
        /// <param name="count">Amount of entries</param>
        /// <returns>Converted managed array of UpdateEntry</returns>
        public static UpdateEntry[] FromNativeUpdatesList(IntPtr p, int count)
        {
            // Stride between array elements, so entry i sits at p + size*i.
            var size = Marshal.SizeOf(typeof (NativeUpdateEntry));
            var result = new UpdateEntry[count];

            // A count of zero yields an empty array without reading p.
            for (var i = 0; i < count; ++i)
            {
                var nativeEntry = (NativeUpdateEntry) Marshal.PtrToStructure(new IntPtr(p.ToInt64() + size*i),
                    typeof (NativeUpdateEntry));

                // Strings are copied into managed strings here, so the result stays valid after
                // the native buffer is freed.
                result[i] = new UpdateEntry
                {
                    productName = nativeEntry.productName,
                    sectionID = nativeEntry.sectionID,
                    name = nativeEntry.name,
                    patchNumber = nativeEntry.patchNumber,
                    fileName = nativeEntry.fileName,
                    date = FromUnixTime(nativeEntry.date),
                    updateSize = nativeEntry.updateSize,
                    description = nativeEntry.description,
                    checksum = nativeEntry.checksum,
                    updateStatus = nativeEntry.updateStatus,
                    updateInfo = nativeEntry.updateInfo
                };
            }

            return result;
        }

        /// <summary>
        ///     Converts managed array to native and allocates memory
        /// </summary>
        /// <param name="updates">Manged Updates Array</param>
        /// <returns>Pointer to native array</returns>
        public static IntPtr ToNativeUpdatesList(UpdateEntry[] updates)
        {
            var size = Marshal.SizeOf(typeof (NativeUpdateEntry));
            // The caller owns this block; nothing in this class releases it with FreeHGlobal.
            var p = Marshal.AllocHGlobal(size*updates.Length);

            for (var i = 0; i < updates.Length; ++i)
            {
                var update = updates[i];
                var nativeEntry = new NativeUpdateEntry
                {
                    productName = update.productName,
                    sectionID = update.sectionID,
                    name = update.name,
                    patchNumber = update.patchNumber,
                    fileName = update.fileName,
                    date = ToUnixTime(update.date),
                    updateSize = update.updateSize,
                    description = update.description,
                    checksum = update.checksum,
                    updateStatus = update.updateStatus,
                    updateInfo = update.updateInfo
                };

                // fDeleteOld is false because the block is freshly allocated and holds no earlier
                // strings to free. Each LPWStr field gets its own native string allocation.
                Marshal.StructureToPtr(nativeEntry, new IntPtr(p.ToInt64() + size*i), false);
            }

            return p;
        }

        /// <summary>
        ///     Convert long from native DLL to DateTime
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static DateTime FromUnixTime(long time)
        {
            // Example: 86400 becomes 1970-01-02 00:00 UTC before being shifted to local time.
            var basePoint = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return basePoint.AddSeconds(time).ToLocalTime();
        }

        /// <summary>
        ///     Converts DateTime to long for native DLL
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static long ToUnixTime(DateTime time)
        {
            var basePoint = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // A Local time is converted to UTC first; an Unspecified time is subtracted as if it
            // were UTC. Fractional seconds are rounded by Convert.ToInt64.
            var utcTime = time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : time;
            return Convert.ToInt64((utcTime - basePoint).TotalSeconds);
        }
    }
}
