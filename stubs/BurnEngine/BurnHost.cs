// Stand-in for the WiX Burn engine, the native host of the installer UI (not rebuilt here). It hosts
// a BootstrapperApplication as Burn does: Detect, Plan and Apply run one after another on the
// engine's own thread and report through the application's callbacks; Apply installs or removes the
// planned packages by changing their state. The string variables are the bundle's (from its
// manifest) and the engine's built-in ones; the bootstrapper application's payloads are extracted
// into TempFolder\WixBundleProviderKey\.ba1.
namespace BurnEngine
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Xml.Linq;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    public class BurnHost : IBootstrapperEngine, IDisposable
    {
        private const int E_NOTFOUND = unchecked((int)0x80070490);
        private const int E_MOREDATA = unchecked((int)0x800700EA);
        private const int ERROR_INSTALL_USEREXIT = unchecked((int)0x80070642);

        private readonly List<BurnPackage> packages;
        private readonly ConcurrentDictionary<string, string> variables = new ConcurrentDictionary<string, string>();
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private readonly Thread thread;
        private readonly Dictionary<string, RequestState> plan = new Dictionary<string, RequestState>();
        private IBootstrapperApplication application;

        /// <summary>
        /// Runs the bundle described by the manifest: its Registration's ProviderKey, its Variable
        /// rows, the UX payloads (files beside the manifest) and the Chain's packages, none of them
        /// present yet.
        /// </summary>
        public BurnHost(string manifestPath)
            : this(XDocument.Load(manifestPath).Root.Element("Chain").Elements()
                .Select(p => new BurnPackage((string)p.Attribute("Id"), (string)p.Attribute("InstallCondition"), PackageState.Absent)))
        {
            XElement manifest = XDocument.Load(manifestPath).Root;
            foreach (XElement variable in manifest.Elements("Variable"))
            {
                variables[(string)variable.Attribute("Id")] = (string)variable.Attribute("Value");
            }
            variables["WixBundleProviderKey"] = (string)manifest.Element("Registration").Attribute("ProviderKey");
            variables["TempFolder"] = Path.GetTempPath();
            variables["VersionNT"] = Environment.OSVersion.Version.ToString();
            if (Environment.Is64BitOperatingSystem)
            {
                variables["VersionNT64"] = variables["VersionNT"];
            }
            // Debian marks a pending reboot with this file.
            variables["RebootPending"] = File.Exists("/var/run/reboot-required") ? "1" : "0";

            string ba = Path.Combine(Path.Combine(variables["TempFolder"], variables["WixBundleProviderKey"]), ".ba1");
            Directory.CreateDirectory(ba);
            foreach (XElement payload in manifest.Element("UX").Elements("Payload"))
            {
                string file = (string)payload.Attribute("FilePath");
                File.Copy(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(manifestPath)), file), Path.Combine(ba, file), true);
            }
        }

        private BurnHost(IEnumerable<BurnPackage> packages)
        {
            this.packages = packages.ToList();
            thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    action();
                }
            }) { IsBackground = true, Name = "Burn engine" };
            thread.Start();
        }

        /// <summary>
        /// Gives the application its Engine, as Burn's loader does, and starts it up.
        /// </summary>
        public void Attach(BootstrapperApplication bootstrapper)
        {
            ConstructorInfo ctor = typeof(Engine).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IBootstrapperEngine) }, null);
            typeof(BootstrapperApplication).GetProperty("Engine").GetSetMethod(true).Invoke(bootstrapper, new[] { ctor.Invoke(new object[] { this }) });
            application = bootstrapper;
            application.OnStartup();
        }

        /// <summary>
        /// Burn finds each package's state on the machine itself and also reports related bundles.
        /// Here each package reports only the state this host keeps, so a freshly built host
        /// reports every chain package as absent.
        /// </summary>
        void IBootstrapperEngine.Detect(IntPtr hwndParent)
        {
            work.Add(() =>
            {
                variables["WixBundleInstalled"] = packages.Any(p => p.State == PackageState.Present) ? "1" : "0";
                application.OnDetectBegin(variables["WixBundleInstalled"] == "1", packages.Count);
                foreach (BurnPackage package in packages)
                {
                    application.OnDetectPackageBegin(package.Id);
                    application.OnDetectPackageComplete(package.Id, 0, package.State);
                }
                application.OnDetectComplete(0);
            });
        }

        void IBootstrapperEngine.Plan(LaunchAction action)
        {
            work.Add(() =>
            {
                plan.Clear();
                application.OnPlanBegin(packages.Count);
                foreach (BurnPackage package in packages)
                {
                    string condition;
                    // Burn evaluates InstallCondition as a full condition expression. Here it only
                    // names a variable, and the package is wanted only when that variable is "1".
                    // Any action other than Install, Repair included, requests every package
                    // absent, unlike Burn.
                    bool wanted = action == LaunchAction.Install
                        && (package.InstallCondition == null || (variables.TryGetValue(package.InstallCondition, out condition) && condition == "1"));
                    RequestState requested = wanted ? RequestState.Present : RequestState.Absent;
                    application.OnPlanPackageBegin(package.Id, ref requested);
                    plan[package.Id] = requested;
                    ActionState execute = requested == RequestState.Present && package.State != PackageState.Present ? ActionState.Install
                        : requested == RequestState.Absent && package.State == PackageState.Present ? ActionState.Uninstall : ActionState.None;
                    // Burn plans a rollback action for each package; this stub always passes None.
                    application.OnPlanPackageComplete(package.Id, 0, package.State, requested, execute, ActionState.None);
                }
                application.OnPlanComplete(0);
            });
        }

        /// <summary>
        /// Burn caches the payloads and runs each package's installer. Here there is no cache phase
        /// and none of its callbacks, and a package is installed or removed only by setting its
        /// State.
        /// </summary>
        void IBootstrapperEngine.Apply(IntPtr hwndParent)
        {
            work.Add(() =>
            {
                int status = 0;
                application.OnApplyBegin();
                application.OnExecuteBegin(plan.Count);
                int done = 0;
                foreach (BurnPackage package in packages.Where(p => plan.ContainsKey(p.Id)))
                {
                    application.OnExecutePackageBegin(package.Id, true);
                    bool install = plan[package.Id] == RequestState.Present;
                    if (install != (package.State == PackageState.Present))
                    {
                        // The package's action start, as Windows Installer reports it.
                        string[] data = { package.Id, (install ? "Installing " : "Removing ") + package.Id };
                        application.OnExecuteMsiMessage(package.Id, InstallMessage.ActionStart, 0, data[1], data.Length, data, 0);
                    }
                    int overall = ++done * 100 / plan.Count;
                    if (application.OnExecuteProgress(package.Id, 100, overall) == Result.Cancel
                        || application.OnProgress(100, overall) == Result.Cancel)
                    {
                        status = ERROR_INSTALL_USEREXIT;
                        application.OnExecutePackageComplete(package.Id, status, ApplyRestart.None, 0);
                        break;
                    }
                    package.State = plan[package.Id] == RequestState.Present ? PackageState.Present : PackageState.Absent;
                    application.OnExecutePackageComplete(package.Id, 0, ApplyRestart.None, 0);
                }
                application.OnExecuteComplete(status);
                application.OnApplyComplete(status, ApplyRestart.None);
            });
        }

        /// <summary>
        /// Burn takes dwExitCode as the bundle's exit code; here the code is ignored and only the
        /// work thread stops, once its queued work is done.
        /// </summary>
        void IBootstrapperEngine.Quit(int dwExitCode)
        {
            work.CompleteAdding();
        }

        int IBootstrapperEngine.GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue)
        {
            string value;
            if (!variables.TryGetValue(wzVariable, out value))
            {
                return E_NOTFOUND;
            }
            if (wzValue == IntPtr.Zero || pcchValue <= value.Length)
            {
                pcchValue = value.Length + 1;
                return E_MOREDATA;
            }
            Marshal.Copy((value + "\0").ToCharArray(), 0, wzValue, value.Length + 1);
            pcchValue = value.Length;
            return 0;
        }

        void IBootstrapperEngine.SetVariableString(string wzVariable, IntPtr wzValue)
        {
            if (wzValue == IntPtr.Zero)
            {
                string removed;
                variables.TryRemove(wzVariable, out removed);
            }
            else
            {
                variables[wzVariable] = Marshal.PtrToStringUni(wzValue);
            }
        }

        public void Dispose()
        {
            work.CompleteAdding();
        }

        // Not used by the installer UI.
        void IBootstrapperEngine.GetPackageCount(out int pcPackages) { pcPackages = packages.Count; }
        /// <summary>
        /// Burn supports numeric and version variables, formatting, escaping and condition
        /// evaluation; each of these throws NotSupportedException in this stub.
        /// </summary>
        int IBootstrapperEngine.GetVariableNumeric(string wzVariable, out long pllValue) { throw new NotSupportedException(); }
        int IBootstrapperEngine.GetVariableVersion(string wzVariable, out long pqwValue) { throw new NotSupportedException(); }
        int IBootstrapperEngine.FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut) { throw new NotSupportedException(); }
        int IBootstrapperEngine.EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut) { throw new NotSupportedException(); }
        void IBootstrapperEngine.EvaluateCondition(string wzCondition, out bool pf) { throw new NotSupportedException(); }
        /// <summary>
        /// Burn writes the message to the bundle's log; this stub drops it.
        /// </summary>
        void IBootstrapperEngine.Log(LogLevel level, string wzMessage) { }
        void IBootstrapperEngine.SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult) { throw new NotSupportedException(); }
        void IBootstrapperEngine.SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult) { throw new NotSupportedException(); }
        void IBootstrapperEngine.SetUpdate(string wzLocalSource, string wzDownloadSource, long qwSize, UpdateHashType hashType, byte[] rgbHash, int cbHash) { throw new NotSupportedException(); }
        void IBootstrapperEngine.SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath) { throw new NotSupportedException(); }
        void IBootstrapperEngine.SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword) { throw new NotSupportedException(); }
        void IBootstrapperEngine.SetVariableNumeric(string wzVariable, long llValue) { throw new NotSupportedException(); }
        void IBootstrapperEngine.SetVariableVersion(string wzVariable, long qwValue) { throw new NotSupportedException(); }
        /// <summary>
        /// Burn closes its splash screen here; this stub does nothing.
        /// </summary>
        void IBootstrapperEngine.CloseSplashScreen() { }
        int IBootstrapperEngine.Elevate(IntPtr hwndParent) { throw new NotSupportedException(); }
        void IBootstrapperEngine.LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout) { throw new NotSupportedException(); }
    }
}
