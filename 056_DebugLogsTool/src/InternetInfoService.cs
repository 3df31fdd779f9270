/*
 * Looks under HKLM for an ADSICompatibility value in the InetStp Components key, both with and
 * without the Wow6432Node segment, and drives IIS application pools through ADSI directory
 * entries. CheckIfIISCompatabilityEnabled queries both paths through IISRegistryKey and reports
 * true if either holds the value. ActionApplicationPool gets its entry from the overridable
 * GetDirectoryEntry and invokes Start, Stop or Recycle on it. The only state is the two key paths.
 */
using System;
using System.DirectoryServices;
using Microsoft.Win32;

namespace DebugLogsTool
{
    // This class is to allow start/stop/recycle application pools. If this class is being moved and turned into a library, make sure it checks ops types 64 / 32.
    public class InternetInfoService
    {
        private string iisComEnabled64 = @"SOFTWARE\Wow6432Node\Microsoft\InetStp\Components";
        private string iisComEnabled32 = @"SOFTWARE\Microsoft\InetStp\Components";

        // Used to check if IIS compatability is enabled.. 
        public bool CheckIfIISCompatabilityEnabled()
        {
            bool enabled = false;
            bool is32Bit = IISRegistryKey(iisComEnabled32);
            enabled = IISRegistryKey(iisComEnabled64);
            
            if(is32Bit || enabled)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens the key read-only; a missing key or a missing value both give false, and any value
        /// present, whatever its content, gives true.
        /// </summary>
        private bool IISRegistryKey(string key)
        {
            bool enabled = false;
            using (RegistryKey rKey = Registry.LocalMachine.OpenSubKey(key, false))
            {
                if (rKey != null)
                {
                    if (rKey.GetValue("ADSICompatibility") == null)
                    {
                        enabled = false;
                        return enabled;
                    }

                    enabled = true;
                }
            }
            return enabled;
        }

        public virtual DirectoryEntry GetDirectoryEntry(string applicationPoolName)
        {
            return new DirectoryEntry(@"IIS://" + Environment.MachineName + "/W3SVC/AppPools/" + applicationPoolName);
        }

        public void ActionApplicationPool(string applicationPoolName, AppoolAction action)
        {
            using (DirectoryEntry entry = GetDirectoryEntry(applicationPoolName))
            switch (action)
            {
                case AppoolAction.Start:
                    entry.Invoke("Start", null);
                    break;
                case AppoolAction.Stop:
                    entry.Invoke("Stop", null);
                    break;
                case AppoolAction.Recycle:
                    entry.Invoke("Recycle", null);
                    break;
                default:
                    // Reached only for a value cast outside the three enum members.
                    throw new Exception("Uknown action!");
            }
        }

        public enum AppoolAction
        {
            Start,
            Stop,
            Recycle
        }
    }
}
