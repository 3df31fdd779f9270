/*
 * Controller exception built on BaseControllerException, used by ExceptionHelper for
 * ControllerErrorCode failures. Each constructor gives the base a ControllerError's numeric value
 * and name, with an optional inner exception and detail text. It then calls ChangeExceptionType so
 * Type reads Controller, the same category ManagerControllerException reports.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [Serializable()]
    public class WrapperControllerException : BaseControllerException
    {
        /// <summary>
        /// Declared with new, so it hides the base property rather than overriding it. The string
        /// is the same as the base prefix.
        /// </summary>
        protected new string LocalizedPrefix
        {
            get { return "ERROR.GFISEPCONTROLLER"; }
        }

        public WrapperControllerException()
        {
            ChangeExceptionType();
        }

        public WrapperControllerException(String message)
            : base(message)
        {
            ChangeExceptionType();
        }


        public WrapperControllerException(ControllerError error)
            : base((int)error, error.ToString())
        {
            ChangeExceptionType();
        }

        public WrapperControllerException(ControllerError error, Exception inner)
            : base((int)error, error.ToString(), inner)
        {
            ChangeExceptionType();
        }

        /// <summary>
        /// The third argument becomes DetailedMessage, which ThrowAsFault uses as the fault reason.
        /// </summary>
        public WrapperControllerException(ControllerError error, Exception inner, string message)
            : base((int)error, error.ToString(), inner, message)
        {
            ChangeExceptionType();
        }

        /// <summary>
        /// Type is not serialized, so it is set back to Controller here after deserialization.
        /// </summary>
        protected WrapperControllerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ChangeExceptionType();
        }

        protected sealed override void ChangeExceptionType()
        {
            exceptionType = ExceptionType.Controller;
        }
    }
}
