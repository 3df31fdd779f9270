using System;
using System.Runtime.InteropServices;

namespace Updater
{
    /// <summary>
    /// Independent updater main class
    /// </summary>
    public static class IndependentUpdaterTool
    {
        #region NATIVE API

        /// <summary>
        /// Starts independent updater
        /// </summary>
        /// <param name="wait">If true - will wait till exites</param>
        /// <returns></returns>
        [DllImport("updaterapi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int StartIndependentUpdater(bool wait);

        #endregion

        /// <summary>
        ///     Start independent updater
        /// </summary>
        /// <param name="wait">If set - will wait!</param>
        public static void Start(bool wait)
        {
            // Any nonzero return from the native call is treated as failure; the code itself is
            // not passed on in the exception.
            if (StartIndependentUpdater(wait) != 0)
                throw new Exception("Failed to start updater independently!");
        }
    }
}
