namespace Tests.Shared
{
    using System;

    using ML.Svc;

    /// <summary>
    /// The plug-in host as a plug-in sees it: a settings folder, and logs that go nowhere.
    /// </summary>
    public class QuietHost : IServiceHost
    {
        public QuietHost(string folder)
        {
            Folder = folder;
        }

        public string Folder { get; }

        public virtual void LogEvent(string message, int eventId)
        {
        }

        public virtual void LogWarning(string message, int eventId)
        {
        }

        public virtual void LogError(string message, int eventId)
        {
        }

        public virtual void LogException(IServicePlugin plugin, Exception exception)
        {
        }

        public virtual void LogException(string pluginName, Exception exception)
        {
        }

        public string GetConfigDir()
        {
            return Folder;
        }
    }
}
