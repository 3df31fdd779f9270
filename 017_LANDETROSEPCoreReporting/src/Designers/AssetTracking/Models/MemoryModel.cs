using System;

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required for the Memory information
    /// </summary>
    public class MemoryModel
    {
        /// <summary>
        /// The size of the ram
        /// </summary>  
        public string RAMSize { get; set; }

        /// <summary>
        /// The free space from RAM (in KBs expressed) as a percentage
        /// </summary>
        public string FreeRAM { get; set; }

        /// <summary>
        /// The virtual memory size
        /// </summary>
        public string VirtualMemorySize { get; set; }

        /// <summary>
        /// The free space from virtual memory (in KBs expressed) as a percentage
        /// </summary>
        public string FreeVirtualMemory { get; set; }

    }
}
