namespace LANDETRO.Common.Utilities
{
    using System;
    using System.Threading;

    /// <summary>
    /// Locks shared by all processes of the machine, by name: a named mutex, held until the returned
    /// object is disposed. The thread that holds a lock may take it again.
    /// </summary>
    public static class CrossProcessLockFactory
    {
        public static IDisposable CreateCrossProcessLock(string name)
        {
            return new CrossProcessLock(name);
        }

        private sealed class CrossProcessLock : IDisposable
        {
            private Mutex mutex;

            public CrossProcessLock(string name)
            {
                mutex = new Mutex(false, name);
                try
                {
                    mutex.WaitOne();
                }
                catch (AbandonedMutexException)
                {
                    // The process that held it ended without releasing it; the lock is ours now.
                }
            }

            public void Dispose()
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Dispose();
                    mutex = null;
                }
            }
        }
    }
}
