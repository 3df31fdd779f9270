/*
 * Entity Framework repository over the Devices set of CsDbContext, where every read goes through
 * QueryDevice so each device arrives with its service statuses, patch approvals and antivirus
 * exclusion entries. Adds and removals save at once. Updates first find the stored device by GUID,
 * ignoring case, then merge the incoming values and child collections into that tracked instance
 * through helper methods on the context. UpdateDevices saves all merges together and then makes a
 * second pass that writes one shared discovery time to every device whose discovery time moved.
 * The repository disposes its context in Dispose, whichever constructor supplied it.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Runtime.CompilerServices;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal
{
    public class DeviceRepository : IDisposable, IDeviceRepository
    {
        /// <summary>
        /// Shared by every method; tracked entities and pending changes live here between calls
        /// until SaveChanges.
        /// </summary>
        CsDbContext context;
        const string CAT = "ConfigurationDal";

        /// <summary>
        /// The caller's context becomes owned by this repository and is disposed along with it.
        /// </summary>
        public DeviceRepository(CsDbContext ctx)
        {
            context = ctx;
        }

        public DeviceRepository(string connectionString)
        {
            context = new CsDbContext(connectionString);
        }

        /// <summary>
        /// A null device is logged and ignored; otherwise the insert is saved immediately, one
        /// round trip per call.
        /// </summary>
        public void AddDevice(Device device)
        {
            if (device == null)
            {
                Logger.Warn("AddDevice: device cannot be null", CAT, new object[0]);
                return;
            }
            Logger.Info("AddDevice: Adding device [{0}]", CAT, device.FriendlyName);
            context.Devices.Add(device);
            context.SaveChanges();
        }

        public void AddDevices(IEnumerable<Device> devices)
        {
            Logger.Info("AddDevices: Adding multiple devices:", CAT);
            if (devices == null)
            {
                Logger.Warn("AddDevices: devices cannot be null", CAT);
                return;
            }
            // The sequence is enumerated twice, once for logging and once by AddRange, and a null
            // element throws on the FriendlyName access.
            foreach (var d in devices)
            {
                Logger.Info("AddDevices: Adding device [{0}]", CAT, d.FriendlyName);
            }
            context.Devices.AddRange(devices);
            context.SaveChanges();
        }

        public Device FindDeviceByGuid(string deviceGuid)
        {
            Logger.Info(">> FindDeviceByGuid: Looking for device with GUID [{0}]", CAT, deviceGuid);
            if (string.IsNullOrEmpty(deviceGuid))
            {
                Logger.Warn("FindDeviceByGuid: deviceGuid must not be null or empty", CAT);
                return null;
            }
            // Returns the first match or null when no device has that GUID.
            var device = QueryDevice().FirstOrDefault(d => deviceGuid.Equals(d.Guid, StringComparison.InvariantCultureIgnoreCase));
            Logger.Info("<< FindDeviceByGuid", CAT);
            return device;
        }

        public Device FindDeviceByName(string deviceName)
        {
            Logger.Info(">> FindDeviceByName: Looking for device [{0}]", CAT, deviceName);
            if (string.IsNullOrEmpty(deviceName))
            {
                Logger.Warn("FindDeviceByName: deviceName must not be null or empty", CAT);
                return null;
            }
            // Matches on FriendlyName ignoring case; if several devices share a name, only the
            // first one found is returned.
            return QueryDevice().FirstOrDefault(d => deviceName.Equals(d.FriendlyName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Returns null for a null or empty GUID, but an empty sequence when nothing matches.
        /// </summary>
        public IEnumerable<IGroupable> GetChildDevices(string groupGuid)
        {
            Logger.Info("GetChildDevices: Returning child devices for group with GUID [{0}]", CAT, groupGuid);
            if (string.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn("GetChildDevices: groupGuid must not be null or empty", CAT);
                return null;
            }
            // GetFullDevices has already loaded every device into a list, so this filter runs in
            // memory and is deferred until the caller enumerates the result.
            return GetFullDevices()
                    .Where(d => (groupGuid.Equals(d.ParentGuid, StringComparison.InvariantCultureIgnoreCase)));
        }

        public IEnumerable<Device> GetAllDevices()
        {
            Logger.Info("GetAllDevices: Retrieving all devices from the database", CAT);
            return GetFullDevices();
        }

        /// <summary>
        /// The device must not be null because it is dereferenced in the log call; an unknown GUID
        /// only logs a warning and saves nothing.
        /// </summary>
        public void UpdateDevice(Device device)
        {
            Logger.Info("UpdateDevice: Updating device with name [{0}] and GUID [{1}]", CAT,
                                                            device.FriendlyName, device.Guid);
            var existing = QueryDevice()
                                .FirstOrDefault(d => d.Guid.Equals(device.Guid, StringComparison.InvariantCultureIgnoreCase));
            if (existing != null)
            {

                context.UpdateNavigationProperty<Device>(existing, device);
                context.UpdateComplexNavigationProperty<ServiceStatus>(existing.ServiceStatuses, device.ServiceStatuses, false);

                if (device.PatchApprovals != null)
                {
                    // Each incoming approval is matched by title, ignoring case, and by date: both
                    // dates equal and non-null, or both null. A match is updated in place and
                    // anything else is appended. For example, an existing (KB1, null) matches an
                    // incoming (KB1, null), but an incoming (KB1, some date) does not match it and
                    // is added as a second approval. Stored approvals missing from the input are
                    // left in place.
                    foreach (var approval in device.PatchApprovals)
                    {
                        //update approval for existing patch
                        var existingApproval = existing.PatchApprovals.FirstOrDefault(
                            pa =>
                            pa.PatchTitle.Equals(approval.PatchTitle, StringComparison.InvariantCultureIgnoreCase)
                            && (((pa.PatchDate == approval.PatchDate) && (pa.PatchDate != null && approval.PatchDate != null)) ||
                                 ((pa.PatchDate == null) && (approval.PatchDate == null))));

                        if (existingApproval != null)
                        {
                            context.UpdateNavigationProperty<LANDETRO.SEP.Core.ConfigurationService.Base.Patch_Management.PatchApproval>(existingApproval, approval);
                        }
                        else if (existing.PatchApprovals != null)
                        {
                            existing.PatchApprovals.Add(approval);
                        }
                    }
                }
                // One save covers the scalar, service status and approval changes together.
                context.SaveChanges();
                return;
            }
            Logger.Warn("UpdateDevice: Device with GUID {0} not found in database", CAT, 
                                                                device.Guid.ToString());
        }

        public void UpdateDevices(IEnumerable<Device> devices)
        {
            Logger.Info("+++DeviceRepository::UpdateDevices(): Updating multiple devices", CAT);

            var discoveryDevices = new List<Device>();

            foreach (var device in devices)
            {
                var existing = QueryDevice()
                    .FirstOrDefault(d => d.Guid.Equals(device.Guid, StringComparison.InvariantCultureIgnoreCase));

                if (existing != null)
                {
                    // Merging happens only when NeedsDatabaseUpdate reports a difference; the
                    // discovery time check below runs for every device that was found either way.
                    if (device.NeedsDatabaseUpdate(existing))
                    {
                        context.UpdateNavigationProperty<Device>(existing, device);
                        context.UpdateComplexNavigationProperty<ServiceStatus>(existing.ServiceStatuses, device.ServiceStatuses, false);

                        if (device.PatchApprovals != null)
                        {
                            foreach (var approval in device.PatchApprovals)
                            {
                                //update approval for existing patch
                                var existingApproval = existing.PatchApprovals.FirstOrDefault(
                                    pa =>
                                    pa.PatchTitle.Equals(approval.PatchTitle, StringComparison.InvariantCultureIgnoreCase)
                                    && (((pa.PatchDate == approval.PatchDate) && (pa.PatchDate != DateTime.MinValue && approval.PatchDate != DateTime.MinValue)) ||
                                          ((pa.PatchDate == null) && (approval.PatchDate == null))));

                                if (existingApproval != null)
                                {
                                    context.UpdateNavigationProperty<LANDETRO.SEP.Core.ConfigurationService.Base.Patch_Management.PatchApproval>(existingApproval, approval);
                                }
                                else if (existing.PatchApprovals != null)
                                {
                                    existing.PatchApprovals.Add(approval);
                                }
                            }
                        }

                        if (device.AvExclusionEntries != null)
                        {
                            // Stored entries that the incoming list does not contain, as judged by
                            // Contains on AntivirusExclusionEntry, are detached from the device
                            // and removed. ToList copies them first so the collection is not
                            // changed while it is being enumerated.
                            existing.AvExclusionEntries.Where(av => !(device.AvExclusionEntries.Contains(av))).ToList().ForEach(av =>
                            {
                                existing.AvExclusionEntries.Remove(av);
                                context.RemoveEntity<AntivirusExclusionEntry>(av, false);
                            });

                            // Remaining incoming entries are matched to stored ones by path,
                            // ignoring case, and are either updated or appended.
                            foreach (var exclusion in device.AvExclusionEntries)
                            {
                                var existingExclusion = existing.AvExclusionEntries.FirstOrDefault(
                                    av =>
                                    av.Path.Equals(exclusion.Path, StringComparison.InvariantCultureIgnoreCase));

                                if (existingExclusion != null)
                                {
                                    context.UpdateNavigationProperty<LANDETRO.SEP.Core.ConfigurationService.Base.AntivirusExclusionEntry>(existingExclusion, exclusion);
                                }
                                else if (existing.AvExclusionEntries != null)
                                {
                                    existing.AvExclusionEntries.Add(exclusion);
                                }
                            }
                        }
                    }

                    // Truncation toward zero means a shift of less than one second in either
                    // direction is ignored. For example, 0.7 s gives 0 and the device is skipped,
                    // while -1.2 s gives -1 and the device is queued.
                    var secondsSinceLastDiscovery = (device.UtcDiscoveryTime - existing.UtcDiscoveryTime).TotalSeconds;
                    
                    if (Math.Truncate(secondsSinceLastDiscovery) != 0)
                    {
                        discoveryDevices.Add(device);
                    }

                    // Skips the not-found warning for devices that exist.
                    continue;
                }
                Logger.Warn("UpdateDevices: Device with GUID {0} not found in database", CAT, device.Guid);
            }
            // All merges are saved before the discovery times, and UpdateDiscoveryTimeForDevices
            // then saves a second time.
            context.SaveChanges();
            UpdateDiscoveryTimeForDevices(discoveryDevices);
            Logger.Info("---DeviceRepository::UpdateDevices(): Updating multiple devices", CAT);
        }

        /// <summary>
        /// Every matched device receives the first device's discovery time, not its own. For
        /// example, inputs with times T1 and T2 are both stored as T1. A null or empty input does
        /// nothing and does not save.
        /// </summary>
        public virtual void UpdateDiscoveryTimeForDevices(IEnumerable<Device> devices)
        {
            Logger.Info("UpdateDiscoveryTimeForDevices: Updating device discovery time for multiple devices", CAT);
            if (devices != null && devices.Count() > 0)
            {
                var discTime = devices.First().UtcDiscoveryTime;
                foreach (var d in devices)
                {
                    var existing = QueryDevice().FirstOrDefault(dev => dev.Guid.Equals(d.Guid, StringComparison.InvariantCultureIgnoreCase));
                    if (existing != null)
                    {
                        existing.UtcDiscoveryTime = discTime;
                    }
                }
                context.SaveChanges();
            }
        }

        public void RemoveDevice(Device device)
        {
            Logger.Info("RemoveDevice: Removing device with name [{0}] and GUID [{1}]", CAT,
                                                            device.FriendlyName, device.Guid);
            // The device must not be null because the log call reads its properties.
            if (!context.RemoveEntity<Device>(device, true))
            {
                Logger.Warn("RemoveDevice: Device with GUID {0} not found in database", CAT, device.Guid);
            }
        }

        public void RemovePatchApprovalsForDevice(Device device)
        {
            if (device == null)
            {
                Logger.Warn("RemovePatchApprovalsForDevice: device cannot be null", CAT);
                return;
            }
            // Copies the collection before removing so the removals cannot alter the sequence
            // being iterated. A null PatchApprovals collection makes the List constructor throw. A
            // single save follows all the removals.
            new List<LANDETRO.SEP.Core.ConfigurationService.Base.Patch_Management.PatchApproval>(device.PatchApprovals)
                .ForEach(pa => context.RemoveEntity(pa, false));
            context.SaveChanges();
        }

        public void RemoveServicesForDevice(Device device)
        {
            if (device == null)
            {
                Logger.Warn("RemoveServicesForDevice: device cannot be null", CAT);
                return;
            }
            // Same copy-then-remove pattern, applied to service statuses.
            new List<ServiceStatus>(device.ServiceStatuses)
                .ForEach(ss => context.RemoveEntity(ss, false));
            context.SaveChanges();
        }

        public void RemoveExclusionEntriesForDevice(Device device)
        {
            if (device == null)
            {
                Logger.Warn("RemoveExclusionEntriesForDevice: device cannot be null", CAT);
                return;
            }
            // Same copy-then-remove pattern, applied to exclusion entries.
            new List<AntivirusExclusionEntry>(device.AvExclusionEntries)
                .ForEach(av => context.RemoveEntity(av, false));
            context.SaveChanges();
        }

        /// <summary>
        /// Virtual, so an override changes what both GetAllDevices and GetChildDevices return.
        /// </summary>
        public virtual List<Device> GetFullDevices()
        {
            return QueryDevice().ToList();
        }

        /// <summary>
        /// Eager-loads all three child collections so that merges and removals see the complete
        /// stored state.
        /// </summary>
        protected IQueryable<Device> QueryDevice()
        {
            return context.Devices.Include(c => c.ServiceStatuses).Include(d => d.PatchApprovals).Include(av => av.AvExclusionEntries);
        }

        /// <summary>
        /// Runs one query per GUID and skips unknown GUIDs. Saves only when at least one device
        /// matched; a null array throws.
        /// </summary>
        public void UpdateDevicesParentGroupBulk(string[] deviceGuids, string parentGuid)
        {
            var toUpdate = new List<Device>();
            foreach (var deviceGuid in deviceGuids)
            {
                Device existing = QueryDevice().FirstOrDefault(x => x.Guid.Equals(deviceGuid, StringComparison.InvariantCultureIgnoreCase));

                if (existing != null)
                {
                    existing.ParentGuid = parentGuid;
                    toUpdate.Add(existing);
                }
            }

            if (toUpdate.Count > 0)
            {
                context.SaveChanges();
            }
        }

        public List<string> GetDevicesGuid()
        {
            return QueryDevice().Select(x => x.Guid).ToList();
        }

        public List<string> GetDevicesGuidByGroup(string groupGuid)
        {
            return QueryDevice().Where(x => x.ParentGuid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase)).Select(x => x.Guid).ToList();
        }

        /// <summary>
        /// Unlike the other lookups, this applies no explicit case-insensitive comparison to the
        /// GUIDs.
        /// </summary>
        public List<Device> FindDevicesByGuids(string[] devicesGuid)
        {
            return QueryDevice().Where(x => devicesGuid.Contains(x.Guid)).ToList();
        }

        /// <summary>
        /// With disposing false nothing is released, because the context is the only resource held.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (context != null)
                {
                    context.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
