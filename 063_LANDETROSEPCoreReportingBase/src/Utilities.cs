/*
 * Converts report filter objects to and from XML strings and builds the human-readable parameter
 * lines that the filter classes' ToString overrides chain together. ResolveFilter maps a numeric
 * report type id to one concrete filter class and deserializes stored XML into it through
 * ReadObjectFromXmlString, the same helper each filter's LoadFromXmlString uses to read back what
 * WriteObjectAsXmlString produced. Each Get...ParamString helper returns one "label: value" line
 * ending in Environment.NewLine, so callers can append several in a row to a StringBuilder.
 * GetGroupsParamString alone reaches outside this code: it opens a CsClient to turn group guids
 * into display names, and it logs through the shared ReportingUtilitiesCategory field when that
 * fails.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.Antivirus;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    public static class Utilities
    {
        #region Utilities

        /// <summary>
        /// Serializes the a WCF model object into an XML string.
        /// </summary>
        public static string WriteObjectAsXmlString<T>(T toSerialize)
        {
            // The serializer is built from the runtime type, not typeof(T), so a derived filter
            // passed through a base-typed variable still writes its own members, such as
            // HardwareByCategoryFilter.HardwareCategory. A null argument throws here, before any
            // writing.
            XmlSerializer ser = new XmlSerializer(toSerialize.GetType());
            using (StringWriter sw = new StringWriter())
            {
                ser.Serialize(sw, toSerialize);
                // StringWriter reports UTF-16 as its encoding, so the XML declaration in the
                // returned string names utf-16 even though the result is just a .NET string.
                return sw.ToString();
            }
        }

        /// <summary>
        /// Deserializes the a WCF model object from an XML string.
        /// </summary>
        public static T ReadObjectFromXmlString<T>(string xmlSource)
        {
            using (StringReader sr = new StringReader(xmlSource))
            {
                // Unlike the writer, this uses the static type T, so the XML root must be the one
                // T's serializer expects. Malformed or mismatched XML makes Deserialize throw
                // InvalidOperationException, and the exception reaches the caller.
                XmlSerializer ser = new XmlSerializer(typeof(T));
                return (T)ser.Deserialize(sr);
            }
        }

        /// <summary>
        /// Picks the filter class from the report type id and returns it typed as the ReportFilters
        /// base. For example, the id of ReportType.HardwareByDevice yields a HardwareByDeviceFilter
        /// read from xmlString, which then keeps its own ToString and LoadFromXmlString overrides.
        /// </summary>
        public static ReportFilters ResolveFilter(int reportTypeId, string xmlString)
        {
            // Null or empty XML is rejected with MissingFilters before the id is looked at, so an
            // unknown id paired with empty XML reports MissingFilters, not FilterNotFound.
            if (string.IsNullOrEmpty(xmlString))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.MissingFilters);
            }

            // Casting an int to an enum never fails, so an id with no matching member arrives here
            // and falls through to the default case.
            switch ((ReportType)reportTypeId)
            {
                // Both group patch report types share one filter class, so the summary and
                // detailed variants read identical XML.
                case ReportType.GroupPatchReportSummary:
                case ReportType.GroupPatchReportDetailed:
                    return ReadObjectFromXmlString<GroupPatchReportFilters>(xmlString);
                case ReportType.InstalledUpdatesByDevice:
                    return ReadObjectFromXmlString<InstalledUpdatesByDeviceFilter>(xmlString);
                case ReportType.MissingUpdatesByDevice:
                    return ReadObjectFromXmlString<MissingUpdatesByDeviceFilter>(xmlString);
                case ReportType.InstalledUpdatesBySeverity:
                    return ReadObjectFromXmlString<InstalledUpdatesBySeverityFilter>(xmlString);
                case ReportType.MissingUpdatesBySeverity:
                    return ReadObjectFromXmlString<MissingUpdatesBySeverityFilter>(xmlString);
                case ReportType.NetworkPatchStatus:
                    return ReadObjectFromXmlString<NetworkPatchReportFilters>(xmlString);
                case ReportType.ComputerSummary:
                    return ReadObjectFromXmlString<ComputersSummaryFilter>(xmlString);
                case ReportType.HardwareByCategory:
                    return ReadObjectFromXmlString<HardwareByCategoryFilter>(xmlString);
                case ReportType.HardwareByDevice:
                    return ReadObjectFromXmlString<HardwareByDeviceFilter>(xmlString);
                case ReportType.HardwareByGroup:
                    return ReadObjectFromXmlString<HardwareByGroupFilter>(xmlString);
                case ReportType.SoftwareByCategory:
                    return ReadObjectFromXmlString<SoftwareByCategoryFilter>(xmlString);
                case ReportType.SoftwareByDevice:
                    return ReadObjectFromXmlString<SoftwareByDeviceFilter>(xmlString);
                case ReportType.SoftwareByGroup:
                    return ReadObjectFromXmlString<SoftwareByGroupFilter>(xmlString);
                case ReportType.LastScanDate:
                    return ReadObjectFromXmlString<LastScanDateFilter>(xmlString);
                case ReportType.DeviceMalware:
                    return ReadObjectFromXmlString<DeviceMalwareFilter>(xmlString);
                case ReportType.DetectedMalware:
                    return ReadObjectFromXmlString<DetectedMalwareFilter>(xmlString);
                case ReportType.Malware:
                    return ReadObjectFromXmlString<MalwareFilter>(xmlString);
                case ReportType.HardwareDeviceUsageSummary:
                    return ReadObjectFromXmlString<HardwareDeviceUsageSummaryFilter>(xmlString);
                case ReportType.AllHardwareDevicesByDevice:
                    return ReadObjectFromXmlString<AllHardwareDevicesByDeviceFilter>(xmlString);
                case ReportType.HardwareDeviceInGroup:
                    return ReadObjectFromXmlString<HardwareUsageInGroupFilter>(xmlString);
                case ReportType.AllHardwareDevicesByGroup:
                    return ReadObjectFromXmlString<AllHardwareDevicesByGroupFilter>(xmlString);
                case ReportType.EncryptionAlertsByDevice:
                    return ReadObjectFromXmlString<EncryptionAlertsByDeviceFilter>(xmlString);
                case ReportType.HardwareDeviceUsageInDevice:
                    return ReadObjectFromXmlString<HardwareDeviceUsageInDeviceFilter>(xmlString);
                case ReportType.EPCDetailedReport:
                    return ReadObjectFromXmlString<EPCDetailedReportFilter>(xmlString);
                case ReportType.EncryptionAlertsAttachedToGroup:
                    return ReadObjectFromXmlString<EncryptionAlertsAttachedToGroupFilter>(xmlString);
                default:
                    // Any report type without a case, including defined ones, ends here. Adding a
                    // new report type means adding its filter class here as well.
                    throw new SEPReportingServiceException(ReportingServiceErrorType.FilterNotFound);
            }
        }

        #endregion

        #region ParamParsers
        public static string GetFromDateParamString(DateTime? fromDate)
        {
            string fromDateParamString = "Found date from: ";

            // A null date still produces the label followed by a newline, so the line count of a
            // parameter block stays fixed. A set date is formatted with DateTime.ToString, which
            // follows the current culture.
            if (fromDate != null)
            {
                return fromDateParamString + fromDate.Value.ToString() + Environment.NewLine;
            }
            else
            {
                return fromDateParamString + Environment.NewLine;
            }
        }

        public static string GetToDateParamString(DateTime? toDate)
        {
            string toDateParamString = "Found date to: ";

            if (toDate != null)
            {
                return toDateParamString + toDate.Value.ToString() + Environment.NewLine;
            }
            else
            {
                return toDateParamString + Environment.NewLine;
            }
        }

        /// <summary>
        /// The input holds group guids, but the output lists display names looked up through the
        /// configuration service client.
        /// </summary>
        public static string GetGroupsParamString(HashSet<string> groupsGuid)
        {
            string groupsParamString = "AlraDex group(s): ";
            try
            {
                // A null or empty set skips the lookup entirely and falls through to the "All"
                // line at the end.
                if(groupsGuid != null && groupsGuid.Count > 0)
                {
                    using (CsClient csClient = new CsClient())
                    {
                        var onguardGroupNames = new List<string>();
                        // Every nested group in every entry of csClient.Groups.Values is checked
                        // against the guid set. Two matching guids that share a display name print
                        // that name once. Names appear in the client's enumeration order, not the
                        // caller's.
                        foreach (CSGroups onGuardGroup in csClient.Groups.Values)//Get Onguard Group Names
                        {
                            foreach (var group in onGuardGroup.Groups)
                            {
                                if (groupsGuid.Contains(group.Guid) && !onguardGroupNames.Contains(group.DisplayName))
                                {
                                    onguardGroupNames.Add(group.DisplayName);
                                }
                            }
                        }
                        // When guids were supplied but none matched a known group, the list is
                        // empty and the method falls through to return "All", exactly as for an
                        // empty input.
                        if (onguardGroupNames.Any())
                        {
                            return groupsParamString + String.Join(", ", onguardGroupNames) + Environment.NewLine;
                        }
                    }
                }
            }
            catch (Exception ex) //If we fail to get the groups for any reason, show Error
            {
                // Any exception from creating the client or walking its groups is logged and
                // turned into an error text line instead of being rethrown, so a filter's ToString
                // still returns a complete parameter block.
                LANDETRO.Common.Utilities.Logger.Error("Failed to get Groups Params line: {0}",ReportingUtilitiesCategory , ex.ToString());
                return groupsParamString + "Error (failed to get list)" + Environment.NewLine;
            }
            return groupsParamString + "All" + Environment.NewLine;
        }

        public static string GetDevicesParamString(HashSet<string> deviceHostNames)
        {
            string deviceParamString = "Device(s): ";

            // Host names are printed exactly as stored, joined with ", " in the set's enumeration
            // order. A null or empty set gives the bare label and newline.
            if (deviceHostNames != null && deviceHostNames.Count > 0)
            {
                return deviceParamString + String.Join(", ", deviceHostNames) + Environment.NewLine;
            }
            else
            {
                return deviceParamString + Environment.NewLine;
            }
        }

        /// <summary>
        /// The line is built from the display string below, so an unmapped Location value yields
        /// "Location Type: " with nothing after the label.
        /// </summary>
        public static string GetLocationParamString(Location location)
        {
            string locationDataType = "Location Type: ";

            return locationDataType + GetLocationDisplayString(location) + Environment.NewLine;
        }

        /// <summary>
        /// Each mapped Location member returns a fixed English label. Any other value returns an
        /// empty string rather than throwing.
        /// </summary>
        public static string GetLocationDisplayString(Location location)
        {
            switch (location)
            {
                case Location.All:
                    return "All";
                case Location.Blocked:
                    return "Blocked";
                case Location.Deleted:
                    return "Deleted";
                case Location.Quarantine:
                    return "Quarantine";
                case Location.Restored:
                    return "Restored";
                case Location.Unprocessed:
                    return "Unprocessed";
                default:
                    return "";
            }
        }

        public static string GetThreatNameParamString(string threatName)
        {
            string threatNameParamString = "Threat Name: ";
            // A null threatName concatenates as an empty string, giving "Threat Name: " followed
            // by the newline.
            return threatNameParamString + threatName + Environment.NewLine;
        }

        public static string GetQuickScanParamString(bool quickScan)
        {
            string quickScanParamString = "Scan Type: ";
            // The flag selects between exactly two labels: true gives "Quick Scan" and false gives
            // "Full Scan".
            if(quickScan)
            {
                return quickScanParamString + "Quick Scan" + Environment.NewLine;
            }
            else
            {
                return quickScanParamString + "Full Scan" + Environment.NewLine;
            }

        }

        /// <summary>
        /// HardwareByCategoryFilter.ToString appends this line after the groups line.
        /// </summary>
        public static string GetHardwareCategoryParamString(HardwareCategories category)
        {
            string hardwareCategoryParamString = "Hardware Category: ";

            return hardwareCategoryParamString + GetHardwareCategoryDisplayString(category) + Environment.NewLine;
        }

        /// <summary>
        /// Any HardwareCategories value without a case, including combined flag values if the enum
        /// permits them, maps to an empty string.
        /// </summary>
        public static string GetHardwareCategoryDisplayString(HardwareCategories category)
        {
            switch (category)
            {
                case HardwareCategories.DisplayAdapters:
                    return "Display Adapters";
                case HardwareCategories.LocalDrives:
                    return "Local Drives";
                case HardwareCategories.Memory:
                    return "Memory";
                case HardwareCategories.Motherboards:
                    return "Motherboards";
                case HardwareCategories.NetworkDevices:
                    return "Network Devices";
                case HardwareCategories.OtherDevices:
                    return "Other Devices";
                case HardwareCategories.Processors:
                    return "Processors";
                case HardwareCategories.StorageDevices:
                    return "Storage Devices";
                case HardwareCategories.USBDevices:
                    return "USB Devices";
                case HardwareCategories.AllHardware:
                    return "All Hardware";
                default:
                    return "";
            }
        }

        /// <summary>
        /// SoftwareByCategoryFilter.ToString appends this line after the groups line.
        /// </summary>
        public static string GetSoftwareCategoryParamString(SoftwareCategories category)
        {
            string softwareCategoryParamString = "Software Category: ";

            return softwareCategoryParamString + GetSoftwareCategoryDisplayString(category) + Environment.NewLine;
        }

        /// <summary>
        /// Unlisted SoftwareCategories values return an empty string, leaving the parameter line
        /// with only its label.
        /// </summary>
        public static string GetSoftwareCategoryDisplayString(SoftwareCategories category)
        {
            switch (category)
            {
                case SoftwareCategories.OtherApplications:
                    return "Other Applications";
                case SoftwareCategories.Antivirus:
                    return "Antivirus";
                case SoftwareCategories.Antiphishing:
                    return "Antiphishing";
                case SoftwareCategories.Antispyware:
                    return "Antispyware";
                case SoftwareCategories.Backup:
                    return "Backup";
                case SoftwareCategories.DataLossPrevention:
                    return "Data Loss Prevention";
                case SoftwareCategories.DeviceAccessControl:
                    return "Device Access Control";
                case SoftwareCategories.DiskEncryption:
                    return "Disk Encryption";
                case SoftwareCategories.Firewall:
                    return "Firewall";
                case SoftwareCategories.HealthAgent:
                    return "Health Agent";
                case SoftwareCategories.InstantMessenger:
                    return "Instant Messenger";
                case SoftwareCategories.OperatingSystem:
                    return "Operating System";
                case SoftwareCategories.PatchManagement:
                    return "Patch Management";
                case SoftwareCategories.PeerToPeer:
                    return "Peer To Peer";
                case SoftwareCategories.URLFiltering:
                    return "URL Filtering";
                case SoftwareCategories.VirtualMachines:
                    return "Virtual Machines";
                case SoftwareCategories.VPNClient:
                    return "VPN Client";
                case SoftwareCategories.WebBrowser:
                    return "Web Browser";
                default:
                    return "";
            }
        }
        #endregion

        #region Logger
        /// <summary>
        /// Passed as the category argument to Logger.Error in GetGroupsParamString. As a static
        /// initializer, it is set before any method of the class first runs.
        /// </summary>
        private static string ReportingUtilitiesCategory = "ReportingUtilitiesBase";
        #endregion
    }
}
