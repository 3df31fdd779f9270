/*
 * Translates agent-framework error codes into this library's error enums and sorts raw numeric
 * codes into a category. Each framework value is matched by its lowercased member name against
 * tables built from the local enums. So AgentFramework.AgentErrorCode.AccessDenied becomes
 * AgentError.AccessDenied whatever its number. Raw integers are matched by their decimal string
 * against tables built from the framework enums. All ten tables are static and are filled once by
 * InitializeErrors, which every lookup calls first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    static class ConvertAgentErrorCodes
    {
        /// <summary>
        /// Name-keyed tables map a lowercased local member name to its local value.
        /// controllerErrors is also the lock object, and while it is empty it signals that no table
        /// has been filled yet.
        /// </summary>
        private static Dictionary<string, ControllerError> controllerErrors = new Dictionary<string, ControllerError>();
        private static Dictionary<string, AgentError> agentErrors = new Dictionary<string, AgentError>();
        private static Dictionary<string, LanGuardError> languardErrors = new Dictionary<string, LanGuardError>();
        private static Dictionary<string, AntivirusError> antivirusErrors = new Dictionary<string, AntivirusError>();
        private static Dictionary<string, EndPointSecurityError> endPointSecurityErrors = new Dictionary<string, EndPointSecurityError>();

        /// <summary>
        /// Number-keyed tables map the decimal string of a framework member's integer value to that
        /// member; they are used to resolve raw ints.
        /// </summary>
        private static Dictionary<string, AgentFramework.ControllerErrorCode> controllerCodes = new Dictionary<string, AgentFramework.ControllerErrorCode>();
        private static Dictionary<string, AgentFramework.AgentErrorCode> agentCodes = new Dictionary<string, AgentFramework.AgentErrorCode>();
        private static Dictionary<string, AgentFramework.LanGuardErrorCode> languardCodes = new Dictionary<string, AgentFramework.LanGuardErrorCode>();
        private static Dictionary<string, AgentFramework.AntivirusErrorCode> antivirusCodes = new Dictionary<string, AgentFramework.AntivirusErrorCode>();
        private static Dictionary<string, AgentFramework.EndPointSecurityErrorCode> endPointSecurityCodes = new Dictionary<string, AgentFramework.EndPointSecurityErrorCode>();

        /// <summary>
        /// Keys on value.ToString().ToLower(), which is the member name for an enum value and the
        /// decimal text for an int (9005 gives "9005"). A key missing from toSearch, such as a
        /// framework name with no same-spelled local member, yields defaultValue.
        /// </summary>
        private static TLocal ToLocal<TLocal, TModule>(this TModule value, Dictionary<string, TLocal> toSearch, TLocal defaultValue)
        {
            TLocal errValue = defaultValue;

            InitializeErrors();

            if (toSearch.ContainsKey(value.ToString().ToLower()))
            {
                errValue = toSearch[value.ToString().ToLower()];
            }

            return errValue;
        }

        public static ControllerError ToLocal(this AgentFramework.ControllerErrorCode value)
        {
            return value.ToLocal(controllerErrors, ControllerError.UnknownError);
        }

        public static AgentError ToLocal(this AgentFramework.AgentErrorCode value)
        {
            return value.ToLocal(agentErrors, AgentError.UnknownError);
        }

        public static LanGuardError ToLocal(this AgentFramework.LanGuardErrorCode value)
        {
            return value.ToLocal(languardErrors, LanGuardError.UnknownError);
        }

        public static AntivirusError ToLocal(this AgentFramework.AntivirusErrorCode value)
        {
            return value.ToLocal(antivirusErrors, AntivirusError.UnknownError);
        }

        public static EndPointSecurityError ToLocal(this AgentFramework.EndPointSecurityErrorCode value)
        {
            return value.ToLocal(endPointSecurityErrors, EndPointSecurityError.UnknownError);
        }

        /// <summary>
        /// Tries the raw number against controller, agent, LanGuard and antivirus codes in that
        /// order, and the first match wins. A number defined in several framework enums is reported
        /// under the earliest category. If nothing matches, the result is ControllerError and
        /// errorValue is UnknownError.
        /// </summary>
        public static ErrorCodeType GetErrorAndType(this int value, ref object errorValue)
        {
            // This value is returned only when no category matched; errorValue is then the
            // ControllerErrorCode.UnknownError set below.
            ErrorCodeType moudle = ErrorCodeType.ControllerError;

            //controller error
            errorValue = AgentFramework.ControllerErrorCode.UnknownError;
            AgentFramework.ControllerErrorCode cError = value.ToLocal(controllerCodes, AgentFramework.ControllerErrorCode.UnknownError);
            // A result equal to UnknownError counts as no match. So a number equal to that
            // member's own value falls through to the next category.
            if (cError != AgentFramework.ControllerErrorCode.UnknownError)
            {
                errorValue = cError;
                return ErrorCodeType.ControllerError;
            }
            //agent error
            AgentFramework.AgentErrorCode aError = value.ToLocal(agentCodes, AgentFramework.AgentErrorCode.UnknownError);
            if (aError != AgentFramework.AgentErrorCode.UnknownError)
            {
                errorValue = aError;
                return ErrorCodeType.AgentError;
            }
            //lanGuard error
            AgentFramework.LanGuardErrorCode lError = value.ToLocal(languardCodes, AgentFramework.LanGuardErrorCode.UnknownError);
            if (lError != AgentFramework.LanGuardErrorCode.UnknownError)
            {
                errorValue = lError;
                return ErrorCodeType.LanguardError;
            }
            //av error
            AgentFramework.AntivirusErrorCode antiError = value.ToLocal(antivirusCodes, AgentFramework.AntivirusErrorCode.UnknownError);
            if (antiError != AgentFramework.AntivirusErrorCode.UnknownError)
            {
                errorValue = antiError;
                return ErrorCodeType.AntivirusError;
            }

            return moudle;
        }


        /// <summary>
        /// Fills all ten tables once, under a lock on controllerErrors. Later calls find
        /// controllerErrors non-empty and return without changes.
        /// </summary>
        public static void InitializeErrors()
        {
            lock (controllerErrors)
            {
                if (controllerErrors.Count == 0)
                {
                    controllerErrors.FillErrors();
                    agentErrors.FillErrors();
                    languardErrors.FillErrors();
                    antivirusErrors.FillErrors();
                    endPointSecurityErrors.FillErrors();

                    controllerCodes.FillErrorsNumericKey();
                    agentCodes.FillErrorsNumericKey();
                    languardCodes.FillErrorsNumericKey();
                    antivirusCodes.FillErrorsNumericKey();
                    endPointSecurityCodes.FillErrorsNumericKey();
                }
            }
        }

        /// <summary>
        /// Keys each member by the decimal string of its integer value, for example 9005 to "9005".
        /// When two members share a value, the later write wins.
        /// </summary>
        private static void FillErrorsNumericKey<TError>(this Dictionary<string, TError> theList) 
            where TError: struct, IConvertible
        {
            foreach (TError b in Enum.GetValues(typeof(TError))) 
            {
                theList[b.ToInt32(CultureInfo.CurrentCulture.NumberFormat).ToString()] = b;
            }
        }
        /// <summary>
        /// Keys each member by its lowercased name, so matching across enums ignores case. The
        /// indexer overwrites rather than throwing on a repeated key.
        /// </summary>
        private static void FillErrors<TError>(this Dictionary<string, TError> theList)
            where TError : struct, IConvertible
        {
            foreach (TError b in Enum.GetValues(typeof(TError)))
            {
                theList[b.ToString().ToLower()] = b;
            }
        }
        
    }
}
