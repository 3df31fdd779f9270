namespace ML.Svc.Tests
{
    using System;
    using System.Threading;

    /// <summary>
    /// A plug-in for the host's tests: named after its type, it reports its start and stop through
    /// the host's log.
    /// </summary>
    public class TestPlugin : MarshalByRefObject, IServicePlugin
    {
        protected IServiceHost host;

        public virtual string GetPluginName()
        {
            return GetType().Name;
        }

        public virtual bool Init(IServiceHost host)
        {
            this.host = host;
            return true;
        }

        public virtual bool Start()
        {
            host.LogEvent("test start " + GetPluginName() + " in " + AppDomain.CurrentDomain.FriendlyName, 1);
            return true;
        }

        public virtual void Stop()
        {
            host.LogEvent("test stop " + GetPluginName(), 2);
        }
    }

    public class FirstPlugin : TestPlugin
    {
    }

    public class SecondPlugin : TestPlugin
    {
    }

    public class RefusingPlugin : TestPlugin
    {
        public override bool Init(IServiceHost host)
        {
            return false;
        }
    }

    public class FailingStopPlugin : TestPlugin
    {
        public override void Stop()
        {
            throw new InvalidOperationException("stop failed");
        }
    }

    /// <summary>
    /// Fails its stop and can't be asked its name after that, as a plug-in whose domain is gone.
    /// </summary>
    public class VanishingPlugin : TestPlugin
    {
        private bool stopped;

        public override string GetPluginName()
        {
            if (stopped)
            {
                throw new InvalidOperationException("gone");
            }

            return base.GetPluginName();
        }

        public override void Stop()
        {
            stopped = true;
            throw new InvalidOperationException("stop failed");
        }
    }

    /// <summary>
    /// Reports a critical error (event 9999) once the host has started, from a thread of its own;
    /// reloaded into a new domain by the host, it runs quietly.
    /// </summary>
    public class CriticalPlugin : TestPlugin
    {
        public override bool Start()
        {
            base.Start();
            if (AppDomain.CurrentDomain.FriendlyName.StartsWith("Restarted"))
            {
                return true;
            }

            new Thread(() =>
            {
                Thread.Sleep(200);
                host.LogException(this, new CriticalException());
            }).Start();
            return true;
        }
    }

    [Serializable]
    public class CriticalException : LANDETRO.Common.LocalizedException
    {
        public CriticalException() : base("critical")
        {
            iEventID = 9999;
        }

        protected CriticalException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }

    public class NotAPlugin : MarshalByRefObject
    {
    }
}
