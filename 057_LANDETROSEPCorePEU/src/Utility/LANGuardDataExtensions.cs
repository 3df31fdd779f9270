/*
 * Converts one host's scan result into store models, either as patch records or as an
 * asset-tracking record. For patches, the host's missing and installed hotfixes go through
 * ConvertToPatchInfo, which gets its update type from GetPatchUpdateType and ConvertToPatchUpdate.
 * For assets, ConvertToAssetTrackingInfo first has GetSoftwareInfo turn the generic
 * Tables/Record/Field tree into the nested record classes by reflection. FillAssetSoftware then
 * links each category record to its Software entry by id, and FillAssetHardware maps the device
 * collections. Small switch helpers turn numeric codes into enums, and fixed invariant-culture
 * formats parse dates; the static format strings are the only shared state.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;

using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF;
using LANDETRO.SEP.Core.PEU.Base.PatchManagement;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.WCF;

namespace LANDETRO.SEP.Core.PEU.Utility
{
    /// <summary>
    /// LANGuard Data extensions
    /// </summary>
    public static class LANGuardDataExtensions
    {
        /// <summary>
        /// Category value passed as the last argument of each Logger.Error call in this class.
        /// </summary>
        private const string CAT = "LANGuardDataExtensions";
        #region Constants
        /// <summary>
        /// This is the 12-hour scan date format with an AM/PM designator, parsed in the invariant
        /// culture.
        /// </summary>
        private static string DATE_FORMAT = "M/d/yyyy hh:mm:ss tt";
        /// <summary>
        /// Year-first, 24-hour format used by the nested record classes for every date they parse
        /// from table fields; DATE_FORMAT is used for host-level dates instead.
        /// </summary>
        private static string RECORD_DATE_FORMAT = "yyyy/M/d HH:mm:ss";
        /// <summary>
        /// BIOS release dates may arrive in either order of day and month. DateTime.ParseExact
        /// tries these formats in order, so a string both can read is taken month-first, and the
        /// day-first form is used only when the month-first one fails, such as when the first field
        /// is above 12.
        /// </summary>
        private static string[] BIOS_DATE_FORMATS = new string[] { "M/d/yyyy", "dd/MM/yyyy" };
        #endregion Constants

        #region Private member

        /// <summary>
        /// Converts HostName to FriendlyName
        /// </summary>
        /// <param name="hostName"></param>
        /// <returns></returns>
        private static string ToFriendlyHostName(string hostName)
        {
            // A null host name stays null, so callers can pass unset names straight through.
            if (hostName == null)
            {
                return null;
            }

            // Keeps only the text before the first dot, so "a.b.c" becomes "a". A name without a
            // dot is returned whole, and an empty string gives an empty string, because Split
            // always yields at least one element.
            return hostName.Split(new char[] { '.' }).FirstOrDefault();
        }

        /// <summary>
        /// Converts a patch missing to a PatchInfo
        /// </summary>
        /// <param name="host"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public static List<LANDETRO.SEP.Store.Base.PatchInfo> ConvertToPatchesInfo(this DataScanHost host, string version)
        {
            // Missing hotfixes are added first and installed ones are checked against everything
            // added so far. So when a missing and an installed hotfix share a Hash, the record
            // marked Missing is the one kept.
            List<LANDETRO.SEP.Store.Base.PatchInfo> patchesInfo = new List<LANDETRO.SEP.Store.Base.PatchInfo>();

            // Each missing hotfix is added with no duplicate check, so two missing hotfixes with
            // the same Hash both stay in the list.
            foreach (var productMissing in host.alerts.missing_hotfixes)
            {
                foreach (var missingFix in productMissing.hotfix)
                {
                    // Every record from this host shares the same host name, IP, OS, version and
                    // scan start time. Only the hotfix's own fields differ between records.
                    PatchInfo pInfo = missingFix.ConvertToPatchInfo(host.hostname, host.ip, version, host.os, host.StartTimeParsed);
                    patchesInfo.Add(pInfo);
                }
            }

            foreach (var productInstalled in host.hotfixes)
            {
                foreach (var installedFix in productInstalled.hotfix)
                {
                    PatchInfo pInfo = installedFix.ConvertToPatchInfo(host.hostname,
                                                host.ip,
                                                version,
                                                host.os,
                                                host.StartTimeParsed);
                    // The predicate captures the current pInfo, so Exists compares each earlier
                    // record's Hash with this installed hotfix's Hash. This is a linear search, so
                    // the cost grows with the square of the hotfix count.
                    Predicate<PatchInfo> existingHash = (patchI) => patchI.Hash == pInfo.Hash;

                    //Adding patches if not existing.
                    if (!patchesInfo.Exists(existingHash))
                    {
                        patchesInfo.Add(pInfo);
                    }
                }
            }

            // An empty missing and installed set gives an empty list, not null, unlike the
            // list-based overloads below.
            return patchesInfo;
        }

        /// <summary>
        /// Convert PatchesMissing to a PatchInfo
        /// </summary>
        /// <param name="patch"></param>
        /// <param name="hostname"></param>
        /// <param name="ipAddress"></param>
        /// <param name="version"></param>
        /// <param name="os"></param>
        /// <param name="scanDate"></param>
        /// <returns></returns>
        public static LANDETRO.SEP.Store.Base.PatchInfo ConvertToPatchInfo(this PatchesMissing patch, string hostname, string ipAddress, string version, string os, DateTime scanDate)
        {
            // The severity text is parsed as a PatchImpact member name.
            PatchImpact impact = PatchImpact.Undefined;
            Enum.TryParse<PatchImpact>(patch.severity, out impact);

            List<PatchDescription> localizedDescriptions = new List<PatchDescription>();
            // A null localization list leaves Descriptions empty rather than null.
            if (patch.PatchLocalization != null)
            {
                // Keeps the first description seen for each language and drops entries whose
                // language is null or empty. For example, ("en","A"), ("en","B"), ("","C") gives
                // only ("en","A").
                patch.PatchLocalization.ForEach(item =>
                {
                    if (!localizedDescriptions.Any(desc => desc.Language == item.Language) && !string.IsNullOrEmpty(item.Language))
                        localizedDescriptions.Add(new PatchDescription(item.Language, item.Description));
                });

            }

            // Maps a missing hotfix to a record with Status Missing. A hotfix without a date gets
            // DateTime.MinValue. The integer flags become true only when they equal 1, so any
            // other value, including 2 or -1, gives false.
            return new PatchInfo()
            {
                AffectedSoftware = patch.AppliesTo,
                Application = patch.Product,
                BulletinID = patch.bulletinid,
                Date = patch.date.HasValue ? patch.date.Value : DateTime.MinValue,
                Descriptions = localizedDescriptions,
                Hostname = ToFriendlyHostName(hostname),
                Impact = impact,
                LocationURL = patch.url,
                Title = patch.title,
                PatchDigest = patch.filedigest,
                Status = PatchStatus.Missing,
                UpdateType = patch.GetPatchUpdateType(),
                Vendor = patch.vendor,
                ScanDate = scanDate,
                QNumber = patch.name,
                IsUninstallable = (patch.IsUninstallable == 1),
                OS = os,
                IPAddress = ipAddress,
                Version = version,
                IsMajorVersionUpgrade = (patch.IsMajorVersionUpgrade == 1),
                IsDeployable = (patch.IsDeployable == 1),
            };
        }

        /// <summary>
        /// Convert PatchesInstalled to a PatchInfo
        /// </summary>
        /// <param name="patch"></param>
        /// <param name="hostname"></param>
        /// <param name="ipAddress"></param>
        /// <param name="version"></param>
        /// <param name="os"></param>
        /// <param name="scanDate"></param>
        /// <returns></returns>
        public static LANDETRO.SEP.Store.Base.PatchInfo ConvertToPatchInfo(this PatchesInstalled patch, string hostname, string ipAddress, string version, string os, DateTime scanDate)
        {
            // Same conversion as the missing-hotfix overload, but it marks the record Installed
            // and copies date directly because that field has no HasValue check here.
            PatchImpact impact = PatchImpact.Undefined;
            Enum.TryParse<PatchImpact>(patch.severity, out impact);

            List<PatchDescription> localizedDescriptions = new List<PatchDescription>();
            if (patch.PatchLocalization != null)
            {
                // Only the first description per non-empty language is kept, as in the
                // missing-hotfix overload.
                patch.PatchLocalization.ForEach(item =>
                {
                    if (!localizedDescriptions.Any(desc => desc.Language == item.Language) && !string.IsNullOrEmpty(item.Language))
                        localizedDescriptions.Add(new PatchDescription(item.Language, item.Description));
                }
                        );

            }
            // Flags become true only when they equal 1, and the host name is cut down to its first
            // label.
            return new PatchInfo()
            {
                AffectedSoftware = patch.AppliesTo,
                Application = patch.Product,
                BulletinID = patch.bulletinid,
                Date = patch.date,
                Descriptions = localizedDescriptions,
                Hostname = ToFriendlyHostName(hostname),
                Impact = impact,
                LocationURL = patch.url,
                Title = patch.title,
                PatchDigest = patch.filedigest,
                Status = PatchStatus.Installed,
                UpdateType = patch.GetPatchUpdateType(),
                Vendor = patch.vendor,
                ScanDate = scanDate,
                QNumber = patch.name,
                IsUninstallable = (patch.IsUninstallable == 1),
                OS = os,
                IPAddress = ipAddress,
                Version = version,
                IsMajorVersionUpgrade = (patch.IsMajorVersionUpgrade == 1),
                IsDeployable = (patch.IsDeployable == 1),
            };



        }

        /// <summary>
        /// Get a PatchUpdateType from the LANGuard Patch Type
        /// </summary>
        /// <param name="patch"> The base patch to use for the conversion </param>
        /// <returns>An update type based of the LANGuard type and the Patch's security update flag</returns>
        public static PatchUpdateType GetPatchUpdateType(this PatchesMissing patch)
        {
            // A non-numeric or empty updatetype leaves the result NotSet. Otherwise the number and
            // the IsSecurityUpdate == 1 test decide the result, so "7" with IsSecurityUpdate 1
            // gives SecurityUpdate.
            PatchUpdateType type = PatchUpdateType.NotSet;
            if (int.TryParse(patch.updatetype, out int rawType))
            {
                type = ConvertToPatchUpdate(rawType, patch.IsSecurityUpdate == 1);
            }
            return type;
        }

        /// <summary>
        /// Get a PatchUpdateType from the LANGuard Patch Type
        /// </summary>
        /// <param name="patch"> The base patch to use for the conversion </param>
        /// <returns>An update type based of the LANGuard type and the Patch's security update flag</returns>
        public static PatchUpdateType GetPatchUpdateType(this PatchesInstalled patch)
        {
            // Same rule as the missing-hotfix version. Only the input type differs, and both call
            // ConvertToPatchUpdate.
            PatchUpdateType type = PatchUpdateType.NotSet;
            if (int.TryParse(patch.updatetype, out int rawType))
            {
                type = ConvertToPatchUpdate(rawType, patch.IsSecurityUpdate == 1);
            }
            return type;
        }

        /// <summary>
        /// Convert the provided update type and security boolean value to a Patch update type value
        /// </summary>
        /// <param name="updateType"> LANGuard update type </param>
        /// <param name="isSecurityUpdate"> Boolean indicating if the update is a security update </param>
        /// <returns></returns>
        public static PatchUpdateType ConvertToPatchUpdate(int updateType, bool isSecurityUpdate)
        {
            // Any code not listed below, such as 0 or 11, stays NotSet.
            PatchUpdateType type = PatchUpdateType.NotSet;
            switch (updateType)
            {
                // Code 5 counts only as a security update. With the flag off it stays NotSet, not
                // NonSecurityUpdate.
                case 5:
                    if (isSecurityUpdate)
                    {
                        type = PatchUpdateType.SecurityUpdate;
                    }
                    break;
                // Codes 6 and 7 always get a type, and the flag picks which one: (7, true) gives
                // SecurityUpdate and (7, false) gives NonSecurityUpdate.
                case 6:
                case 7:
                    if (isSecurityUpdate)
                    {
                        type = PatchUpdateType.SecurityUpdate;
                    }
                    else
                    {
                        type = PatchUpdateType.NonSecurityUpdate;
                    }
                    break;
                // Codes 8 to 10 give ServicePack whatever the security flag says.
                case 8:
                case 9:
                case 10:
                    type = PatchUpdateType.ServicePack;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Convert all missing products to a Patch
        /// </summary>
        ///<param name="missingProducts">List of missing products</param>
        ///<returns>A list of Patches</returns>
        public static List<LANDETRO.SEP.Store.Base.Patch> ConvertToPatches(this List<ProductsMissing> missingProducts)
        {
            // Only hotfixes with IsDeployable == 1 become Patch objects. The others map to null
            // and are removed after the loop.
            List<LANDETRO.SEP.Store.Base.Patch> ToReturn = new List<LANDETRO.SEP.Store.Base.Patch>();
            // A null input returns null, not an empty list.
            if (missingProducts == null)
            {
                return null;
            }
            foreach (ProductsMissing prod in missingProducts)
            {
                PatchUpdateType type = PatchUpdateType.NotSet;
                ToReturn.AddRange(prod.hotfix.Select<PatchesMissing, LANDETRO.SEP.Store.Base.Patch>(
                        (hotfix) =>
                        {
                            // The update type is worked out for every hotfix, deployable or not,
                            // before the IsDeployable test.
                            type = hotfix.GetPatchUpdateType();
                            if (hotfix.IsDeployable == 1)
                            {
                                // A hotfix without a date gets DateTime.MinValue, as in the
                                // PatchInfo conversion.
                                return new LANDETRO.SEP.Store.Base.Patch(hotfix.filedigest,
                                                    hotfix.Product,
                                                    hotfix.vendor,
                                                    type,
                                                    hotfix.title,
                                                    hotfix.date.HasValue ? hotfix.date.Value : DateTime.MinValue
                                                    );
                            }
                            return null;
                        })
                    );
            }
            // Nulls must be removed before Distinct, which then merges patches by Patch's own
            // equality across all products.
            ToReturn.RemoveAll((p) => p == null);
            return ToReturn.Distinct().ToList();
        }

        /// <summary>
        /// Convert all missing products to PatchInfo
        /// </summary>
        ///<param name="missingProducts">List of missing products</param>
        ///<param name="hostname"></param>
        ///<param name="startDate"></param>
        ///<param name="ipAddress"></param>
        ///<param name="os"></param>
        ///<param name="version"></param>
        ///<returns>A list of Patches</returns>
        public static List<LANDETRO.SEP.Store.Base.PatchInfo> ConvertToPatchesInfo(this List<ProductsMissing> missingProducts, string hostname, string ipAddress, string version, string os, DateTime startDate)
        {
            List<LANDETRO.SEP.Store.Base.PatchInfo> ToReturn = new List<LANDETRO.SEP.Store.Base.PatchInfo>();
            // A null input returns null, not an empty list. Each hotfix goes through
            // ConvertToPatchInfo, which gives a hotfix without a date DateTime.MinValue.
            if (missingProducts == null)
            {
                return null;
            }
            // Every hotfix from every product gets the same host fields, and startDate becomes the
            // scan date of each record.
            foreach (ProductsMissing prod in missingProducts)
            {
                ToReturn.AddRange(prod.hotfix.Select(
                        (hotfix) =>
                        {
                            return hotfix.ConvertToPatchInfo(hostname, ipAddress, version, os, startDate);
                        }));
            }
            // Distinct here uses PatchInfo equality, which compares Hash, as ConvertToPatchesInfo
            // on a host does.
            return ToReturn.Distinct().ToList();
        }

        /// <summary>
        /// Convert all installed products to PatchInfo
        /// </summary>
        ///<param name="installedProducts">List of installed products</param>
        ///<returns>A list of Patches</returns>
        public static List<LANDETRO.SEP.Store.Base.PatchInfo> ConvertToPatchesInfo(this List<ProductsInstalled> installedProducts, string hostname, string ipAddress, string version, string os, DateTime startDate)
        {
            // Same as the missing-products overload but for installed products. Each record gets
            // Status Installed.
            List<LANDETRO.SEP.Store.Base.PatchInfo> ToReturn = new List<LANDETRO.SEP.Store.Base.PatchInfo>();
            // A null input returns null, not an empty list.
            if (installedProducts == null)
            {
                return null;
            }
            foreach (ProductsInstalled prod in installedProducts)
            {
                ToReturn.AddRange(prod.hotfix.Select(
                        (hotfix) =>
                        {
                            return hotfix.ConvertToPatchInfo(hostname, ipAddress, version, os, startDate);
                        }
                    ));
            }
            // Distinct removes duplicates across all products by PatchInfo equality.
            return ToReturn.Distinct().ToList();
        }

        #endregion Private member

        #region Public methods

        #region LANGuardDataBase to SevrBase models conversion

        /// <summary>
        /// This method is used to convert LANGuard scnhostdata models to SERV models for database operations
        /// </summary>
        /// <param name="host">LanGuard DataaScanHost object</param>
        /// <param name="version">version of client</param>
        /// <returns>model to be used in database operations</returns>
        public static AssetTrackingInfo ConvertToAssetTrackingInfo(this DataScanHost host, string version)
        {
            // A null host throws at once. Every other step reads host members without a null
            // check.
            if (host == null) { throw new ArgumentNullException("host"); }

            //main
            AssetTrackingInfo assetInfo = new AssetTrackingInfo()
            {
                HostName = ToFriendlyHostName(host.hostname),
            };

            // Software records must be built first because FillAssetSoftware reads every category
            // from this dictionary.
            var info = GetSoftwareInfo(host);

            // Software is filled before hardware, but the two steps share no data, so their order
            // does not change the result.
            FillAssetSoftware(host, assetInfo, info);

            FillAssetHardware(host, assetInfo);

            return assetInfo;
        }

        #region PEU - SERV conversion Helpers

        /// <summary>
        /// Fill up Software object in asset tracking object.
        /// 
        /// This will get all software installed and including the software categories. 
        /// </summary>
        /// <param name="host"></param>
        /// <param name="assetInfo"></param>
        /// <param name="info"></param>
        private static void FillAssetSoftware(DataScanHost host, AssetTrackingInfo assetInfo, Dictionary<string, ICollection<object>> info)
        {
            // Replaces any existing Software object, so a second call starts from empty
            // collections.
            assetInfo.Software = new AssetTrackingSoftware();

            var computerSoftware = assetInfo.Software.SpecificSoftware;

            var software = assetInfo.Software.SpecificSoftware.Software;

            // Each key read below must be present, so each of these table names must appear in
            // host.Tables. A missing one makes the dictionary indexer throw KeyNotFoundException.
            // A table whose records all failed to load is still present, holding an empty list.
            software.AddRange(info["Software"]
                .OfType<Software>()
                .Select(s => s.ConvertToStore()));

            // These lines must come after the Software list is filled, because ToStore looks up
            // each record's owner in that list. Each ToStore call is lazy, so the OfType filtering
            // and lookup run only when AddRange enumerates it.
            computerSoftware.SoftwareDetail.AddRange(ToStore<SoftwareDetail, AssetTrackingSoftwareDetail>(info["SoftwareDetail"], software));
            computerSoftware.SoftwareUpdate.AddRange(ToStore<SoftwareUpdate, AssetTrackingSoftwareUpdate>(info["SoftwareUpdate"], software));
            computerSoftware.AntiPhishingSoftware.AddRange(ToStore<AntiPhishingSoftware, Store.Base.Data.AntiPhishingSoftware>(info["AntiPhishingSoftware"], software));
            computerSoftware.AntispywareSoftware.AddRange(ToStore<AntispywareSoftware, Store.Base.Data.AntispywareSoftware>(info["AntispywareSoftware"], software));
            computerSoftware.AntivirusSoftware.AddRange(ToStore<AntivirusSoftware, Store.Base.Data.AntivirusSoftware>(info["AntivirusSoftware"], software));
            computerSoftware.BackupClientSoftware.AddRange(ToStore<BackupClientSoftware, Store.Base.Data.BackupClientSoftware>(info["BackupClientSoftware"], software));
            computerSoftware.DataLossPreventionSoftware.AddRange(ToStore<DataLossPreventionSoftware, Store.Base.Data.DataLossPreventionSoftware>(info["DataLossPreventionSoftware"], software));
            computerSoftware.DeviceAccessControlSoftware.AddRange(ToStore<DeviceAccessControlSoftware, Store.Base.Data.DeviceAccessControlSoftware>(info["DeviceAccessControlSoftware"], software));
            computerSoftware.DiskEncryptionSoftware.AddRange(ToStore<DiskEncryptionSoftware, Store.Base.Data.DiskEncryptionSoftware>(info["DiskEncryptionSoftware"], software));
            computerSoftware.FirewallSoftware.AddRange(ToStore<FirewallSoftware, Store.Base.Data.FirewallSoftware>(info["FirewallSoftware"], software));
            computerSoftware.HealthAgentSoftware.AddRange(ToStore<HealthAgentSoftware, Store.Base.Data.HealthAgentSoftware>(info["HealthAgentSoftware"], software));
            computerSoftware.InstantMessengerSoftware.AddRange(ToStore<InstantMessengerSoftware, Store.Base.Data.InstantMessengerSoftware>(info["InstantMessengerSoftware"], software));
            computerSoftware.P2pSoftware.AddRange(ToStore<P2pSoftware, Store.Base.Data.P2pSoftware>(info["P2pSoftware"], software));
            computerSoftware.PatchManagementSoftware.AddRange(ToStore<PatchManagementSoftware, Store.Base.Data.PatchManagementSoftware>(info["PatchManagementSoftware"], software));
            computerSoftware.UrlFilteringSoftware.AddRange(ToStore<UrlFilteringSoftware, Store.Base.Data.UrlFilteringSoftware>(info["UrlFilteringSoftware"], software));
            computerSoftware.VirtualMachineSoftware.AddRange(ToStore<VirtualMachineSoftware, Store.Base.Data.VirtualMachineSoftware>(info["VirtualMachineSoftware"], software));
            computerSoftware.VpnClientSoftware.AddRange(ToStore<VpnClientSoftware, Store.Base.Data.VpnClientSoftware>(info["VpnClientSoftware"], software));
            computerSoftware.WebBrowserSoftware.AddRange(ToStore<WebBrowserSoftware, Store.Base.Data.WebBrowserSoftware>(info["WebBrowserSoftware"], software));

            // Generic software comes from apps_installed, not from Tables. This path is separate
            // from the category records above and is not linked to them.
            assetInfo.Software.GenericSoftware.AddRange(host.apps_installed.Select(app => app.ConvertToStore()));
        }

        /// <summary>
        /// Fill up Hardware object in asset tracking object.
        /// 
        /// This will get all Hardware installed and including the hardware categories. 
        /// </summary>
        /// <param name="host"></param>
        /// <param name="assetInfo"></param>
        private static void FillAssetHardware(DataScanHost host, AssetTrackingInfo assetInfo)
        {
            // Replaces any existing Hardware object, so the lists below start empty.
            assetInfo.Hardware = new AssetTrackingHardware();

            // Network cards
            assetInfo.Hardware.WiredPhysicalDevices.AddRange(GetDevices(host, 1));
            // Each network device goes to one list by its DeviceType code: 1 to wired, 4 to
            // wireless, 2 to virtual and 3 to enumerated. A device with any other code is not
            // stored.
            assetInfo.Hardware.WirelessPhysicalDevices.AddRange(GetDevices(host, 4));
            assetInfo.Hardware.VirtualDevices.AddRange(GetDevices(host, 2));
            assetInfo.Hardware.EnumeratedSoftwareDevices.AddRange(GetDevices(host, 3));

            // Computer system
            assetInfo.Hardware.ComputerSystem = host.ComputerSystem.ConvertToStore();

            // Display adapters
            assetInfo.Hardware.DisplayAdapters.AddRange(
                host.DisplayAdapters.Select(adap => adap.ConvertToStore()));

            // Drives
            assetInfo.Hardware.Drives.AddRange(
                host.drives.Select(drive => drive.ConvertToStore()));

            // Hardware devices
            assetInfo.Hardware.HardwareDevices.AddRange(
                host.HardwareDevices.Select(device => device.ConvertToStore()));

            // Memory
            assetInfo.Hardware.Memory = host.Memory?.ConvertToStore();

            // Motherboard
            assetInfo.Hardware.Motherboard = host.Motherboard?.ConvertToStore();

            // Processors
            assetInfo.Hardware.Processors.AddRange(
                host.processors.Select(proc => proc.ConvertToStore()));

            // Storage devices
            assetInfo.Hardware.StorageDevices.AddRange(
                host.StorageDevices.Select(device => device.ConvertToStore()));

            // USB devices
            if (host.usb?.device != null)
            {
                // USB devices are added only when both the usb node and its device list exist.
                // Otherwise the list stays empty.
                assetInfo.Hardware.UsbDevices.AddRange(host.usb.device.Select(device => device.ConvertToStore()));
            }
        }

        /// <summary>
        /// Gets the network cards of the requested type
        /// </summary>
        /// <param name="host"></param>
        /// <param name="typeId"></param>
        /// <returns></returns>
        private static IEnumerable<NetworkCard> GetDevices(DataScanHost host, int typeId)
        {
            // Filters lazily, so the conversion runs only when AddRange enumerates the result.
            // Each call walks the full AllWMINetDevices list once.
            return host.AllWMINetDevices
                .Where(dev => dev.DeviceType == typeId)
                .Select(dev => dev.ConvertToStore());
        }

        /// <summary>
        /// Converts SoftwareRelation list to store by converting holders to SotwareRelation and assigning database Software primary key
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="M"></typeparam>
        /// <param name="list"></param>
        /// <param name="owners"></param>
        /// <returns></returns>
        private static IEnumerable<M> ToStore<T, M>(this IEnumerable<object> list, ICollection<LANDETRO.SEP.Store.Base.Data.Software> owners) where T : SoftwareRelation, IStoreConvertible<M> where M : LANDETRO.SEP.Store.Base.Data.SoftwareRelation
        {
            // OfType keeps only records of type T, so a table's list can be passed even if it
            // holds other types.
            foreach (T item in list.OfType<T>())
            {
                M i = item.ConvertToStore();
                // Links a record to its owner by matching SoftwareID to LanguardId and taking the
                // first match. If no Software has that id, Software stays null.
                i.Software = owners.FirstOrDefault(s => s.LanguardId == item.SoftwareID);
                yield return i;
            }
        }

        /// <summary>
        /// Gets the list of software from [Tables] node, building a dictionary with both Software and related categories
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        private static Dictionary<string, ICollection<object>> GetSoftwareInfo(DataScanHost host)
        {
            // Keys are the table names as written in the scan, so each key must match the name
            // FillAssetSoftware reads.
            Dictionary<string, ICollection<object>> info = new Dictionary<string, ICollection<object>>();

            foreach (var table in host.Tables)
            {
                Type myType = typeof(LANGuardDataExtensions);
                // The type name is built as a nested class of this class, so a table is only read
                // when its name matches a nested class declared here exactly. For example, table
                // "Software" resolves to
                // "LANDETRO.SEP.Core.PEU.Utility.LANGuardDataExtensions+Software". Without an
                // assembly name, Type.GetType searches only the calling assembly and mscorlib.
                string type = $"{myType.Namespace}.{myType.Name}+{table.Name}";
                ICollection<object> recordList;
                // A repeated table name reuses the existing list, so records of both tables are
                // merged under one key.
                if (!info.TryGetValue(table.Name, out recordList))
                {
                    recordList = new List<object>();
                    info.Add(table.Name, recordList);
                }

                foreach (var record in table.Record)
                {
                    try
                    {
                        // The type is resolved again for each record. When no nested class matches
                        // the table name, each record is logged and skipped, but the key still
                        // maps to an empty list.
                        Type t = Type.GetType(type);
                        if (t == null)
                        {
                            Trace.TraceError($"Type not found: {type}");
                            continue;
                        }

                        // Needs a public parameterless constructor, which every nested record
                        // class here has.
                        object obj = Activator.CreateInstance(t);

                        foreach (var field in record.Field)
                        {
                            // GetProperty is case-sensitive by default, so a field is copied only
                            // when its name matches a property exactly. Fields with no matching
                            // property are ignored.
                            var prop = obj.GetType().GetProperty(field.Name);
                            if (prop != null)
                            {
                                prop.SetValue(obj, field.Field);
                            }
                        }

                        // A record is added only after all its fields are set. If SetValue or
                        // CreateInstance throws, the catch logs it and that record is left out
                        // while the rest continue.
                        recordList.Add(obj);
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError($"Error: {ex}");
                    }
                }

            }

            // The returned dictionary holds one list per distinct table name, in the order the
            // tables first appear.
            return info;
        }

        public static LANDETRO.SEP.Store.Base.Data.AssetTrackingGenericSoftware ConvertToStore(this DataScanHostApps_installedApp installedApp)
        {
            // InstallDate and last_update are parsed with DATE_FORMAT via ParseExact, which throws
            // FormatException on a non-matching string and stops the whole asset conversion. An
            // empty value gives null. For IsAuthorized, unauthorized 1 sends "0" to ConvertBoolean
            // and gives False, 0 gives True, and any other value, such as 2 giving "-1", gives NA.
            AssetTrackingGenericSoftware generic = new AssetTrackingGenericSoftware()
            {
                ApplicationType = ConvertApplicationType(installedApp.appType),
                ApprovedForSilentUninstall = ConvertSilentUninstall(installedApp.ApprovedForSilentUninstal),
                Group = installedApp.Group,
                InstallDate = !string.IsNullOrEmpty(installedApp.InstallDate) ? DateTime.ParseExact(installedApp.InstallDate, DATE_FORMAT, CultureInfo.InvariantCulture) : (DateTime?)null,
                // The scan flags an unauthorized application with 1, so authorized is its opposite.
                IsAuthorized = ConvertBoolean((1 - installedApp.unauthorized).ToString()),
                IsRealTime = ConvertRealtimeMode(installedApp.is_real_time),
                IsUpToDate = ConvertUpdatedStatus(installedApp.is_up_to_date),
                LastUpdate = !string.IsNullOrEmpty(installedApp.last_update) ? DateTime.ParseExact(installedApp.last_update, DATE_FORMAT, CultureInfo.InvariantCulture) : (DateTime?)null,
                Name = installedApp.name,
                ProductKey = installedApp.ProductKey,
                Publisher = installedApp.publisher,
                SecurityAppType = ConvertSecurityApplicationType(installedApp.type),
                SerialNumber = installedApp.SerialNumber,
                UninstallString = installedApp.UninstallString,
                UserName = installedApp.UserName,
                Version = installedApp.version,
            };
            return generic;
        }


        public static LANDETRO.SEP.Store.Base.Data.NetworkCard ConvertToStore(this WMINetDevicesEF device)
        {
            // Copies the device fields one to one, except the host name, which is cut down to its
            // first dot-separated label.
            NetworkCard card = new NetworkCard()
            {
                Bcast = device.BCast,
                CardName = device.CardName,
                Description = device.descr,
                DhcpEnabled = device.DHCPEnabled,
                DhcpServer = device.DHCPServer,
                DnsServers = device.DNSServers,
                Domain = device.Domain,
                Gateways = device.Gateways,
                HostName = ToFriendlyHostName(device.HostName),
                Ip6 = device.IP6,
                IpAddresses = device.IPAddresses,
                MacAddress = device.MACAddress,
                Name = device.Name,
                Nmask = device.NMask,
                SerialNumber = device.SerialNumber,
                Ssid = device.SSID,
                Status = device.Status,
                Vendor = device.Vendor,
                Wep = device.WEP,
            };

            return card;
        }

        public static LANDETRO.SEP.Store.Base.Data.ComputerSystem ConvertToStore(this DataScanHostComputerSystem system)
        {
            // One variable receives each TryParseExact result. It is copied out only on success,
            // so a failed parse never leaks an earlier value.
            DateTime dt;

            DateTime? convertedOsInstallDate = null;
            if (!string.IsNullOrEmpty(system.OsInstallDate))
            {
                // Unlike the installed-app dates, a value that does not match DATE_FORMAT is
                // logged and left null instead of throwing.
                if (!DateTime.TryParseExact(system.OsInstallDate, DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                {
                    Logger.Error("Cannot parse OsInstallDate={0} with format={1}", system.OsInstallDate, DATE_FORMAT, CAT);
                }
                else
                {
                    convertedOsInstallDate = dt;
                }
            }

            DateTime? convertedWarrantyExpiration = null;
            if (!string.IsNullOrEmpty(system.WarrantyExpiration))
            {
                // Same handling as OsInstallDate: an unreadable warranty date is logged and the
                // property stays null.
                if (!DateTime.TryParseExact(system.WarrantyExpiration, DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                {
                    Logger.Error("Cannot parse WarrantyExpiration={0} with format={1}", system.WarrantyExpiration, DATE_FORMAT, CAT);
                }
                else
                {
                    convertedWarrantyExpiration = dt;
                }
            }
            ComputerSystem computerSystem = new ComputerSystem()
            {
                FormFactor = ConvertFormFactor(system.FormFactor),
                Manufacturer = system.Manufacturer,
                ModelName = system.ModelName,
                ModelNumber = system.ModelNumber,
                OsInstallDate = convertedOsInstallDate,
                SerialNumber = system.SerialNumber,
                ServiceTag = system.ServiceTag,
                WarrantyExpiration = convertedWarrantyExpiration
            };

            return computerSystem;
        }


        public static LANDETRO.SEP.Store.Base.Data.DisplayAdapter ConvertToStore(this DataScanHostDisplayAdaptersDisplayAdapter adapter)
        {
            // Copies the adapter fields one to one with no parsing.
            DisplayAdapter displayAdapter = new DisplayAdapter()
            {
                CurrentResolution = adapter.CurrentResolution,
                Description = adapter.Description,
                InstalledRam = adapter.InstalledRam,
                InterfaceType = adapter.InterfaceType,
                Manufacturer = adapter.Manufacturer,
                Name = adapter.Name,
                SerialNumber = adapter.SerialNumber
            };

            return displayAdapter;
        }

        public static LANDETRO.SEP.Store.Base.Data.Drive ConvertToStore(this DataScanHostDrivesDrive drive)
        {
            // An empty size gives 0. A non-numeric size makes long.Parse throw, which ends the
            // asset conversion.
            Drive d = new Drive()
            {
                FileSystem = drive.fs_type,
                FreeSpace = string.IsNullOrEmpty(drive.free_space) ? 0 : long.Parse(drive.free_space),
                Name = drive.name,
                TotalSpace = !string.IsNullOrEmpty(drive.total_space) ? long.Parse(drive.total_space) : 0,
            };

            return d;
        }

        public static LANDETRO.SEP.Store.Base.Data.HardwareDevice ConvertToStore(this DataScanHostHardwareDevicesHardwareDevice device)
        {
            // WhiteStatus codes go through ConvertWhiteStatus. Any value outside 0 to 2 gives
            // None.
            HardwareDevice hardwareDevice = new HardwareDevice()
            {
                ClassGuid = device.ClassGuid,
                Description = device.Description,
                Manufacturer = device.Manufacturer,
                Name = device.Name,
                SerialNumber = device.SerialNumber,
                Vendor = device.Vendor,
                WhiteStatus = ConvertWhiteStatus(device.WhiteStatus)
            };

            return hardwareDevice;
        }

        public static LANDETRO.SEP.Store.Base.Data.Memory ConvertToStore(this DataScanHostMemory memory)
        {
            // Copies the memory values one to one with no unit conversion.
            Memory m = new Memory()
            {
                FreePhysicalMemory = memory.FreePhysicalMemory,
                FreeVirtualMemory = memory.FreeVirtualMemory,
                PhysicalMemory = memory.PhysicalMemory,
                VirtualMemory = memory.VirtualMemory,
            };
            return m;
        }

        public static LANDETRO.SEP.Store.Base.Data.Motherboard ConvertToStore(this DataScanHostMotherboard motherboard)
        {
            // An empty BiosReleaseDate gives null. A value matching neither BIOS format makes
            // ParseExact throw FormatException.
            Motherboard m = new Motherboard()
            {
                BiosName = motherboard.BiosName,
                BiosReleaseDate = !string.IsNullOrEmpty(motherboard.BiosReleaseDate) ?
                    DateTime.ParseExact(motherboard.BiosReleaseDate, BIOS_DATE_FORMATS, CultureInfo.InvariantCulture, DateTimeStyles.None) : (DateTime?)null,
                BiosSerialNumber = motherboard.BiosSerialNumber,
                BiosVendor = motherboard.BiosVendor,
                BiosVersion = motherboard.BiosVersion,
                BoardManufacturer = motherboard.BoardManufacturer,
                BoardProductName = motherboard.BoardProductName,
                BoardVersion = motherboard.BoardVersion,
                Description = motherboard.Description,
                SerialNumber = motherboard.SerialNumber,
            };
            return m;
        }

        public static LANDETRO.SEP.Store.Base.Data.AssetTrackingProcessor ConvertToStore(this DataScanHostProcessorsProcessor processor)
        {
            // Speed text that is empty or non-numeric becomes 0 through ParseIntOrDefault.
            AssetTrackingProcessor p = new AssetTrackingProcessor()
            {
                Description = processor.Description,
                Flags = processor.flags,
                Model = processor.model,
                Speed = processor.speed.ParseIntOrDefault(),
                Vendor = processor.vendor,
            };
            return p;
        }

        public static LANDETRO.SEP.Store.Base.Data.StorageDevice ConvertToStore(this DataScanHostStorageDevicesStorageDevice device)
        {
            // MediaType codes go through ConvertMediaType. Any value outside 0 to 5 gives NA.
            StorageDevice d = new StorageDevice()
            {
                Description = device.Description,
                InterfaceType = device.InterfaceType,
                Manufacturer = device.Manufacturer,
                MediaType = ConvertMediaType(device.MediaType),
                MountedPartitions = device.MountedPartitions,
                Name = device.Name,
                PartitionsCount = device.PartitionsCount,
                SerialNumber = device.SerialNumber,
                Size = device.Size,
            };

            return d;
        }

        public static LANDETRO.SEP.Store.Base.Data.UsbDevice ConvertToStore(this DataScanHostUsbDevice device)
        {
            // Same mapping as HardwareDevice, taken from the lower-case USB fields.
            UsbDevice usb = new UsbDevice()
            {
                ClassGuid = device.classguid,
                Description = device.description,
                Manufacturer = device.manufacturer,
                Name = device.name,
                SerialNumber = device.SerialNumber,
                Vendor = device.vendor,
                WhiteStatus = ConvertWhiteStatus(device.whitestatus),
            };
            return usb;
        }

        #region additional helpers

        /// <summary>
        /// Maps the numeric authenticity codes 0 to 5 to their enum members. Any other number gives
        /// Unknown.
        /// </summary>
        private static SoftwareAuthenticity ConvertSoftwareAuthenticity(string value)
        {
            int val = -1;
            int.TryParse(value, out val);
            switch (val)
            {
                case 0: return SoftwareAuthenticity.SignedAndTrusted;
                case 1: return SoftwareAuthenticity.InvalidCertificateChain;
                case 2: return SoftwareAuthenticity.CertificateTrustListError;
                case 3: return SoftwareAuthenticity.NotSigned;
                case 4: return SoftwareAuthenticity.InvalidSig;
                case 5: return SoftwareAuthenticity.Other;
                default:
                    return SoftwareAuthenticity.Unknown;
            }
        }

        /// <summary>
        /// Codes 1 to 5 map to license kinds. Any other number, including 0 or a non-numeric value,
        /// gives NA.
        /// </summary>
        private static LicenseType ConvertLicenseType(string value)
        {
            int val = -1;
            int.TryParse(value, out val);
            switch (val)
            {
                case 1: return LicenseType.Trial;
                case 2: return LicenseType.Full;
                case 3: return LicenseType.Bundle;
                case 4: return LicenseType.Beta;
                case 5: return LicenseType.AdditionalLicense;
                default:
                    return LicenseType.NA;
            }
        }

        /// <summary>
        /// Only 2, 4 and 8 have members. Text that cannot be parsed makes TryParse set val to 0,
        /// which falls to Unknown.
        /// </summary>
        private static ProductType ConvertProductType(string value)
        {
            int val = 1;
            int.TryParse(value, out val);
            switch (val)
            {
                case 2: return ProductType.Office;
                case 4: return ProductType.InfrastructureServer;
                case 8: return ProductType.DynamicsAX;
                default:
                    return ProductType.Unknown;
            }
        }

        /// <summary>
        /// Codes 0 to 3 map to the update settings. Larger or negative numbers give NA.
        /// </summary>
        private static AutomaticUpdatesStatus ConvertAutomaticUpdatesStatus(string value)
        {
            int val = -1;
            int.TryParse(value, out val);
            switch (val)
            {
                case 0: return AutomaticUpdatesStatus.NotConfigured;
                case 1: return AutomaticUpdatesStatus.AgentDisabled;
                case 2: return AutomaticUpdatesStatus.NotifyBeforeDownload;
                case 3: return AutomaticUpdatesStatus.NotifyBeforeInstall;
                default:
                    return AutomaticUpdatesStatus.NA;
            }
        }

        /// <summary>
        /// Codes 0 to 3 have members. Any other number returns the enum's default value.
        /// </summary>
        private static UpdateServerType ConvertUpdateServerType(string value)
        {
            int val = -1;
            int.TryParse(value, out val);
            switch (val)
            {
                case 0: return UpdateServerType.NA;
                case 1: return UpdateServerType.Wsus;
                case 2: return UpdateServerType.Sccm;
                case 3: return UpdateServerType.Ws4b;
                default:
                    return default(UpdateServerType);
            }
        }

        /// <summary>
        /// Codes 0 to 2 have members, with 2 meaning Unknown. Any other number returns the enum's
        /// default value.
        /// </summary>
        private static HypervisorType ConvertHypervisorType(string value)
        {
            int val = -1;
            int.TryParse(value, out val);
            switch (val)
            {
                case 0: return HypervisorType.BareMetal;
                case 1: return HypervisorType.Hosted;
                case 2: return HypervisorType.Unknown;
                default:
                    return default(HypervisorType);
            }
        }

        /// <summary>
        /// Only 1, 2 and 4 have members. The gap at 3 falls to NA like any other unlisted number.
        /// </summary>
        private static VpnType ConvertVpnType(string value)
        {
            int val = -1;
            int.TryParse(value, out val);
            switch (val)
            {
                case 1: return VpnType.Pptp;
                case 2: return VpnType.Sstp;
                case 4: return VpnType.Ras;
                default:
                    return VpnType.NA;
            }
        }

        /// <summary>
        /// 4 maps to NA, while every unlisted number, including 0, maps to None.
        /// </summary>
        private static ProxyMode ConvertProxyMode(string value)
        {
            int val = -1;
            int.TryParse(value, out val);
            switch (val)
            {
                case 1: return ProxyMode.AutoDetect;
                case 2: return ProxyMode.Manual;
                case 3: return ProxyMode.Automatic;
                case 4: return ProxyMode.NA;
                default:
                    return ProxyMode.None;
            }
        }

        /// <summary>
        /// Used by every record class for its flag fields. "0" gives False, "1" gives True, and
        /// other numbers such as "-1" or "2" give NA.
        /// </summary>
        private static AssetTrackingBool ConvertBoolean(string value)
        {
            int val = -1;
            int.TryParse(value, out val);
            switch (val)
            {
                case 0: return AssetTrackingBool.False;
                case 1: return AssetTrackingBool.True;
                default:
                    return AssetTrackingBool.NA;
            }
        }

        /// <summary>
        /// Only 1 gives Security. Everything else, including unparseable text, gives Generic.
        /// </summary>
        private static ApplicationType ConvertApplicationType(string value)
        {
            int val = 0;
            int.TryParse(value, out val);
            switch (val)
            {
                case 0: return ApplicationType.Generic;
                case 1: return ApplicationType.Security;
                default:
                    return ApplicationType.Generic;
            }
        }

        /// <summary>
        /// Takes an int directly. Codes 1 to 3 give their modes, and 0 or any unlisted value gives
        /// Unknown.
        /// </summary>
        private static SilentUninstallMode ConvertSilentUninstall(int value)
        {
            switch (value)
            {
                case 0: return SilentUninstallMode.Unknown;
                case 1: return SilentUninstallMode.Supported;
                case 2: return SilentUninstallMode.Unsupported;
                case 3: return SilentUninstallMode.Restricted;
                default:
                    return SilentUninstallMode.Unknown;
            }
        }

        /// <summary>
        /// 0 and any value outside 0 to 3 both give NoRealtime.
        /// </summary>
        private static RealtimeMode ConvertRealtimeMode(int value)
        {
            switch (value)
            {
                case 0: return RealtimeMode.NoRealtime;
                case 1: return RealtimeMode.Enabled;
                case 2: return RealtimeMode.Disabled;
                case 3: return RealtimeMode.Calculating;
                default:
                    return RealtimeMode.NoRealtime;
            }
        }

        /// <summary>
        /// 0 and any value outside 0 to 3 both give NotDetected.
        /// </summary>
        private static UpdatedStatus ConvertUpdatedStatus(int value)
        {
            switch (value)
            {
                case 0: return UpdatedStatus.NotDetected;
                case 1: return UpdatedStatus.NotUpToDate;
                case 2: return UpdatedStatus.UpToDate;
                case 3: return UpdatedStatus.Calculating;
                default:
                    return UpdatedStatus.NotDetected;
            }
        }

        /// <summary>
        /// Only 1 and 2 name a product kind. All other values give Unknown.
        /// </summary>
        private static SecurityAppType ConvertSecurityApplicationType(int value)
        {
            switch (value)
            {
                case 0: return SecurityAppType.Unknown;
                case 1: return SecurityAppType.Antivirus;
                case 2: return SecurityAppType.Antispyware;
                default:
                    return SecurityAppType.Unknown;
            }
        }

        /// <summary>
        /// Only 1 and 2 give a form factor. All other values give NA.
        /// </summary>
        private static FormFactor ConvertFormFactor(int value)
        {
            switch (value)
            {
                case 0: return FormFactor.NA;
                case 1: return FormFactor.Server;
                case 2: return FormFactor.Laptop;
                default:
                    return FormFactor.NA;
            }
        }
        /// <summary>
        /// 1 gives Whitelist and 2 gives Blacklist. All other values give None.
        /// </summary>
        private static WhiteStatus ConvertWhiteStatus(int value)
        {
            switch (value)
            {
                case 0: return WhiteStatus.None;
                case 1: return WhiteStatus.Whitelist;
                case 2: return WhiteStatus.Blacklist;
                default:
                    return WhiteStatus.None;
            }
        }

        /// <summary>
        /// Codes 1 to 5 give media kinds. 0 and any other value give NA.
        /// </summary>
        private static MediaType ConvertMediaType(int value)
        {
            switch (value)
            {
                case 0: return MediaType.NA;
                case 1: return MediaType.SoftwareDisk;
                case 2: return MediaType.Floppy;
                case 3: return MediaType.Removable;
                case 4: return MediaType.Fixed;
                case 5: return MediaType.Optical;
                default:
                    return MediaType.NA;
            }
        }

        /// <summary>
        /// Adds source only when the as-cast to T succeeds, so null or an object of another type is
        /// skipped without an exception.
        /// </summary>
        private static void CastAndAdd<T>(object source, List<T> targetList) where T : class
        {
            T item = source as T;
            if (item != null)
            {
                targetList.Add(item);
            }
        }

        /// <summary>
        /// TryParse leaves 0 on failure, so null, empty or non-numeric text all give 0.
        /// </summary>
        private static int ParseIntOrDefault(this String toParse)
        {
            int ToReturn = 0;
            int.TryParse(toParse, out ToReturn);
            return ToReturn;
        }

        #endregion

        #endregion

        /// <summary>
        /// Same linking as ToStore, but over an already typed sequence using List.Find. Owner is
        /// the first Software whose LanguardId equals SoftwareID, or null if none does. Conversion
        /// is lazy until enumerated.
        /// </summary>
        private static IEnumerable<M> ConvertToStore<T, M>(this IEnumerable<T> collection, List<LANDETRO.SEP.Store.Base.Data.Software> owners) where T : SoftwareRelation, IStoreConvertible<M> where M : LANDETRO.SEP.Store.Base.Data.SoftwareRelation
        {
            foreach (T item in collection)
            {
                M res = item.ConvertToStore();
                res.Software = owners.Find(s => s.LanguardId == item.SoftwareID);

                yield return res;
            }
        }

        /// <summary>
        /// Lets the generic ToStore helpers call ConvertToStore on any record type. The constraint
        /// limits targets to Entry subclasses, which the store relation types must be.
        /// </summary>
        private interface IStoreConvertible<T> where T : Entry
        {
            T ConvertToStore();
        }

        #endregion LANGuardDataBase to SevrBase models conversion
        #endregion Public methods

        #region DT Classes

        /// <summary>
        /// Properties are set by reflection from fields of the "Software" table, so each name must
        /// match a field name exactly and every value arrives as text.
        /// </summary>
        public class Software
        {
            public string SoftwareID { get; set; }
            public string ScanID { get; set; }
            public string ProductID { get; set; }
            public string Version { get; set; }
            public string VendorName { get; set; }
            public string Name { get; set; }
            public string ExpirationDate { get; set; }
            public string InstallDir { get; set; }
            public string LicenseType { get; set; }
            public string GuiLanguageID { get; set; }
            public string UpdateUri { get; set; }
            public string IsExpired { get; set; }
            public string IsAuthentic { get; set; }
            public string Capabilities { get; set; }
            public string ComputerUid { get; set; }

            /// <summary>
            /// ExpirationDate uses RECORD_DATE_FORMAT and throws on a non-matching non-empty value.
            /// Numeric ids become 0 when not numeric. LanguardId keeps the raw SoftwareID so
            /// category records can find this entry.
            /// </summary>
            public LANDETRO.SEP.Store.Base.Data.Software ConvertToStore()
            {
                LANDETRO.SEP.Store.Base.Data.Software software = new LANDETRO.SEP.Store.Base.Data.Software()
                {
                    LanguardId = SoftwareID,
                    ExpirationDate = !string.IsNullOrEmpty(ExpirationDate) ? DateTime.ParseExact(ExpirationDate, LANGuardDataExtensions.RECORD_DATE_FORMAT, CultureInfo.InvariantCulture) : (DateTime?)null,
                    GuiLanguageId = GuiLanguageID.ParseIntOrDefault(),
                    InstallDir = InstallDir,
                    IsAuthentic = ConvertSoftwareAuthenticity(IsAuthentic),
                    IsExpired = ConvertBoolean(IsExpired),
                    LicenseType = ConvertLicenseType(LicenseType),
                    Name = Name,
                    ProductId = ProductID.ParseIntOrDefault(),
                    ScanId = ScanID.ParseIntOrDefault(),
                    UpdateUri = UpdateUri,
                    VendorName = VendorName,
                    Version = Version,
                    Capabilities = Capabilities,
                    ComputerUid = ComputerUid
                };

                return software;
            }
        }

        /// <summary>
        /// SoftwareID is the key ToStore matches against Software.LanguardId to link a category
        /// record to its owner.
        /// </summary>
        public abstract class SoftwareRelation
        {
            public string SoftwareID { get; set; }
        }

        /// <summary>
        /// Only Category, Name and Value reach the store. SoftwareDetailID is read from the table
        /// but not copied.
        /// </summary>
        public class SoftwareDetail : SoftwareRelation, IStoreConvertible<Store.Base.Data.AssetTrackingSoftwareDetail>
        {
            public string SoftwareDetailID { get; set; }

            public string Category { get; set; }

            public string Name { get; set; }

            public string Value { get; set; }

            public LANDETRO.SEP.Store.Base.Data.AssetTrackingSoftwareDetail ConvertToStore()
            {
                return new Store.Base.Data.AssetTrackingSoftwareDetail()
                {
                    Category = Category,
                    Name = Name,
                    Value = Value
                };
            }
        }

        public class SoftwareUpdate : SoftwareRelation, IStoreConvertible<Store.Base.Data.AssetTrackingSoftwareUpdate>
        {
            public string SoftwareUpdateID { get; set; }
            public string IsUpdateLatest { get; set; }
            public string IsEngineLatest { get; set; }
            public string DefinitionTime { get; set; }
            public string DefinitionVersion { get; set; }
            public string DefinitionSignature { get; set; }
            public string EngineVersion { get; set; }
            public string ProductType { get; set; }

            /// <summary>
            /// An empty DefinitionTime becomes DateTime.MinValue, not null, and a non-matching one
            /// throws. ProductType codes go through ConvertProductType.
            /// </summary>
            public LANDETRO.SEP.Store.Base.Data.AssetTrackingSoftwareUpdate ConvertToStore()
            {
                return new Store.Base.Data.AssetTrackingSoftwareUpdate()
                {
                    DefinitionSignature = DefinitionSignature,
                    DefinitionTime = !string.IsNullOrEmpty(DefinitionTime) ? DateTime.ParseExact(DefinitionTime, LANGuardDataExtensions.RECORD_DATE_FORMAT, CultureInfo.InvariantCulture) : DateTime.MinValue,
                    DefinitionVersion = DefinitionVersion,
                    EngineVersion = EngineVersion,
                    IsEngineLatest = ConvertBoolean(IsEngineLatest),
                    IsUpdateLatest = ConvertBoolean(IsUpdateLatest),
                    ProductType = ConvertProductType(ProductType),
                };
            }
        }

        public class AntiPhishingSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.AntiPhishingSoftware>
        {
            public string AntiPhishingSoftwareID { get; set; }
            public string EnabledForApplications { get; set; }
            public string InstalledForApplications { get; set; }
            public string SupportedApplications { get; set; }

            /// <summary>
            /// Copies the three application lists as raw text.
            /// </summary>
            public Store.Base.Data.AntiPhishingSoftware ConvertToStore()
            {
                return new Store.Base.Data.AntiPhishingSoftware()
                {
                    EnabledForApplications = EnabledForApplications,
                    InstalledForApplications = InstalledForApplications,
                    SupportedApplications = SupportedApplications,
                };
            }
        }

        public class AntispywareSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.AntispywareSoftware>
        {
            public string AntispywareSoftwareID { get; set; }
            public string IsRealTimeProtectionEnabled { get; set; }
            public string DefinitionFilesDirectories { get; set; }
            public string DefinitionFilesSignatures { get; set; }
            public string DefinitionFilesFileTimestamp { get; set; }
            public string DefinitionFilesVersion { get; set; }
            public string EngineVersion { get; set; }
            public string LastFullSystemScanTime { get; set; }

            /// <summary>
            /// Both timestamps use RECORD_DATE_FORMAT: empty gives null and a non-matching value
            /// throws. The real-time flag goes through ConvertBoolean.
            /// </summary>
            public Store.Base.Data.AntispywareSoftware ConvertToStore()
            {
                return new Store.Base.Data.AntispywareSoftware()
                {
                    DefinitionFilesDirectories = DefinitionFilesDirectories,
                    DefinitionFilesSignatures = DefinitionFilesSignatures,
                    DefinitionFilesTimestamp = !string.IsNullOrEmpty(DefinitionFilesFileTimestamp) ? DateTime.ParseExact(DefinitionFilesFileTimestamp, LANGuardDataExtensions.RECORD_DATE_FORMAT, CultureInfo.InvariantCulture) : (DateTime?)null,
                    DefinitionFilesVersion = DefinitionFilesVersion,
                    EngineVersion = EngineVersion,
                    IsRealtimeProtectionEnabled = ConvertBoolean(IsRealTimeProtectionEnabled),
                    LastFullSystemScanTime = !string.IsNullOrEmpty(LastFullSystemScanTime) ? DateTime.ParseExact(LastFullSystemScanTime, LANGuardDataExtensions.RECORD_DATE_FORMAT, CultureInfo.InvariantCulture) : (DateTime?)null,
                };
            }
        }

        public class AntivirusSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.AntivirusSoftware>
        {
            public string AntivirusSoftwareID { get; set; }
            public string IsRealTimeProtectionEnabled { get; set; }
            public string DefinitionFilesDirectories { get; set; }
            public string DefinitionFilesSignatures { get; set; }
            public string DefinitionFilesFileTimestamp { get; set; }
            public string DefinitionFilesVersion { get; set; }
            public string EngineVersion { get; set; }
            public string LastFullSystemScanTime { get; set; }

            /// <summary>
            /// Same mapping as the antispyware record, with the same null and throw rules for its
            /// two timestamps.
            /// </summary>
            public Store.Base.Data.AntivirusSoftware ConvertToStore()
            {
                return new Store.Base.Data.AntivirusSoftware()
                {
                    DefinitionFilesDirectories = DefinitionFilesDirectories,
                    DefinitionFilesTimestamp = !string.IsNullOrEmpty(DefinitionFilesFileTimestamp) ? DateTime.ParseExact(DefinitionFilesFileTimestamp, LANGuardDataExtensions.RECORD_DATE_FORMAT, CultureInfo.InvariantCulture) : (DateTime?)null,
                    DefinitionFilesSignatures = DefinitionFilesSignatures,
                    DefinitionFilesVersion = DefinitionFilesVersion,
                    EngineVersion = EngineVersion,
                    IsRealtimeProtectionEnabled = ConvertBoolean(IsRealTimeProtectionEnabled),
                    LastFullSystemScanTime = !string.IsNullOrEmpty(LastFullSystemScanTime) ? DateTime.ParseExact(LastFullSystemScanTime, LANGuardDataExtensions.RECORD_DATE_FORMAT, CultureInfo.InvariantCulture) : (DateTime?)null,
                };
            }
        }

        public class BackupClientSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.BackupClientSoftware>
        {
            public string BackupClientSoftwareID { get; set; }

            /// <summary>
            /// Holds no fields of its own, so the store object carries only the owner link that
            /// ToStore sets.
            /// </summary>
            public Store.Base.Data.BackupClientSoftware ConvertToStore()
            {
                return new Store.Base.Data.BackupClientSoftware();
            }
        }

        public class DataLossPreventionSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.DataLossPreventionSoftware>
        {
            public string DataLossPreventionSoftwareID { get; set; }
            public string IsEnabled { get; set; }

            public Store.Base.Data.DataLossPreventionSoftware ConvertToStore()
            {
                // IsEnabled goes through ConvertBoolean, so only "0" or "1" give False or True.
                return new Store.Base.Data.DataLossPreventionSoftware()
                {
                    IsEnabled = ConvertBoolean(IsEnabled)
                };
            }
        }

        public class DeviceAccessControlSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.DeviceAccessControlSoftware>
        {
            public string DeviceAccessControlSoftwareID { get; set; }
            public string ProtectedDevices { get; set; }
            public string SupportedDevices { get; set; }
            public string IsDeviceControlEnabled { get; set; }

            public Store.Base.Data.DeviceAccessControlSoftware ConvertToStore()
            {
                // The control flag is mapped through ConvertBoolean and the device lists are
                // copied as text.
                return new Store.Base.Data.DeviceAccessControlSoftware()
                {
                    DeviceControlEnabled = ConvertBoolean(IsDeviceControlEnabled),
                    ProtectedDevices = ProtectedDevices,
                    SupportedDevices = SupportedDevices
                };
            }
        }

        public class DiskEncryptionSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.DiskEncryptionSoftware>
        {
            public string DiskEncryptionSoftwareID { get; set; }
            public string SupportedEncryptionTypes { get; set; }

            public Store.Base.Data.DiskEncryptionSoftware ConvertToStore()
            {
                // The encryption types are copied as raw text without parsing.
                return new Store.Base.Data.DiskEncryptionSoftware()
                {
                    SupportedEncryptionTypes = SupportedEncryptionTypes
                };
            }
        }

        public class FirewallSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.FirewallSoftware>
        {
            public string FirewallSoftwareID { get; set; }
            public string FirewallPolicy { get; set; }
            public string IsEnabled { get; set; }

            public Store.Base.Data.FirewallSoftware ConvertToStore()
            {
                // The policy is copied as text and IsEnabled goes through ConvertBoolean.
                return new Store.Base.Data.FirewallSoftware()
                {
                    FirewallPolicy = FirewallPolicy,
                    IsEnabled = ConvertBoolean(IsEnabled),
                };
            }
        }

        public class HealthAgentSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.HealthAgentSoftware>
        {
            public string HealthAgentSoftwareID { get; set; }
            public string IsAgentRunning { get; set; }
            public string IsSystemInCompliance { get; set; }

            public Store.Base.Data.HealthAgentSoftware ConvertToStore()
            {
                // Both flags go through ConvertBoolean, so values other than "0" or "1" give NA.
                return new Store.Base.Data.HealthAgentSoftware()
                {
                    IsAgentRunning = ConvertBoolean(IsAgentRunning),
                    IsSystemInCompliance = ConvertBoolean(IsSystemInCompliance),
                };
            }
        }

        public class InstantMessengerSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.InstantMessengerSoftware>
        {
            public string InstantMessengerSoftwareID { get; set; }
            public string ArchivesDirectory { get; set; }
            public string AccountNameOfSignedInUser { get; set; }
            public string IsMessageArchivingEnabled { get; set; }
            public string SupportedProtocols { get; set; }
            public string IsRunning { get; set; }
            public string IsConnected { get; set; }

            public Store.Base.Data.InstantMessengerSoftware ConvertToStore()
            {
                // The three flags go through ConvertBoolean, and the paths, account name and
                // protocols are copied as text.
                return new Store.Base.Data.InstantMessengerSoftware()
                {
                    AccountNameOfSignedInUser = AccountNameOfSignedInUser,
                    ArchivesDirectory = ArchivesDirectory,
                    IsConnected = ConvertBoolean(IsConnected),
                    IsMessageArchivingEnabled = ConvertBoolean(IsMessageArchivingEnabled),
                    IsRunning = ConvertBoolean(IsRunning),
                    SupportedProtocols = SupportedProtocols,
                };
            }
        }

        public class PatchManagementSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.PatchManagementSoftware>
        {
            public string PatchManagementSoftwareID { get; set; }
            public string UpdateServerType { get; set; }
            public string UpdateServerPath { get; set; }
            public string AgentIsEnabled { get; set; }
            public string AutomaticUpdatesStatus { get; set; }
            public string LastScanTime { get; set; }

            public Store.Base.Data.PatchManagementSoftware ConvertToStore()
            {
                // LastScanTime uses RECORD_DATE_FORMAT: empty gives null and a non-matching value
                // throws. The server type and update status go through their code helpers.
                return new Store.Base.Data.PatchManagementSoftware()
                {
                    AgentIsEnabled = ConvertBoolean(AgentIsEnabled),
                    AutomaticUpdatesStatus = ConvertAutomaticUpdatesStatus(AutomaticUpdatesStatus),
                    LastScanTime = !string.IsNullOrEmpty(LastScanTime) ? DateTime.ParseExact(LastScanTime, LANGuardDataExtensions.RECORD_DATE_FORMAT, CultureInfo.InvariantCulture) : (DateTime?)null,
                    UpdateServerPath = UpdateServerPath,
                    UpdateServerType = ConvertUpdateServerType(UpdateServerType),
                };
            }
        }

        public class P2pSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.P2pSoftware>
        {
            public string P2pSoftwareID { get; set; }
            public string IsRunning { get; set; }
            public string SupportedNetworks { get; set; }

            public Store.Base.Data.P2pSoftware ConvertToStore()
            {
                // IsRunning goes through ConvertBoolean and the network list is copied as text.
                return new Store.Base.Data.P2pSoftware()
                {
                    IsRunning = ConvertBoolean(IsRunning),
                    SupportedNetworks = SupportedNetworks
                };
            }
        }

        public class UrlFilteringSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.UrlFilteringSoftware>
        {
            public string UrlFilteringSoftwareID { get; set; }
            public string IsEnabled { get; set; }
            public string LastUpdateTime { get; set; }

            public Store.Base.Data.UrlFilteringSoftware ConvertToStore()
            {
                // LastUpdateTime follows the same empty-gives-null, mismatch-throws rule as the
                // other record dates.
                return new Store.Base.Data.UrlFilteringSoftware()
                {
                    IsEnabled = ConvertBoolean(IsEnabled),
                    LastUpdateTime = !string.IsNullOrEmpty(LastUpdateTime) ? DateTime.ParseExact(LastUpdateTime, LANGuardDataExtensions.RECORD_DATE_FORMAT, CultureInfo.InvariantCulture) : (DateTime?)null,
                };
            }
        }

        public class VirtualMachineSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.VirtualMachineSoftware>
        {
            public string VirtualMachineSoftwareID { get; set; }
            public string HypervisorType { get; set; }

            public Store.Base.Data.VirtualMachineSoftware ConvertToStore()
            {
                // The hypervisor code goes through ConvertHypervisorType, and unlisted numbers
                // give the enum's default value.
                return new Store.Base.Data.VirtualMachineSoftware()
                {
                    HypervisorType = ConvertHypervisorType(HypervisorType),
                };
            }
        }

        public class VpnClientSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.VpnClientSoftware>
        {
            public string VpnClientSoftwareID { get; set; }
            public string ActiveConnections { get; set; }
            public string Profiles { get; set; }
            public string VpnType { get; set; }

            public Store.Base.Data.VpnClientSoftware ConvertToStore()
            {
                // The VPN code goes through ConvertVpnType. Connections and profiles are copied as
                // text.
                return new Store.Base.Data.VpnClientSoftware()
                {
                    ActiveConnections = ActiveConnections,
                    Profiles = Profiles,
                    VpnType = ConvertVpnType(VpnType)
                };
            }
        }

        public class WebBrowserSoftware : SoftwareRelation, IStoreConvertible<Store.Base.Data.WebBrowserSoftware>
        {
            public string WebBrowserSoftwareID { get; set; }
            public string ProxyMode { get; set; }
            public string ProxyIP { get; set; }
            public string ProxyPort { get; set; }
            public string IsCertCompliant { get; set; }
            public string IsDefaultBrowser { get; set; }
            public string PopUpBlocker_IsEnabled { get; set; }

            public Store.Base.Data.WebBrowserSoftware ConvertToStore()
            {
                // The three flags go through ConvertBoolean and ProxyMode through
                // ConvertProxyMode. ProxyPort is stored as text without parsing.
                return new Store.Base.Data.WebBrowserSoftware()
                {
                    IsCertCompliant = ConvertBoolean(IsCertCompliant),
                    IsDefaultBrowser = ConvertBoolean(IsDefaultBrowser),
                    IsPopupBlockerEnabled = ConvertBoolean(PopUpBlocker_IsEnabled),
                    ProxyMode = ConvertProxyMode(ProxyMode),
                    ProxyPort = ProxyPort,
                };
            }
        }

        #endregion DT Classes
    }
}
