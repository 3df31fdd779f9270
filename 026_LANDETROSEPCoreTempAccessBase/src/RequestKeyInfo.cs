/*
 * Returned by GetRequestCodeInfo, pairing a request key with a device IP string and a
 * RequestKeyCode status.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.TempAccess.Base
{
    [DataContract]
    public class RequestKeyInfo
    {
        [DataMember]
        public string RequestKey { get; set; }

        [DataMember]
        public string DeviceIp { get; set; }

        [DataMember]
        public RequestKeyCode RequestKeyCode { get; set; }
    }
}
