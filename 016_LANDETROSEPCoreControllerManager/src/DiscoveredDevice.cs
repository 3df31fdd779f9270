/*
 * Data contract for a device found by discovery. FromDeviceObject turns a DeviceObject into a
 * DiscoveredDevice, and the constructor converts the raw file-time last-logon value into a
 * DateTime clamped to SQL_MIN_DATE. ToDeviceType maps a ComputerType to the DeviceType with the
 * same name, ignoring case. It fills a shared lowercase-name cache on first use and falls back to
 * NotAvailable.
 */
using AgentFramework;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [DataContract]
    public class DiscoveredDevice
    {
        /// <summary>
        /// Shared by all threads. It is filled once under its own lock, the first time ToDeviceType
        /// sees it empty.
        /// </summary>
        private static Dictionary<string, DeviceType> deviceTypes = new Dictionary<string, DeviceType>();

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public DeviceType Type { get; set; }
        [DataMember]
        public string OperatingSystem { get; set; }
        [DataMember]
        public string OsVersion { get; set; }
        [DataMember]
        public string ServicePack { get; set; }
        [DataMember]
        public DateTime LastLogon { get; set; }
        [DataMember]
        public string ControllerId { get; set; }

        /// <summary>
        /// The constructor never stores an earlier LastLogon than this value.
        /// </summary>
        private static DateTime SQL_MIN_DATE = new DateTime(1753, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public DiscoveredDevice(string name, DeviceType type, string os, string osVersion, string sp, long lastLogon)
        {
            this.Name = name;
            this.Type = type;
            OperatingSystem = os;
            OsVersion = osVersion;
            ServicePack = sp;
            // FromFileTimeUtc reads lastLogon as 100-nanosecond ticks since the file-time epoch.
            // It throws ArgumentOutOfRangeException for a negative value.
            DateTime dt = DateTime.FromFileTimeUtc(lastLogon);
            // Clamps early values. A lastLogon of 0 gives the file-time epoch itself, which is
            // earlier than SQL_MIN_DATE, so LastLogon becomes SQL_MIN_DATE.
            LastLogon = SQL_MIN_DATE > dt ? SQL_MIN_DATE : dt;
        }

        /// <summary>
        /// Returns null for a null input rather than throwing. ControllerId is set through the
        /// object initializer after construction, using Guid.ToString's default hyphenated form.
        /// </summary>
        public static DiscoveredDevice FromDeviceObject(DeviceObject obj, Guid controller)
        {
            if (obj == null)
            {
                return null;
            }
            return new DiscoveredDevice(obj.name, ToDeviceType(obj.type), obj.operatingSystem, obj.osVersion,
                obj.servicePack, obj.lastLogon)
            {
                ControllerId = controller.ToString()
            };
        }

        /// <summary>
        /// Matches by member name, not by numeric value. A ComputerType whose name equals a
        /// DeviceType name ignoring case returns that DeviceType. Any other name returns
        /// NotAvailable, including the digits that ToString yields for an undefined value.
        /// </summary>
        public static DeviceType ToDeviceType(ComputerType compType)
        {
            DeviceType res = DeviceType.NotAvailable;

            lock(deviceTypes)
            {
                // Populating only under the lock means a second thread waits here and then sees a
                // non-zero count. The dictionary is therefore read only after it is complete.
                if (deviceTypes.Count == 0)
                {
                    //keys of the dictionary is in lowercase, so to be independent of the case. 
                    foreach (var deviceType in Enum.GetValues(typeof(DeviceType)))
                    {
                        // If two DeviceType names differ only in case, the later one in
                        // enumeration order overwrites the earlier.
                        deviceTypes[deviceType.ToString().ToLower()] = (DeviceType)deviceType;
                    }
                }
            }
           

            // The lookup runs outside the lock because the dictionary is no longer changed once
            // filled.
            if (deviceTypes.ContainsKey(compType.ToString().ToLower()))
            {
                res = deviceTypes[compType.ToString().ToLower()];
            }
            return res;
        }

    }
}
