namespace LANDETRO.SEP.UI.Models.Home.Storage
{
    /// <summary>
    /// The storage tile of the home page: devices low on space and the average disk use per device.
    /// </summary>
    public class StorageStatisticsModel
    {
        public int DevicesWithLowStorage { get; set; }
        public long AverageUsedSpace { get; set; }
        public long AverageStorageSize { get; set; }
    }
}
