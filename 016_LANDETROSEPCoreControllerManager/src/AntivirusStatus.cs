/*
 * Data contract for an antivirus status change on one device and tenant, passed singly to
 * ControllerCallback's status-change handler.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [DataContract]
    public class AntivirusStatus
    {
        /// <summary>
        /// A public field rather than a property, but it is still serialized because it carries
        /// DataMember.
        /// </summary>
        [DataMember]
        public DateTime LastAVUpdateTime;
        [DataMember]
        public string DeviceName { get; set; }
        [DataMember]
        public string TenantName { get; set; }
        [DataMember]
        public string StatusChange { get; set; }
    }
}
