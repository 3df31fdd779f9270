/*
 * Converts agent system inventory between two parallel class models: the ControllerManager wrapper
 * types under Core.ControllerManager.Base and the store types in LANDETRO.SEP.Store.Base.Data. The
 * two AgentSystemInfo converters build a new root object and pass each section to the matching
 * per-component overload, chosen by the static type of the argument. Numeric fields are cast
 * between unsigned wrapper types and signed store types, and enums are mapped case by case with a
 * fallback. The methods hold no state and can be called in any order.
 */
using System.Linq;

using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Store.Base.Utility
{
    /// <summary>
    /// provide a list of extention method to handle form transformation 
    /// distinguishing between how SEP2.0 represents components and the wrapper over the agent/CM service component
    /// </summary>
    public static class AgentSystemInfoExtension
    {
        /// <summary>
        /// Builds a store AgentSystemInfo by converting each section and taking the host name from
        /// the caller, since the wrapper object carries none here. It expects info, Bios,
        /// OperatingSystem and every collection to be non-null: a null collection makes Select
        /// throw, and a null Bios or OperatingSystem fails on member access inside its converter.
        /// </summary>
        public static AgentSystemInfo ToStoreForm(this Core.ControllerManager.Base.AgentSystemInfo info, string hostName)
        {
            // Each list is a fresh List built with Select and ToList, so later changes to the
            // store lists do not alter the wrapper's collections.
            return new AgentSystemInfo
            {
                Bios = ToStoreForm(info.Bios),
                HostName = hostName,
                LogicalDisk = info.LogicalDisk.Select(ld => ToStoreForm(ld)).ToList(),
                NetworkAdapterConfiguration = info.NetworkAdapterConfiguration.Select(nac => ToStoreForm(nac)).ToList(),
                OperatingSystem = ToStoreForm(info.OperatingSystem),
                PhysicalMemory = info.PhysicalMemory.Select(pm => ToStoreForm(pm)).ToList(),
                Processors = info.Processors.Select(p => ToStoreForm(p)).ToList(),
                UserProfile = info.UserProfile.Select(up => ToStoreForm(up)). ToList(),
                DeviceType = ToStoreForm(info.Type),
            };
        }

        /// <summary>
        /// Reverse of the store conversion, but each reference section is null-checked, so a partly
        /// filled store record gives a wrapper with nulls instead of throwing. HostName is not set
        /// on the wrapper object built here. Nested lists such as a NetworkAdapterConfiguration's
        /// IpAddress are not null-checked.
        /// </summary>
        public static Core.ControllerManager.Base.AgentSystemInfo ToWrapperForm(this AgentSystemInfo info)
        {
            // DeviceType is a value mapped through the enum switch, so it needs no null check,
            // unlike the other sections.
            return new Core.ControllerManager.Base.AgentSystemInfo
            {
                Bios = info.Bios != null ? ToWrapperForm(info.Bios) : null,
                LogicalDisk = info.LogicalDisk != null ? info.LogicalDisk.Select(ld => ToWrapperForm(ld)).ToList() : null,
                NetworkAdapterConfiguration = info.NetworkAdapterConfiguration != null ? info.NetworkAdapterConfiguration.Select(nac => ToWrapperForm(nac)).ToList() : null,
                OperatingSystem = info.OperatingSystem != null ? ToWrapperForm(info.OperatingSystem) : null,
                PhysicalMemory = info.PhysicalMemory != null ? info.PhysicalMemory.Select(pm => ToWrapperForm(pm)).ToList() : null,
                Processors = info.Processors != null ? info.Processors.Select(p => ToWrapperForm(p)).ToList() : null,
                UserProfile = info.UserProfile != null ? info.UserProfile.Select(up => ToWrapperForm(up)).ToList() : null,
                Type = ToWrapperForm(info.DeviceType)
            };
        }

        /// <summary>
        /// Maps the wrapper info-type enum to the store enum member with the same name.
        /// </summary>
        public static AgentSystemInfoType ToStoreForm(this Core.ControllerManager.Base.AgentSystemInfoType infoType)
        {
            switch (infoType)
            {
                case Core.ControllerManager.Base.AgentSystemInfoType.All:
                    return AgentSystemInfoType.All;
                case Core.ControllerManager.Base.AgentSystemInfoType.BIOS:
                    return AgentSystemInfoType.BIOS;
                case Core.ControllerManager.Base.AgentSystemInfoType.LogicalDisk:
                    return AgentSystemInfoType.LogicalDisk;
                case Core.ControllerManager.Base.AgentSystemInfoType.NetworkAdapterConfiguration:
                    return AgentSystemInfoType.NetworkAdapterConfiguration;
                case Core.ControllerManager.Base.AgentSystemInfoType.OperatingSystem:
                    return AgentSystemInfoType.OperatingSystem;
                case Core.ControllerManager.Base.AgentSystemInfoType.PhysicalMemory:
                    return AgentSystemInfoType.PhysicalMemory;
                case Core.ControllerManager.Base.AgentSystemInfoType.Processors:
                    return AgentSystemInfoType.Processors;
                case Core.ControllerManager.Base.AgentSystemInfoType.UserProfile:
                    return AgentSystemInfoType.UserProfile;
                case Core.ControllerManager.Base.AgentSystemInfoType.DeviceType:
                    return AgentSystemInfoType.DeviceType;
                // A wrapper value with no matching case, such as one cast from an undefined
                // number, falls back to All, so an unknown kind comes out as a request for
                // everything.
                default:
                    return AgentSystemInfoType.All;
            }
        }

        /// <summary>
        /// Mirror of the store mapping, member by member.
        /// </summary>
        public static Core.ControllerManager.Base.AgentSystemInfoType ToWrapperForm(this AgentSystemInfoType infoType)
        {
            switch (infoType)
            {
                case AgentSystemInfoType.All:
                    return Core.ControllerManager.Base.AgentSystemInfoType.All;
                case AgentSystemInfoType.BIOS:
                    return Core.ControllerManager.Base.AgentSystemInfoType.BIOS;
                case AgentSystemInfoType.LogicalDisk:
                    return Core.ControllerManager.Base.AgentSystemInfoType.LogicalDisk;
                case AgentSystemInfoType.NetworkAdapterConfiguration:
                    return Core.ControllerManager.Base.AgentSystemInfoType.NetworkAdapterConfiguration;
                case AgentSystemInfoType.OperatingSystem:
                    return Core.ControllerManager.Base.AgentSystemInfoType.OperatingSystem;
                case AgentSystemInfoType.PhysicalMemory:
                    return Core.ControllerManager.Base.AgentSystemInfoType.PhysicalMemory;
                case AgentSystemInfoType.Processors:
                    return Core.ControllerManager.Base.AgentSystemInfoType.Processors;
                case AgentSystemInfoType.UserProfile:
                    return Core.ControllerManager.Base.AgentSystemInfoType.UserProfile;
                case AgentSystemInfoType.DeviceType:
                    return Core.ControllerManager.Base.AgentSystemInfoType.DeviceType;
                // Undefined store values also become All, so both directions agree on the
                // fallback.
                default:
                    return Core.ControllerManager.Base.AgentSystemInfoType.All;
            }
        }

        /// <summary>
        /// Copies the operating system fields one to one.
        /// </summary>
        public static OperatingSystem ToStoreForm(this Core.ControllerManager.Base.WMI.OperatingSystem os)
        {
            // The service pack numbers are cast from the wrapper's unsigned form to short?; in the
            // default unchecked context, 40000 becomes -25536, and a null stays null.
            return new OperatingSystem
            {
                BuildNumber = os.BuildNumber,
                Caption = os.Caption,
                CSName = os.CSName,
                OSArchitecture = os.OSArchitecture,
                ServicePackMajorVersion = (short?)os.ServicePackMajorVersion,
                ServicePackMinorVersion = (short?)os.ServicePackMinorVersion,
                SystemDrive = os.SystemDrive
            };
        }

        /// <summary>
        /// Builds the wrapper operating system from the store record.
        /// </summary>
        public static Core.ControllerManager.Base.WMI.OperatingSystem ToWrapperForm(this OperatingSystem os)
        {
            // Casting short? back to ushort? undoes the store cast, so -25536 returns to 40000 and
            // small values such as 2 are unchanged.
            return new Core.ControllerManager.Base.WMI.OperatingSystem
            {
                BuildNumber = os.BuildNumber,
                Caption = os.Caption,
                CSName = os.CSName,
                OSArchitecture = os.OSArchitecture,
                ServicePackMajorVersion = (ushort?)os.ServicePackMajorVersion,
                ServicePackMinorVersion = (ushort?)os.ServicePackMinorVersion,
                SystemDrive = os.SystemDrive
            };
        }

        /// <summary>
        /// BIOS fields are copied as they are, with no numeric casts between the two forms.
        /// </summary>
        public static BIOS ToStoreForm(this Core.ControllerManager.Base.WMI.BIOS bios)
        {
            return new BIOS
            {
                Caption = bios.Caption,
                Manufacturer = bios.Manufacturer,
                Name = bios.Name,
                ReleaseDate = bios.ReleaseDate,
                SerialNumber = bios.SerialNumber
            };
        }

        /// <summary>
        /// Same plain field copy in the other direction.
        /// </summary>
        public static Core.ControllerManager.Base.WMI.BIOS ToWrapperForm(this BIOS bios)
        {
            return new Core.ControllerManager.Base.WMI.BIOS
            {
                Caption = bios.Caption,
                Manufacturer = bios.Manufacturer,
                Name = bios.Name,
                ReleaseDate = bios.ReleaseDate,
                SerialNumber = bios.SerialNumber
            };
        }

        /// <summary>
        /// Capacity goes from the wrapper's unsigned form to long?; any value up to
        /// 9223372036854775807 keeps its number.
        /// </summary>
        public static PhysicalMemory ToStoreForm(this Core.ControllerManager.Base.WMI.PhysicalMemory memory)
        {
            return new PhysicalMemory
            {
                Capacity = (long?)memory.Capacity
            };
        }

        /// <summary>
        /// The cast back to ulong? restores the original capacity for values that went through the
        /// store conversion.
        /// </summary>
        public static Core.ControllerManager.Base.WMI.PhysicalMemory ToWrapperForm(this PhysicalMemory memory)
        {
            return new Core.ControllerManager.Base.WMI.PhysicalMemory
            {
                Capacity = (ulong?)memory.Capacity
            };
        }

        /// <summary>
        /// Copies the description and MAC address and wraps each IP address entry in a new store
        /// IpAddress object.
        /// </summary>
        public static NetworkAdapterConfiguration ToStoreForm(this Core.ControllerManager.Base.WMI.NetworkAdapterConfiguration networkConfig)
        {
            // The wrapper's IpAddress list must be non-null, because Select throws on a null
            // source.
            return new NetworkAdapterConfiguration
            {
                Description = networkConfig.Description,
                IpAddress = networkConfig.IpAddress.Select(ip => new IpAddress(ip)).ToList(),
                MacAddress = networkConfig.MacAddress
            };
        }

        /// <summary>
        /// Turns the store adapter back into the wrapper form, reading each address out through
        /// Value.
        /// </summary>
        public static Core.ControllerManager.Base.WMI.NetworkAdapterConfiguration ToWrapperForm(this NetworkAdapterConfiguration networkConfig)
        {
            // Each store IpAddress element must be non-null, because reading Value from a null
            // element throws; an empty list gives an empty list.
            return new Core.ControllerManager.Base.WMI.NetworkAdapterConfiguration
            {
                Description = networkConfig.Description,
                IpAddress = networkConfig.IpAddress.Select(ip => ip.Value).ToList(),
                MacAddress = networkConfig.MacAddress
            };
        }

        /// <summary>
        /// Converts processor figures to the signed nullable types used by the store.
        /// </summary>
        public static Processor ToStoreForm(this Core.ControllerManager.Base.WMI.Processor processor)
        {
            // AddressWidth goes to short?, and clock speed and core counts go to int?; in an
            // unchecked context, a uint above 2147483647 would turn negative.
            return new Processor
            {
                AddressWidth = (short?)processor.AddressWidth,
                MaxClockSpeed = (int?)processor.MaxClockSpeed,
                Name = processor.Name,
                NumberOfCores = (int?)processor.NumberOfCores,
                NumberOfLogicalProcessors = (int?)processor.NumberOfLogicalProcessors
            };
        }

        /// <summary>
        /// Rebuilds the wrapper processor from the store record.
        /// </summary>
        public static Core.ControllerManager.Base.WMI.Processor ToWrapperForm(this Processor processor)
        {
            // The casts to ushort? and uint? reverse the store casts bit for bit, so a value that
            // went through both conversions comes back unchanged.
            return new Core.ControllerManager.Base.WMI.Processor
            {
                AddressWidth = (ushort?)processor.AddressWidth,
                MaxClockSpeed = (uint?)processor.MaxClockSpeed,
                Name = processor.Name,
                NumberOfCores = (uint?)processor.NumberOfCores,
                NumberOfLogicalProcessors = (uint?)processor.NumberOfLogicalProcessors
            };
        }

        /// <summary>
        /// Maps a logical disk, casting its drive type to int? and its free space and size to
        /// long?.
        /// </summary>
        public static LogicalDisk ToStoreForm(this Core.ControllerManager.Base.WMI.LogicalDisk disk)
        {
            // Name, FileSystem and VolumeName are strings copied by reference; only the numeric
            // fields change type.
            return new LogicalDisk
            {
                DriveType = (int?)disk.DriveType,
                FileSystem = disk.FileSystem,
                FreeSpace = (long?)disk.FreeSpace,
                Name = disk.Name,
                Size = (long?)disk.Size,
                VolumeName = disk.VolumeName
            };
        }

        /// <summary>
        /// Converts a store logical disk back to the wrapper form.
        /// </summary>
        public static Core.ControllerManager.Base.WMI.LogicalDisk ToWrapperForm(this LogicalDisk disk)
        {
            // A negative store value such as FreeSpace -1 would become 18446744073709551615 under
            // the default unchecked cast.
            return new Core.ControllerManager.Base.WMI.LogicalDisk
            {
                DriveType = (uint?)disk.DriveType,
                FileSystem = disk.FileSystem,
                FreeSpace = (ulong?)disk.FreeSpace,
                Name = disk.Name,
                Size = (ulong?)disk.Size,
                VolumeName = disk.VolumeName
            };
        }

        /// <summary>
        /// Copies the profile's SID and last use time directly.
        /// </summary>
        public static UserProfile ToStoreForm(this Core.ControllerManager.Base.WMI.UserProfile profile)
        {
            return new UserProfile
            {
                LastUseTime = profile.LastUseTime,
                SID = profile.SID
            };
        }

        /// <summary>
        /// Direct copy back to the wrapper profile.
        /// </summary>
        public static Core.ControllerManager.Base.WMI.UserProfile ToWrapperForm(this UserProfile profile)
        {
            return new Core.ControllerManager.Base.WMI.UserProfile
            {
                LastUseTime = profile.LastUseTime,
                SID = profile.SID
            };
        }

        /// <summary>
        /// Maps the wrapper device type to the store enum member with the same name.
        /// </summary>
        public static DeviceType ToStoreForm(this Core.ControllerManager.Base.DeviceType deviceType)
        {
            switch (deviceType)
            {
                case Core.ControllerManager.Base.DeviceType.NotAvailable:
                    return DeviceType.NotAvailable;
                case Core.ControllerManager.Base.DeviceType.DC:
                    return DeviceType.DC;
                case Core.ControllerManager.Base.DeviceType.Server:
                    return DeviceType.Server;
                case Core.ControllerManager.Base.DeviceType.Workstation:
                    return DeviceType.Workstation;
                // Any value not named in the cases becomes NotAvailable, so unknown kinds are
                // treated as unclassified devices.
                default:
                    return DeviceType.NotAvailable;
            }
        }

        /// <summary>
        /// Reverse device-type mapping used by the wrapper conversion of AgentSystemInfo.
        /// </summary>
        public static Core.ControllerManager.Base.DeviceType ToWrapperForm(this DeviceType deviceType)
        {
            // The case order differs from the store mapping, but each case is an exact match, so
            // the order does not change the result.
            switch (deviceType)
            {
                case DeviceType.DC:
                    return Core.ControllerManager.Base.DeviceType.DC;
                case DeviceType.NotAvailable:
                    return Core.ControllerManager.Base.DeviceType.NotAvailable;
                case DeviceType.Server:
                    return Core.ControllerManager.Base.DeviceType.Server;
                case DeviceType.Workstation:
                    return Core.ControllerManager.Base.DeviceType.Workstation;
                // Undefined store values map to NotAvailable, so both directions use the same
                // fallback.
                default:
                    return Core.ControllerManager.Base.DeviceType.NotAvailable;
            }
        }
    }
}
