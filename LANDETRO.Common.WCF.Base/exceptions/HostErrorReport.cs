namespace LANDETRO.Common.WCF.Base.exceptions
{
    using System;

    using LANDETRO.Common.Utilities;
    using ML.Svc;

    /// <summary>
    /// Reports a failure of the publishing plug-in to the host's event log, under the event id of
    /// its WCFError.
    /// </summary>
    internal static class HostErrorReport
    {
        public static void Report(IServiceHost host, string category, Exception exception)
        {
            var wcfException = exception as WCFException;
            int eventId = wcfException != null ? wcfException.GetMessageEventLogID() : (int)WCFError.Unknown;
            string message = exception.Message + (exception.InnerException != null ? " (" + exception.InnerException.Message + ")" : string.Empty);
            Logger.Error("{0}", category, message);
            if (host != null)
            {
                host.LogError(message, eventId);
            }
        }
    }
}
