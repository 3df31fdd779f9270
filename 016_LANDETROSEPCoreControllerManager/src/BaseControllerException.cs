/*
 * Root of the controller-manager exception family. Each constructor fills the inherited
 * strLocalizedID and iEventID. strLocalizedID is "prefix.text" and iEventID is a numeric code,
 * with GeneralError.UnknownError used when no code is given. DetailedMessage holds optional extra
 * text, which ExceptionHelper.ThrowAsFault uses as the fault reason. Derived wrappers override
 * ChangeExceptionType and call it from each constructor, so Type reports which subsystem the error
 * came from.
 */
using System;
using System.Runtime.Serialization;
using LANDETRO.Common;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [Serializable()]
    public class BaseControllerException : LocalizedException
    {
        private string detailedMessage = "";

        public enum ExceptionType
        {
            Base = 0,
            Controller = 1,
            Agent = 2,
            Subagent = 3, 
            Antivirus = 4,
            EndPointSecurity = 5,
        }

        /// <summary>
        /// Stays Base unless a derived constructor calls ChangeExceptionType. It is not written by
        /// GetObjectData, so after deserialization only the derived deserialization constructors
        /// restore it.
        /// </summary>
        protected ExceptionType exceptionType = ExceptionType.Base;

        public ExceptionType Type
        {
            get { return exceptionType; }
            set { exceptionType = value; }
        }

        public string DetailedMessage
        {
            get { return detailedMessage; }
            set { detailedMessage = value; }
        }

        /// <summary>
        /// The constructors in this class build strLocalizedID from this value. It is not virtual,
        /// and derived classes declare their own with new, which hides it rather than overriding
        /// it.
        /// </summary>
        protected string LocalizedPrefix
        {
            get { return "ERROR.GFISEPCONTROLLER"; }
        }

        /// <summary>
        /// Uses the name of GeneralError.UnknownError both as the base text and as the suffix of
        /// strLocalizedID.
        /// </summary>
        public BaseControllerException()
            : base(GeneralError.UnknownError.ToString())
        {
            strLocalizedID = string.Format("{0}.{1}", LocalizedPrefix, GeneralError.UnknownError.ToString());
            iEventID = (int)GeneralError.UnknownError;
        }

        /// <summary>
        /// The text becomes both the base message and the suffix of the localization ID. For
        /// example, (5, "Foo") gives strLocalizedID "ERROR.GFISEPCONTROLLER.Foo" and iEventID 5,
        /// and DetailedMessage stays empty.
        /// </summary>
        public BaseControllerException(int errorCode, string errorText)
            : base(errorText)
        {
            strLocalizedID = LocalizedPrefix + "." + errorText;
            iEventID = errorCode;
        }

        /// <summary>
        /// Takes the text as the localization suffix but has no code, so iEventID falls back to the
        /// UnknownError value.
        /// </summary>
        public BaseControllerException(string error)
            : base(error)
        {
            strLocalizedID = string.Format("{0}.{1}", LocalizedPrefix, error);
            iEventID = (int)GeneralError.UnknownError;
        }

        /// <summary>
        /// Reads three named entries. GetValue throws if one is absent, and this class's
        /// GetObjectData adds only detailedMessage, so the other two must already be in the stream
        /// from the base serialization.
        /// </summary>
        protected BaseControllerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            strLocalizedID = (string)info.GetValue("strLocalizedID", typeof(string));
            iEventID = (int)info.GetValue("iEventID", typeof(int));
            detailedMessage = (string)info.GetValue("detailedMessage", typeof(string));
        }

        /// <summary>
        /// The base call comes first so its entries are kept, and detailedMessage is added so the
        /// deserialization constructor can read it back.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("detailedMessage", detailedMessage);
        }

        public BaseControllerException(int errorCode, string errorText, Exception inner)
            : base(errorText, inner)
        {
            strLocalizedID = LocalizedPrefix + "." + errorText;
            iEventID = errorCode;
        }

        /// <summary>
        /// The only overload that sets DetailedMessage. Without it, DetailedMessage stays as the
        /// empty string from its field initializer.
        /// </summary>
        public BaseControllerException(int errorCode, string errorText, Exception inner, string detailed)
            : base(errorText, inner)
        {
            strLocalizedID = LocalizedPrefix + "." + errorText;
            detailedMessage = detailed;
            iEventID = errorCode;
        }

        /// <summary>
        /// Does nothing here. Derived classes override it to set exceptionType and call it at the
        /// end of every constructor, after the base constructor has filled the other fields.
        /// </summary>
        protected virtual void ChangeExceptionType()
        {
        }
    }
}
