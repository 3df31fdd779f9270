/*
 * Controller-manager exception built on BaseControllerException. Each constructor passes an
 * error's numeric value and name, with an optional inner exception and detail text, to the base.
 * It then calls ChangeExceptionType so Type reads Controller.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [Serializable()]
    public class ManagerControllerException : BaseControllerException
    {
        /// <summary>
        /// Declared with new, so it hides the base property rather than overriding it. Code typed
        /// as the base class reads the base value.
        /// </summary>
        protected new string LocalizedPrefix
        {
            get { return "ERROR.GFISEPCONTROLLERMANAGER"; }
        }

        public ManagerControllerException()
        {
            ChangeExceptionType();
        }

        public ManagerControllerException(String message)
            : base(message)
        {
            ChangeExceptionType();
        }


        /// <summary>
        /// The enum's value becomes the event ID and its name becomes the text. An error named "X"
        /// with value 7 gives iEventID 7 and a localization suffix "X".
        /// </summary>
        public ManagerControllerException(ControllerManagerError error)
            : base((int)error, error.ToString())
        {
            ChangeExceptionType();
        }

        public ManagerControllerException(ControllerManagerError error, Exception inner)
            : base((int)error, error.ToString(), inner)
        {
            ChangeExceptionType();
        }

        public ManagerControllerException(ControllerManagerError error, Exception inner, string message)
            : base((int)error, error.ToString(), inner, message)
        {
            ChangeExceptionType();
        }

        /// <summary>
        /// Type is not part of the serialized data, so calling ChangeExceptionType here sets it to
        /// Controller again after deserialization.
        /// </summary>
        protected ManagerControllerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ChangeExceptionType();
        }

        /// <summary>
        /// Sealed so that no subclass can change the category this class reports.
        /// </summary>
        protected sealed override void ChangeExceptionType()
        {
            exceptionType = ExceptionType.Controller;
        }
    }
}
