/*
 * Plain holder for summary storage figures across devices, with no behaviour of its own.
 */
namespace LANDETRO.SEP.Store.Base.Data
{
    public class StorageStatistics
    {
        public short TotalDevices { get; set; }
        public long TotalStorageSize { get; set; }
        public long TotalFreeSpace { get; set; }
        public short DevicesWithLowStorage { get; set; }
    }
}
