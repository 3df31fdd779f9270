/*
 * Returns the outcome of a test email as a Success or Fail value plus an Error exception, which
 * this type does not require to be set.
 */
#region Using Directives

using System.Runtime.Serialization;

#endregion

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    [DataContract]
    public class TestEmailResult
    {
        [DataMember]
        public EmailSubmissionResult Result
        {
            get;
            set;
        }

        [DataMember]
        public SEPNotificationServiceException Error
        {
            get;
            set;
        }
    }
}
