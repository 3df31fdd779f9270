/*
 * Data contract for one user profile: its SID and its nullable last-use time.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base.WMI
{
    [DataContract]
    public class UserProfile
    {
        [DataMember]
        public DateTime? LastUseTime { get; set; }

        [DataMember]
        public string SID { get; set; }
    }
}
