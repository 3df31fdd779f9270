/*
 * Turns stored asset tracking data into rows for the software and hardware asset report tables,
 * appending to lists the caller owns. AddSoftware writes the generic software rows itself and
 * hands each security software category to the matching row builder on the designer. AddHardware
 * merges one hardware generator's per-group results into a single row per group and device, and
 * leaves filling the columns to the fill delegate. A missing part is skipped or replaced by an
 * empty list.
 */
#pragma warning disable 1591

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Base.Data;

    /// <summary>
    /// Fills the asset report tables from the store's asset data, through the row builders of
    /// BaseReportDesigner.
    /// </summary>
    internal static class AssetRows
    {
        /// <summary>
        /// Adds one row per application of the device: its generic software ("Other Applications")
        /// and each category of its security software.
        /// </summary>
        public static void AddSoftware(BaseReportDesigner designer, List<SoftwareTableRowModel> rows, AssetTrackingInfo info, string group)
        {
            // A report without software adds no rows; without specific software, only the generic
            // rows below are added.
            if (info.Software == null)
                return;

            // A null generic list counts as empty. Name, version and publisher go through the
            // designer's CheckIfValueIsNull before they reach the row.
            foreach (var software in info.Software.GenericSoftware ?? new List<AssetTrackingGenericSoftware>())
            {
                rows.Add(new SoftwareTableRowModel
                {
                    Group = group,
                    DeviceName = info.HostName,
                    Category = Utilities.GetSoftwareCategoryDisplayString(SoftwareCategories.OtherApplications),
                    ApplicationName = designer.CheckIfValueIsNull(software.Name),
                    Version = designer.CheckIfValueIsNull(software.Version),
                    Publisher = designer.CheckIfValueIsNull(software.Publisher)
                });
            }

            var specific = info.Software.SpecificSoftware;
            if (specific == null)
                return;

            // Each null category list is replaced by an empty one before the call. The call order
            // fixes the order of the rows: the security categories follow the generic software, in
            // this sequence.
            designer.AntiPhishingSoftwareData(rows, specific.AntiPhishingSoftware ?? new List<AntiPhishingSoftware>(), group, info.HostName);
            designer.AntispywareSoftwareData(rows, specific.AntispywareSoftware ?? new List<AntispywareSoftware>(), group, info.HostName);
            designer.AntivirusSoftwareData(rows, specific.AntivirusSoftware ?? new List<AntivirusSoftware>(), group, info.HostName);
            designer.BackupClientSoftwareData(rows, specific.BackupClientSoftware ?? new List<BackupClientSoftware>(), group, info.HostName);
            designer.DataLossPreventionSoftwareData(rows, specific.DataLossPreventionSoftware ?? new List<DataLossPreventionSoftware>(), group, info.HostName);
            designer.DeviceAccessControlSoftwareData(rows, specific.DeviceAccessControlSoftware ?? new List<DeviceAccessControlSoftware>(), group, info.HostName);
            designer.DiskEncryptionSoftwareData(rows, specific.DiskEncryptionSoftware ?? new List<DiskEncryptionSoftware>(), group, info.HostName);
            designer.FirewallSoftwareData(rows, specific.FirewallSoftware ?? new List<FirewallSoftware>(), group, info.HostName);
            designer.HealthAgentSoftwareData(rows, specific.HealthAgentSoftware ?? new List<HealthAgentSoftware>(), group, info.HostName);
            designer.InstantMessengerSoftwareData(rows, specific.InstantMessengerSoftware ?? new List<InstantMessengerSoftware>(), group, info.HostName);
            designer.PatchManagementSoftwareData(rows, specific.PatchManagementSoftware ?? new List<PatchManagementSoftware>(), group, info.HostName);
            designer.P2pSoftwareData(rows, specific.P2pSoftware ?? new List<P2pSoftware>(), group, info.HostName);
            designer.UrlFilteringSoftwareData(rows, specific.UrlFilteringSoftware ?? new List<UrlFilteringSoftware>(), group, info.HostName);
            designer.VirtualMachineSoftwareData(rows, specific.VirtualMachineSoftware ?? new List<VirtualMachineSoftware>(), group, info.HostName);
            designer.VpnClientSoftwareData(rows, specific.VpnClientSoftware ?? new List<VpnClientSoftware>(), group, info.HostName);
            designer.WebBrowserSoftwareData(rows, specific.WebBrowserSoftware ?? new List<WebBrowserSoftware>(), group, info.HostName);
        }

        /// <summary>
        /// Adds the entries a hardware category generator found, grouped by group and device, into the
        /// hardware table: each entry goes into the device's list of that category.
        /// </summary>
        public static void AddHardware<T>(BaseReportDesigner designer, List<HardwareRowTableModel> table,
            Dictionary<string, List<HardwareByCategoryResult<T>>> result,
            Func<List<T>, AssetTrackingHardware> hardware,
            Action<HardwareRowTableModel, AssetTrackingInfo> fill) where T : Entry
        {
            // A generator with no result leaves the table as it was.
            if (result == null)
                return;

            foreach (var group in result)
            {
                foreach (var device in group.Value)
                {
                    // The lookup matches the group exactly and the device name ignoring case. For
                    // example, the processor generator creates the row for group G and host PC01,
                    // and the memory generator's call for host pc01 then finds that row and fills
                    // its own columns there.
                    var row = table.FirstOrDefault(r => r.Group == group.Key && string.Equals(r.DeviceName, device.HostName, StringComparison.InvariantCultureIgnoreCase));
                    if (row == null)
                    {
                        row = new HardwareRowTableModel { Group = group.Key, DeviceName = device.HostName };
                        table.Add(row);
                    }

                    // The fill delegate gets a temporary AssetTrackingInfo with only the host name
                    // and the hardware that the hardware delegate builds from this device's
                    // entries, not the stored report.
                    fill(row, new AssetTrackingInfo { HostName = device.HostName, Hardware = hardware(device.HardwareInfo) });
                }
            }
        }
    }
}

#pragma warning restore 1591
