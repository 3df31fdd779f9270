/*
 * Agent-side exception built on BaseControllerException. Each constructor gives the base an
 * AgentError's numeric value and name, with an optional inner exception and detail text. It then
 * calls ChangeExceptionType so Type reads Agent. ExceptionHelper's Convert overloads create it
 * from AgentErrorCode failures.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [Serializable()]
    public class WrapperAgentException : BaseControllerException
    {
        /// <summary>
        /// Declared with new, so it hides the base property rather than overriding it.
        /// </summary>
        protected new string LocalizedPrefix
        {
            get { return "ERROR.GFISEPAGENT"; }
        }

        public WrapperAgentException()
        {
            ChangeExceptionType();
        }

        public WrapperAgentException(String message)
            : base(message)
        {
            ChangeExceptionType();
        }


        public WrapperAgentException(AgentError error)
            : base((int)error, error.ToString())
        {
            ChangeExceptionType();
        }

        public WrapperAgentException(AgentError error, Exception inner)
            : base((int)error, error.ToString(), inner)
        {
            ChangeExceptionType();
        }

        /// <summary>
        /// The third argument becomes DetailedMessage, which ThrowAsFault later uses as the fault
        /// reason.
        /// </summary>
        public WrapperAgentException(AgentError error, Exception inner, string message)
            : base((int)error, error.ToString(), inner, message)
        {
            ChangeExceptionType();
        }

        /// <summary>
        /// Type is not serialized, so it is set back to Agent here after deserialization.
        /// </summary>
        protected WrapperAgentException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ChangeExceptionType();
        }

        protected sealed override void ChangeExceptionType()
        {
            exceptionType = ExceptionType.Agent;
        }
    }
}
