namespace LANDETRO.Common.WCF.Base
{
    using LANDETRO.Common.Utilities;

    /// <summary>
    /// Base of the services the host publishes. The publishing plug-in makes one instance of each
    /// service, calls Init with the host's settings folder before it opens the endpoint, and UnInit
    /// after it closes it.
    /// </summary>
    public class WCFServiceBase
    {
        private string traceCategory;

        /// <summary>
        /// Log category of the service; the type name until the service sets its own.
        /// </summary>
        protected string TraceCategory
        {
            get { return traceCategory ?? GetType().Name; }
            set { traceCategory = value; }
        }

        /// <summary>
        /// Returns false when the service can't run; the plug-in then does not publish it.
        /// </summary>
        public virtual bool Init(string configDir)
        {
            Logger.Info("Init: settings folder [{0}]", TraceCategory, configDir);
            return true;
        }

        public virtual void UnInit()
        {
            Logger.Info("UnInit", TraceCategory);
        }

        protected void Debug(string format, params object[] args)
        {
            Logger.Info(format, TraceCategory, args);
        }
    }
}
