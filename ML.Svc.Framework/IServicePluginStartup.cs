namespace ML.Svc
{
    using System;

    /// <summary>
    /// Startup hook of the host: gets each plug-in's domain before the plug-in is created in it.
    /// </summary>
    public interface IServicePluginStartup
    {
        void Startup(AppDomain domain);
    }
}
