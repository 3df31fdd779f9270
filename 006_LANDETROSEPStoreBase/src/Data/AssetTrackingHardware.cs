/*
 * Holds one machine's hardware inventory as a serializable record mapped to the Hardware table. It
 * keeps collections of child records, such as network cards, drives and processors, alongside
 * single Motherboard, Memory and ComputerSystem parts. The child types shown here point back
 * through their own Hardware property, which ties each child row to its owning record. All four
 * network lists share the NetworkCard type, so the list a card sits in is its only category
 * marker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    [TableAttribute("Hardware")]
    public class AssetTrackingHardware : Entry
    {
        [DataMember]
        public List<NetworkCard> WiredPhysicalDevices { get; set; }
        [DataMember]
        public List<NetworkCard> WirelessPhysicalDevices { get; set; }
        [DataMember]
        public List<NetworkCard> VirtualDevices { get; set; }
        [DataMember]
        public List<NetworkCard> EnumeratedSoftwareDevices { get; set; }

        [DataMember]
        public List<UsbDevice> UsbDevices { get; set; }
        [DataMember]
        public List<Drive> Drives { get; set; }
        [DataMember]
        public List<AssetTrackingProcessor> Processors { get; set; }
        [DataMember]
        public List<HardwareDevice> HardwareDevices { get; set; }
        [DataMember]
        public Motherboard Motherboard { get; set; }
        [DataMember]
        public List<StorageDevice> StorageDevices { get; set; }
        [DataMember]
        public List<DisplayAdapter> DisplayAdapters { get; set; }
        [DataMember]
        public Memory Memory { get; set; }
        [DataMember]
        public ComputerSystem ComputerSystem { get; set; }

        /// <summary>
        /// Every collection starts empty, so callers can Add without null checks; Motherboard,
        /// Memory and ComputerSystem stay null until they are set. DataContractSerializer does not
        /// run constructors, so lists absent from incoming data stay null after deserializing.
        /// </summary>
        public AssetTrackingHardware()
        {
            WiredPhysicalDevices = new List<NetworkCard>();
            WirelessPhysicalDevices = new List<NetworkCard>();
            VirtualDevices = new List<NetworkCard>();
            EnumeratedSoftwareDevices = new List<NetworkCard>();
            
            UsbDevices = new List<UsbDevice>();
            Drives = new List<Drive>();
            Processors = new List<AssetTrackingProcessor>();
            HardwareDevices = new List<HardwareDevice>();
            StorageDevices = new List<StorageDevice>();
            DisplayAdapters = new List<DisplayAdapter>();
        }
    }
}
