// Stand-in for WixWPF's WPFBootstrapper (third-party WiX/WPF bridge): the bootstrapper application
// that Burn runs. It shows the installer's window (the BaseBAWindow class of the loaded assemblies)
// and starts detection; the window receives the engine's events.
namespace WixWPF
{
    using System;
    using System.Linq;
    using System.Windows;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    public class WPFBootstrapper : BootstrapperApplication
    {
        protected override void Run()
        {
            Type windowType = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetTypes())
                .First(t => t.IsSubclassOf(typeof(BaseBAWindow)) && !t.IsAbstract);
            var application = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
            var window = (BaseBAWindow)Activator.CreateInstance(windowType);
            window.Attach(this);
            window.Loaded += (sender, e) => Engine.Detect();
            application.Run(window);
            Engine.Quit(window.ExitCode);
        }
    }
}
