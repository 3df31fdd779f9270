/*
 * LanGuard exception built on BaseControllerException. Each constructor gives the base a
 * LanGuardError's numeric value and name, with an optional inner exception and detail text. It
 * then calls ChangeExceptionType so Type reads Subagent. ExceptionHelper creates it from LanGuard
 * failures.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [Serializable()]
    public class WrapperLanguardException : BaseControllerException
    {
        /// <summary>
        /// Declared with new, so it hides the base property rather than overriding it.
        /// </summary>
        protected new string LocalizedPrefix
        {
            get { return "ERROR.GFISEPLANGUARD"; }
        }

        public WrapperLanguardException()
        {
            ChangeExceptionType();
        }

        public WrapperLanguardException(String message)
            : base(message)
        {
            ChangeExceptionType();
        }


        public WrapperLanguardException(LanGuardError error)
            : base((int)error, error.ToString())
        {
            ChangeExceptionType();
        }

        public WrapperLanguardException(LanGuardError error, Exception inner)
            : base((int)error, error.ToString(), inner)
        {
            ChangeExceptionType();
        }

        /// <summary>
        /// The third argument becomes DetailedMessage. For a BasicLanGuardException it holds the
        /// error description.
        /// </summary>
        public WrapperLanguardException(LanGuardError error, Exception inner, string message)
            : base((int)error, error.ToString(), inner, message)
        {
            ChangeExceptionType();
        }

        protected WrapperLanguardException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ChangeExceptionType();
        }

        /// <summary>
        /// Reports Subagent, a category no other class in this family uses.
        /// </summary>
        protected sealed override void ChangeExceptionType()
        {
            exceptionType = ExceptionType.Subagent;
        }
    }
}
