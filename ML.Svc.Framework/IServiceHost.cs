namespace ML.Svc
{
    using System;

    /// <summary>
    /// What the service host offers its plug-ins: logging and the settings folder.
    /// </summary>
    public interface IServiceHost
    {
        void LogEvent(string message, int eventId);

        void LogWarning(string message, int eventId);

        void LogError(string message, int eventId);

        void LogException(IServicePlugin plugin, Exception exception);

        void LogException(string pluginName, Exception exception);

        string GetConfigDir();
    }
}
