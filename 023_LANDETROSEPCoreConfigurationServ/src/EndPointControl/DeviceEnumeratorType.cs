namespace LANDETRO.SEP.Core.ConfigurationService.Base.EndPointControl
{
    internal enum DeviceEnumeratorType
    {
        NONE = 0x00000000,
        /// <summary> A device on the IDE bus. </summary>
        IDE = 0x00000001,
        /// <summary> A SCSI device. </summary>
        SCSI = 0x00000002,
        /// <summary> A USB device. </summary>
        USB = 0x00000003,
        /// <summary> A DOT4 device. </summary>
        DOT4 = 0x00000004,
        /// <summary> Human interface devices, such as mice and keyboards. </summary>
        HID = 0x00000005,
        /// <summary> USB mass storage devices, such as USB flash drives. </summary>
        USBSTOR = 0x00000006,
        /// <summary> USB printers. </summary>
        USBPRINT = 0x00000007,
        /// <summary> A FireWire (1394) device. </summary>
        V1394 = 0x00000008,
        /// <summary> A storage device connected over the 1394 (FireWire) bus. </summary>
        SBP2 = 0x00000009,
        /// <summary> Memory cards, such as SD cards. </summary>
        SD = 0x0000000A,
        /// <summary> A PCMCIA device. </summary>
        PCMCIA = 0x0000000B,
        /// <summary> A device on the Peripheral Component Interconnect (PCI) bus. </summary>
        PCI = 0x0000000C,
    }
}
