/*
 * Builds the "Software by Category" report. Generate reads the filter from ConfigData and fills
 * the header fields of a SoftwareByCategoryModel (group names and the category display string). It
 * then dispatches on the selected category to one of eighteen private table builders. Each builder
 * runs that category's report generator over ConfigData and flattens its per-group, per-host
 * result into SoftwareTableRowModel rows, appended to the model's SoftwareCategoryTableData. Only
 * after the table is filled is the model bound and rendered, so the labels bound in
 * InitializeComponent see finished data. Generator failures are logged and rethrown; failures on
 * one host are logged and skipped.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.Designers;
using LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking
{
    public partial class SoftwareByCategoryDesigner : BaseReportDesigner, IReportDesigner
    {
        /// <summary>
        /// Category string passed with every Logger call in this class, so its Info and Error
        /// entries can be told apart from other reports' output.
        /// </summary>
        private const string _cat = "SoftwareByCategoryDesigner";

        //constructor for designer
        public SoftwareByCategoryDesigner()
        {
            // Only builds the band layout; no model or ReportConfigData reaches the base through
            // this path, while Generate reads both Model and ConfigData.
            InitializeComponent();
        }

        //constructor for report
        public SoftwareByCategoryDesigner(ReportConfigData configData)
            : base(new Models.SoftwareByCategoryModel(), configData)
        {
            // The base receives a fresh SoftwareByCategoryModel with the config, and Generate
            // casts Model back to that type. The binding source built in InitializeComponent is
            // typed to the same model class.
            InitializeComponent();
        }

        /// <summary>
        /// Fills the model in a fixed order: header fields first, then the category rows, then
        /// binding and rendering. Returns whatever GenerateReport produces, or throws if a
        /// generator or the rendering step fails.
        /// </summary>
        public GenerateReportResult Generate()
        {
            // The as-cast yields null for any other model type, so this method relies on the
            // object handed to the base by the ReportConfigData constructor.
            Models.SoftwareByCategoryModel model = Model as Models.SoftwareByCategoryModel;
            // ReportFilters must be a SoftwareByCategoryFilter. With any other filter type the
            // cast yields null, and reading SoftwareCategory on the next line throws
            // NullReferenceException before anything is logged.
            SoftwareByCategoryFilter filter = ConfigData.ReportFilters as SoftwareByCategoryFilter;
            // This one value chooses both the header text and the single table builder that runs
            // below.
            SoftwareCategories category = filter.SoftwareCategory;
            //header
            if (filter.Groups == null || filter.Groups.Count == 0)
            {
                // A null or empty group filter takes the header names from GetGroupNames instead
                // of from the filter.
                model.GroupNames = GetGroupNames();
            }
            else
            {
                // ToList copies the filter's groups into a new list for EvaluateGroupNames; only
                // this branch uses the filter's own group selection.
                model.GroupNames = EvaluateGroupNames(filter.Groups.ToList());
            }
            // Must run before the switch, because every builder copies model.SoftwareCategory into
            // each row's Category column. Moved later, those rows would carry the model's previous
            // value. The same string feeds the header label bound to SoftwareCategory.
            model.SoftwareCategory = Utilities.GetSoftwareCategoryDisplayString(category);
            // Exactly one builder runs per call. There is no default case, so a category not
            // listed adds no rows, and the report is still rendered with only the header data.
            switch (category)
            {
                // OtherApplications and OperatingSystem are the two categories whose generators
                // return host-name/software tuples; both pass that result to
                // SetSoftwareCategoryTableData.
                case SoftwareCategories.OtherApplications:
                    OtherApplicationsAssetTable(model);
                    break;
                // The remaining sixteen cases each have their own builder, reading
                // SoftwareByCategoryResult objects typed to that category's software class.
                case SoftwareCategories.Antivirus:
                    AntiVirusAssetTable(model);
                    break;
                case SoftwareCategories.Antiphishing:
                    AntiphisingAssetTable(model);
                    break;
                case SoftwareCategories.Antispyware:
                    AntispywareAssetTable(model);
                    break;
                case SoftwareCategories.Backup:
                    BackupAssetTable(model);
                    break;
                case SoftwareCategories.DataLossPrevention:
                    DataLossAssetTable(model);
                    break;
                case SoftwareCategories.DeviceAccessControl:
                    DeviceAccessAssetTable(model);
                    break;
                case SoftwareCategories.DiskEncryption:
                    DiskEncryptionAssetTable(model);
                    break;
                case SoftwareCategories.Firewall:
                    FirewallAssetTable(model);
                    break;
                case SoftwareCategories.HealthAgent:
                    HealthAgentAssetTable(model);
                    break;
                case SoftwareCategories.InstantMessenger:
                    InstantMessengerAssetTable(model);
                    break;
                case SoftwareCategories.OperatingSystem:
                    OperatingSystemAssetTable(model);
                    break;
                case SoftwareCategories.PatchManagement:
                    PatchManagementAssetTable(model);
                    break;
                case SoftwareCategories.PeerToPeer:
                    PeerToPeerAssetTable(model);
                    break;
                case SoftwareCategories.URLFiltering:
                    URLFilteringAssetTable(model);
                    break;
                case SoftwareCategories.VirtualMachines:
                    VirtualMachinesAssetTable(model);
                    break;
                case SoftwareCategories.VPNClient:
                    VPNClientAssetTable(model);
                    break;
                case SoftwareCategories.WebBrowser:
                    WebBrowserAssetTable(model);
                    break;
            }

            //assign datasource
            try
            {
                // Reached only if the selected builder returned normally; a rethrown generator
                // exception leaves Generate before this point, so nothing is bound or rendered.
                Logger.Info("Finalising report with base info...", _cat);
                // Model is the same object as the local model filled above. The DetailReport band
                // reads its SoftwareCategoryTableData member, and the header labels read
                // GroupNamesSummary and SoftwareCategory.
                SoftwareByCatBindSource.DataSource = Model;
                // The title string is passed to the base GenerateReport, and its result goes back
                // to the caller unchanged.
                return GenerateReport("Software by Category");
            }
            catch (Exception ex)
            {
                // Rendering failures are logged with the exception, then rethrown with a bare
                // throw, so the original stack trace reaches the caller. Exceptions from the
                // builders are raised outside this try.
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

        /// <summary>
        /// Builds rows for OtherApplications from a generator that maps each group name to a list
        /// of (host name, software list) tuples. The flattening is shared through
        /// SetSoftwareCategoryTableData.
        /// </summary>
        private void OtherApplicationsAssetTable(Models.SoftwareByCategoryModel model)
        {
            // Starts as null so it is definitely assigned after the try; if the generator throws,
            // the catch rethrows and this value is never read.
            Dictionary<string, List<Tuple<string, List<AssetTrackingGenericSoftware>>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                // A new generator is created on every call and given the whole ConfigData,
                // including the same ReportFilters object Generate read.
                var generator = new OtherApplicationsAssetReportGenerator(ConfigData);
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                // Logged and rethrown, so a generator failure ends Generate before the model is
                // bound and no report is produced.
                Logger.Error("OtherApplicationsAssetTable call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned genericsoftwares elements
            Logger.Info("Filling model table data for report...", _cat);
            // A null result is handled inside SetSoftwareCategoryTableData by a log entry and no
            // rows, not by an exception.
            SetSoftwareCategoryTableData(generatorResult, model);
        }

        /// <summary>
        /// Flattens the web browser generator's output. Each dictionary key is a group name, each
        /// SoftwareByCategoryResult is one host, and each SoftwareInfo entry becomes one table row.
        /// </summary>
        private void WebBrowserAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<WebBrowserSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new WebBrowserAssetReportGenerator(ConfigData);
                // The dictionary key becomes each row's Group field, which the GroupHeader2 band
                // groups on in ascending order, so row order within the list does not decide the
                // grouping.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("WebBrowserAssetTable Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            Logger.Info("Filling model table data for report...", _cat);
            // A null result is logged and leaves the table without rows for this category. An
            // empty dictionary skips the loop without that log line.
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    // The try sits inside the lambda, so it covers one host at a time: a failure
                    // stops that host's remaining rows, keeps rows already added, and moves on. A
                    // null list for a whole group is outside the try and propagates.
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            foreach (var info in row.SoftwareInfo)
                            {
                                // Example: key "Sales" with host A having two SoftwareInfo entries
                                // and host B having one yields three rows. All three carry Group
                                // "Sales" and the Category string set in Generate.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            // Per-host failures are logged at Info level with only the exception
                            // message, and the report continues with the other hosts.
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Same per-group, per-host flattening as WebBrowserAssetTable, applied to
        /// VpnClientSoftware results.
        /// </summary>
        private void VPNClientAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<VpnClientSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new VpnClientAssetReportGenerator(ConfigData);
                // ConfigData is passed through unchanged; the builder itself neither filters nor
                // reorders the groups the generator returns.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                // Rethrown to Generate, whose switch has no handler, so the exception reaches
                // Generate's caller with only this log entry.
                Logger.Error("DataLossAsset Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            Logger.Info("Filling model table data for report...", _cat);
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            // A host whose SoftwareInfo is empty adds no rows, so that device does
                            // not appear in the report at all.
                            foreach (var info in row.SoftwareInfo)
                            {
                                // Publisher comes from the software's VendorName. Name, Version
                                // and VendorName pass through CheckIfValueIsNull, but HostName is
                                // copied as is.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Builds virtual machine rows the same way as the other SoftwareByCategoryResult builders,
        /// typed to VirtualMachineSoftware.
        /// </summary>
        private void VirtualMachinesAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<VirtualMachineSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new VirtualMachinesAssetReportGenerator(ConfigData);
                // The result type fixes the row shape: each host exposes HostName and a
                // SoftwareInfo sequence whose entries carry a Software object.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("DataLossAsset Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            Logger.Info("Filling model table data for report...", _cat);
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            // No deduplication: if the same software appears twice for a host, two
                            // identical rows are added.
                            foreach (var info in row.SoftwareInfo)
                            {
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            // A null Software inside an entry throws here, ending that host's rows
                            // at that point while earlier rows for it remain.
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// URL filtering builder; like the others, it appends to SoftwareCategoryTableData and
        /// never clears it, so rows add to whatever the list already holds.
        /// </summary>
        private void URLFilteringAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<UrlFilteringSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new UrlFilteringAssetReportGenerator(ConfigData);
                // The generator receives the same ConfigData instance the report was constructed
                // with.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("DataLossAsset Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            Logger.Info("Filling model table data for report...", _cat);
            // Rows are added in dictionary enumeration order, then host order within each list;
            // the layout groups them by Group.
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            foreach (var info in row.SoftwareInfo)
                            {
                                // Category is the same value on every row of a report, because
                                // only one builder runs per Generate call.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Peer-to-peer builder over P2pSoftware results, using the same mapping as
        /// WebBrowserAssetTable.
        /// </summary>
        private void PeerToPeerAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<P2pSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new PeerToPeerAssetReportGenerator(ConfigData);
                // The generator's exception, if any, is caught below only to be logged and
                // rethrown.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("DataLossAsset Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            Logger.Info("Filling model table data for report...", _cat);
            // Only a null dictionary triggers the "No data" log; a dictionary with groups but no
            // hosts adds nothing silently.
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            // A null SoftwareInfo makes this foreach throw at once; the host then
                            // contributes no rows and the failure is logged at Info level.
                            foreach (var info in row.SoftwareInfo)
                            {
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Patch management builder over PatchManagementSoftware results.
        /// </summary>
        private void PatchManagementAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<PatchManagementSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new PatchManagementAssetReportGenerator(ConfigData);
                // One generator instance per call; nothing is cached between Generate calls.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("DataLossAsset Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            Logger.Info("Filling model table data for report...", _cat);
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    // Each List.ForEach call runs the lambda over the group's hosts in list order.
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            foreach (var info in row.SoftwareInfo)
                            {
                                // Group is the raw dictionary key; it does not pass through
                                // CheckIfValueIsNull, unlike the software text fields.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Operating system builder; like OtherApplicationsAssetTable it receives (host name,
        /// software list) tuples and hands them to SetSoftwareCategoryTableData.
        /// </summary>
        private void OperatingSystemAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<Tuple<string, List<AssetTrackingGenericSoftware>>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new OperatingSystemAssetReportGenerator(ConfigData);
                // The generator's result type matches OtherApplicationsAssetReportGenerator's,
                // which lets both builders share one flattening method.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("DataLossAsset Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned genericsoftwares elements
            Logger.Info("Filling model table data for report...", _cat);
            // Called only after the generator returned; a thrown exception has already left this
            // method through the rethrow.
            SetSoftwareCategoryTableData(generatorResult, model);
        }

        /// <summary>
        /// Shared flattener for the tuple-shaped results. Item1 is the device name and Item2 the
        /// software list; each software item becomes one row tagged with its group key and the
        /// model's category.
        /// </summary>
        private void SetSoftwareCategoryTableData(Dictionary<string, List<Tuple<string, List<AssetTrackingGenericSoftware>>>> generatorResult, Models.SoftwareByCategoryModel model)
        {
            // Null input is logged and produces no rows, matching the typed builders' handling.
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    // As in the typed builders, the try is per tuple, so one failing host does not
                    // stop the others in the same group.
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            // Example: tuple ("PC-01", [s1, s2]) under key "Finance" adds two rows
                            // with DeviceName "PC-01" and Group "Finance". An empty Item2 adds
                            // none.
                            foreach (var software in row.Item2)
                            {
                                // Here Publisher comes from the generic software's Publisher
                                // property, not a VendorName. Item1 is copied without
                                // CheckIfValueIsNull.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.Item1,
                                    Category = model.SoftwareCategory,
                                    ApplicationName = CheckIfValueIsNull(software.Name),
                                    Version = CheckIfValueIsNull(software.Version),
                                    Publisher = CheckIfValueIsNull(software.Publisher),
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            // A null Item2 or null software item is caught here and logged at Info
                            // level with only the message.
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Instant messenger builder over InstantMessengerSoftware results, same row mapping as the
        /// other typed builders.
        /// </summary>
        private void InstantMessengerAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<InstantMessengerSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new InstantMessengerAssetReportGenerator(ConfigData);
                // Any exception from GenerateReportInfo goes to the catch below, is logged with
                // the exception object, and is rethrown.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("DataLossAsset Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            Logger.Info("Filling model table data for report...", _cat);
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    // The lambda captures model and grpResults, so every row in this group gets
                    // the same key and the same category string.
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            foreach (var info in row.SoftwareInfo)
                            {
                                // Version is the software's own Version value after
                                // CheckIfValueIsNull; no parsing or comparison is done.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Health agent builder over HealthAgentSoftware results.
        /// </summary>
        private void HealthAgentAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<HealthAgentSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new HealthAgentAssetReportGenerator(ConfigData);
                // The builder returns nothing; its only output is the rows appended to
                // model.SoftwareCategoryTableData.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("DataLossAsset Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            Logger.Info("Filling model table data for report...", _cat);
            // Without this check, a null result would throw in the foreach outside any handler.
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            foreach (var info in row.SoftwareInfo)
                            {
                                // Each new SoftwareTableRowModel is independent; nothing links
                                // rows for the same host beyond equal DeviceName values.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Firewall builder over FirewallSoftware results, fed by FirewalAssetReportGenerator.
        /// </summary>
        private void FirewallAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<FirewallSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new FirewalAssetReportGenerator(ConfigData);
                // The dictionary keys are used as given; two keys never merge here, and each
                // becomes its own Group value.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("DataLossAsset Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            Logger.Info("Filling model table data for report...", _cat);
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    // A host whose entries all fail still produces a log line per failure, not per
                    // missing row.
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            foreach (var info in row.SoftwareInfo)
                            {
                                // The three text fields use CheckIfValueIsNull individually, so
                                // one missing field does not affect the other two.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Disk encryption builder over DiskEncryptionSoftware results.
        /// </summary>
        private void DiskEncryptionAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<DiskEncryptionSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new DiskEncryptionAssetReportGenerator(ConfigData);
                // ConfigData is the base class's config, the same object Generate took the filter
                // from.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("DataLossAsset Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            Logger.Info("Filling model table data for report...", _cat);
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    // Iteration is sequential; rows for this category are complete before Generate
                    // binds the model.
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            foreach (var info in row.SoftwareInfo)
                            {
                                // Row fields mirror the columns of the detail band: device name,
                                // application name, version and publisher, plus Group and Category
                                // for the group header.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Device access control builder over DeviceAccessControlSoftware results.
        /// </summary>
        private void DeviceAccessAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<DeviceAccessControlSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new DeviceAccessControlAssetReportGenerator(ConfigData);
                // The generator is used once and not kept, so each Generate call queries fresh
                // data.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("DataLossAsset Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            Logger.Info("Filling model table data for report...", _cat);
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    // Hosts in a group are independent; an exception on one is logged and the
                    // ForEach continues with the next.
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            foreach (var info in row.SoftwareInfo)
                            {
                                // DeviceName comes straight from HostName, so a null host name
                                // reaches the row unchanged.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Data loss prevention builder over DataLossPreventionSoftware results.
        /// </summary>
        private void DataLossAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<DataLossPreventionSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new DataLossPreventionAssetReportGenerator(ConfigData);
                // The returned dictionary is read-only here; the builder does not modify the
                // generator's lists.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("DataLossAsset Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            Logger.Info("Filling model table data for report...", _cat);
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    // Group order in the finished report comes from the ascending GroupField on
                    // GroupHeader2, not from this loop's order.
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            foreach (var info in row.SoftwareInfo)
                            {
                                // One row per SoftwareInfo entry, so a host with four data loss
                                // products contributes four rows.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Backup builder over BackupClientSoftware results. Unlike most builders, it writes no
        /// "Filling model table data" log before flattening.
        /// </summary>
        private void BackupAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<BackupClientSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new BackupAssetReportGenerator(ConfigData);
                // The result maps group names to per-host BackupClientSoftware results.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("AssetSoftByGroup Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            if (generatorResult != null)
            {
                // Rows are appended after any rows already in the model's table list.
                foreach (var grpResults in generatorResult)
                {
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            foreach (var info in row.SoftwareInfo)
                            {
                                // Category is read from the model at row creation, which is why
                                // Generate sets it before dispatching here.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Antispyware builder over AntispywareSoftware results, also without the "Filling" log
        /// entry.
        /// </summary>
        private void AntispywareAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<AntispywareSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new AntispywareAssetReportGenerator(ConfigData);
                // Failures inside GenerateReportInfo are not retried; the single attempt either
                // returns a result or ends the report.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("AssetSoftByGroup Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    // A null grpResults.Value throws here, outside the per-host try, and
                    // propagates out of Generate.
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            foreach (var info in row.SoftwareInfo)
                            {
                                // Duplicate software entries are kept as separate rows; no
                                // grouping or counting is done per application.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Antivirus builder over AntivirusSoftware results, mapped to the same row shape as the
        /// other typed builders.
        /// </summary>
        private void AntiVirusAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<AntivirusSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new AntivirusAssetReportGenerator(ConfigData);
                // The constructor call and the data query both sit inside the try, so a failure in
                // either one is logged and rethrown.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("AssetSoftByGroup Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    // Only exceptions thrown while building a host's rows are swallowed; anything
                    // thrown earlier propagates.
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            foreach (var info in row.SoftwareInfo)
                            {
                                // Example: "HQ" with one host holding one antivirus entry gives
                                // one row, with that host's name, the product's name, version and
                                // vendor, and the category string.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
        }

        /// <summary>
        /// Antiphishing builder over AntiPhishingSoftware results, created through
        /// AntiphisingAssetReportGenerator.
        /// </summary>
        private void AntiphisingAssetTable(Models.SoftwareByCategoryModel model)
        {
            Dictionary<string, List<SoftwareByCategoryResult<AntiPhishingSoftware>>> generatorResult = null;
            //Call the report generator
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                var generator = new AntiphisingAssetReportGenerator(ConfigData);
                // Like every builder here, it passes ConfigData unchanged and relies on the
                // generator to apply the report filters.
                generatorResult = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("AssetSoftByGroup Generator call failed {0}", _cat, ex);
                throw;
            }

            //Handle the returned rows
            if (generatorResult != null)
            {
                foreach (var grpResults in generatorResult)
                {
                    // Each host's rows are built inside its own try, so a bad record affects at
                    // most that host.
                    grpResults.Value.ForEach(row =>
                    {
                        try
                        {
                            foreach (var info in row.SoftwareInfo)
                            {
                                // The Publisher column takes VendorName here, as in all typed
                                // builders; only the tuple path reads a Publisher property.
                                model.SoftwareCategoryTableData.Add(new SoftwareTableRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = row.HostName,
                                    ApplicationName = CheckIfValueIsNull(info.Software.Name),
                                    Version = CheckIfValueIsNull(info.Software.Version),
                                    Publisher = CheckIfValueIsNull(info.Software.VendorName),
                                    Category = model.SoftwareCategory,
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            // Logged at Info rather than Error, so skipped hosts leave only a "No
                            // entry found" line and no error entry.
                            Logger.Info("No entry found: " + exx.Message, _cat);
                        }
                    });
                }
            }
            else
            {
                // No rows are added for a null result, and Generate still binds the model and
                // renders the header.
                Logger.Info("No data returned from generator", _cat);
            }
        }
    }
}
