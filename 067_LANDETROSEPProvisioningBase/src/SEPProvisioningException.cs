/*
 * Builds provisioning errors that carry both a localization key and a numeric event ID for the
 * LocalizedException base. Each public constructor sets these two inherited fields from an error
 * code or from free text, and the serialization constructor lets the exception be rebuilt when it
 * is deserialized, as the fault contracts on IProvisioning require.
 */
using System;
using System.Runtime.Serialization;
using LANDETRO.Common;

namespace LANDETRO.SEP.Provisioning.Base
{
    //For correct casting on the client, the exception type must be serializeable
    [Serializable]
    public class SEPProvisioningException : LocalizedException
    {
        protected string LocalizedPrefix
        {
            get
            {
                return "ERROR.GFISEPPROVISIONING";
            }
        }



        public SEPProvisioningException()
            : base(SEPProvisioningErrorType.UnknownError.ToString())
        {
            // The parameterless form behaves like passing UnknownError to the enum constructor.
            this.strLocalizedID = LocalizedPrefix + "." + SEPProvisioningErrorType.UnknownError.ToString();
            this.iEventID = (int)SEPProvisioningErrorType.UnknownError;
        }

        public SEPProvisioningException(SEPProvisioningErrorType error)
            : base(error.ToString())
        {
            this.strLocalizedID = LocalizedPrefix + "." + error.ToString();
            // For InvalidTenantName, the localized ID becomes the prefix plus ".InvalidTenantName"
            // and the event ID is 1101.
            this.iEventID = (int)error;
        }

        public SEPProvisioningException(string error)
            : base(error.ToString())
        {
            this.strLocalizedID = LocalizedPrefix + "." + error;
            // Free-text errors keep the caller's text in the localized ID but always report
            // UnknownError's event ID, 1110.
            this.iEventID = (int)SEPProvisioningErrorType.UnknownError;
        }

        public SEPProvisioningException(SEPProvisioningErrorType error, Exception inner)
            : base(error.ToString(), inner)
        {
            this.strLocalizedID = LocalizedPrefix + "." + error.ToString();
            this.iEventID = (int)error;
        }

        ///<summary>
        ///Overridden to ensure proper Remoting handling of exceptions
        ///</summary>			
        protected SEPProvisioningException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Constructor with customized exception message
        /// </summary>
        /// <param name="error"></param>
        /// <param name="inner"></param>
        public SEPProvisioningException(string error, Exception inner)
            : base(error.ToString(), inner)
        {
            this.strLocalizedID = LocalizedPrefix + "." + error;
            this.iEventID = (int)SEPProvisioningErrorType.UnknownError;
        }
    }
}
