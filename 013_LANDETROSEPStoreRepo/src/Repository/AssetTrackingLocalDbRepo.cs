using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.Store.Base.Utility;
using LANDETRO.SEP.Store.Repo.Context.AssetTracking;

namespace LANDETRO.SEP.Store.Repo.Repository
{
    /// <summary>
    /// Asset tracking reports, one per device: storing a report replaces the one stored before for that host.
    /// Reads go through the mirror context and writes through the principal context.
    /// </summary>
    public class AssetTrackingLocalDbRepo : BaseRepoEF<AssetTrackingInfo, BaseAssetTrackingDbContext>, IAssetTrackingRepo
    {
        /// <summary>
        /// Navigation paths loaded with each report, so callers get its software and hardware in the same query.
        /// </summary>
        private static string[] EAGER_LOADED_INFO = new string[]{
                "Software.GenericSoftware",
                "Software.SpecificSoftware.Software",
                "Software.SpecificSoftware.SoftwareDetail",
                "Software.SpecificSoftware.SoftwareUpdate",
                "Software.SpecificSoftware.AntiPhishingSoftware",
                "Software.SpecificSoftware.AntispywareSoftware",
                "Software.SpecificSoftware.AntivirusSoftware",
                "Software.SpecificSoftware.BackupClientSoftware",
                "Software.SpecificSoftware.DataLossPreventionSoftware",
                "Software.SpecificSoftware.DeviceAccessControlSoftware",
                "Software.SpecificSoftware.DiskEncryptionSoftware",
                "Software.SpecificSoftware.FirewallSoftware",
                "Software.SpecificSoftware.HealthAgentSoftware",
                "Software.SpecificSoftware.InstantMessengerSoftware",
                "Software.SpecificSoftware.PatchManagementSoftware",
                "Software.SpecificSoftware.P2pSoftware",
                "Software.SpecificSoftware.UrlFilteringSoftware",
                "Software.SpecificSoftware.VirtualMachineSoftware",
                "Software.SpecificSoftware.VpnClientSoftware",
                "Software.SpecificSoftware.WebBrowserSoftware",
                "Hardware.WiredPhysicalDevices",
                "Hardware.WirelessPhysicalDevices",
                "Hardware.VirtualDevices",
                "Hardware.EnumeratedSoftwareDevices",
                "Hardware.UsbDevices",
                "Hardware.Drives",
                "Hardware.Processors",
                "Hardware.HardwareDevices",
                "Hardware.Motherboard",
                "Hardware.StorageDevices",
                "Hardware.DisplayAdapters",
                "Hardware.Memory",
                "Hardware.ComputerSystem"
        };

        public AssetTrackingLocalDbRepo(string readOnlyConnString, string writeConnString)
        {
            ROAVContext = new AssetTrackingMirrorContext(readOnlyConnString);
            WOAVContext = new AssetTrackingPrincipalContext(writeConnString);
        }

        public void StoreAssetTrackingInfo(AssetTrackingInfo info)
        {
            AssetTrackingInfo old = Load(WOAVContext, i => i.HostName.Equals(info.HostName, StringComparison.InvariantCultureIgnoreCase)).SingleOrDefault();
            if (old != null)
                Delete(old);
            Add(info);
        }

        public AssetTrackingInfo GetAssetTrackingInfo(string hostName)
        {
            return Load(ROAVContext, i => i.HostName.Equals(hostName, StringComparison.InvariantCultureIgnoreCase)).SingleOrDefault();
        }

        /// <summary>
        /// The average over the stored reports (one per device) of the total and the used physical memory.
        /// </summary>
        public DeviceMemory GetRamInfo()
        {
            var memories = GetAllAsQueryable()
                .Where(i => i.Hardware.Memory != null)
                .Select(i => new { i.Hardware.Memory.PhysicalMemory, i.Hardware.Memory.FreePhysicalMemory })
                .ToList();

            DeviceMemory result = new DeviceMemory();
            if (memories.Count > 0)
            {
                result.TotalPhysicalMemory = memories.Average(m => (double)m.PhysicalMemory);
                result.UsedPhysicalMemory = memories.Average(m => (double)(m.PhysicalMemory - m.FreePhysicalMemory));
            }
            return result;
        }

        /// <summary>
        /// The average over the stored reports (one per device) of the installed applications and of the web browsers.
        /// </summary>
        public SoftwareAverageInfo GetSoftwareAverageInfo()
        {
            var counts = GetAllAsQueryable()
                .Select(i => new
                {
                    Apps = i.Software.GenericSoftware.Count(),
                    Browsers = i.Software.SpecificSoftware.WebBrowserSoftware.Count()
                })
                .ToList();

            SoftwareAverageInfo result = new SoftwareAverageInfo();
            if (counts.Count > 0)
            {
                result.AppsUsed = (int)Math.Round(counts.Average(c => (double)c.Apps));
                result.BrowsersUsed = (int)Math.Round(counts.Average(c => (double)c.Browsers));
            }
            return result;
        }

        public void DeleteAssetTrackingInfo(string hostName)
        {
            AssetTrackingInfo old = Load(WOAVContext, i => i.HostName.Equals(hostName, StringComparison.InvariantCultureIgnoreCase)).SingleOrDefault();
            if (old != null)
                Delete(old);
        }

        /// <summary>
        /// The reports of the given devices whose timestamp lies in every date range given (both ends inclusive).
        /// </summary>
        public IEnumerable<AssetTrackingInfo> GetAssetTrackingInfoForReporting(IEnumerable<SearchDateFilter> dateFilters, IEnumerable<string> deviceHostNames)
        {
            List<string> hostNames = deviceHostNames.ToList();
            Expression<Func<AssetTrackingInfo, bool>> match = i => hostNames.Contains(i.HostName);
            foreach (SearchDateFilter filter in dateFilters ?? Enumerable.Empty<SearchDateFilter>())
            {
                DateTime min = filter.MinDateRange;
                DateTime max = filter.MaxDateRange;
                match = match.CombineWithAndAlso(i => i.Timestamp >= min && i.Timestamp <= max);
            }
            return Load(ROAVContext, match);
        }

        /// <summary>
        /// The matching reports with their software and hardware. The MySQL provider can't translate one query
        /// with all the paths, so each path is loaded by a query of its own into the context, which joins the
        /// parts into one graph.
        /// </summary>
        private static List<AssetTrackingInfo> Load(BaseAssetTrackingDbContext context, Expression<Func<AssetTrackingInfo, bool>> match)
        {
            IQueryable<AssetTrackingInfo> reports = context.Set<AssetTrackingInfo>().Where(match);
            foreach (string path in EAGER_LOADED_INFO)
            {
                reports.Include(path).Load();
            }
            return reports.ToList();
        }

        public void Add(Entry entry)
        {
            base.Add(entry as AssetTrackingInfo);
        }

        public void Add(List<Entry> entries)
        {
            base.Add(entries.Cast<AssetTrackingInfo>().ToList());
        }

        public Entry Get(int id)
        {
            return base.Get(id);
        }

        public IEnumerable<Entry> GetAll()
        {
            return base.GetAll();
        }

        public void Cleanup(int recordsToDelete)
        {
            DeleteOldest("AssetTrackingInfoes", recordsToDelete);
        }

        public void Cleanup(DateTime recordsOlderThan)
        {
            DeleteOlderThan("AssetTrackingInfoes", recordsOlderThan);
        }

        public int GetRecordCount()
        {
            return Count();
        }
    }
}
