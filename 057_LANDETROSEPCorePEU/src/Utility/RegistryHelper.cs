/*
 * Reads the product version from the local machine registry and wraps it in a RegistryMessage.
 * Win32RegistryKey adapts RegistryKey to IWin32RegistryKey, so RegistryHelper can be handed any
 * other IWin32RegistryKey. RegistryHelper opens a fixed subkey, joins its Version and Build values
 * and closes the key in every case. RegistryMessageProvider turns the helper's string into a
 * RegistryMessage.
 */
using Microsoft.Win32;
using LANDETRO.Common.Utilities;
using System;
using LANDETRO.SEP.Core.PEU.Base.Misc;

namespace LANDETRO.SEP.Core.PEU.Utility
{
	public class Win32RegistryKey : IWin32RegistryKey
	{
		private RegistryKey registryKey;

		/// <summary>
		/// Always opens from HKEY_LOCAL_MACHINE, not beneath the wrapped key; a missing subkey
		/// gives null instead of a wrapper.
		/// </summary>
		public IWin32RegistryKey OpenSubKey(string name)
		{
			RegistryKey subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(name);
			if (subKey == null)
			{
				return null;
			}
			return new Win32RegistryKey() { registryKey = subKey };
		}

		public object GetValue(string name)
		{
			return registryKey.GetValue(name);
		}

		public void Close()
		{
			registryKey.Close();
		}
	}

	public class RegistryHelper : IRegistryHelper
	{
		private const string Category = "RegistryHelper";

		IWin32RegistryKey win32RegistryKey;

		public RegistryHelper(IWin32RegistryKey win32RegistryKey)
		{
			this.win32RegistryKey = win32RegistryKey;
		}

		/// <summary>
		/// Joins Version and Build with a dot, e.g. "5" and "120" give "5.120"; a missing Version
		/// gives just the Build, and a missing key gives an empty string. A value that is not a
		/// string makes the cast throw; the catch logs it and the method returns whatever was built
		/// so far.
		/// </summary>
		public string GetVersion()
		{
			string version = string.Empty;
			IWin32RegistryKey Key = null;

			try
			{
				Key = win32RegistryKey.OpenSubKey(@"SOFTWARE\LANDETRO\ALRADEX");

				if (Key != null)
				{
					version += (string)Key.GetValue("Version");

					if (!string.IsNullOrWhiteSpace(version))
					{
						version += @".";
					}

					version += (string)Key.GetValue("Build");
				}
			}
			catch
			{
				Logger.Error("GetVersion failed!", Category);
			}
			finally
			{
				if (Key != null)
				{
					Key.Close();
				}
			}

			Logger.Info("GetVersion result: {0}", Category, version);

			return version;
		}
	}

	internal class RegistryMessageProvider
	{
		private static string LoggingCategory = "RegistryMessageProvider";
        private IRegistryHelper registryHelper;

        /// <summary>
        /// Create a RegistryMessageProvider instance
        /// </summary>
        /// <param name="registryHelper">IRegistryHelper</param>
        public RegistryMessageProvider(IRegistryHelper registryHelper)
        {
            this.registryHelper = registryHelper;
        }

        public RegistryMessage GetRegistryMessages()
        {
            try
            {
                Logger.Info("Retrieving registry information ...", LoggingCategory);

                // GetVersion here catches its own failures, so this catch covers exceptions from
                // another IRegistryHelper implementation or from the RegistryMessage constructor.
                return new RegistryMessage(registryHelper.GetVersion());
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when attempting to retrieve registry information: {0}.", LoggingCategory, ex.ToString());

                return new RegistryMessage();
            }
        }
	}
}
