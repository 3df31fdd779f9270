// Stand-in for WixWPF's BaseBAWindow (third-party WiX/WPF bridge): the installer's window. The
// engine's events reach its virtual handlers on the window's thread; after ApplyComplete the window
// closes unless the handler cancelled that.
namespace WixWPF
{
    using System;
    using System.Windows;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    /// <summary>
    /// Attach subscribes the handlers to eight engine events. Each event is wrapped in a
    /// WPFBootstrapperEventArgs and its virtual handler runs synchronously through
    /// Dispatcher.Invoke, so the engine's thread waits for the handler before it reads the
    /// handler's Cancel.
    /// </summary>
    public class BaseBAWindow : Window
    {
        public WPFBootstrapper Bootstrapper { get; private set; }

        /// <summary>
        /// The exit code the engine quits with once the window has closed.
        /// </summary>
        public int ExitCode { get; private set; }

        internal void Attach(WPFBootstrapper bootstrapper)
        {
            Bootstrapper = bootstrapper;
            bootstrapper.DetectPackageComplete += (s, e) => Dispatch(OnDetectPackageComplete, e);
            bootstrapper.DetectComplete += (s, e) => Dispatch(OnDetectComplete, e);
            bootstrapper.PlanComplete += (s, e) => Dispatch(OnPlanComplete, e);
            bootstrapper.Progress += (s, e) => Dispatch(OnProgress, e);
            bootstrapper.ExecuteProgress += (s, e) => Dispatch(OnExecuteProgress, e);
            bootstrapper.ExecuteMsiMessage += (s, e) => Dispatch(OnExecuteMsiMessage, e);
            bootstrapper.Error += (s, e) => Dispatch(OnError, e);
            bootstrapper.ApplyComplete += (s, e) =>
            {
                var args = Dispatch(OnApplyComplete, e);
                if (!args.Cancel)
                {
                    ExitCode = e.Status;
                    Dispatcher.Invoke(new Action(Close));
                }
            };
        }

        protected bool IsValid<T>(WPFBootstrapperEventArgs<T> args) where T : EventArgs
        {
            return args != null && args.Arguments != null;
        }

        public virtual void OnDetectPackageComplete(WPFBootstrapperEventArgs<DetectPackageCompleteEventArgs> args)
        {
        }

        public virtual void OnDetectComplete(WPFBootstrapperEventArgs<DetectCompleteEventArgs> args)
        {
        }

        public virtual void OnPlanComplete(WPFBootstrapperEventArgs<PlanCompleteEventArgs> args)
        {
        }

        public virtual void OnProgress(WPFBootstrapperEventArgs<ProgressEventArgs> args)
        {
        }

        public virtual void OnExecuteProgress(WPFBootstrapperEventArgs<ExecuteProgressEventArgs> args)
        {
        }

        public virtual void OnExecuteMsiMessage(WPFBootstrapperEventArgs<ExecuteMsiMessageEventArgs> args)
        {
        }

        public virtual void OnError(WPFBootstrapperEventArgs<ErrorEventArgs> args)
        {
        }

        public virtual void OnApplyComplete(WPFBootstrapperEventArgs<ApplyCompleteEventArgs> args)
        {
        }

        private WPFBootstrapperEventArgs<T> Dispatch<T>(Action<WPFBootstrapperEventArgs<T>> handler, T e) where T : EventArgs
        {
            var args = new WPFBootstrapperEventArgs<T>(e);
            Dispatcher.Invoke(new Action(() => handler(args)));
            return args;
        }
    }
}
