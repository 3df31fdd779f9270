/*
 * Works out, for each of two bundle packages, whether this run is a clean install, an upgrade, a
 * downgrade or a same-version install. It combines the Burn package states passed in at
 * construction with the DisplayVersion found under the machine's Uninstall registry key and with
 * the bundle's own version variables. Registry access goes through raw advapi32 calls so the
 * caller can choose the 64-bit registry view, decided from the VersionNT64 bundle variable. Every
 * bundle variable is read and written through the engine of the WPFBootstrapper, so the helper
 * only works once that engine exists. The upgrade actions and the controller check are computed on
 * first read and then cached for the helper's lifetime.
 */
using LANDETRO.SEP.Installation.UI.Localization;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using WixWPF;

namespace LANDETRO.SEP.Installation.UI.Helpers
{
    /// <summary>
    /// Outcome of comparing an installed version with the bundle's own version; Unknow, the zero
    /// value, also marks a cached result that has not been computed yet.
    /// </summary>
    public enum UpgradingAction
    {
        Unknow = 0,
        CleanInstall = 1,
        Upgrade = 2,
        SameVersionInstalled = 3,
        DownGrade = 4
    }

    public class InstallationHelper
    {
        /// <summary>
        /// The first three are names of bundle string variables set by InitialiseMSI; the two
        /// package IDs are the keys looked up in the package state dictionary.
        /// </summary>
        public const string CtrlHandshakekeyKey = "CTRL_HANDSHAKEKEY";
        public const string WebsiteNameKey = "WEBSITE_NAME";
        public const string LanguageKey = "LANGUAGE";
        public const string ControllerPackageID = "ControllerPackage";
        public const string CPlatformPackageID = "PlatformPackage";

        /// <summary>
        /// Its Engine holds every string variable this class reads or writes.
        /// </summary>
        private WPFBootstrapper Bootstrapper;

        /// <summary>
        /// Turns off WOW64 file system redirection for the calling thread and stores the previous
        /// state in ptr, which must be passed back to Wow64RevertWow64FsRedirection.
        /// </summary>
        [DllImport("Kernel32.Dll", EntryPoint = "Wow64DisableWow64FsRedirection")]
        public static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

        [DllImport("Kernel32.Dll", EntryPoint = "Wow64RevertWow64FsRedirection")]
        public static extern bool Wow64RevertWow64FsRedirection(ref IntPtr ptr);

        #region WindowsNativeMethods
        //https://www.pinvoke.net/default.aspx/advapi32/regenumkeyex.html
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, ThrowOnUnmappableChar = false)]
        public static extern Int32 RegOpenKeyExW(
                                                        UIntPtr hKey,
                                                        string subKey,
                                                        uint options,
                                                        Int32 sam,
                                                        out UIntPtr phkResult);

        /// <summary>
        /// Writes the name of the subkey at the given zero-based index into nameBuffer and returns
        /// a code other than success once the index runs past the last subkey, which is what ends
        /// the enumeration loops below.
        /// </summary>
        [DllImport("advapi32.dll",
           CharSet = CharSet.Unicode, ThrowOnUnmappableChar = false)]
        private static extern int RegEnumKeyW(
          UIntPtr keyBase,
          int index,
          StringBuilder nameBuffer,
          int bufferLength);

        /// <summary>
        /// lpcbData is a byte count in both directions: it gives the buffer size on entry and
        /// receives the size written on return.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueExW", SetLastError = true, CharSet = CharSet.Unicode, ThrowOnUnmappableChar = false)]
        static extern int RegQueryValueEx(
                                    UIntPtr hKey,
                                    String lpValueName,
                                    int lpReserved,
                                    out uint lpType,
                                    StringBuilder lpData,
                                    ref uint lpcbData);


        //https://docs.microsoft.com/en-us/windows/win32/api/winreg/nf-winreg-regqueryinfokeyw
        [DllImport("advapi32.dll")]
        private static extern int RegQueryInfoKey(UIntPtr hkey, StringBuilder lpClass,
             ref uint lpcbClass, IntPtr lpReserved, IntPtr lpcSubKeys,
             IntPtr lpcbMaxSubKeyLen, IntPtr lpcbMaxClassLen, IntPtr lpcValues,
             IntPtr lpcbMaxValueNameLen, IntPtr lpcbMaxValueLen,
             IntPtr lpcbSecurityDescriptor, IntPtr lpftLastWriteTime);

        /// <summary>
        /// Each handle opened by RegOpenKeyExW stays open until it is passed here.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int RegCloseKey(UIntPtr hKey);

        #endregion

        /// <summary>
        /// The dictionary is kept by reference, so package states added to it later are seen by the
        /// state properties.
        /// </summary>
        public InstallationHelper(WPFBootstrapper bootstrapper, Dictionary<string, PackageState> packageStates)
        {
            Bootstrapper = bootstrapper;
            _packageStates = packageStates;
        }

        /// <summary>
        /// Registers the four XML string tables of the UI by culture, then sets English as the
        /// starting culture.
        /// </summary>
        public void InitialiseLanguageResources()
        {
            LanguageDictionary.RegisterDictionary(CultureInfo.GetCultureInfo("de"), new XmlLanguageDictionary("/LANDETRO.SEP.Installation.UI;component/Languages/de.xml"));
            LanguageDictionary.RegisterDictionary(CultureInfo.GetCultureInfo("en"), new XmlLanguageDictionary("/LANDETRO.SEP.Installation.UI;component/Languages/en.xml"));
            LanguageDictionary.RegisterDictionary(CultureInfo.GetCultureInfo("es"), new XmlLanguageDictionary("/LANDETRO.SEP.Installation.UI;component/Languages/es.xml"));
            LanguageDictionary.RegisterDictionary(CultureInfo.GetCultureInfo("it"), new XmlLanguageDictionary("/LANDETRO.SEP.Installation.UI;component/Languages/it.xml"));

            LanguageContext.Instance.Culture = CultureInfo.GetCultureInfo("en");
        }

        /// <summary>
        /// Returns a string value under rootKey\keyPath, or null when the key can't be opened, the
        /// value can't be read or anything throws.
        /// </summary>
        public string ReadRegKey(UIntPtr rootKey, string keyPath, string valueName, bool forceExclude64bit = false)
        {
            try
            {
                UIntPtr reg;
                UInt32 hResult;
                Int32 keytype = RegistryConstants.KEY_READ;

                if (!forceExclude64bit && Is64BitMachine())
                {
                    // Requests the 64-bit registry view so a 32-bit setup process reads the keys
                    // of 64-bit software instead of the redirected ones; forceExclude64bit skips
                    // this.
                    keytype = RegistryConstants.KEY_READ | RegistryConstants.KEY_WOW64_64KEY;
                }

                hResult = (UInt32)RegOpenKeyExW(rootKey, keyPath, 0, keytype, out reg);

                if (hResult == RegistryConstants.ERROR_SUCCESS)
                {
                    // 1024 is both the StringBuilder capacity and the size passed to the query.
                    uint size = 1024;
                    uint type;
                    string value = null;
                    StringBuilder sb = new StringBuilder((int)size);

                    hResult = (UInt32)RegQueryValueEx(reg, valueName, 0, out type, sb, ref size);

                    if (hResult == RegistryConstants.ERROR_SUCCESS)
                    {
                        value = sb.ToString();
                    }

                    // The key is closed whether or not the value read succeeded.
                    RegCloseKey(reg);

                    return value;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Turns a dotted version into one number by dropping the dots, so "2.1.0" becomes "210"
        /// and then 210. Null, empty or non-numeric text gives -1, which callers treat as no
        /// version.
        /// </summary>
        public long GetLongFromVersion(string strVal)
        {
            try
            {
                if (!string.IsNullOrEmpty(strVal))
                {
                    strVal = strVal.Replace(".", "").Trim();
                    long result = -1;

                    if (long.TryParse(strVal, out result))
                    {
                        return result;
                    }
                }
            }
            catch
            {
            }
            return -1;
        }

        /// <summary>
        /// Scans every subkey of the machine's Uninstall key, in the 64-bit view on 64-bit
        /// machines, for the first one whose trimmed DisplayName matches the platform's name
        /// regardless of case, and returns its DisplayVersion. Returns null when the Uninstall key
        /// can't be opened, no entry matches, or an exception occurs.
        /// </summary>
        public string GetInstalledPlatformVersion()
        {
            try
            {
                string strVersion = null;

                Int32 keytype = RegistryConstants.KEY_READ;

                if (Is64BitMachine())
                {
                    keytype = RegistryConstants.KEY_READ | RegistryConstants.KEY_WOW64_64KEY;
                }

                UIntPtr reg;
                UInt32 hResult;

                UIntPtr rootKey = RegistryConstants.HKEY_LOCAL_MACHINE;
                string UnInstallBaseKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

                hResult = (UInt32)RegOpenKeyExW(rootKey, UnInstallBaseKey, 0, keytype, out reg);
                if (hResult == RegistryConstants.ERROR_SUCCESS)
                {
                    uint size = 1024;
                    uint type;
                    StringBuilder sb = new StringBuilder((int)size);
                    int keyIndex = 0;

                    // Each pass enumerates the subkey at keyIndex; the loop ends when enumeration
                    // fails past the last subkey, or when a match breaks out.
                    do
                    {
                        size = 1024;
                        sb = new StringBuilder(1024);

                        hResult = (uint)(RegEnumKeyW(reg, keyIndex, sb, 1024));

                        if (hResult == RegistryConstants.ERROR_SUCCESS)
                        {
                            UIntPtr subKey;

                            // The subkey is reopened by its full path from the root with the same
                            // access, not relative to reg.
                            hResult = (UInt32)RegOpenKeyExW(rootKey, UnInstallBaseKey + @"\" + sb.ToString(), 0, keytype, out subKey);
                            if (hResult == RegistryConstants.ERROR_SUCCESS)
                            {
                                sb = new StringBuilder(1024);

                                hResult = (UInt32)RegQueryValueEx(subKey, "DisplayName", 0, out type, sb, ref size);
                                if (hResult == RegistryConstants.ERROR_SUCCESS && sb.ToString().Trim().Equals("LANDETRO AlraDex", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    sb = new StringBuilder(1024);

                                    hResult = (UInt32)RegQueryValueEx(subKey, "DisplayVersion", 0, out type, sb, ref size);

                                    // When DisplayVersion can't be read, the scan goes on with the
                                    // next subkey.
                                    if (hResult == RegistryConstants.ERROR_SUCCESS)
                                    {
                                        strVersion = sb.ToString();
                                        keyIndex = -1;
                                        RegCloseKey(subKey);
                                        break;
                                    }
                                }
                                RegCloseKey(subKey);
                            }

                            // The index moves on after every enumerated subkey, whether or not it
                            // could be opened or matched.
                            keyIndex++;
                        }
                        else
                        {
                            // Enumeration failed, which ends the loop; strVersion is still null at
                            // this point.
                            keyIndex = -1;
                        }
                    }
                    while (keyIndex >= 0);

                    RegCloseKey(reg);

                    return strVersion;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same scan as GetInstalledPlatformVersion, but it matches the controller's display name
        /// and opens keys with plain read access, without the 64-bit view flag that the platform
        /// scan adds on 64-bit machines.
        /// </summary>
        public string GetInstalledControllerVersion()
        {
            try
            {
                string strVersion = null;

                Int32 keytype = RegistryConstants.KEY_READ;

                UIntPtr reg;
                UInt32 hResult;

                UIntPtr rootKey = RegistryConstants.HKEY_LOCAL_MACHINE;
                string UnInstallBaseKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

                hResult = (UInt32)RegOpenKeyExW(rootKey, UnInstallBaseKey, 0, keytype, out reg);
                if (hResult == RegistryConstants.ERROR_SUCCESS)
                {
                    uint size = 1024;
                    uint type;
                    StringBuilder sb = new StringBuilder((int)size);
                    int keyIndex = 0;

                    do
                    {
                        size = 1024;
                        sb = new StringBuilder(1024);

                        hResult = (uint)(RegEnumKeyW(reg, keyIndex, sb, 1024));

                        if (hResult == RegistryConstants.ERROR_SUCCESS)
                        {
                            UIntPtr subKey;

                            hResult = (UInt32)RegOpenKeyExW(rootKey, UnInstallBaseKey + @"\" + sb.ToString(), 0, keytype, out subKey);
                            if (hResult == RegistryConstants.ERROR_SUCCESS)
                            {
                                sb = new StringBuilder(1024);

                                hResult = (UInt32)RegQueryValueEx(subKey, "DisplayName", 0, out type, sb, ref size);
                                if (hResult == RegistryConstants.ERROR_SUCCESS && sb.ToString().Trim().Equals("LANDETRO AlraDex Controller", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    sb = new StringBuilder(1024);

                                    hResult = (UInt32)RegQueryValueEx(subKey, "DisplayVersion", 0, out type, sb, ref size);

                                    if (hResult == RegistryConstants.ERROR_SUCCESS)
                                    {
                                        strVersion = sb.ToString();
                                        keyIndex = -1;
                                        RegCloseKey(subKey);
                                        break;
                                    }
                                }
                                RegCloseKey(subKey);
                            }

                            keyIndex++;
                        }
                        else
                        {
                            keyIndex = -1;
                        }
                    }
                    while (keyIndex >= 0);

                    RegCloseKey(reg);

                    return strVersion;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reports only whether keyPath under rootKey can be opened for reading, with the same view
        /// rules as ReadRegKey; any failure or exception gives false.
        /// </summary>
        public bool ReadRegKeyExists(UIntPtr rootKey, string keyPath, bool forceExclude64bit = false)
        {
            try
            {
                UIntPtr reg;
                UInt32 hResult;
                Int32 keytype = RegistryConstants.KEY_READ;
                if (!forceExclude64bit && Is64BitMachine())
                {
                    keytype = RegistryConstants.KEY_READ | RegistryConstants.KEY_WOW64_64KEY;
                }

                hResult = (UInt32)RegOpenKeyExW(rootKey, keyPath, 0, keytype, out reg);

                if (hResult == RegistryConstants.ERROR_SUCCESS)
                {
                    RegCloseKey(reg);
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
        /// True when the VersionNT64 bundle variable holds any text; a variable that reads as empty
        /// gives false.
        /// </summary>
        public bool Is64BitMachine()
        {
            if (string.IsNullOrEmpty(GetInstallProperty("VersionNT64")))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Strips any "v" and the dots from VersionNT and parses what remains, so "v6.1" gives 61
        /// and "6.3" gives 63. int.Parse throws if the variable reads as empty.
        /// </summary>
        public int GetOSVersion()
        {
            return int.Parse(GetInstallProperty("VersionNT").ToLower().Replace("v", "").Replace(".", ""));
        }

        /// <summary>
        /// Only the exact value "0" counts as not installed; any other value, including an empty
        /// string, returns true.
        /// </summary>
        public bool IsBundleInstalled()
        {
            if (GetInstallProperty("WixBundleInstalled") == "0")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the variables the packages need: a handshake key already stored in the registry is
        /// reused, and a new one is generated only when none is found. The website name and
        /// language are fixed values.
        /// </summary>
        public void InitialiseMSI()
        {
            string handshakeKey = ReadRegKey(RegistryConstants.HKEY_LOCAL_MACHINE, @"SOFTWARE\LANDETRO\ALRADEX", "HandshakeKey");

            if (string.IsNullOrEmpty(handshakeKey))
            {
                // Format "D" gives 32 hex digits in hyphen-separated groups.
                handshakeKey = Guid.NewGuid().ToString("D");
            }
            SetInstallProperty(CtrlHandshakekeyKey, handshakeKey);
            SetInstallProperty(WebsiteNameKey, "AlraDex");
            SetInstallProperty(LanguageKey, "en");
        }

        /// <summary>
        /// Path of an entry named .ba1 inside a folder named after the bundle provider key, under
        /// the folder in the TempFolder variable; an empty variable simply drops out of the
        /// combined path.
        /// </summary>
        public string PathToPayLoadFile
        {
            get
            {
                return Path.Combine(Path.Combine(GetInstallProperty("TempFolder"), GetInstallProperty("WixBundleProviderKey")), ".ba1");
            }
        }

        Dictionary<string, PackageState> _packageStates;

        /// <summary>
        /// Looks up the state by package ID; a missing ID yields the enum's default value instead
        /// of throwing, because FirstOrDefault returns a default pair.
        /// </summary>
        public PackageState PlatformPackageState
        {
            get
            {
                return _packageStates.FirstOrDefault(x => x.Key == CPlatformPackageID).Value;
            }
        }

        public PackageState ControllerPackageState
        {
            get
            {
                return _packageStates.FirstOrDefault(x => x.Key == ControllerPackageID).Value;
            }
        }
        /// <summary>
        /// Cached results for the two action properties; Unknow means not computed yet.
        /// </summary>
        UpgradingAction _controllerUpgradeAction = UpgradingAction.Unknow;
        UpgradingAction _platformUpgradeAction = UpgradingAction.Unknow;

        /// <summary>
        /// A Present package state counts as the same version without touching the registry.
        /// Otherwise the version found under Uninstall is compared part by part, or as a number
        /// from GetLongFromVersion when either can't be parsed, with the bundle variable
        /// PlatformVersion or ControllerVersion.
        /// </summary>
        UpgradingAction GetUpgradeAction(bool platform)
        {
            UpgradingAction action = UpgradingAction.Unknow;
            PackageState state = PackageState.Unknown;
            if (platform)
            {
                state = PlatformPackageState;
            }
            else
            {
                state = ControllerPackageState;
            }

            if (state == PackageState.Present)
            {
                action = UpgradingAction.SameVersionInstalled;
            }
            else
            {
                string installedVersion = null;
                if (platform)
                {
                    installedVersion = GetInstalledPlatformVersion();
                }
                else
                {
                    installedVersion = GetInstalledControllerVersion();
                }
                // A missing or unparsable installed version gives -1, which falls through to
                // CleanInstall.
                long installedVersionIntVal = GetLongFromVersion(installedVersion);
                if (installedVersionIntVal > 0)
                {
                    string platformVersion = null;
                    if (platform)
                    {
                        platformVersion = GetInstallProperty("PlatformVersion");
                    }
                    else
                    {
                        platformVersion = GetInstallProperty("ControllerVersion");
                    }
                    long platformVersionIntVal = GetLongFromVersion(platformVersion);
                    Version installedVer, bundleVer;
                    if (Version.TryParse(installedVersion, out installedVer) && Version.TryParse(platformVersion, out bundleVer))
                    {
                        installedVersionIntVal = installedVer.CompareTo(bundleVer);
                        platformVersionIntVal = 0;
                    }

                    // Example: installed "1.2.0" is below bundle "1.3.0", so it yields
                    // Upgrade. An empty bundle variable gives -1, so any installed
                    // version then counts as DownGrade.
                    if (platformVersionIntVal == installedVersionIntVal)
                    {
                        action = UpgradingAction.SameVersionInstalled;
                    }
                    else if (installedVersionIntVal > platformVersionIntVal)
                    {
                        action = UpgradingAction.DownGrade;
                    }
                    else if (installedVersionIntVal < platformVersionIntVal)
                    {
                        action = UpgradingAction.Upgrade;
                    }
                    else
                    {
                        action = UpgradingAction.Unknow;
                    }
                }
                else
                {
                    action = UpgradingAction.CleanInstall;
                }
            }

            return action;
        }

        /// <summary>
        /// Computed on first read and reused afterwards, so changes to the registry or package
        /// state later in the session are not reflected.
        /// </summary>
        public UpgradingAction ControllerUpgradeAction
        {
            get
            {
                if (_controllerUpgradeAction == UpgradingAction.Unknow)
                {
                    _controllerUpgradeAction = GetUpgradeAction(false);
                }

                return _controllerUpgradeAction;
            }
        }

        /// <summary>
        /// Same first-read caching as ControllerUpgradeAction, for the platform package.
        /// </summary>
        public UpgradingAction PlatformUpgradeAction
        {
            get
            {
                if (_platformUpgradeAction == UpgradingAction.Unknow)
                {
                    _platformUpgradeAction = GetUpgradeAction(true);
                }

                return _platformUpgradeAction;
            }
        }

        /// <summary>
        /// Null until ControllerIsInstalled is first read.
        /// </summary>
        bool? _controllerIsInstalled = null;

        /// <summary>
        /// Checks whether the Uninstall subkey named by the ControllerInstallID variable can be
        /// opened, without the 64-bit view flag because forceExclude64bit is true, and caches the
        /// answer for later reads.
        /// </summary>
        public bool ControllerIsInstalled
        {
            get
            {

                if (!_controllerIsInstalled.HasValue)
                {

                    if (ReadRegKeyExists(RegistryConstants.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + GetInstallProperty("ControllerInstallID"), true))
                    {
                        _controllerIsInstalled = true;
                    }
                    else
                    {
                        _controllerIsInstalled = false;
                    }
                }

                return _controllerIsInstalled.Value;
            }
        }


        /// <summary>
        /// Writes a Burn string variable; any exception from the engine reaches the caller.
        /// </summary>
        public void SetInstallProperty(string key, string value)
        {
            try
            {
                Bootstrapper.Engine.StringVariables[key] = value;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads a Burn string variable; any exception becomes an empty string, which every caller
        /// in this class treats as a missing value.
        /// </summary>
        public string GetInstallProperty(string key)
        {
            try
            {
                return Bootstrapper.Engine.StringVariables[key];
            }
            catch
            {
                return String.Empty;
            }

        }

        /// <summary>
        /// Returns true only if the drive holding path has strictly more whole megabytes free than
        /// the MinDiskSpaceRequiredMB variable; otherwise it shows a stop message box before
        /// returning false. The variable must hold a number, or long.Parse throws.
        /// </summary>
        public bool AvailableDiskSpace(string path)
        {
            bool result = false;
            long reqSpace = long.Parse(GetInstallProperty("MinDiskSpaceRequiredMB"));
            // The root of C:\Program Files\App is C:\, which matches the drive's Name; a drive
            // that isn't found leaves result false.
            string driveName = Directory.GetDirectoryRoot(path);
            var selectedDrive = DriveInfo.GetDrives().FirstOrDefault(d => d.Name.Equals(driveName, StringComparison.OrdinalIgnoreCase));

            if (selectedDrive != null)
            {
                // Integer division rounds the byte count down to whole megabytes: 524,288,000
                // bytes is 500, and with 500 required the check fails because it must be greater.
                result = (selectedDrive.AvailableFreeSpace / 1024 / 1024) > reqSpace;
            }

            if (!result)
            {
                // The format #,#00 groups thousands, so 1500 shows as 1,500 with the current
                // culture's separator.
                System.Windows.MessageBox.Show(string.Format("The installation needs a minimum of {0:#,#00} MB disk space to continue.", reqSpace), "Disk space",
                                    MessageBoxButton.OK, MessageBoxImage.Stop);
            }

            return result;
        }
    }
}
