using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    // Summary:
    //     Type of device.
    [DataContract]
    public enum DeviceType
    {
        // Summary:
        //     The current device type is not possible to identify.
        [EnumMember()]
        NotAvailable = -1,
        // Summary:
        //     The device is a Domain Controller.
        [EnumMember()]
        DC = 0,
        // Summary:
        //     The device is a file server, web server or similar but not a Domain Controller.
        [EnumMember()]
        Server = 1,
        // Summary:
        //     The device is a desktop computer or laptop computer.
        [EnumMember()]
        Workstation = 2
    }
}
