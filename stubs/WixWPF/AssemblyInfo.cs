// Stand-in for WixWPF's registration with Burn's managed host: the bootstrapper application class
// the host creates from this assembly.
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

[assembly: BootstrapperApplication(typeof(WixWPF.WPFBootstrapper))]
