/*
 * Static helper between scan, audit and antivirus processing and the remote store services. Most
 * methods open a SEPClient for one service contract (IPatchReporting, IAssetTracking,
 * IAntivirusStore or IEndpointControlStore), make a single call through its Client, and dispose it
 * when the using block ends, so no connection outlives a call. Raw scan and audit results arrive
 * as byte arrays and are deserialized by ParsePatchManagementScanResult into
 * Base.PatchManagement.Data. StorePatchManagementScanResults and StoreAuditResults then walk every
 * scan and host in each result and send that host's converted patch or asset records in a call of
 * their own. Methods that catch exceptions log them under the static Category tag and rethrow them
 * unchanged.
 */
using LANDETRO.SEP.Core.PEU.Base.PatchManagement;
using LANDETRO.SEP.Core.PEU.Utility;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using LANDETRO.SEP.Store.API;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LANDETRO.SEP.Core.PEU
{
    public static class StoreHelper
    {
        /// <summary>
        /// Parses the patch management scan result. 
        /// </summary>
        /// <returns>The patch management scan result.</returns>
        /// <param name="xml">Scan result in XML format</param>
        public static Base.PatchManagement.Data ParsePatchManagementScanResult(byte[] xml, string tenantName)
        {
            Base.PatchManagement.Data scanResult = null;
            try
            {
                // The input bytes are copied into a fresh stream; BinaryWriter.Write(byte[])
                // writes them raw with no length prefix, so the stream holds exactly the XML
                // document, and the UTF8 encoding given to the writer plays no part for byte
                // arrays.
                using (var stream = new MemoryStream())
                using (var writer = new BinaryWriter(stream, Encoding.UTF8))
                {
                    writer.Write(xml);
                    // Writing leaves the position at the end of the stream; without this rewind
                    // the reader would start at end of input and deserialization would fail.
                    stream.Position = 0;
                    var serializer = new XmlSerializer(typeof(Base.PatchManagement.Data));
                    // DTD declarations are skipped rather than processed, and with no resolver no
                    // external resources are fetched while reading.
                    var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                    // XmlReader works out the text encoding from the document's byte order mark or
                    // XML declaration, not from the writer's encoding.
                    using (var reader = XmlReader.Create(stream, settings))
                    {
                        scanResult = serializer.Deserialize(reader) as Base.PatchManagement.Data;
                    }
                }
            }
            catch(Exception ex) 
            {
                // The full exception text, including its stack trace, goes to the log; the bare
                // throw then rethrows the same exception with its original stack.
                Logger.Info("ParsePatchManagementScanResult: Failed with [{0}]", Category, ex.ToString());
                throw;
            }


            return scanResult;
        }

        public static List<Patch> GetMissingPatchesForDevice(string deviceName, Base.PatchManagement.Data lanGuardScan, string tenantName)
        {
            //Implementation contains a fix because as of LANSS 2014 R2 missing hotfixes are no longer split
            //in three categories named "critical", "moderate" and "non-critical" (this caused an NRE)

            List<ProductsMissing> missingPatches = new List<ProductsMissing>();

            // Missing hotfixes from every host of every scan in the result are gathered into one
            // flat list, in scan order and then host order.
            lanGuardScan.Scan.ForEach(new Action<DataScan>((dataScan) =>
            {
                dataScan.hosts.ForEach(new Action<DataScanHost>((host) =>
                {
                    // A host whose missing_hotfixes list is null makes AddRange throw
                    // ArgumentNullException, which ends the whole call.
                    missingPatches.AddRange(host.alerts.missing_hotfixes);
                }));
            }));
            
            // The combined list is turned into Patch objects in one conversion after all hosts
            // have been visited.
            return missingPatches.ConvertToPatches();
        }

        public static Tuple<DateTime, string> GetLastScanDateAndVersion(string device, string tenantName)
        {
            Tuple<DateTime, string> deviceLastScanDetails;

            // The tuple is built by the service; this method only relays it and releases the
            // client before returning.
            using (var sepClient = new SEPClient<IPatchReporting, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthentication))
            {
                deviceLastScanDetails = sepClient.Client.GetLastScanDateAndVersion(device, tenantName);
            }

            return deviceLastScanDetails;
        }

        public static void AddPatchesInfo(List<PatchInfo> patchesInfo, string tenantName, bool append)
        {
            //Make sure no duplicate items are sent to the store. Patch management scans may contain duplicate items between scanned devices.
            var distinctPatches = patchesInfo.Distinct().ToList();
            // Only the de-duplicated list is sent, so the store receives each equal PatchInfo once
            // per call; which items count as equal depends on PatchInfo's equality.
            using (var sepClient = new SEPClient<IPatchReporting, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthentication))
            {
                // The append flag is passed through to the service unchanged.
                sepClient.Client.AddPatchesInfo(tenantName, distinctPatches, append);
            }
        }

        public static void UpdatePatchesStatus(string hostname, List<PatchSearch> patchesToSearch, PatchStatus status, string tenantName)
        {
            using (var sepClient = new SEPClient<IPatchReporting, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthentication))
            {
                // All the given patch searches are sent in one call with a single status, for one
                // host.
                sepClient.Client.UpdatePatchesStatus(tenantName, hostname, status, patchesToSearch);
            }
        }

        public static void UpdatePatchStatus(string hostname, string tenantName, string patchTitle, DateTime patchDate, PatchStatus patchStatus)
        {
            using (var sepClient = new SEPClient<IPatchReporting, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthentication))
            {
                // A single patch is wrapped in a PatchSearch built from its title and date, so it
                // travels the same way as one entry of the batch version above.
                sepClient.Client.UpdatePatchStatus(tenantName, hostname, patchStatus, new PatchSearch(patchTitle, patchDate));
            }
        }

        /// <summary>
        /// Each byte array is parsed and stored in turn. The parsed results are returned in input
        /// order so callers can reuse them without parsing again.
        /// </summary>
        public static List<Base.PatchManagement.Data> StorePatchManagementScanResults(string tenantName, List<byte[]> scanResults)
        {
            var scanResultsParsed = new List<Base.PatchManagement.Data>();

            scanResults.ForEach(new Action<byte[]>((result) =>
            {
                try
                {
                    // A parse failure is logged twice, once inside ParsePatchManagementScanResult
                    // and once in the catch below, before it leaves this method.
                    var scanResult = ParsePatchManagementScanResult(result, tenantName);
                    scanResult.Scan.ForEach(new Action<DataScan>((scan) =>
                    {
                        scan.hosts.ForEach(new Action<DataScanHost>((host) =>
                        {
                            // Every host gets its own store round trip with append set to false.
                            // For example, a result with two scans of three hosts each makes six
                            // AddPatchesInfo calls, each opening and closing its own client.
                            AddPatchesInfo(host.ConvertToPatchesInfo(scanResult.ProductVersion), tenantName, false);
                        }));
                    }));

                    // A result is added only after all its hosts have been stored. An exception
                    // stops the ForEach, so later byte arrays are never processed and the partial
                    // list is not returned, while hosts already sent stay in the store.
                    scanResultsParsed.Add(scanResult);
                }
                catch(Exception ex) 
                {
                    Logger.Info("StorePatchManagementScanResults: Failed with [{0}]", Category, ex.ToString());
                    throw;
                }
            }));

            return scanResultsParsed;
        }

        public static DeviceMemory GetRamInfo()
        {
            DeviceMemory ram = null;

            // The RAM and software-average queries use the CertificateAuthenticationNoFallback
            // mode, while every other call here uses CertificateAuthentication.
            using (var sepClient = new SEPClient<IAssetTracking, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthenticationNoFallback))
            {
                ram = sepClient.Client.GetRamInfo();
            }
            
            return ram;
        }

        public static SoftwareAverageInfo GetSoftwareAverageInfo()
        {
            SoftwareAverageInfo averages = null;

            using (var sepClient = new SEPClient<IAssetTracking, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthenticationNoFallback))
            {
                averages = sepClient.Client.GetSoftwareAverageInfo();
            }
            
            return averages;
        }

        public static AssetTrackingInfo GetAssetTrackingInfo(string device, string tenantName )
        {
            AssetTrackingInfo entry = null;
            using (var sepClient = new SEPClient<IAssetTracking, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthentication))
            {
                entry = sepClient.Client.GetAssetTrackingInfo(device, tenantName);
            }

            return entry;
        }

        public static void DeleteAssetTrackingInfo(string device, string tenantName )
        {
            using (var sepClient = new SEPClient<IAssetTracking, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthentication))
            {
                sepClient.Client.DeleteAssetTrackingInfo(device, tenantName);
            }
        }

        public static void AddAssetTrackingInfo(AssetTrackingInfo assetInfo, string tenantName)
        {
            using (var sepClient = new SEPClient<IAssetTracking, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthentication))
            {
                sepClient.Client.StoreAssetTrackingInfo(assetInfo, tenantName);
            }
        }

        public static List<Base.PatchManagement.Data> StoreAuditResults(string tenantName, List<byte[]> auditResults)
        {
            var auditResultsParsed = new List<Base.PatchManagement.Data>();

            auditResults.ForEach(new Action<byte[]>((result) =>
            {
                try
                {
                    // Audit results share the patch scan XML format and parser; only the per-host
                    // conversion and the target service differ from
                    // StorePatchManagementScanResults.
                    var scanResult = ParsePatchManagementScanResult(result, tenantName);

                    scanResult.Scan.ForEach(new Action<DataScan>((scan) =>
                    {
                        scan.hosts.ForEach(new Action<DataScanHost>((hosts) =>
                        {
                            // Each host becomes one AssetTrackingInfo stored in its own call. A
                            // failure on any host stops the remaining hosts and results, just as
                            // in StorePatchManagementScanResults.
                            AddAssetTrackingInfo(hosts.ConvertToAssetTrackingInfo(scanResult.ProductVersion), tenantName);
                        }));
                    }));

                    auditResultsParsed.Add(scanResult);
                } catch (Exception ex)
                {
                    Logger.Info("StoreAuditResults: Failed with [{0}]", Category, ex.ToString());
                    throw;
                }
                
            }));

            return auditResultsParsed;
        }

        /// <summary>
        /// Updates the timestamp in the storage location
        /// </summary>
        /// <param name="dateType">Date type.</param>
        /// <param name="newDate">Timstamp.</param>
        public static void TimestampUpdate(AntivirusDateType dateType, DateTime newDate, string hostname, string tenantName)
        {
            try
            {
                using (var sepClient = new SEPClient<IAntivirusStore, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthentication))
                {
                    // Date type, timestamp, host and tenant are passed straight through to the
                    // antivirus store.
                    sepClient.Client.TimestampUpdate(dateType, newDate, hostname, tenantName);
                }
            } catch (Exception ex) 
            {
                Logger.Info("TimestampUpdate: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Updates the timestamp in the storage location. Wrapper for currently logged-in tenant.
        /// </summary>
        /// <param name="dateType">Date type.</param>
        /// <param name="newDate">Timestamp.</param>
        public static void TimestampUpdate(AntivirusDateType dateType, DateTime newDate, string hostname)
        {
            try
            {
                using (var sepClient = new SEPClient<IAntivirusStore, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthentication))
                {
                    // This overload sends no tenant, so the service call without a tenant
                    // parameter is used.
                    sepClient.Client.TimestampUpdate(dateType, newDate, hostname);
                }
            }
            catch (Exception ex)
            {
                Logger.Info("TimestampUpdate2: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Adds a new threat event to the storage.
        /// </summary>
        /// <param name="entry">The new entry.</param>
        public static void AddAntivirusEvent(AntivirusEntry entry, string hostname, string tenantName)
        {
            try
            {
                using (var sepClient = new SEPClient<IAntivirusStore, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthentication))
                {
                    sepClient.Client.AddEntry(entry, tenantName);
                }
            }
            catch (Exception ex)
            {
                Logger.Info("AddAntivirusEvent: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Updates location of entry. Used for restore/exclude operations.
        /// </summary>
        /// <param name="daldarioId">Daldario Id</param>
        /// <param name="newLocation">New Location.</param>
        public static void StoreLocationUpdate(string daldarioId, string tenantName, StorageLocation newLocation)
        {
            try
            {
                using (var sepClient = new SEPClient<IAntivirusStore, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthentication))
                {
                    // The entry is found by its daldarioId inside the given tenant, and only its
                    // storage location changes.
                    sepClient.Client.UpdateEntryLocation(tenantName, daldarioId, newLocation);
                }
            }
            catch(Exception ex) 
            {
                Logger.Info("StoreLocationUpdate: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
        }

        public static void AddEndPointSecurityAlert(EndPointControlAlert alert, string tenantName)
        {
            try
            {
                using (var sepClient = new SEPClient<IEndpointControlStore, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthentication))
                {
                    // Endpoint security alerts and device access alerts go to the same
                    // IEndpointControlStore contract through different operations.
                    sepClient.Client.AddEndPointControlAlert(alert, tenantName);
                }
            }
            catch (Exception ex)
            {
                Logger.Info("AddEndPointSecurityAlert: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
        }

        public static void AddDeviceAccessAlert(DeviceAccessAlert alert, string tenantName)
        {
            try
            {
                using (var sepClient = new SEPClient<IEndpointControlStore, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.CertificateAuthentication))
                {
                    sepClient.Client.AddDeviceAccessAlert(alert, tenantName);
                }
            }
            catch(Exception ex) 
            {
                Logger.Info("AddDeviceAccessAlert: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
        }
        
        #region Private

        /// <summary>
        /// Every catch block above passes this as the log category. Static field initializers run
        /// before the type is first used, so placing it at the end of the class does not matter.
        /// </summary>
        private static string Category = "PEUStoreHelper";

        #endregion
    }
}
