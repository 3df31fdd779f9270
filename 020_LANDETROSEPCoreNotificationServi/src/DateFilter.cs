/*
 * Holds an optional start and end date for filtering notifications; both bounds are nullable, so
 * either may be left unset.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    [DataContract]
    public class DateFilter
    {
        [DataMember]
        public DateTime? FromDate
        {
            get;
            set;
        }

        [DataMember]
        public DateTime? ToDate
        {
            get;
            set;
        }
    }
}
