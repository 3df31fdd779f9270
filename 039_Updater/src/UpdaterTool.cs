/*
 * Ties one native updater session to this object: constructing it starts the updater with a
 * progress callback, and disposing it stops the updater. Check, GetNewUpdates, Download and
 * Install each run one native call on a thread-pool task and turn a failing HRESULT into an
 * exception. Update lists cross as native arrays: incoming ones are copied to managed entries and
 * then freed, outgoing ones are built by UpdateEntryMarshal.ToNativeUpdatesList.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Updater
{
    /// <summary>
    ///     Main class for C# wrapper
    /// </summary>
    public class UpdaterTool : IDisposable
    {
        #region NATIVE API

        [DllImport("updaterapi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool StartUpdater(ProgressCallback func);

        [DllImport("updaterapi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void StopUpdater();

        [DllImport("updaterapi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int AreNewUpdatesAvailable(out bool value);

        [DllImport("updaterapi.dll", EntryPoint = "GetNewUpdates", CallingConvention = CallingConvention.Cdecl)]
        private static extern int _GetNewUpdates(out IntPtr newUpdates, out int count);

        [DllImport("updaterapi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int DownloadUpdates(IntPtr updates, int count);

        [DllImport("updaterapi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int InstallUpdates(IntPtr updates, int count);
        [DllImport("updaterapi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void FreeMemory(IntPtr address);

        #endregion

        /// <summary>
        /// Holding the delegate here keeps it reachable while this object lives, which matters if
        /// native code calls it after StartUpdater returns.
        /// </summary>
        private ProgressCallback progressCallback;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="func">Progress event address</param>
        public UpdaterTool(ProgressCallback func)
        {
            progressCallback = func;
            // A failed start raises an exception here.
            if (!StartUpdater(progressCallback))
                throw new InvalidOperationException("The native updater could not be started.");
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The native stop happens only on an explicit Dispose.
            if (!disposing)
                return;

            StopUpdater();
        }

        /// <summary>
        ///     Checks if new updates available
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Check()
        {
            var result = false;
            // The lambda writes into the captured local, which is read only after the await; a
            // failing code throws inside the task and resurfaces at the await.
            await Task.Run(() => { Marshal.ThrowExceptionForHR(AreNewUpdatesAvailable(out result)); });

            return result;
        }

        /// <summary>
        ///     Gets all new updates that are ready to be installed
        /// </summary>
        /// <returns></returns>
        public async Task<UpdateEntry[]> GetNewUpdates()
        {
            var ptr = IntPtr.Zero;
            var count = 0;

            // On failure the exception is raised here, so the conversion and FreeMemory below are
            // not reached.
            await Task.Run(() => { Marshal.ThrowExceptionForHR(_GetNewUpdates(out ptr, out count)); });

            // Entries must be copied into managed objects before the native block is freed below.
            var results = UpdateEntryMarshal.FromNativeUpdatesList(ptr, count);
            // Releases the array the native side allocated for this call.
            FreeMemory(ptr);

            return results;
        }

        /// <summary>
        ///     Downloads array of updates
        /// </summary>
        /// <param name="updates"></param>
        /// <returns></returns>
        public async Task Download(UpdateEntry[] updates)
        {
            // The native array is built on the pool thread with its count taken from
            // updates.Length, so both always match.
            await Task.Run(
                () =>
                    Marshal.ThrowExceptionForHR(DownloadUpdates(UpdateEntryMarshal.ToNativeUpdatesList(updates),
                        updates.Length)));
        }

        /// <summary>
        ///     Install(s) update(s)
        /// </summary>
        /// <param name="updates"></param>
        /// <returns></returns>
        public async Task Install(UpdateEntry[] updates)
        {
            // Same conversion and count pairing as Download, passed to the native install call.
            await Task.Run(
                () =>
                    Marshal.ThrowExceptionForHR(InstallUpdates(UpdateEntryMarshal.ToNativeUpdatesList(updates),
                        updates.Length)));
        }
    }
}
