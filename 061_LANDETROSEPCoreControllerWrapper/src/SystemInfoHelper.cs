/*
 * Turns the agent's SystemInfo report into the controller-side AgentSystemInfo, copying each
 * hardware and software section into the matching WMI model class from ControllerManager.Base.
 * FromSystemInfo is the entry point: for each section the agent filled in, it calls the Convert
 * overload for that section's type. Each list overload maps every element through the single-item
 * overload. The device type is matched by enum member name, ignoring case, through a static lookup
 * table that is built once and shared by all callers.
 */
using AgentFramework;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.ControllerWrapper.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LANDETRO.SEP.Core.ControllerWrapper
{
    public static class SystemInfoHelper
    {
        /// <summary>
        /// Lookup from the lowercase name of each controller DeviceType member to that member; it
        /// is empty until the first ToDeviceType call fills it.
        /// </summary>
        static Dictionary<string, DeviceType> deviceTypes = new Dictionary<string, DeviceType>();
        const string CAT = "ControllerWrapper";

        /// <summary>
        /// The systemInfo argument must not be null because its fields are read directly. A null
        /// section is skipped rather than converted, so the matching property of the result keeps
        /// whatever default AgentSystemInfo gives it.
        /// </summary>
        public static AgentSystemInfo FromSystemInfo (this SystemInfo systemInfo, AgentSystemInfoType infoType)
        {
            var info = new AgentSystemInfo();
         
            if (systemInfo.bios != null)
                info.Bios = systemInfo.bios.Convert();
            if (systemInfo.logicalDisk != null)
                info.LogicalDisk = systemInfo.logicalDisk.Convert();
            if (systemInfo.networkAdapterConfiguration != null)
                info.NetworkAdapterConfiguration = systemInfo.networkAdapterConfiguration.Convert();
            if (systemInfo.operatingSystem!=null)
                info.OperatingSystem = systemInfo.operatingSystem.Convert();
            if (systemInfo.physicalMemory != null)
                info.PhysicalMemory = systemInfo.physicalMemory.Convert();
            if (systemInfo.processor != null)
                info.Processors = systemInfo.processor.Convert();
            if (systemInfo.userProfile != null)
                info.UserProfile = systemInfo.userProfile.Convert();
            // An agent device type with no matching name here becomes DeviceType.NotAvailable.
            info.Type = ToDeviceType(systemInfo.deviceType);
            
            return info;
        }

        /// <summary>
        /// Keeps the input order, and an empty list gives an empty list; a null list makes the LINQ
        /// projection throw, which is why FromSystemInfo checks each section for null first. A null
        /// element fails inside the single-item Convert.
        /// </summary>
        public static List<LANDETRO.SEP.Core.ControllerManager.Base.WMI.LogicalDisk> Convert(this List<AgentFramework.WMI.LogicalDisk> disks)
        {
            return (from disk in disks select disk.Convert()).ToList();
        }

        /// <summary>
        /// Copies fields one for one without any unit or format change, so sizes and free space
        /// keep whatever units the agent reported.
        /// </summary>
        public static LANDETRO.SEP.Core.ControllerManager.Base.WMI.LogicalDisk Convert(this AgentFramework.WMI.LogicalDisk disk)
        {
            return new LANDETRO.SEP.Core.ControllerManager.Base.WMI.LogicalDisk() { 
                DriveType = disk.driveType,
                FileSystem = disk.fileSystem,
                FreeSpace = disk.freeSpace,
                Name = disk.name,
                Size =  disk.size,
                VolumeName = disk.volumeName
            };
        }

        public static List<LANDETRO.SEP.Core.ControllerManager.Base.WMI.NetworkAdapterConfiguration> Convert(this List<AgentFramework.WMI.NetworkAdapterConfiguration> adapterConfigs)
        {
            return (from config in adapterConfigs select config.Convert()).ToList();
        }

        /// <summary>
        /// Only the description, IP address and MAC address are carried over.
        /// </summary>
        public static LANDETRO.SEP.Core.ControllerManager.Base.WMI.NetworkAdapterConfiguration Convert(this AgentFramework.WMI.NetworkAdapterConfiguration adapter)
        {
            return new LANDETRO.SEP.Core.ControllerManager.Base.WMI.NetworkAdapterConfiguration()
            {
                 Description = adapter.description,
                 IpAddress = adapter.ipAddress, 
                 MacAddress = adapter.macAddress
            };
        }

        public static LANDETRO.SEP.Core.ControllerManager.Base.WMI.OperatingSystem Convert(this AgentFramework.WMI.OperatingSystem os)
        {
            return new LANDETRO.SEP.Core.ControllerManager.Base.WMI.OperatingSystem()
            {
                BuildNumber = os.buildNumber, 
                Caption = os.caption, 
                CSName = os.csName,
                OSArchitecture = os.osArchitecture,
                ServicePackMajorVersion = os.servicePackMajorVersion,
                ServicePackMinorVersion = os.servicePackMinorVersion,
                SystemDrive = os.systemDrive
            };
        }

        public static List<LANDETRO.SEP.Core.ControllerManager.Base.WMI.PhysicalMemory> Convert(this List<AgentFramework.WMI.PhysicalMemory> memories)
        {
            return (from memory in memories select memory.Convert()).ToList();
        }

        /// <summary>
        /// Capacity is the only field copied for each memory module.
        /// </summary>
        public static LANDETRO.SEP.Core.ControllerManager.Base.WMI.PhysicalMemory Convert(this AgentFramework.WMI.PhysicalMemory phMem)
        {
            return new LANDETRO.SEP.Core.ControllerManager.Base.WMI.PhysicalMemory() { 
                Capacity = phMem.capacity
            };
        }

        public static List<LANDETRO.SEP.Core.ControllerManager.Base.WMI.Processor> Convert (this List<AgentFramework.WMI.Processor> processors)
        {
            return (from p in processors select p.Convert()).ToList();
        }

        public static LANDETRO.SEP.Core.ControllerManager.Base.WMI.Processor Convert(this AgentFramework.WMI.Processor processor)
        {
            return new LANDETRO.SEP.Core.ControllerManager.Base.WMI.Processor()
            {
                AddressWidth = processor.addressWidth,
                MaxClockSpeed = processor.maxClockSpeed,
                Name = processor.name,
                NumberOfCores = processor.numberOfCores,
                NumberOfLogicalProcessors = processor.numberOfLogicalProcessors
            };
        }

        public static List<LANDETRO.SEP.Core.ControllerManager.Base.WMI.UserProfile> Convert(this List<AgentFramework.WMI.UserProfile> profiles)
        {
            return (from profile in profiles select profile.Convert()).ToList();
        }

        public static LANDETRO.SEP.Core.ControllerManager.Base.WMI.UserProfile Convert(this AgentFramework.WMI.UserProfile userProfile)
        {
            return new LANDETRO.SEP.Core.ControllerManager.Base.WMI.UserProfile() { 
                LastUseTime = userProfile.lastUseTime,
                SID = userProfile.sID
            };
        }

        /// <summary>
        /// Unlike most other sections, BIOS arrives as a single object, so there is no list
        /// overload for it.
        /// </summary>
        public static LANDETRO.SEP.Core.ControllerManager.Base.WMI.BIOS Convert(this AgentFramework.WMI.BIOS bios)
        {
            return new LANDETRO.SEP.Core.ControllerManager.Base.WMI.BIOS() { 
                Caption = bios.caption,
                Manufacturer = bios.manufacturer,
                Name = bios.name,
                ReleaseDate = bios.releaseDate,
                SerialNumber = bios.serialNumber
            };
        }

        /// <summary>
        /// Matches by member name, not by numeric value. For example, an agent value whose name is
        /// "Desktop" becomes the key "desktop", which finds a controller member named "Desktop" or
        /// "DESKTOP" regardless of its number. If the agent value has no name in its own enum,
        /// ToString returns digits, so no key matches.
        /// </summary>
        public static DeviceType ToDeviceType(AgentFramework.SystemInfo.DeviceType compType)
        {
            DeviceType type = DeviceType.NotAvailable;
            // The lock makes sure only one caller fills the shared table, even if several callers
            // reach it at the same moment on first use.
            lock (deviceTypes)
            {
                if (deviceTypes.Count == 0)
                {
                    // The indexer assignment is used instead of Add, so two member names that
                    // differ only in case overwrite each other instead of throwing.
                    foreach (DeviceType dt in Enum.GetValues(typeof(DeviceType)))
                        deviceTypes[dt.ToString().ToLower()] = dt;
                }
            }
            // With no matching key, the result keeps the NotAvailable value set above.
            if (deviceTypes.ContainsKey(compType.ToString().ToLower()))
                type = deviceTypes[compType.ToString().ToLower()];
            return type;
        }
    }
}
