/*
 * Reads the data the antivirus report designers need and turns detections into report rows. Groups
 * asks the configuration service for the tenant's groups and devices. Detections and ScanDates
 * each open a store client for a single call. A caller passes the detections and one group's
 * device names to Rows, and PerDay counts those rows by day. The two To methods map store values
 * to report values, falling back to a default for any value not listed.
 */
#pragma warning disable 1591

namespace LANDETRO.SEP.Core.Reporting.Designers.AntiVirus
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Client;
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.Core.Reporting.Designers.AntiVirus.Models;
    using LANDETRO.SEP.Core.Reporting.Designers.Shared.Models;
    using LANDETRO.SEP.Store.API;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.WCF.Client;

    /// <summary>
    /// Reads the antivirus store for the antivirus reports: the detections of a date range and the
    /// scan dates of devices, with the group of each device.
    /// </summary>
    internal static class AntivirusData
    {
        /// <summary>
        /// The selected groups (all but the unclassified group when none is selected) as guid and
        /// display name, each with the names of its devices.
        /// </summary>
        public static List<Tuple<string, string, List<string>>> Groups(string tenantName, IEnumerable<string> groupGuids)
        {
            // A null selection becomes an empty list, which the filter below reads as no
            // selection.
            var selected = groupGuids == null ? new List<string>() : groupGuids.ToList();
            using (var client = new CsClient(tenantName, true))
            {
                // Devices are fetched once per call and then searched for every group.
                var devices = client.GetDevices(tenantName);
                // With nothing selected, every group except the unclassified one is kept;
                // otherwise only selected guids are kept, and a selected guid with no matching
                // group yields nothing. Each tuple holds the guid, the display name and the
                // friendly names of the group's devices.
                return client.GetGroups(tenantName).Groups
                    .Where(group => selected.Count == 0 ? group.Guid != ConfigurationService.Base.Group.UNCLASSIFIED_GRP_GUID : selected.Contains(group.Guid))
                    .Select(group => Tuple.Create(group.Guid, group.DisplayName, devices.GetDevicesForGroup(group.Guid).Select(device => device.FriendlyName).ToList()))
                    .ToList();
            }
        }

        /// <summary>
        /// The detections found between the report dates.
        /// </summary>
        public static List<AntivirusEntry> Detections(ReportConfigData configData)
        {
            // A client is created and disposed for each call, with anonymous authentication.
            using (var client = new SEPClient<IAntivirusStore, SEPFormsInspector>(Authentication.Anonymous))
            {
                // FromDate and ToDate must both hold a value here, because .Value reads them. A
                // null answer from the store becomes an empty list, so callers never get null.
                return client.Client.GetAntivirusEntriesForDateRange(configData.TenantName, configData.ReportFilters.FromDate.Value, configData.ReportFilters.ToDate.Value)
                    ?? new List<AntivirusEntry>();
            }
        }

        /// <summary>
        /// The scan and definition dates of the devices of one group.
        /// </summary>
        public static List<Store.Base.Data.AntivirusMetadata> ScanDates(string tenantName, string groupGuid)
        {
            using (var client = new SEPClient<IAntivirusStore, SEPFormsInspector>(Authentication.Anonymous))
            {
                // The store is asked about one group at a time, wrapped in a one-item list; a null
                // answer becomes an empty list.
                return client.Client.GetMetaDataForGroupsForReporting(new List<string> { groupGuid }, tenantName)
                    ?? new List<Store.Base.Data.AntivirusMetadata>();
            }
        }

        public static Location ToLocation(StorageLocation location)
        {
            // Backup maps to Blocked, and any storage location not listed maps to Unprocessed.
            switch (location)
            {
                case StorageLocation.Quarantine:
                    return Location.Quarantine;
                case StorageLocation.Backup:
                    return Location.Blocked;
                case StorageLocation.Deleted:
                    return Location.Deleted;
                case StorageLocation.Restored:
                    return Location.Restored;
                default:
                    return Location.Unprocessed;
            }
        }

        public static Severity ToSeverity(ObjectStatus status)
        {
            // Only Infected counts as Critical, the four statuses listed next are Moderate, and
            // every other status is Low.
            switch (status)
            {
                case ObjectStatus.Infected:
                    return Severity.Critical;
                case ObjectStatus.Warning:
                case ObjectStatus.Suspicious:
                case ObjectStatus.PasswordProtected:
                case ObjectStatus.NeedSendToKL:
                    return Severity.Moderate;
                default:
                    return Severity.Low;
            }
        }

        /// <summary>
        /// The detections on the devices of the groups, at the location asked (All takes every
        /// location), as rows.
        /// </summary>
        public static List<DetailMalwareRowModel> Rows(IEnumerable<AntivirusEntry> detections, IEnumerable<string> devices, Location location)
        {
            // Device names are matched ignoring case, so a detection on host PC01 counts for
            // device pc01.
            var names = new HashSet<string>(devices, StringComparer.InvariantCultureIgnoreCase);
            // All keeps a detection whatever its location, Unprocessed included. Dates are
            // converted with ToLocalTime, which treats a date of unspecified kind as UTC. Rows
            // come out oldest first.
            return detections
                .Where(entry => names.Contains(entry.HostName) && (location == Location.All || ToLocation(entry.StorageLocation) == location))
                .Select(entry => new DetailMalwareRowModel
                {
                    DeviceName = entry.HostName,
                    DetectionDate = entry.DateFound.ToLocalTime(),
                    MalwareName = entry.VirusName,
                    FileName = entry.FileName,
                    Severity = ToSeverity(entry.ObjectStatus),
                    Location = ToLocation(entry.StorageLocation)
                })
                .OrderBy(row => row.DetectionDate)
                .ToList();
        }

        /// <summary>
        /// Detections per day.
        /// </summary>
        public static List<LineDateValueModel> PerDay(IEnumerable<DetailMalwareRowModel> rows)
        {
            // Rows are grouped by the date part of the already local detection time, so detections
            // at 23:50 and 00:10 land on two consecutive days. A day with no detections gets no
            // point.
            return rows.GroupBy(row => row.DetectionDate.Date)
                .OrderBy(day => day.Key)
                .Select(day => new LineDateValueModel { Date = day.Key, Value = day.Count() })
                .ToList();
        }
    }
}

#pragma warning restore 1591
