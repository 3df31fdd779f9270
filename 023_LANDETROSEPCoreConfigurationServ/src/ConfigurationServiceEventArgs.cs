/*
 * Defines the payloads for configuration events. The main one is a generic change set that splits
 * items into added, modified and removed, together with the originator of the change. The others
 * carry lists of device moves, newly installed agents and policy enable toggles. Each constructor
 * creates its list or Changes object up front, so a handler can read and append without null
 * checks unless a caller later assigns null through a setter.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.SEP.Core.ConfigurationService.Base
{
    public class ConfigurationServiceEventArgs<T> : EventArgs
    {
        private Originator originator;
        public Originator Originator
        {
            get { return originator; }
            set { originator = value; }
        }

        private Changes<T> changes;
        public Changes<T> Changes
        {
            get
            {
                return changes;
            }

            set
            {
                changes = value;
            }
        }

        public ConfigurationServiceEventArgs()
        {
            Changes = new Changes<T>();
        }
    }

    public class DevicesMovedEventArgs : EventArgs
    {
        private List<DeviceMove> devicesMoved;
        public List<DeviceMove> DevicesMoved
        {
            get { return devicesMoved; }
            set { devicesMoved = value; }
        }

        public DevicesMovedEventArgs()
        {
            devicesMoved = new List<DeviceMove>();
        }

    }

    public class AgentsInstalledArgs : EventArgs
    {
        private List<string> newlyInstalled;
        public List<string> NewlyInstalled
        {
            get { return newlyInstalled; }
            set { newlyInstalled = value; }
        }

        public AgentsInstalledArgs()
        {
            newlyInstalled = new List<string>();
        }
    }

    public class PolicyChangedEventArgs : EventArgs
    {
        private List<PolicyEnableChange> policiesChanged;
        public List<PolicyEnableChange> PoliciesEnabledChanged
        {
            get { return policiesChanged; }
            set { policiesChanged = value; }
        }

        public PolicyChangedEventArgs()
        {
            policiesChanged = new List<PolicyEnableChange>();
        }
    }

    /// <summary>
    /// Describes one device's move from PreviousGroup to NewGroup, naming the device by both its
    /// name and its Guid.
    /// </summary>
    public class DeviceMove
    {
        public string DeviceName { get; set; }
        public string DeviceGuid { get; set; }
        public string PreviousGroup { get; set; }
        public string NewGroup { get; set; }
    }

    /// <summary>
    /// Pairs a group and a service type with the enable flag that holds after the change.
    /// </summary>
    public class PolicyEnableChange
    {
        public string GroupGuid { get; set; }
        public Service ServiceType { get; set; }
        public bool NewStatus { get; set; }
    }

    /// <summary>
    /// Added and Modified carry whole items of type T, but removals carry only strings. Removed is
    /// a flat list, and RemovedGrouped pairs each key string with its own list of strings.
    /// </summary>
    public class Changes<T>
    {
        public Changes()
        {
            Added = new List<T>();
            Modified = new List<T>();
            Removed = new List<string>();
            RemovedGrouped = new List<KeyValuePair<string, List<string>>>();
        }
        public List<T> Added { get; set; }
        public List<T> Modified { get; set; }
        public List<string> Removed { get; set; }
        public List<KeyValuePair<string, List<string>>> RemovedGrouped { get; set; }

    }

}
