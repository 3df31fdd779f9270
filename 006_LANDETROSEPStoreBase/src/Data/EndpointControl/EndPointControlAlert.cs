/*
 * Serializable endpoint control alert with a typed alert kind, device category and connectivity
 * port. The device, user, file, vendor, product and process details are held as strings.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LANDETRO.SEP.Store.Base.Data.EndpointControl
{
    [DataContract]
    public class EndPointControlAlert : Entry
    {
        [DataMember]
        public EndPointAlertType AlertType { get; set; }

        [DataMember]
        public string DeviceName { get; set; }

        [DataMember]
        public DeviceCategory Device { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string FilePath { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string SystemClass { get; set; }

        /// <summary>
        /// Unlike DeviceAccessAlert, the port here is the DevicePort type rather than free text.
        /// </summary>
        [DataMember]
        public DevicePort ConnectivityPort { get; set; }

        [DataMember]
        public string VendorID { get; set; }

        [DataMember]
        public string ProductID { get; set; }

        [DataMember]
        public string Serial { get; set; }

        /// <summary>
        /// RequestAccess and AccessMask are plain strings, so they are stored exactly as given,
        /// without parsing.
        /// </summary>
        [DataMember]
        public string RequestAccess { get; set; }

        [DataMember]
        public string Application { get; set; }

        [DataMember]
        public string ProcessID { get; set; }

        [DataMember]
        public string AccessMask { get; set; }
    }
}
