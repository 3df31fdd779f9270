namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required for the local drive information
    /// </summary>
    public class LocalDrivesModel
    {
        /// <summary>
        /// The partition name
        /// </summary>
        public string PartitionName { get; set; }

        /// <summary>
        /// The total space of the Partition
        /// </summary>  
        public string TotalSpace { get; set; }

        /// <summary>
        /// The free space of the Partition
        /// </summary>
        public string FreeSpace { get; set; }
    }
}
