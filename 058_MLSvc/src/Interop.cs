/*
 * Wraps three Win32 calls behind static methods that turn a failed call into an exception.
 * ConfigureService and GetProcessId take an open service handle from the caller and pass its raw
 * value to Advapi32, either to change the service's start type and logon account or to read the
 * process id of the service. CallCoInitializeSecurity maps a few yes/no choices onto COM
 * authentication, impersonation and capability values and sets process-wide COM security. COM
 * accepts this call only before the process marshals or unmarshals any interface, so it belongs
 * early in startup.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace ML.Svc
{
    /// <summary>
    /// Under Code Access Security, each caller must hold unmanaged-code permission before reaching
    /// these native calls.
    /// </summary>
    [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
    public class Interop
    {
        #region Constants for dwStartType and dwErrorControl in ChangeServiceConfig.

        const uint SERVICE_BOOT_START = 0x00000000;
        const uint SERVICE_SYSTEM_START = 0x00000001;
        const uint SERVICE_AUTO_START = 0x00000002;
        const uint SERVICE_DEMAND_START = 0x00000003;
        const uint SERVICE_DISABLED = 0x00000004;
        /// <summary>
        /// All bits set tells ChangeServiceConfig to leave that numeric setting as it is.
        /// </summary>
        const uint SERVICE_NO_CHANGE = 0xffffffff;
        #endregion Constants for dwStartType and dwErrorControl in ChangeServiceConfig.

        /// <summary>
        /// SetLastError is needed so Marshal.GetLastWin32Error reports the code from this call
        /// rather than from a later one.
        /// </summary>
        [DllImport("Advapi32.dll", EntryPoint = "ChangeServiceConfig", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool ChangeServiceConfig(
            IntPtr hService,
            uint dwServiceType,
            uint dwStartType,
            uint dwErrorControl,
            string lpBinaryPathName,
            string lpLoadOrderGroup,
            IntPtr lpdwTagId,
            string lpDependencies,
            string lpServiceStartName,
            string lpPassword,
            string lpDisplayName);

        /// <summary>
        /// Sets the start type and logon account of an existing service: enabled gives automatic
        /// start (2), otherwise demand start (3). Null strings and NO_CHANGE leave the binary path,
        /// load group, dependencies, display name, service type and error control untouched. The
        /// handle must stay open for the whole call because only its raw value is passed.
        /// </summary>
        public static void ConfigureService(
            SafeHandle handle,
            string accountName,
            string password,
            bool enabled)
        {
            if (!Interop.ChangeServiceConfig(
                handle.DangerousGetHandle(),
                Interop.SERVICE_NO_CHANGE,
                enabled ? Interop.SERVICE_AUTO_START : Interop.SERVICE_DEMAND_START,
                Interop.SERVICE_NO_CHANGE,
                null,
                null,
                IntPtr.Zero,
                null,
                accountName,
                password,
                null))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// Layout must match the native struct field for field: nine 4-byte ints, so Marshal.SizeOf
        /// reports 36 bytes, the size passed as cbBufSize.
        /// </summary>
        internal struct SERVICE_STATUS_PROCESS
        {
            internal int dwServiceType;
            internal int dwCurrentState;
            internal int dwControlsAccepted;
            internal int dwWin32ExitCode;
            internal int dwServiceSpecificExitCode;
            internal int dwCheckPoint;
            internal int dwWaitHint;
            internal int dwProcessId;
            internal int dwServiceFlags;
        }

        /// <summary>
        /// Level 0 is the info level that fills SERVICE_STATUS_PROCESS.
        /// </summary>
        enum SC_STATUS_TYPE
        {
            SC_STATUS_PROCESS_INFO = 0
        }

        [DllImport("Advapi32.dll", EntryPoint = "QueryServiceStatusEx", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool QueryServiceStatusEx(
            IntPtr hService,
            SC_STATUS_TYPE InfoLevel,
            ref SERVICE_STATUS_PROCESS lpBuffer,
            int cbBufSize,
            out int pcbBytesNeeded);

        /// <summary>
        /// Fills a SERVICE_STATUS_PROCESS in place through the ref argument and returns its process
        /// id. The needed-size output is discarded because the buffer size is fixed.
        /// </summary>
        public static int GetProcessId(SafeHandle handle)
        {
            SERVICE_STATUS_PROCESS ssp = new SERVICE_STATUS_PROCESS();

            if (!Interop.QueryServiceStatusEx(
                handle.DangerousGetHandle(),
                SC_STATUS_TYPE.SC_STATUS_PROCESS_INFO,
                ref ssp,
                Marshal.SizeOf(ssp),
                out _))
                throw new Win32Exception(Marshal.GetLastWin32Error());

            return ssp.dwProcessId;
        }

        /// <summary>
        /// Values mirror the native RPC authentication levels, so their numbers must not change.
        /// </summary>
        enum RpcAuthnLevel : int
        {
            RpcCAuthn_LevelDefault = 0,   // uses default
            RpcCAuthn_LevelNone = 1,   // no authentication
            RpcCAuthn_LevelConnect = 2,   // connection authentication only
            RpcCAuthn_LevelCall = 3,   // call authentication
            RpcCAuthn_LevelPkt = 4,   // packet authentication
            RpcCAuthn_LevelPktIntegrity = 5,   // packet integrity
            RpcCAuthn_LevelPktPrivacy = 6   // packet privacy
        }

        enum RpcImpLevel : int
        {
            RpcCImpLevel_Default = 0,  // use default
            RpcCImpLevel_Anonymous = 1,  // Anonymous
            RpcCImpLevel_Identify = 2,
            RpcCImpLevel_Impersonate = 3,
            RpcCImpLevel_Delegate = 4
        }

        /// <summary>
        /// Flags combine with bitwise OR; for example, NoCustomMarshal | DisableAAA is 0x3000.
        /// </summary>
        [Flags]
        enum EoAuthnCap : int
        {
            RpcCAuthnCap_None = 0x00,
            RpcCAuthnCap_MutualAuth = 0x01,
            RpcCAuthnCap_StaticCloaking = 0x20,   // Use the thread impersonation token
            RpcCAuthnCap_DynamicCloaking = 0x40,   // Use the thread or process token
            RpcCAuthnCap_AnyAuthority = 0x80,
            RpcCAuthnCap_MakeFullSIC = 0x100,
            RpcCAuthnCap_Default = 0x800,
            RpcCAuthnCap_SecureRefs = 0x02,
            RpcCAuthnCap_AccessControl = 0x04,
            RpcCAuthnCap_AppID = 0x08,
            RpcCAuthnCap_Dynamic = 0x10,
            RpcCAuthnCap_RequireFullSIC = 0x200,
            RpcCAuthnCap_AutoImpersonate = 0x400,
            RpcCAuthnCap_NoCustomMarshal = 0x2000,
            RpcCAuthnCap_DisableAAA = 0x1000,
        }

        [DllImport("ole32.dll")]
        private static extern int CoInitializeSecurity(
            IntPtr pVoid,
            int cAuthSvc,
            IntPtr asAuthSvc,
            IntPtr pReserved1,
            RpcAuthnLevel level,
            RpcImpLevel impers,
            IntPtr pAuthList,
            EoAuthnCap dwCapabilities,
            IntPtr pReserved3);

        /// <summary>
        /// Defaults are integrity-checked packets without encryption, impersonation without
        /// delegation, no custom marshalers and activate-as-activator turned off, so capabilities
        /// end up as 0x3000.
        /// </summary>
        public static void CallCoInitializeSecurity()
        {
            CallCoInitializeSecurity(
                false,
                true,
                false,
                false,
                true);
        }

        public static void CallCoInitializeSecurity(
            bool encryptPayload,
            bool allowImpersonation,
            bool allowDelegation,
            bool allowCustomMarshalers,
            bool allowAsActivatorActivation)
        {
            // The delegation level implies impersonation, so this combination is rejected before
            // any native call.
            if (allowDelegation && !allowImpersonation)
            {
                throw new ApplicationException("If you're going to allow delegation, you must also allow impersonation");
            }

            // Privacy (6) adds encryption on top of the integrity checking of level 5.
            RpcAuthnLevel authenticaionLevel = encryptPayload ? RpcAuthnLevel.RpcCAuthn_LevelPktPrivacy : RpcAuthnLevel.RpcCAuthn_LevelPktIntegrity; 

            // Trace: impersonation true with delegation true gives Delegate (4); true with false
            // gives Impersonate (3); impersonation false gives Identify (2), which lets servers
            // learn the caller's identity but not act as the caller.
            RpcImpLevel impersonationLevel = allowImpersonation
                ? (allowDelegation ? RpcImpLevel.RpcCImpLevel_Delegate : RpcImpLevel.RpcCImpLevel_Impersonate)
                : RpcImpLevel.RpcCImpLevel_Identify;

            // Each allow flag that is false adds its matching disabling bit, so with both false
            // the value is 0x3000.
            EoAuthnCap capabilities = EoAuthnCap.RpcCAuthnCap_None; 
            if (!allowCustomMarshalers)
                capabilities |= EoAuthnCap.RpcCAuthnCap_NoCustomMarshal;
            if (!allowAsActivatorActivation)
                capabilities |= EoAuthnCap.RpcCAuthnCap_DisableAAA;
            // Passing -1 for cAuthSvc lets COM choose the authentication services itself.
            int retval = CoInitializeSecurity( IntPtr.Zero, 
                -1, 
                IntPtr.Zero, 
                IntPtr.Zero, 
                authenticaionLevel, 
                impersonationLevel, 
                IntPtr.Zero, 
                capabilities, 
                IntPtr.Zero );

            // The native result is an HRESULT where zero is S_OK; failure codes are mapped to the
            // matching managed exception type.
            if( retval != 0 )
            {
                throw Marshal.GetExceptionForHR( retval );
            }
        }
    }
}
