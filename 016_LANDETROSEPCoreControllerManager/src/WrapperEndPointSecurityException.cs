/*
 * Endpoint-security exception built on BaseControllerException. Each constructor gives the base an
 * EndPointSecurityError's numeric value and name, with an optional inner exception and detail
 * text. It then calls ChangeExceptionType so Type reads EndPointSecurity.
 * ExceptionHelper.ConvertEpc creates it from a failed AgentResult.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [Serializable()]
    public class WrapperEndPointSecurityException : BaseControllerException
    {
        /// <summary>
        /// Declared with new, so it hides the base property rather than overriding it.
        /// </summary>
        protected new string LocalizedPrefix
        {
            get { return "ERROR.GFISEPENDPOINTSECURITY"; }
        }

        public WrapperEndPointSecurityException()
        {
            ChangeExceptionType();
        }

        public WrapperEndPointSecurityException(String message)
            : base(message)
        {
            ChangeExceptionType();
        }

        public WrapperEndPointSecurityException(EndPointSecurityError error)
            : base((int)error, error.ToString())
        {
            ChangeExceptionType();
        }

        public WrapperEndPointSecurityException(EndPointSecurityError error, Exception inner)
            : base((int)error, error.ToString(), inner)
        {
            ChangeExceptionType();
        }

        /// <summary>
        /// The third argument becomes DetailedMessage. ConvertEpc fills it with the result's
        /// payload followed by its Name.
        /// </summary>
        public WrapperEndPointSecurityException(EndPointSecurityError error, Exception inner, string message)
            : base((int)error, error.ToString(), inner, message)
        {
            ChangeExceptionType();
        }

        /// <summary>
        /// Type is not serialized, so it is set back to EndPointSecurity here after
        /// deserialization.
        /// </summary>
        protected WrapperEndPointSecurityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ChangeExceptionType();
        }

        protected sealed override void ChangeExceptionType()
        {
            exceptionType = ExceptionType.EndPointSecurity;
        }
    }
}
