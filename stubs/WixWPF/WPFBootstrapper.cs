// Stand-in for WixWPF's WPFBootstrapper (third-party WiX/WPF bridge): the bootstrapper application
// that Burn runs. It loads the UI assembly named by the WixWPF.UIAssembly setting of
// BootstrapperCore.config (the configuration of the application's domain), shows that assembly's
// installer window (its BaseBAWindow class) and starts detection; the window receives the engine's
// events.
namespace WixWPF
{
    using System;
    using System.Configuration;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    public class WPFBootstrapper : BootstrapperApplication
    {
        protected override void Run()
        {
            Assembly ui = Assembly.Load(ConfigurationManager.AppSettings["WixWPF.UIAssembly"]);
            Type windowType = ui.GetTypes().First(t => t.IsSubclassOf(typeof(BaseBAWindow)) && !t.IsAbstract);
            var application = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
            var window = (BaseBAWindow)Activator.CreateInstance(windowType);
            window.Attach(this);
            window.Loaded += (sender, e) => Engine.Detect();
            application.Run(window);
            Engine.Quit(window.ExitCode);
        }
    }
}
