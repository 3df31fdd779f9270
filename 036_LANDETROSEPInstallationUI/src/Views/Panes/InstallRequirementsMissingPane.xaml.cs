/*
 * Finds which IIS and related Windows features the installer needs but are not enabled, shows them
 * in a list and installs them on request. Listing runs on a BackgroundWorker: with DISM it parses
 * the output of dism.exe /get-features; otherwise it reads IIS component values under the InetStp
 * registry key through P/Invoke, using the 64-bit view on 64-bit machines. Installing runs
 * dism.exe /enable-feature with the names collected in MissingComponents, or servermanagercmd.exe
 * with an answer file, and then lists again. If features remain, a second attempt without /all and
 * a last listing follow, ending in an error box. The workers share MissingComponents,
 * asynListModel and installResultLines, so each step is started only from the completion handler
 * of the step before it.
 */
using LANDETRO.SEP.Installation.UI.Localization;
using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    /// Interaction logic for InstallRequirementsMissingPane.xaml
    /// </summary>
    public partial class InstallRequirementsMissingPane : WizardPane, IWizardPane
    {
        /// <summary>
        /// Upper bound passed to WaitForExit after each install command starts. WaitForExit returns
        /// when the process exits or when this time passes, and the output loop after it still
        /// reads until the stream ends.
        /// </summary>
        private const int ThirtySecondsInMiliseconds = 30000;
        /// <summary>
        /// Both tools are started by bare file name with UseShellExecute off, so they are looked up
        /// on the normal executable search path. UseDISM decides which one runs.
        /// </summary>
        private const string FileNameDismExe = "dism.exe";
        private const string FileNameServerManagerCmd = "servermanagercmd.exe";

        // Internet Information Services feature names
        private const string IisFeatureStaticContent = "IIS-StaticContent";
        private const string IisFeatureDefaultDocument = "IIS-DefaultDocument";
        private const string IisFeatureNetFxExtensibility = "IIS-NetFxExtensibility45";
        private const string IisFeatureAspNet = "IIS-ASPNET45";
        private const string IisFeatureIsapiExtensions = "IIS-ISAPIExtensions";
        private const string IisFeatureIsapiFilter = "IIS-ISAPIFilter";
        private const string IisFeatureRequestFiltering = "IIS-RequestFiltering";
        private const string IisFeatureWindowsAuthentication = "IIS-WindowsAuthentication";
        private const string IisFeatureMetabase = "IIS-Metabase";
        private const string IisFeatureWmiCompatibility = "IIS-WMICompatibility";
        private const string IisFeatureLegacyScripts = "IIS-LegacyScripts";
        private const string IisFeatureLegacySnapIn = "IIS-LegacySnapIn";

        // IIS Management Tool component names
        private const string ComponentStaticContent = "StaticContent";
        private const string ComponentDefaultDocument = "DefaultDocument";
        private const string ComponentNetFxExtensibility = "NetFxExtensibility";
        private const string ComponentAspNet = "ASPNET";
        private const string ComponentIsapiExtensions = "ISAPIExtensions";
        private const string ComponentIsapiFilter = "ISAPIFilter";
        private const string ComponentRequestFiltering = "RequestFiltering";
        private const string ComponentWindowsAuthentication = "WindowsAuthentication";
        private const string ComponentMetabase = "Metabase";
        private const string ComponentWmiCompatibility = "WMICompatibility";
        private const string ComponentLegacyScripts = "LegacyScripts";
        private const string ComponentLegacySnapIn = "LegacySnapIn";

        /// <summary>
        /// Turns off WOW64 file system redirection for the calling thread and stores the previous
        /// state in ptr. The same ptr must be passed to Wow64RevertWow64FsRedirection on the same
        /// thread to restore it.
        /// </summary>
        [DllImport("Kernel32.Dll", EntryPoint = "Wow64DisableWow64FsRedirection")]
        public static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

        [DllImport("Kernel32.Dll", EntryPoint = "Wow64RevertWow64FsRedirection")]
        public static extern bool Wow64RevertWow64FsRedirection(ref IntPtr ptr);


        // Map the required component to the IISMC registry names
        private static readonly IDictionary<string, string> RequiredIisComponents =
            new Dictionary<string, string>
            {
                {ComponentStaticContent, IisFeatureStaticContent},
                {ComponentDefaultDocument, IisFeatureDefaultDocument},
                {ComponentNetFxExtensibility, IisFeatureNetFxExtensibility},
                {ComponentAspNet, IisFeatureAspNet},
                {ComponentIsapiExtensions, IisFeatureIsapiExtensions},
                {ComponentIsapiFilter, IisFeatureIsapiFilter},
                {ComponentRequestFiltering, IisFeatureRequestFiltering},
                {ComponentWindowsAuthentication, IisFeatureWindowsAuthentication},
                {ComponentMetabase, IisFeatureMetabase},
                {ComponentWmiCompatibility, IisFeatureWmiCompatibility},
                {ComponentLegacyScripts, IisFeatureLegacyScripts},
                {ComponentLegacySnapIn, IisFeatureLegacySnapIn}
            };

        /// <summary>
        /// Field initializers run before this body, so these three assignments override the
        /// defaults: UseDISM and Is64BitMachine true, and an empty path.
        /// </summary>
        public InstallRequirementsMissingPane(bool useDism, bool is64BitMachine, string pathToW2K8XML, MainUIHandlers mainUIHanlders)
            : base(mainUIHanlders)
        {
            this.UseDISM = useDism;
            this.Is64BitMachine = is64BitMachine;
            this.PathToW2K8XML = pathToW2K8XML;

            InitializeComponent();
        }

        #region IWizardPane Members

        public bool Locked { get; set; }
        /// <summary>
        /// Starts the first listing of missing features on a background worker and disables Next
        /// and Back until ListMissingComponentsWorkerCompleted runs. A new view model is created on
        /// each call, and its list is filled only when the worker completes.
        /// </summary>
        public void InitialiseWizardPane()
        {
            this.Model = new InstallRequirementsMissingViewModel();
            // The loading text stays visible, and the description and list stay hidden, until the
            // listing completion handler changes them.
            this.LoadingTxt.Visibility = Visibility.Visible;
            this.InstallRequirementsMissingDesc.Visibility = Visibility.Hidden;
            this.ComponentsScroll.Visibility = Visibility.Hidden;

            // Create a list of IIS features that are installed & enabled
            BackgroundWorker asynRead = new BackgroundWorker();
            // Both handlers are attached before RunWorkerAsync. DoWork runs on a pool thread, and
            // RunWorkerCompleted runs on the thread that started the worker, so it can touch the
            // pane's controls directly.
            asynRead.DoWork += this.ListMissingComponents;
            asynRead.RunWorkerCompleted += this.ListMissingComponentsWorkerCompleted;
            asynRead.RunWorkerAsync();

            // These are disabled right after the worker starts. Only the completion handler, which
            // runs later on this thread, enables them again.
            FireDisableNext();
            FireDisableBack();
        }

        /// <summary>
        /// Starts the install chain instead of leaving the pane: install with /all, list again, and
        /// if features are still missing, install without /all and list once more. It returns
        /// false. The pane moves on only through FireForceNext, called from a completion handler
        /// once a listing finds nothing missing.
        /// </summary>
        public bool NextAction()
        {
            this.LoadingTxt.Text = "Installing the list of required components...";
            this.LoadingTxt.Visibility = Visibility.Visible;

            FireDisableNext();
            FireDisableBack();

            // A new, empty collection for this round. The install step reads MissingComponents
            // from the last listing, and the next listing refills this collection.
            this.asynListModel = new ObservableCollection<MissingInstallRequirementViewModel>();
            BackgroundWorker asynRead = new BackgroundWorker();
            asynRead.DoWork += this.InstallAllMissingComponents;
            asynRead.RunWorkerCompleted += this.InstallAllMissingComponentsWorkerCompleted;
            asynRead.RunWorkerAsync();

            return false;

        }

        #endregion
        #region IIS Installation
        /// <summary>
        /// Chooses the registry view. When true, ReadRegKey and ReadRegKeyExists add
        /// KEY_WOW64_64KEY unless the caller passes forceExclude64bit.
        /// </summary>
        public bool Is64BitMachine = true;

        /// <summary>
        /// Trimmed feature names found missing by the last listing. InstallMissingWebServerFeatures
        /// and AddMissingIisComponents each replace it with a new list before filling it, and the
        /// DISM install commands pass every entry as a /featurename argument.
        /// </summary>
        public List<string> MissingComponents = new List<string>();

        /// <summary>
        /// Answer file passed to servermanagercmd.exe through -inputPath when UseDISM is false. In
        /// that mode MissingComponents only decides whether the command runs at all; the file
        /// decides what is installed.
        /// </summary>
        public string PathToW2K8XML = "";

        /// <summary>
        /// These names are matched exactly (ordinal, case-sensitive) against the feature names that
        /// DISM prints. If DISM prints no feature line at all, all 17 entries are reported missing.
        /// The list holds more names than RequiredIisComponents, such as the web server role and
        /// WCF HTTP activation.
        /// </summary>
        public string[] RequiredComponents =
        {
            IisFeatureStaticContent, IisFeatureDefaultDocument, IisFeatureNetFxExtensibility, IisFeatureAspNet,"WCF-HTTP-Activation45",
            "IIS-Security","IIS-WebServer","IIS-WebServerRole","IIS-ISAPIExtensions", IisFeatureIsapiFilter, IisFeatureWindowsAuthentication, IisFeatureRequestFiltering, "IIS-IIS6ManagementCompatibility", IisFeatureMetabase,
            IisFeatureWmiCompatibility, IisFeatureLegacyScripts, IisFeatureLegacySnapIn
        };

        /// <summary>
        /// True selects dism.exe for both listing and installing. False selects the registry
        /// listing and servermanagercmd.exe.
        /// </summary>
        public bool UseDISM = true;

        /// <summary>
        /// Win32 registry functions return 0 on success, and every registry result in this pane is
        /// compared against this value.
        /// </summary>
        public const int Success = 0;

        public const int FileNotFound = 2;

        public const int AccessDenied = 5;

        public const int InvalidParameter = 87;

        public const int MoreData = 234;

        public const int NoMoreEntries = 259;

        public const int MarkedForDeletion = 1018;

        public const int BufferMaxLength = 2048;

        /// <summary>
        /// Holds the text of the last install command and its standard output, or, for
        /// servermanagercmd, an appended exception. Each install step starts from the previous text
        /// and replaces it when a command actually runs. A non-empty value allows the retry without
        /// /all after the first relisting, and the error box after the last one.
        /// </summary>
        public string installResultLines = "";

        #region Read WOW32 64 bit Platform Registry

        public static int KEY_QUERY_VALUE = 1;

        /// <summary>
        /// The Win32 KEY_READ access mask. KEY_WOW64_64KEY is OR-ed into it so that a 32-bit
        /// process opens the 64-bit registry view.
        /// </summary>
        public static int KEY_READ = 131097;

        public static int KEY_SET_VALUE = 2;

        public static int KEY_CREATE_SUB_KEY = 4;

        public static int KEY_ENUMERATE_SUB_KEYS = 8;

        public static int KEY_WOW64_64KEY = 0x0100;

        public static int KEY_WOW64_32KEY = 0x0200;

        /// <summary>
        /// Predefined Win32 root key handles, passed as hKey to RegOpenKeyExW. They are never
        /// opened or closed here.
        /// </summary>
        public UIntPtr HKEY_CURRENT_USER = (UIntPtr)0x80000001L;

        public UIntPtr HKEY_LOCAL_MACHINE = (UIntPtr)0x80000002L;

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegOpenKeyExW(UIntPtr hKey, string subKey, uint options, int sam, out UIntPtr phkResult);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        static extern int RegEnumKeyW(UIntPtr keyBase, Int32 index, StringBuilder nameBuffer, Int32 bufferLength);


        /// <summary>
        /// lpcbData works both ways: on input it is the buffer size in bytes, and on return it is
        /// the size of the data that was written.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueExW", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int RegQueryValueEx(UIntPtr hKey, string lpValueName, int lpReserved,
            out uint lpType, StringBuilder lpData, ref uint lpcbData);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int RegCloseKey(UIntPtr hKey);

        #endregion

        /// <summary>
        /// Opens keyPath under rootKey for reading, queries valueName and returns the value as a
        /// string. It returns null when the key cannot be opened, when the query fails, or on any
        /// exception.
        /// </summary>
        private string ReadRegKey(UIntPtr rootKey, string keyPath, string valueName, bool forceExclude64bit = false)
        {
            try
            {
                int readOptions = KEY_READ;
                // On a 64-bit machine the 64-bit view is read unless the caller opts out, so a
                // 32-bit installer sees the keys that 64-bit IIS writes.
                if (!forceExclude64bit && Is64BitMachine)
                {
                    readOptions = KEY_READ | KEY_WOW64_64KEY;
                }

                UIntPtr hKey;
                if (RegOpenKeyExW(rootKey, keyPath, 0, readOptions, out hKey) == Success)
                {
                    uint pType;
                    uint pLength = 1024;
                    string keyValue = null;
                    StringBuilder ValueBuffer = new StringBuilder((int)pLength);

                    if (RegQueryValueEx(hKey, valueName, 0, out pType, ValueBuffer, ref pLength) == Success)
                    {
                        if (pType == 4)
                        {
                            var midRes = Encoding.ASCII.GetBytes(ValueBuffer.ToString());
                            var finalRes = new byte[4];
                            for (int i = 0; i < midRes.Length; i++)
                            {
                                finalRes[i] = midRes[i];
                            }

                            keyValue = BitConverter.ToUInt32(finalRes, 0).ToString();
                        }
                        else
                        {
                            keyValue = ValueBuffer.ToString();
                        }
                    }

                    // The key is closed whether the query succeeded or failed. keyValue is still
                    // null when the query failed.
                    RegCloseKey(hKey);
                    return keyValue;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reports only whether the key can be opened for reading in the chosen view. Any failure
        /// to open, including a denied open, returns false, as does an exception.
        /// </summary>
        private bool ReadRegKeyExists(UIntPtr rootKey, string keyPath, bool forceExclude64bit = false)
        {
            try
            {
                int readOptions = KEY_READ;
                if (!forceExclude64bit && Is64BitMachine)
                {
                    readOptions = KEY_READ | KEY_WOW64_64KEY;
                }

                UIntPtr hKey;
                if (RegOpenKeyExW(rootKey, keyPath, 0, readOptions, out hKey) == Success)
                {
                    RegCloseKey(hKey);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The value name is a key of RequiredIisComponents, for example StaticContent, read under
        /// SOFTWARE\Microsoft\InetStp\Components in the 64-bit view on 64-bit machines. Only a
        /// value that reads back as the string 1 counts as enabled.
        /// </summary>
        private bool ComponentIsEnabledUsingReg(string regValue)
        {
            //reason we are not using Microsoft.Web.Administration.ServerManager here is because we only need the 32Bit or 64Bit isapideploy.dll and w3sscri.dll if applicable for the os!!!
            string enabled_Reg = ReadRegKey(HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\InetStp\Components", regValue);
            // A missing key, a missing value or a failed read is treated like 0, meaning not
            // enabled.
            if (enabled_Reg == null)
            {
                enabled_Reg = "0";
            }
            return enabled_Reg.Equals("1", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// DoWork handler shared by every listing pass. With DISM it parses the output of dism.exe;
        /// otherwise it checks the IIS registry values. Results go into MissingComponents and
        /// asynListModel on the worker thread, and the completion handler wired to each worker
        /// passes asynListModel to the view model. The install-chain callers replace asynListModel
        /// before starting this worker, because this method only adds entries.
        /// </summary>
        private void ListMissingComponents(object sender, DoWorkEventArgs e)
        {
            //set the progress bar to visible
            this.Dispatcher.Invoke(() =>
                {
                    this.LoadingBar.Visibility = Visibility.Visible;
                });
            //list the missing components using DISM or from the system registry
            bool useNewListOfMissingComponents = false;
            if (UseDISM)
            {
                IntPtr pVoid = IntPtr.Zero;
                // A 32-bit installer on 64-bit Windows is redirected from System32 to SysWOW64,
                // where dism.exe may be absent or may not see 64-bit features. Redirection is
                // turned off before the launch and turned back on once the listing ends.
                bool redirectionDisabled = Wow64DisableWow64FsRedirection(ref pVoid);
                try
                {
                    useNewListOfMissingComponents = InstallMissingWebServerFeatures();
                }
                finally
                {
                    // Reverts only when disabling succeeded; otherwise pVoid holds no saved state
                    // to restore.
                    if (redirectionDisabled)
                    {
                        Wow64RevertWow64FsRedirection(ref pVoid);
                    }
                }
            }
            else
            {
                // The registry path always produces a usable list, even an empty one, so the
                // fallback below is skipped.
                useNewListOfMissingComponents = true;
                AddMissingIisComponents();
            }

            // Reached only when dism.exe printed no Feature Name line. Every required name is then
            // reported missing, so the later install asks for all of them; for example, empty DISM
            // output gives 17 entries.
            if (!useNewListOfMissingComponents)
            {
                for (int i = 0; i < RequiredComponents.Length; i++)
                {
                    MissingComponents.Add(RequiredComponents[i].Trim());
                    var model = new MissingInstallRequirementViewModel
                    {
                        DisplayText = LanguageDictionary.Current.Translate(RequiredComponents[i], "N/A")
                    };
                    asynListModel.Add(model);
                }
            }
        }

        /// <summary>
        /// Queries for each required IIS component and adds any that are missing to the component observable collection.
        /// </summary>
        private void AddMissingIisComponents()
        {
            // The list is replaced rather than cleared, which drops the list from an earlier pass.
            MissingComponents = new List<string>();
            foreach (var component in RequiredIisComponents)
            {
                // Key is the registry value name and Value is the feature name that gets recorded.
                // For example, ASPNET not reading as 1 adds IIS-ASPNET45.
                if (!ComponentIsEnabledUsingReg(component.Key))
                {
                    AddMissingComponent(component.Value);
                }
            }
        }

        /// <summary>
        /// Adds the specified feature name to the missing components lists.
        /// </summary>
        /// <param name="featureName"></param>
        private void AddMissingComponent(string featureName)
        {
            // The trimmed name is kept for the install command line, while the display text comes
            // from translating the name as it was passed.
            MissingComponents.Add(featureName.Trim());
            var model = new MissingInstallRequirementViewModel
            {
                DisplayText = LanguageDictionary.Current.Translate(featureName, "N/A")
            };
            asynListModel.Add(model);
        }

        /// <summary>
        /// Runs dism.exe /online /get-features /English and reads its output line by line. Each
        /// required feature whose following line contains "disabled", in any case, is added as
        /// missing. Returns true once any Feature Name line has been seen and false when none
        /// appears, which makes ListMissingComponents report every required name.
        /// </summary>
        private bool InstallMissingWebServerFeatures()
        {
            bool useNewListOfMissingComponents = false;
            using (Process middleInstallP = new Process())
            {
                middleInstallP.StartInfo = new ProcessStartInfo
                {
                    UseShellExecute = false,
                    Arguments = (" /online /get-features /English"),
                    FileName = FileNameDismExe,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    RedirectStandardOutput = true
                };
                middleInstallP.Start();
                MissingComponents = new List<string>();
                while (!middleInstallP.StandardOutput.EndOfStream)
                {
                    string line = middleInstallP.StandardOutput.ReadLine();
                    // Example: the line "Feature Name : IIS-ASPNET45" yields IIS-ASPNET45 once the
                    // prefix is removed and the rest is trimmed.
                    if (line.StartsWith("Feature Name :"))
                    {
                        useNewListOfMissingComponents = true;
                        string requiredComponent = line.Replace("Feature Name :", string.Empty).Trim();
                        /*dont use the id cause OS could be in another language*/
                        if (RequiredComponents.Contains(requiredComponent))
                        {
                            // The state is read from the line right after the name, for example
                            // "State : Disabled". Reading it here also means it is never tested as
                            // a name line.
                            line = middleInstallP.StandardOutput.ReadLine();
                            // Any other state line, such as Enabled, counts as present, so the
                            // feature is not added.
                            if (line.IndexOf("disabled", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                AddMissingComponent(requiredComponent);
                            }
                        }
                    }
                }
            }
            return useNewListOfMissingComponents;
        }

        /// <summary>
        /// Collection built by the background listing and passed to the view model in the
        /// completion handlers. Each install step and each relisting replaces it with a new
        /// instance, so old entries do not carry over.
        /// </summary>
        private ObservableCollection<MissingInstallRequirementViewModel> asynListModel = new ObservableCollection<MissingInstallRequirementViewModel>();

        /// <summary>
        /// Runs after the first listing, on the UI thread. It detaches itself and disposes the
        /// worker first, then publishes the list to the model.
        /// </summary>
        private void ListMissingComponentsWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker asynRead = sender as BackgroundWorker;
            try
            {
                if (asynRead != null)
                {
                    asynRead.RunWorkerCompleted -= this.ListMissingComponentsWorkerCompleted;
                }
            }
            finally
            {
                asynRead?.Dispose();
            }
            InstallRequirementsMissingViewModel mdl = Model as InstallRequirementsMissingViewModel;
            mdl.MissingRequirements = asynListModel;

            // When the listing succeeded and nothing is missing, the pane advances on its own
            // through FireForceNext. Otherwise the list is shown and the user may choose to install.
            if (e.Error == null && mdl.MissingRequirements.Count == 0)
            {
                this.FireEnableNext();
                this.FireEnableBack();
                this.FireForceNext();

            }
            else
            {
                //determine visibility of components
                //set visibility of hidden components
                this.InstallRequirementsMissingDesc.Visibility = Visibility.Visible;
                this.ComponentsScroll.Visibility = Visibility.Visible;

                this.FireEnableNext();
                this.FireEnableBack();

            }

            // Both branches end with the loading text and bar hidden and with Next and Back
            // enabled.
            this.LoadingTxt.Visibility = Visibility.Hidden;
            this.Dispatcher.Invoke(() =>
            {
                this.LoadingBar.Visibility = Visibility.Hidden;
            });
        }

        /// <summary>
        /// DoWork handler for the first install attempt. With DISM it enables every name in
        /// MissingComponents in one call that includes /all; otherwise it runs servermanagercmd.exe
        /// with the answer file. Either command runs only when MissingComponents is not empty, and
        /// its arguments and output become installResultLines.
        /// </summary>
        private void InstallAllMissingComponents(object sender, DoWorkEventArgs e)
        {
            // Seeded with the previous result, so when no command runs, installResultLines keeps
            // its old text.
            StringBuilder middleInstall_result = new StringBuilder(installResultLines);
            this.Dispatcher.Invoke(() =>
            {
                this.LoadingBar.Visibility = Visibility.Visible;
            });
            if (UseDISM)
            {
                // Example: IIS-ASPNET45 and IIS-Metabase missing give " /online /enable-feature
                // /norestart /all /featurename:IIS-ASPNET45 /featurename:IIS-Metabase".
                string GetArguments = " /online /enable-feature /norestart /all " + "/featurename:" + string.Join(" /featurename:", MissingComponents.ToArray());
                IntPtr pVoid = IntPtr.Zero;
                // Redirection is turned off so that on 64-bit Windows dism.exe is taken from the
                // native System32, the same as in the listing.
                Wow64DisableWow64FsRedirection(ref pVoid);
                if (MissingComponents.Count > 0)
                {
                    using (Process middleInstallP = new Process())
                    {
                        middleInstallP.StartInfo = new ProcessStartInfo
                        {
                            UseShellExecute = false,
                            Arguments = (GetArguments),
                            FileName = FileNameDismExe,
                            WindowStyle = ProcessWindowStyle.Hidden,
                            CreateNoWindow = true,
                            RedirectStandardOutput = true
                        };
                        middleInstallP.Start();
                        middleInstallP.WaitForExit(ThirtySecondsInMiliseconds);
                        // Once a command has run, the earlier text is dropped and only this
                        // command line and its output are kept.
                        middleInstall_result.Length = 0;
                        middleInstall_result.Append(GetArguments).Append(Environment.NewLine);
                        while (!middleInstallP.StandardOutput.EndOfStream)
                        {
                            middleInstall_result.Append(middleInstallP.StandardOutput.ReadLine()).AppendLine();
                        }
                    }
                }
                Wow64RevertWow64FsRedirection(ref pVoid);
            }
            else
            {
                // Only the answer file is passed; the features that servermanagercmd installs come
                // from that file.
                string GetArguments = "  -inputPath \"" + this.PathToW2K8XML + "\"";
                IntPtr pVoid = IntPtr.Zero;
                try
                {
                    Wow64DisableWow64FsRedirection(ref pVoid);
                    if (MissingComponents.Count > 0)
                    {
                        using (Process middleInstallP = new Process())
                        {
                            middleInstallP.StartInfo = new ProcessStartInfo
                            {
                                UseShellExecute = false,
                                Arguments = (GetArguments),
                                FileName = FileNameServerManagerCmd,
                                WindowStyle = ProcessWindowStyle.Hidden,
                                CreateNoWindow = true,
                                RedirectStandardOutput = true
                            };
                            middleInstallP.Start();
                            middleInstallP.WaitForExit(ThirtySecondsInMiliseconds);
                            middleInstall_result.Length = 0;
                            middleInstall_result.Append(GetArguments).AppendLine();
                            while (!middleInstallP.StandardOutput.EndOfStream)
                            {
                                middleInstall_result.Append(middleInstallP.StandardOutput.ReadLine()).AppendLine();
                            }
                        }
                    }
                    Wow64RevertWow64FsRedirection(ref pVoid);
                }
                catch (Exception ee)
                {
                    // An exception from starting the command or reading its output is written into
                    // the result text instead of failing the worker. This also makes
                    // installResultLines non-empty.
                    middleInstall_result.Append(GetArguments).AppendLine().Append(ee);
                }
            }
            // This is written on the worker thread, and the completion handler reads it after the
            // worker has ended.
            this.installResultLines = middleInstall_result.ToString();
        }

        /// <summary>
        /// Runs when the first install attempt ends. It shows the description and list again, then
        /// starts a new listing whose completion handler decides between moving on and the retry
        /// without /all.
        /// </summary>
        private void InstallAllMissingComponentsWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker asynRead = sender as BackgroundWorker;
            try
            {
                if (asynRead != null)
                {
                    asynRead.RunWorkerCompleted -= this.InstallAllMissingComponentsWorkerCompleted;
                }
            }
            finally
            {
                asynRead?.Dispose();
            }
            
            this.LoadingTxt.Text = "Listing missing components...";

            this.InstallRequirementsMissingDesc.Visibility = Visibility.Visible;
            this.ComponentsScroll.Visibility = Visibility.Visible;

            this.Dispatcher.Invoke(() =>
            {
                this.LoadingBar.Visibility = Visibility.Hidden;
            });

            // Create a list of IIS features that are installed & enabled
            this.asynListModel = new ObservableCollection<MissingInstallRequirementViewModel>();
            // The same listing handler is reused; only the completion handler differs, which is
            // how this pass knows it follows the first install.
            BackgroundWorker asynRead2 = new BackgroundWorker();
            asynRead2.DoWork += this.ListMissingComponents;
            asynRead2.RunWorkerCompleted += this.ListMissingComponentsAfterInstallAllMissingComponentsWorkerCompleted;
            asynRead2.RunWorkerAsync();
        }

        /// <summary>
        /// Decides what follows the first install. If nothing is missing, the pane moves on through
        /// FireForceNext; if features are still missing and an install result was recorded,
        /// InstallMissingComponentsWOAll starts. Unlike the first completion handler, it checks the
        /// model for null before using it.
        /// </summary>
        private void ListMissingComponentsAfterInstallAllMissingComponentsWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker asynRead = sender as BackgroundWorker;
            try
            {
                if (asynRead != null)
                {
                    asynRead.RunWorkerCompleted -= this.ListMissingComponentsAfterInstallAllMissingComponentsWorkerCompleted;
                }
            }
            finally
            {
                asynRead?.Dispose();
            }
            this.Dispatcher.Invoke(() =>
                {
                    this.LoadingBar.Visibility = Visibility.Hidden;
                });
            InstallRequirementsMissingViewModel mdl = Model as InstallRequirementsMissingViewModel;
           

            if (mdl != null)
            {
                mdl.MissingRequirements = asynListModel;

                if (e.Error == null && mdl.MissingRequirements.Count == 0)
                {
                    this.FireEnableNext();
                    this.FireEnableBack();
                    this.FireForceNext();
                }
                else
                {
                    // installResultLines is empty only when no install command has run and no
                    // exception was recorded, so the retry depends on an attempt having been made.
                    if (installResultLines.Length > 0)
                    {
                        // try to install the missing components without option /all - some required features might not be installed that way
                        this.LoadingTxt.Text = "Installing other missing components...";
                        this.LoadingTxt.Visibility = Visibility.Visible;

                        // Emptied for the next listing. The retry passes MissingComponents from
                        // the listing that just finished to the command.
                        this.asynListModel = new ObservableCollection<MissingInstallRequirementViewModel>();
                        BackgroundWorker asynRead1 = new BackgroundWorker();
                        asynRead1.DoWork += this.InstallMissingComponentsWOAll;
                        asynRead1.RunWorkerCompleted += this.InstallMissingComponentsWOAllCompleted;
                        asynRead1.RunWorkerAsync();
                    }
                }
            }
        }

        /// <summary>
        /// This is the same as InstallAllMissingComponents but without /all which might not work for some of the features
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InstallMissingComponentsWOAll(object sender, DoWorkEventArgs e)
        {
            // Same flow and rules as InstallAllMissingComponents, including keeping the old text
            // when no command runs; only the DISM argument string differs.
            StringBuilder middleInstall_result = new StringBuilder(installResultLines);
            this.Dispatcher.Invoke(() =>
            {
                this.LoadingBar.Visibility = Visibility.Visible;
            });
            if (UseDISM)
            {
                // Example: with IIS-ASPNET45 missing this gives " /online /enable-feature
                // /norestart /featurename:IIS-ASPNET45", without /all. The servermanagercmd branch
                // below runs the same command as the first attempt.
                string GetArguments = " /online /enable-feature /norestart " + "/featurename:" + string.Join(" /featurename:", MissingComponents.ToArray());
                IntPtr pVoid = IntPtr.Zero;
                Wow64DisableWow64FsRedirection(ref pVoid);
                if (MissingComponents.Count > 0)
                {
                    using (Process middleInstallP = new Process())
                    {
                        middleInstallP.StartInfo = new ProcessStartInfo
                        {
                            UseShellExecute = false,
                            Arguments = (GetArguments),
                            FileName = FileNameDismExe,
                            WindowStyle = ProcessWindowStyle.Hidden,
                            CreateNoWindow = true,
                            RedirectStandardOutput = true
                        };
                        middleInstallP.Start();
                        middleInstallP.WaitForExit(ThirtySecondsInMiliseconds);
                        middleInstall_result.Length = 0;
                        middleInstall_result.Append(GetArguments).AppendLine();
                        while (!middleInstallP.StandardOutput.EndOfStream)
                        {
                            middleInstall_result.Append(middleInstallP.StandardOutput.ReadLine()).AppendLine();
                        }
                    }
                }
                Wow64RevertWow64FsRedirection(ref pVoid);
            }
            else
            {
                string GetArguments = "  -inputPath \"" + this.PathToW2K8XML + "\"";
                IntPtr pVoid = IntPtr.Zero;
                try
                {
                    Wow64DisableWow64FsRedirection(ref pVoid);
                    if (MissingComponents.Count > 0)
                    {
                        using (Process middleInstallP = new Process())
                        {
                            middleInstallP.StartInfo = new ProcessStartInfo
                            {
                                UseShellExecute = false,
                                Arguments = (GetArguments),
                                FileName = FileNameServerManagerCmd,
                                WindowStyle = ProcessWindowStyle.Hidden,
                                CreateNoWindow = true,
                                RedirectStandardOutput = true
                            };
                            middleInstallP.Start();
                            middleInstallP.WaitForExit(ThirtySecondsInMiliseconds);
                            middleInstall_result.Length = 0;
                            middleInstall_result.Append(GetArguments).AppendLine();
                            while (!middleInstallP.StandardOutput.EndOfStream)
                            {
                                middleInstall_result.Append(middleInstallP.StandardOutput.ReadLine()).AppendLine();
                            }
                        }
                    }
                    Wow64RevertWow64FsRedirection(ref pVoid);
                }
                catch (Exception ee)
                {
                    middleInstall_result.Append(GetArguments).AppendLine().Append(ee);
                }
            }
            //get install result lines
            this.installResultLines = middleInstall_result.ToString();
        }
        /// <summary>
        /// Runs after the retry and starts the last listing. No further install is attempted after
        /// that listing completes.
        /// </summary>
        private void InstallMissingComponentsWOAllCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker asynRead = sender as BackgroundWorker;
            try
            {
                if (asynRead != null)
                {
                    asynRead.RunWorkerCompleted -= this.InstallMissingComponentsWOAllCompleted;
                }
            }
            finally
            {
                asynRead?.Dispose();
            }

            this.Dispatcher.Invoke(() =>
            {
                this.LoadingBar.Visibility = Visibility.Hidden;
            });
            this.LoadingTxt.Text = "Listing components after install...";
            this.LoadingTxt.Visibility = Visibility.Visible;
            // Create a list of IIS features that are installed & enabled
            this.asynListModel = new ObservableCollection<MissingInstallRequirementViewModel>();
            // As in the first relisting, only the completion handler marks this as the pass after
            // the retry.
            BackgroundWorker asynRead2 = new BackgroundWorker();
            asynRead2.DoWork += this.ListMissingComponents;
            asynRead2.RunWorkerCompleted += this.ListMissingComponentsAfterInstallMissingComponentsWOAllCompleted;
            asynRead2.RunWorkerAsync();
        }

        /// <summary>
        /// Last step of the chain. If nothing is missing the pane moves on; otherwise, when an
        /// install result was recorded, the error box is shown and Next and Back are enabled so the
        /// user can continue or go back.
        /// </summary>
        private void ListMissingComponentsAfterInstallMissingComponentsWOAllCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker asynRead = sender as BackgroundWorker;
            try
            {
                if (asynRead != null)
                {
                    asynRead.RunWorkerCompleted -= this.ListMissingComponentsAfterInstallMissingComponentsWOAllCompleted;
                }
            }
            finally
            {
                asynRead?.Dispose();
            }
            this.Dispatcher.Invoke(() =>
            {
                this.LoadingBar.Visibility = Visibility.Hidden;
            });

            InstallRequirementsMissingViewModel mdl = Model as InstallRequirementsMissingViewModel;

            mdl.MissingRequirements = asynListModel;

            if (e.Error == null && mdl.MissingRequirements.Count == 0)
            {
                this.FireEnableNext();
                this.FireEnableBack();
                this.FireForceNext();
            }
            else
            {
                if (installResultLines.Length > 0)
                {
                    // MessageBox.Show blocks this UI-thread handler until the user closes the box,
                    // so the buttons are enabled only after that.
                    MessageBox.Show("Setup failed to automatically install the missing components. Please ensure that you have access to the internet. Alternatively please install these components manually and specify an offline source, such as local media.",
    "Install Components failed",
    MessageBoxButton.OK, MessageBoxImage.Error);
                    this.FireEnableNext();
                    this.FireEnableBack();
                }
            }
            this.LoadingTxt.Visibility = Visibility.Hidden;
        }
        #endregion
    }

}
