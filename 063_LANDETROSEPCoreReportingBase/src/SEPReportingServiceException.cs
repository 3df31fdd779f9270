using LANDETRO.Common;
using System;
using System.Globalization;
#if !NETFX_CORE

using System.Runtime.Serialization;

#endif

namespace LANDETRO.SEP.Core.Reporting.Base
{
    [Serializable]
    public class SEPReportingServiceException : LocalizedException
    {
        protected override string LocalizedPrefix
        {
            get
            {
                return "ERROR.GFISEPREPORTINGSERVICE";
            }
        }

        public SEPReportingServiceException()
            :base(ReportingServiceErrorType.UnknownError.ToString())
        {
            this.strLocalizedID = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", this.LocalizedPrefix,  ReportingServiceErrorType.UnknownError.ToString());
            this.iEventID = 0;
        }

        public SEPReportingServiceException(ReportingServiceErrorType error)
            : base(error.ToString())
        {
            this.strLocalizedID = string.Format(CultureInfo.InvariantCulture,"{0}.{1}", this.LocalizedPrefix, error.ToString());
            this.iEventID = (int)error;
        }

        public SEPReportingServiceException(string error)
            : base(error)
        {
            this.strLocalizedID = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", this.LocalizedPrefix, error);
            var enumType = ReportingServiceErrorType.UnknownError;
            this.iEventID = Enum.TryParse<ReportingServiceErrorType>(error, out enumType) ? (int)enumType : 0;
        }

        public SEPReportingServiceException(ReportingServiceErrorType error, Exception inner)
            : base(error.ToString(), inner)
        {
            this.strLocalizedID = string.Format(CultureInfo.InvariantCulture,"{0}.{1}", this.LocalizedPrefix, error.ToString());
            this.iEventID = (int)error;
        }

        public SEPReportingServiceException(string error, Exception inner)
            : base(error, inner)
        {
            this.strLocalizedID = string.Format(CultureInfo.InvariantCulture,"{0}.{1}", this.LocalizedPrefix, error);
            var enumType = ReportingServiceErrorType.UnknownError;
            this.iEventID = Enum.TryParse<ReportingServiceErrorType>(error, out enumType) ? (int)enumType : 0;
        }

        protected SEPReportingServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
