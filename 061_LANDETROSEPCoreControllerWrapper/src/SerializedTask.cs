using System;
using System.Threading;
using System.Threading.Tasks;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.ControllerWrapper.Controllers;
using AgentFramework;

namespace LANDETRO.SEP.Core.ControllerWrapper
{
    /// <summary>
    /// Keeps at most one background task running; when a new request arrives while that task is
    /// still running, the running task is signalled instead of a second one being started.
    /// </summary>
    internal class SerializedTask : IDisposable
    {
        private bool _disposed;
        private const string CAT = "ControllerWrapper";
        private CancellationToken cancellationToken;
        private AutoResetEvent autoResetEvent;
        /// <summary>
        /// Stores the current awaiting task
        /// </summary>
        private Task singleTask;

        /// <summary>
        /// Cancellation for awaiting task
        /// </summary>
        private CancellationTokenSource tokenControl = new CancellationTokenSource();

        /// <summary>
        /// Serializes the operations on the task
        /// </summary>
        private object taskOperations = new object();

        /// <summary>
        /// Creates the notification event and the cancellation token
        /// </summary>
        public SerializedTask()
        {
            // The event starts unset, so a task that waits on it blocks until RunTask or Abort
            // signals it.
            autoResetEvent = new AutoResetEvent(false);
            cancellationToken = tokenControl.Token;
        }

        /// <summary>
        /// Run a method as an awaiting task
        /// </summary>
        /// <param name="action">Action to process. The AutoResetEvent is passed as argument </param>
        public void RunTask(Action<AutoResetEvent> action)
        {
            lock (taskOperations)
            {
                // Both the check and the start happen under the lock, so two callers cannot both
                // see a finished task and start two tasks.
                if (singleTask == null || singleTask.IsCompleted)
                {
                    // Because the token is passed to StartNew, a task that has not started yet
                    // after Abort will never start.
                    singleTask = Task.Factory.StartNew(() => { action(autoResetEvent); }, cancellationToken);
                }
                else
                {
                    Logger.Info("Notifying the task ...", CAT);
                    // An AutoResetEvent wakes only one waiter, and repeated Set calls before a
                    // wait count only once.
                    autoResetEvent.Set();
                }
            }
        }

        /// <summary>
        /// Abort the task, if it is awaiting
        /// </summary>
        public void Abort()
        {
            lock (taskOperations)
            {
                Logger.Info("Task was notified to abort", CAT);
                // The event is set before the token is cancelled so that a task blocked on the
                // event wakes up and can check for cancellation.
                autoResetEvent.Set();
                // This source is never replaced, so after Abort every later task started by
                // RunTask is created already cancelled.
                tokenControl.Cancel();
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Only the managed handles are released; no finalizer is declared, so
                    // SuppressFinalize has no effect here.
                    if (tokenControl != null)
                        tokenControl.Dispose();

                    if (autoResetEvent != null)
                        autoResetEvent.Dispose();
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
