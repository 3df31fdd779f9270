/*
 * Turns a report configuration into a generated report: Resolve asks GetReportDesigner for a
 * designer matched on the configured report type, then calls its Generate method and returns the
 * result. Built-in types map to fixed designer classes. The custom type looks up the report id in
 * an XML extension file, loads the named assembly from beside the running assembly and creates the
 * named type by reflection. Any failure while choosing the designer ends as one resolving error,
 * while a failure inside Generate ends as a separate generating error that keeps the original
 * exception.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Reporting.Base.Designers;
using System.IO;
using LANDETRO.SEP.Core.Reporting.Designers.PatchManagement;
using LANDETRO.SEP.Core.Reporting.Designers.AssetTracking;
using LANDETRO.SEP.Core.Reporting.Designers.AntiVirus;
using LANDETRO.SEP.Core.Reporting.Designers.EndPointControl;
using System.Globalization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    public class ReportTypeResolver
    {
        private static string LoggingCategory = "ReportTypeResolver";

        /// <summary>
        /// Throws ArgumentNullException for a null config; every other failure is logged and
        /// rethrown as an SEPReportingServiceException, so callers see only a resolving or a
        /// generating error type.
        /// </summary>
        public GenerateReportResult Resolve(ReportConfigData configData)
        {
            if (configData == null)
            {
                throw new ArgumentNullException("configData");
            }

            IReportDesigner designer;
            try
            {
                designer = GetReportDesigner(configData);
            }
            catch (Exception ex)
            {
                // Catches everything thrown while picking the designer: the unknown-type exception
                // from the switch default, and the XML and reflection errors of the custom path.
                // The original exception only reaches the log, and the rethrown one carries just
                // the error type.
                Logger.Error(string.Format("Failed resolving report Detail: {0}", ex), LoggingCategory);
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportTypeResovererFailedResovingReportDetail);
            }
            // Null here can only come from the custom path, where the created object is cast with
            // as and does not implement IReportDesigner; every built-in case returns a new
            // instance.
            if (designer == null)
            {
                Logger.Error(string.Format("Designer for report id {0} could not be cast", configData.ReportTypeId), LoggingCategory);
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportTypeResovererFailedResovingReportDetail);
            }
            try
            {
                Logger.Info("Generating Report...", LoggingCategory);
                var result = designer.Generate();
                Logger.Info("Report complete", LoggingCategory);
                return result;
            }
            catch (Exception ex)
            {
                // Unlike the resolving failures above, a Generate failure is rethrown with the
                // original exception kept as its inner exception.
                Logger.Error(string.Format("Generate call failed with {0}", ex), LoggingCategory);
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportTypeResolverFailedGeneratingReport, ex);
            }
        }

        /// <summary>
        /// Chooses the designer from configData.GetReportType() and hands the same configData to
        /// its constructor; each built-in case logs which report it builds before creating the
        /// designer.
        /// </summary>
        private IReportDesigner GetReportDesigner(ReportConfigData configData)
        {
            switch (configData.GetReportType())
            {
                case ReportType.GroupPatchReportDetailed:
                    Logger.Info("Generating Group Patch Detailed Report", LoggingCategory);
                    return new GroupPatchReportDetailedDesigner(configData);
                case ReportType.GroupPatchReportSummary:
                    Logger.Info("Generating Group Patch Summary Report", LoggingCategory);
                    return new GroupPatchReportSummaryDesigner(configData);
                // InstalledUpdatesByDevice and MissingUpdatesByDevice share
                // UpdatesbyDeviceDesigner, and the two by-severity types share
                // UpdatesbySeverityDesigner, so whatever sets installed apart from missing has to
                // come from the configData handed over.
                case ReportType.InstalledUpdatesByDevice:
                    Logger.Info("Generating Installed Updates By Device Report", LoggingCategory);
                    return new UpdatesbyDeviceDesigner(configData);
                case ReportType.InstalledUpdatesBySeverity:
                    Logger.Info("Generating Installed Updates By Severity Report", LoggingCategory);
                    return new UpdatesbySeverityDesigner(configData);
                case ReportType.MissingUpdatesByDevice:
                    Logger.Info("Generating Missing Updates By Device Report", LoggingCategory);
                    return new UpdatesbyDeviceDesigner(configData);
                case ReportType.MissingUpdatesBySeverity:
                    Logger.Info("Generating Missing Updates by Severity Report", LoggingCategory);
                    return new UpdatesbySeverityDesigner(configData);
                case ReportType.NetworkPatchStatus:
                    Logger.Info("Generating Network Patch Status Report", LoggingCategory);
                    return new NetworkPatchStatusDesigner(configData);
                case ReportType.ComputerSummary:
                    Logger.Info("Generating Computer Summary Report", LoggingCategory);
                    return new ComputerSummaryDesigner(configData);
                case ReportType.HardwareByCategory:
                    Logger.Info("Generating Hardware by Category Report", LoggingCategory);
                    return new HardwareByCategoryDesigner(configData);
                case ReportType.HardwareByDevice:
                    Logger.Info("Generating Hardware by Device Report", LoggingCategory);
                    return new HardwareByDeviceDesigner(configData);
                case ReportType.HardwareByGroup:
                    Logger.Info("Generating Hardware by Group Report", LoggingCategory);
                    return new HardwareByGroupDesigner(configData);
                case ReportType.SoftwareByCategory:
                    Logger.Info("Generating Software by Category Report", LoggingCategory);
                    return new SoftwareByCategoryDesigner(configData);
                case ReportType.SoftwareByDevice:
                    Logger.Info("Generating Software by device Report", LoggingCategory);
                    return new SoftwareByDeviceDesigner(configData);
                case ReportType.SoftwareByGroup:
                    Logger.Info("Generating Software by group Report", LoggingCategory);
                    return new SoftwareByGroupDesigner(configData);
                case ReportType.LastScanDate:
                    Logger.Info("Generating Last Scan Date Report", LoggingCategory);
                    return new LastScanDateDesigner(configData);
                case ReportType.DeviceMalware:
                    Logger.Info("Generating Device Malware Report", LoggingCategory);
                    return new DeviceMalwareDesigner(configData);
                case ReportType.DetectedMalware:
                    Logger.Info("Generating Detected Malware Report", LoggingCategory);
                    return new DetectedDeviceMalwareDesigner(configData);
                case ReportType.Malware:
                    Logger.Info("Generating Malware Report", LoggingCategory);
                    return new MalwareDesigner(configData);
                case ReportType.HardwareDeviceUsageSummary:
                    Logger.Info("Generating Hardware Device Usage Summary Report", LoggingCategory);
                    return new HardwareDeviceUsageSummaryDesigner(configData);
                case ReportType.AllHardwareDevicesByDevice:
                    Logger.Info("Generating All Hardware Devices used on a Device Report", LoggingCategory);
                    return new AllHardwareDevicesByDeviceDesigner(configData);
                case ReportType.HardwareDeviceInGroup:
                    Logger.Info("Generating Hardware Device Usage In Group Report", LoggingCategory);
                    return new HardwareDeviceUsageInGroup(configData);
                case ReportType.AllHardwareDevicesByGroup:
                    Logger.Info("Generating All Hardware Devices used in a Group Report", LoggingCategory);
                    return new AllHardwareDevicesByGroupDesigner(configData);
                case ReportType.EncryptionAlertsByDevice:
                    Logger.Info("Generating Encryption Alerts by Device Report", LoggingCategory);
                    return new EncryptionAlertsByDeviceDesigner(configData);
                case ReportType.HardwareDeviceUsageInDevice:
                    Logger.Info("Generating Hardware Device Usage In Device Report", LoggingCategory);
                    return new HardwareDeviceUsageInDeviceDesigner(configData);
                case ReportType.EPCDetailedReport:
                    Logger.Info("Generating EPC Detailed Report", LoggingCategory);
                    return new EPCDetailedReportDesigner(configData);
                case ReportType.EncryptionAlertsAttachedToGroup:
                    Logger.Info("Generating Encryption Alerts Attached to Group Report", LoggingCategory);
                    return new EncryptionAlertsAttachedToGroupDesigner(configData);
                // Nothing is logged in this case; GetCustomReportDesigner logs the id and the
                // paths it finds.
                case ReportType.CreateCustomReport:
                    return GetCustomReportDesigner(configData);
                default:
                    // An unlisted report type throws here, and Resolve's catch logs it and
                    // rethrows it with the same error type.
                    throw new SEPReportingServiceException(ReportingServiceErrorType.ReportTypeResovererFailedResovingReportDetail);
            }
        }

        /// <summary>
        /// Finds the Report element whose id attribute equals the report type id, searching under
        /// any ReportConfiguration element of the extension file. It then creates the type that
        /// element names, passing configData as the only constructor argument. For example, with
        /// ReportTypeId 42 the element with id 42 is chosen.
        /// </summary>
        private IReportDesigner GetCustomReportDesigner(ReportConfigData configData)
        {
            // The id is formatted with the invariant culture because it is compared as text with
            // the id attribute.
            string reportId = configData.ReportTypeId.ToString(CultureInfo.InvariantCulture);

            // The file is read from disk on every call. Report elements without an id attribute
            // are skipped rather than throwing, and First throws InvalidOperationException when no
            // element has a matching id.
            XElement xmlReport =
                XDocument.Load(ReportingSettings.ReportExtensionFileName)
                    .Descendants("ReportConfiguration")
                    .Elements("Report").First(node =>
                    {
                        var attribute = node.Attribute("id");
                        return attribute != null && attribute.Value == reportId;
                    });

            // Either attribute may be absent and then stays null; a null dllPath makes
            // Path.Combine throw, and both cases end in Resolve's catch.
            string decoratorPath = xmlReport.Attribute("decoratorPath")?.Value;
            string dllPath = xmlReport.Attribute("dllPath")?.Value;

            Logger.Info(string.Format("New report type found: Id: {0}, Decorator Path: {1}, DLL Path: {2}.", configData.ReportTypeId, decoratorPath, dllPath), LoggingCategory);

            // CreateInstance throws if the type has no public constructor that accepts the config;
            // an instance that does not implement IReportDesigner becomes null through as, and
            // Resolve rejects it.
            return Activator.CreateInstance(LoadDesignerType(dllPath, decoratorPath), configData) as IReportDesigner;
        }

        /// <summary>
        /// Resolves dllPath against the folder of the executing assembly. For an assembly in a bin
        /// folder and a dllPath of Reports\Custom.dll, the file bin\Reports\Custom.dll is loaded,
        /// and an absolute dllPath replaces the folder outright in Path.Combine. GetType returns
        /// null for a type name the assembly lacks, which then makes CreateInstance throw.
        /// </summary>
        private Type LoadDesignerType(string dllPath, string decoratorPath)
        {
            var absolutePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, dllPath);
            return Assembly.LoadFile(absolutePath).GetType(decoratorPath);
        }
    }
}
