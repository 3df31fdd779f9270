// Stand-in for a package of a WiX Burn bundle (the native engine that hosts the installer UI is not
// rebuilt here): its id, the variable whose value "1" makes an install plan it, and its state.
namespace BurnEngine
{
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    public class BurnPackage
    {
        public BurnPackage(string id, string installCondition, PackageState state)
        {
            Id = id;
            InstallCondition = installCondition;
            State = state;
        }

        public string Id { get; private set; }

        /// <summary>
        /// Name of the variable that must be "1" for an install to plan the package; null plans it always.
        /// </summary>
        public string InstallCondition { get; private set; }

        public PackageState State { get; internal set; }
    }
}
