/*
 * Ports a device can connect through, numbered implicitly from USB at 0 up to Internal at 7, with
 * each member marked EnumMember.
 */
using System.Runtime.Serialization;
namespace LANDETRO.SEP.Store.Base.Data.EndpointControl
{
    public enum DevicePort
    {
        [EnumMember]
        USB = 0,
        [EnumMember]
        FireWire,
        [EnumMember]
        PCMCIA,
        [EnumMember]
        Bluetooth,
        [EnumMember]
        Serial,
        [EnumMember]
        Infrared,
        [EnumMember]
        SD,
        [EnumMember]
        Internal
    }
}
