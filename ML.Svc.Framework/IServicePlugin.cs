namespace ML.Svc
{
    /// <summary>
    /// A plug-in of the service host: created in its own application domain, given the host in
    /// Init, then started and stopped by the host.
    /// </summary>
    public interface IServicePlugin
    {
        string GetPluginName();

        bool Init(IServiceHost host);

        bool Start();

        void Stop();
    }
}

namespace ML.Svc.Framework
{
}
