/*
 * Numeric LanGuard error codes, grouped in blocks of hundreds from 9001 to 9310 and marked
 * Serializable rather than DataContract.
 */
using System;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [Serializable]
    public enum LanGuardError
    {
        UnknownError = 9001,
        AlreadyStarted = 9002,
        Aborted = 9003,
        /// <summary>
        /// No member holds 9004 or 9309, so such values print as the bare number.
        /// </summary>
        AccessDenied = 9005,
        AgentNotInstalled = 9101,
        ComputerNotFound = 9102,
        AlreadyExists = 9103,
        AgentNotFound = 9104,
        MSINotAvailable = 9120,
        SubAgentNotInstalled = 9201,
        ScanFailed = 9301,
        ProxyServerFailed = 9302,
        UpdateFailed = 9303,
        FileDigestNotFound = 9304,
        DatabaseFailure = 9305,
        DeploymentError = 9306,
        SuccessRequireReboot = 9307,
        UninstallablePatch = 9308,
        DebugFailed = 9310,
    }
}
