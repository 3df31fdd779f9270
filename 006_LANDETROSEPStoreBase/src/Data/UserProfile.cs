/*
 * One user profile on an agent system, with its SID and an optional last-use time stored as
 * datetime2.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations.Schema;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class UserProfile : Entry
    {
        /// <summary>
        /// Owner link, not serialized.
        /// </summary>
        public int AgentSystemInfoId { get; set; }
        public AgentSystemInfo SystemInfo { get; set; }

        [DataMember]
        [SqlColumnType("datetime2")]
        public DateTime? LastUseTime { get; set; }
        [DataMember]
        public string SID { get; set; }
    }
}
