/*
 * Collects the predefined registry root handles and access-right flags in the numeric form that
 * Win32 registry functions take. The fields are static and writable rather than constants, so
 * every reader shares whatever value was last assigned.
 */
using System;
using System.Linq;

namespace LANDETRO.SEP.Installation.UI.Helpers
{
	/// <summary>
	/// Root registry key, requires Administrator credentials
	/// </summary>
	public struct RegistryConstants
	{
		/// <summary>
		/// Access from SEPAdministrator account
		/// </summary>
		public static UIntPtr HKEY_CURRENT_USER = unchecked((UIntPtr)0x80000001u);

		/// <summary>
		/// Access from Localsystem, Administrator account
		/// </summary>
		public static UIntPtr HKEY_LOCAL_MACHINE = unchecked((UIntPtr)0x80000002u);

		// Default auth constants
		public static int KEY_QUERY_VALUE = 0x0001;
		public static int KEY_READ = 0x00020019;
		public static int KEY_SET_VALUE = 0x0002;
		public static int KEY_CREATE_SUB_KEY = 0x0004;
		public static int KEY_ENUMERATE_SUB_KEYS = 0x0008;

		// Win32 result of the registry functions
		public static uint ERROR_SUCCESS = 0;

		// WOW constants
		public static int KEY_WOW64_64KEY = 0x0100;
		public static int KEY_WOW64_32KEY = 0x0200;
	}
}
