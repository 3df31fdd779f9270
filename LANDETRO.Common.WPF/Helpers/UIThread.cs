namespace LANDETRO.Common.WPF.Helpers
{
    using System;
    using System.Windows.Threading;

    /// <summary>
    /// Runs work on a dispatcher's thread.
    /// </summary>
    public static class UIThread
    {
        /// <summary>
        /// Runs the action at once on the dispatcher's thread, or waits for the dispatcher to run it.
        /// </summary>
        public static void Run(Dispatcher dispatcher, Action action)
        {
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }
}
