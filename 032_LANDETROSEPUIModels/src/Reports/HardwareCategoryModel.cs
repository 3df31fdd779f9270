/*
 * Declares fifteen hardware category values, numbered 0 to 14 in declaration order. AllHardware is
 * 0, so it is the default value.
 */
using System;

namespace LANDETRO.SEP.UI.Models.Reports
{
    public enum HardwareCategoryModel
    {
        AllHardware=0,
        DisplayAdapters,
        LocalDrives,
        Memory,
        Motherboards,
        NetworkDevices,
        OtherDevices,
        Processors,
        StorageDevices,
        USBDevices,
        ComputerSystem,
        DiskDrives,
        Monitors,
        SoundCard,
        OperatingSystem
    }
}
