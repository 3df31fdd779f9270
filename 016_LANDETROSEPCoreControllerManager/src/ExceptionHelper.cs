/*
 * Extension methods that turn errors from the agent framework into the BaseControllerException
 * family and throw them over WCF. The Convert overloads map a framework error code to its local
 * equivalent with ConvertAgentErrorCodes.ToLocal and wrap it in the matching subsystem exception.
 * ConvertAgentException does the same for a generic AgentException whose category is found at run
 * time. ThrowAsFault logs an exception and throws it as a FaultException with the exception as its
 * detail.
 */
using System;
using AgentFramework;
using LANDETRO.Common.Utilities;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    using System.ServiceModel;

    public static class ExceptionHelper
    {
        /// <summary>
        /// Category name passed to every Logger call in this class.
        /// </summary>
        private static string CAT = "ControllerManager";

        /// <summary>
        /// Logs the exception and throws it as a fault; the return type lets a caller also write
        /// "throw ex.ThrowAsFault()". DetailedMessage becomes the fault reason.
        /// </summary>
        public static FaultException<T> ThrowAsFault<T>(this T exe)
            where T : BaseControllerException
        {
            Logger.Error(string.Format("exception: code {0}({1}), message '{2}' type {3}", exe.GetMessageEventLogID(), exe.GetLocalizedMessage(), exe.DetailedMessage, exe.GetType()), CAT);
            throw new FaultException<T>(exe, exe.DetailedMessage);
        }

        /// <summary>
        /// Same as the overload above, but puts the method name into the logged line. It always
        /// throws, so the return type only lets a caller write it after throw.
        /// </summary>
        public static FaultException<T> ThrowAsFault<T>(this T exe, string method)
            where T : BaseControllerException
        {

            Logger.Error(string.Format("exception (in {4}) : code {0}({1}), message '{2}' type {3}", exe.GetMessageEventLogID(), exe.GetLocalizedMessage(), exe.DetailedMessage, exe.GetType(), method), CAT);
            throw new FaultException<T>(exe, exe.DetailedMessage);
        }

        /// <summary>
        /// Does not log. The error code is cast to AgentErrorCode before mapping, no inner
        /// exception is kept, and the result's string payload becomes DetailedMessage.
        /// </summary>
        public static WrapperAgentException Convert(this AgentResult failedResult)
        {
            return new WrapperAgentException(ConvertAgentErrorCodes.ToLocal((AgentErrorCode)failedResult.ErrorCode), null, failedResult.Get<string>());
        }

        /// <summary>
        /// Like Convert, but the result's Name is appended after a space. A payload "timeout" with
        /// Name "Scan" gives the detail "timeout Scan".
        /// </summary>
        public static WrapperLanguardException ConvertLanguard(this AgentResult failedResult)
        {
            return new WrapperLanguardException(ConvertAgentErrorCodes.ToLocal((LanGuardErrorCode)failedResult.ErrorCode), null, failedResult.Get<string>()
                + " " + failedResult.Name);
        }

        public static WrapperAntivirusException ConvertAntivir(this AgentResult failedResult)
        {
            return new WrapperAntivirusException(ConvertAgentErrorCodes.ToLocal((AntivirusErrorCode)failedResult.ErrorCode), null, failedResult.Get<string>()
                + " " + failedResult.Name);
        }

        public static WrapperEndPointSecurityException ConvertEpc(this AgentResult failedResult)
        {
            return new WrapperEndPointSecurityException(ConvertAgentErrorCodes.ToLocal((EndPointSecurityErrorCode)failedResult.ErrorCode), null, failedResult.Get<string>()
                + " " + failedResult.Name);
        }

        /// <summary>
        /// This overload and the ones after it log the source code by name and number before
        /// wrapping. They keep the inner exception and use the source Message as DetailedMessage.
        /// </summary>
        public static WrapperControllerException Convert(this DerivedAgentException<ControllerErrorCode> ctrlEx)
        {
            Logger.Error(string.Format("Source Controller Exception, code {0}({1}), message '{2}', type {3}", ctrlEx.ErrorCode.ToString(), (int)ctrlEx.ErrorCode, ctrlEx.Message, ctrlEx.GetType()), CAT);

            return new WrapperControllerException(ConvertAgentErrorCodes.ToLocal(ctrlEx.ErrorCode), ctrlEx.InnerException, ctrlEx.Message);
        }

        public static WrapperAgentException Convert(this DerivedAgentException<AgentErrorCode> ctrlEx)
        {
            Logger.Error(string.Format("Source Controller Exception, code {0}({1}), message '{2}', type {3}", ctrlEx.ErrorCode.ToString(), (int)ctrlEx.ErrorCode, ctrlEx.Message, ctrlEx.GetType()), CAT);
            return new WrapperAgentException(ConvertAgentErrorCodes.ToLocal(ctrlEx.ErrorCode), ctrlEx.InnerException, ctrlEx.Message);
        }

        public static WrapperLanguardException Convert(this DerivedAgentException<LanGuardErrorCode> ctrlEx)
        {
            Logger.Error(string.Format("Source Controller Exception, code {0}({1}), message '{2}', type {3}", ctrlEx.ErrorCode.ToString(), (int)ctrlEx.ErrorCode, ctrlEx.Message, ctrlEx.GetType()), CAT);
            return new WrapperLanguardException(ConvertAgentErrorCodes.ToLocal(ctrlEx.ErrorCode), ctrlEx.InnerException, ctrlEx.Message);
        }

        public static WrapperAntivirusException Convert(this DerivedAgentException<AntivirusErrorCode> ctrlEx)
        {
            Logger.Error(string.Format("Source Controller Exception, code {0}({1}), message '{2}', type {3}", ctrlEx.ErrorCode.ToString(), (int)ctrlEx.ErrorCode, ctrlEx.Message, ctrlEx.GetType()), CAT);
            return new WrapperAntivirusException(ConvertAgentErrorCodes.ToLocal(ctrlEx.ErrorCode), ctrlEx.InnerException, ctrlEx.Message);
        }

        /// <summary>
        /// Logs the message as an error and the description as info. DetailedMessage takes
        /// ErrorDescription rather than Message.
        /// </summary>
        public static WrapperLanguardException Convert(this BasicLanGuardException ctrlEx)
        {
            Logger.Error(string.Format("Source Controller Exception, code {0}({1}), message '{2}', type {3}", ctrlEx.ErrorCode.ToString(), (int)ctrlEx.ErrorCode, ctrlEx.Message, ctrlEx.GetType()), CAT);

            Logger.Info(string.Format("Source Controller error description: {0}", ctrlEx.ErrorDescription), CAT);
            return new WrapperLanguardException(ConvertAgentErrorCodes.ToLocal(ctrlEx.ErrorCode), ctrlEx.InnerException, ctrlEx.ErrorDescription);
        }

        /// <summary>
        /// Unlike the typed overloads, the category is unknown here. GetErrorAndType reports it and
        /// puts the typed code into err, which each branch casts back before mapping.
        /// </summary>
        public static BaseControllerException ConvertAgentException(this AgentException agEx)
        {
            Logger.Error(string.Format("Source Controller Exception, code {0}({1}), message '{2}', type {3}", agEx.ErrorCode.ToString(), agEx.ErrorCode, agEx.Message, agEx.GetType()), CAT);

            BaseControllerException ret = null;
            object err = null;
            ErrorCodeType errType = ConvertAgentErrorCodes.GetErrorAndType(agEx.ErrorCode, ref err);

            // Only four categories are handled. For any other ErrorCodeType the switch matches
            // nothing, and null is returned.
            switch (errType)
            {
                case ErrorCodeType.ControllerError:
                    ret = new WrapperControllerException(ConvertAgentErrorCodes.ToLocal((ControllerErrorCode)err), agEx.InnerException, agEx.Message);
                    break;
                case ErrorCodeType.AgentError:
                    ret = new WrapperAgentException(ConvertAgentErrorCodes.ToLocal((AgentErrorCode)err), agEx.InnerException, agEx.Message);
                    break;
                case ErrorCodeType.LanguardError:
                    ret = new WrapperLanguardException(ConvertAgentErrorCodes.ToLocal((LanGuardErrorCode)err), agEx.InnerException, agEx.Message);
                    break;
                case ErrorCodeType.AntivirusError:
                    ret = new WrapperAntivirusException(ConvertAgentErrorCodes.ToLocal((AntivirusErrorCode)err), agEx.InnerException, agEx.Message);
                    break;
            }
            return ret;
        }

    }
}
