/*
 * Data contract for one memory module; Capacity is nullable and stays null when unset.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base.WMI
{
    [DataContract]
    public class PhysicalMemory
    {
        [DataMember]
        public UInt64? Capacity { get; set; }
    }
}
