/*
 * Data contract for one antivirus event on a device: the virus and file involved, the object's
 * list type and status, its restore path, when it was stored and when the database was last
 * checked, and the user, device and tenant names. ControllerCallback hands lists of these to its
 * antivirus notification handler.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [DataContract]
    public class AntivirusEvent
    {
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string FileTitle { get; set; }
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public DateTime LastCheckDataBase { get; set; }
        [DataMember]
        public AVListType ListType { get; set; }
        [DataMember]
        public string RestorePath { get; set; }
        [DataMember]
        public AVObjectStatus Status { get; set; }
        [DataMember]
        public DateTime StoreTime { get; set; }
        [DataMember]
        public string User { get; set; }
        [DataMember]
        public string VirusName { get; set; }

        [DataMember]
        public string DeviceName { get; set; }
        [DataMember]
        public string TenantName { get; set; }
    }
}
