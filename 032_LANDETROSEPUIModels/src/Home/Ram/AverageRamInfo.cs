namespace LANDETRO.SEP.UI.Models.Home.Ram
{
    /// <summary>
    /// The memory tile of the home page: the average physical memory of the devices and how much
    /// of it is used.
    /// </summary>
    public class AverageRamInfo
    {
        public AverageRamInfo(double totalPhysicalMemory, double usedPhysicalMemory)
        {
            TotalPhysicalMemory = totalPhysicalMemory;
            UsedPhysicalMemory = usedPhysicalMemory;
        }

        public double TotalPhysicalMemory { get; set; }
        public double UsedPhysicalMemory { get; set; }
    }
}
