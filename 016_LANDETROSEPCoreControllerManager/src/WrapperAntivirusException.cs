/*
 * Antivirus exception built on BaseControllerException. Each constructor gives the base an
 * AntivirusError's numeric value and name, with an optional inner exception and detail text. It
 * then calls ChangeExceptionType so Type reads Antivirus. ExceptionHelper's ConvertAntivir and
 * Convert overloads create it from antivirus failures.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [Serializable()]
    public class WrapperAntivirusException : BaseControllerException
    {
        /// <summary>
        /// Declared with new, so it hides the base property rather than overriding it.
        /// </summary>
        protected new string LocalizedPrefix
        {
            get { return "ERROR.GFISEPANTIVIRUS"; }
        }

        public WrapperAntivirusException()
        {
            ChangeExceptionType();
        }

        public WrapperAntivirusException(String message)
            : base(message)
        {
            ChangeExceptionType();
        }

        public WrapperAntivirusException(AntivirusError error)
            : base((int)error, error.ToString())
        {
            ChangeExceptionType();
        }

        public WrapperAntivirusException(AntivirusError error, Exception inner)
            : base((int)error, error.ToString(), inner)
        {
            ChangeExceptionType();
        }

        /// <summary>
        /// The third argument becomes DetailedMessage, which ThrowAsFault uses as the fault reason.
        /// </summary>
        public WrapperAntivirusException(AntivirusError error, Exception inner, string message)
            : base((int)error, error.ToString(), inner, message)
        {
            ChangeExceptionType();
        }

        /// <summary>
        /// Type is not serialized, so it is set back to Antivirus here after deserialization.
        /// </summary>
        protected WrapperAntivirusException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ChangeExceptionType();
        }

        protected sealed override void ChangeExceptionType()
        {
            exceptionType = ExceptionType.Antivirus;
        }
    }
}
