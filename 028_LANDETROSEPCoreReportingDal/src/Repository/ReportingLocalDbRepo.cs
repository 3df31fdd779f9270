using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Dal.Context;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Data.Entity.Core.Objects;
using System.Linq.Expressions;
using System.Data.Entity;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using LANDETRO.SEP.Provisioning.Base;

namespace LANDETRO.SEP.Core.Reporting.Dal.Repository
{
    /// <summary>
    /// Repository over one ReportingContext holding generated reports, custom report configurations
    /// and schedules; the context is disposed with this object, so it must not be shared with code
    /// that outlives it.
    /// </summary>
    public class ReportingLocalDbRepo : IDisposable
    {
        #region Constants
        private const string LogAddingConfig = "Adding report configuration with GUID {0}";

        private const string LogError = "An error has occurred while adding a reporting configuration to the store: {0}. Removing added entry.";

        private static string LoggingCategory = "ReportingLocalDbRepo";
        #endregion

        #region Properties

        protected ReportingContext Context { get; set; }

        private bool disposed;
        #endregion

        #region Contructors
        protected ReportingLocalDbRepo() { }

        public ReportingLocalDbRepo(ReportingContext reportingContext)
        {
            this.Context = reportingContext;
        }

        public ReportingLocalDbRepo(string connectionString)
        {
            this.Context = new ReportingContext(connectionString);
        }
        #endregion
        #region Public functions

        #region Report

        /// <summary>
        /// Add a collection of reports.
        /// </summary>
        /// <param name="reports">List of reports to be saved.</param>
        public void AddReports(List<Report> reports)
        {
            Logger.Info("Adding {0} reports", LoggingCategory, reports.Count());
            try
            {
                // Each report is staged without committing so the whole batch is written by a
                // single SaveChanges below; a failure in any item aborts the lot.
                reports.ForEach(r => AddReport(r, false));
                Context.SaveChanges();
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred while attempting to added {0} reports to the store. {1}", LoggingCategory, reports.Count(), ex);
                //restore the database state
                ((IObjectContextAdapter)Context).ObjectContext.Refresh(RefreshMode.StoreWins, Context.Set<ReportDocument>());
                throw;
            }
        }

        /// <summary>
        /// Add a report to the store.
        /// </summary>
        /// <param name="report">Report to be saved.</param>
        /// <param name="commit">If true, the method will save the report to the database.
        /// If false, it will assume the context will be commit externally</param>
        public void AddReport(Report report, bool commit = true)
        {
            Logger.Info("Adding report with GUID {0} to the store.", LoggingCategory, report.Guid);
            bool reportAdded = false;
            ReportDocument reportDoc = new ReportDocument(report);
            try
            {
                // The owner list is copied first because the loop removes from and adds to the
                // live ReportOwners collection; iterating that collection directly would throw on
                // modification.
                List<Owner> owners = new List<Owner>(reportDoc.ReportConfiguration.ReportOwners);
                owners.ForEach(o =>
                {
                    // Owners already in the store are matched case-insensitively on OwnerGuid and
                    // swapped in for the incoming instance, so the report links to the existing
                    // row instead of inserting a duplicate owner.
                    Owner existingOwner = Context.Owners.FirstOrDefault(o2 => o2.OwnerGuid.Equals(o.OwnerGuid, StringComparison.InvariantCultureIgnoreCase));
                    if (existingOwner != null)
                    {
                        reportDoc.ReportConfiguration.ReportOwners.Remove(o);
                        reportDoc.ReportConfiguration.ReportOwners.Add(existingOwner);
                    }
                });

                // Same copy-and-replace step for forward-to addresses: an address already stored,
                // compared case-insensitively, is reused so one Email row serves many
                // configurations.
                List<Email> forwardToEmails = new List<Email>(reportDoc.ReportConfiguration.ForwardTo);
                forwardToEmails.ForEach(em =>
                {
                    Email existingEmail = Context.ForwardToEmails.FirstOrDefault(em2 => em2.Address.Equals(em.Address, StringComparison.InvariantCultureIgnoreCase));
                    if (existingEmail != null)
                    {
                        reportDoc.ReportConfiguration.ForwardTo.Remove(em);
                        reportDoc.ReportConfiguration.ForwardTo.Add(existingEmail);
                    }
                });

                Context.ReportDocuments.Add(reportDoc);
                reportAdded = true;
                if (commit)
                {
                    Context.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred while attempting to add report with GUID {0} to the store. {1}", LoggingCategory, report.Guid, ex);
                // The document is only detached from the context when it was actually added; if
                // the failure came from the owner or email lookups nothing was added and there is
                // nothing to undo.
                if (reportAdded)
                {
                    Context.ReportDocuments.Remove(reportDoc);
                }
                // The exception is rethrown so AddReports can refresh the set and report the
                // failure to its caller.
                throw;
            }
        }

        /// <summary>
        /// Get a single report configuration document regardless of its container. Helper function for all public report retrieval functions.
        /// Do not expose to public.
        /// <param name="viewSettingsGuid">GUID of the report to retrieve</param>
        /// <returns>the report configuration document</returns>
        /// </summary>
        private ReportDocument GetReport(string guid)
        {
            Logger.Info("Getting report with GUID {0}...", LoggingCategory, guid);
            return Context.ReportDocuments
                            .Include(report => report.ReportConfiguration)
                            .Include(report => report.ReportConfiguration.ForwardTo)
                            .Include(report => report.ReportConfiguration.ReportOwners)
                            .FirstOrDefault(report => report.Guid.Equals(guid, StringComparison.Ordinal));
        }

        /// <summary>
        /// Find a generated a report given its GUID.
        /// </summary>
        /// <param name="guid">Report's GUID</param>
        /// <returns>The report, or null if no report was found</returns>
        public Report FindReport(string guid)
        {
            Logger.Info("Getting report with GUID {0}...", LoggingCategory, guid);
            ReportDocument viewDoc = GetReport(guid);
            if (viewDoc == null)
            {
                Logger.Info("Report with GUID {0} does not exist.", LoggingCategory, guid);
                return null;
            }
            return viewDoc.AsReport();
        }

        /// <summary>
        /// Get latest a report document from a specific date range.
        /// </summary>
        /// <param name="startDate">Start date of query.</param>
        /// <param name="endDate">End date of query.</param>
        public IEnumerable<Report> GetAllReportsByDate(DateTime startDate, DateTime endDate)
        {
            Logger.Info("Getting all reports between {0} and {1}.", LoggingCategory, startDate.ToShortDateString(), endDate.ToShortDateString());

            //Get all report documents
            var reportDocs = Context.ReportDocuments
                .Include("ReportConfiguration")
                .Include(customConfig => customConfig.ReportConfiguration.ForwardTo)
                .Include(customConfig => customConfig.ReportConfiguration.ReportOwners)
                .Where(report => report.DateGenerated >= startDate && report.DateGenerated <= endDate);

            //Get the reports
            List<Report> result = new List<Report>();
            // Iterating the query runs it against the database; the results are copied into a list
            // so the caller does not hold a live query on the context.
            foreach (var report in reportDocs)
            {
                result.Add(report.AsReport());
            }

            return result;
        }

        /// <summary>
        /// Get latest a report document from a specific date range and of a specified type.
        /// </summary>
        /// <param name="startDate">Start date of query.</param>
        /// <param name="endDate">End date of query.</param>
        /// <param name="reportTypeId">Type of report to return</param>
        public IEnumerable<Report> GetAllReportsByDateOfType(DateTime startDate, DateTime endDate, int reportTypeId)
        {
            Logger.Info("Getting all reports between {0} and {1} which are of type {2}.", LoggingCategory, startDate.ToShortDateString(), endDate.ToShortDateString(), reportTypeId.ToString());


            //Get all report documents
            var reportDocs = Context.ReportDocuments
                .Include("ReportConfiguration")
                .Include(customConfig => customConfig.ReportConfiguration.ForwardTo)
                .Include(customConfig => customConfig.ReportConfiguration.ReportOwners)
                .Where(report => report.DateGenerated >= startDate &&
                                    report.DateGenerated <= endDate &&
                                    report.ReportConfiguration.ReportTypeId == reportTypeId);

            //Get the reports
            List<Report> result = new List<Report>();
            foreach (var report in reportDocs)
            {
                result.Add(report.AsReport());
            }

            return result;
        }

        /// <summary>
        /// Get all reports in the store.
        /// </summary>
        /// <returns>IEnumerable of reports</returns>
        public IEnumerable<Report> GetAllReports()
        {
            Logger.Info("Getting all reports...", LoggingCategory);
            // Get report documents and their constraint
            var reports = Context.ReportDocuments
                .Include("ReportConfiguration")
                .Include(customConfig => customConfig.ReportConfiguration.ForwardTo)
                .Include(customConfig => customConfig.ReportConfiguration.ReportOwners);

            // Get the reports
            List<Report> result = new List<Report>();
            foreach (var report in reports)
            {
                result.Add(report.AsReport());
            }
            return result;
        }

        /// <summary>
        /// Update some or all constraints of a report. This action will not allow the change of the report name
        /// as the name is used as an identifier. To modify the report name, delete the report and re-add it under a different name.
        /// </summary>
        /// <param name="updated">Updated report configuration document.</param>
        /// <returns>The updated report configuration document.</returns>
        public Report UpdateReport(Report updated)
        {
            if (updated == null)
            {
                Logger.Warn("Null report provided for update. No update will take place.", LoggingCategory);
                return null;
            }

            // Find the existing report document to update
            ReportDocument viewDoc = Context.ReportDocuments
                .Include(report => report.ReportConfiguration)
                .Include(report => report.ReportConfiguration.ForwardTo)
                .Include(report => report.ReportConfiguration.ReportOwners)
                .FirstOrDefault(report => report.Guid.Equals(updated.Guid, StringComparison.Ordinal));

            if (viewDoc != null)
            {
                var updatedDoc = new ReportDocument(updated);
                // Copies only scalar properties of the Report onto the tracked document;
                // navigation collections such as owners and forward-to addresses are not touched
                // by SetValues.
                updatedDoc.Id = viewDoc.Id;

                // Update the parent
                this.Context.Entry(viewDoc).CurrentValues.SetValues(updated);

                // save
                this.Context.SaveChanges();

                Logger.Info("Updated report with GUID {0}.", LoggingCategory, updated.Guid);
            }
            else
            {
                Logger.Warn("Report with GUID {0} does not exist.", LoggingCategory, updated.Guid);
            }

            return updated;
        }

        /// <summary>
        /// Deletes the report document with its configuration and any owners or emails it alone
        /// referenced; an unknown GUID only logs.
        /// </summary>
        public void DeleteReport(string reportGuid)
        {
            // Find the existing report document to delete
            ReportDocument report = GetReport(reportGuid);

            // if found, delete it
            if (report != null)
            {
                // Delete owner if only reference
                var reportOwners = new List<Owner>(report.ReportConfiguration.ReportOwners);
                reportOwners.ForEach(o =>
                {
                    Owner ownerResult = Context.Owners.Include(owner => owner.ReportConfigurations).FirstOrDefault(owner => owner.Id == o.Id);
                    if (ownerResult != null)
                    {
                        // An owner is removed only when it is linked to fewer than two
                        // configurations, meaning this report's configuration is its sole
                        // reference; shared owners are kept for the other configurations.
                        if (ownerResult.ReportConfigurations == null || ownerResult.ReportConfigurations.Count < 2)
                        {
                            Context.Owners.Remove(ownerResult);
                        }
                    }
                });

                var reportForwardTos = new List<Email>(report.ReportConfiguration.ForwardTo);
                reportForwardTos.ForEach(em =>
                {
                    Email emailResult = Context.ForwardToEmails.Include(email => email.ReportConfigurations).FirstOrDefault(em2 => em2.Id == em.Id);
                    if (emailResult != null)
                    {
                        // Forward-to emails follow the same rule: an address still used by another
                        // configuration stays in the store.
                        if (emailResult.ReportConfigurations == null || emailResult.ReportConfigurations.Count < 2)
                        {
                            Context.ForwardToEmails.Remove(emailResult);
                        }
                    }
                });

                // Delete the report configuration and the report
                this.Context.ReportConfigurations.Remove(report.ReportConfiguration);
                this.Context.ReportDocuments.Remove(report);
                this.Context.SaveChanges();
                Logger.Info("Report with GUID {0} deleted.", LoggingCategory, reportGuid);
            }
            else
            {
                Logger.Info("Report with GUID {0} does not exist.", LoggingCategory, reportGuid);
            }
        }
        #endregion

        #region Custom View Configuration

        /// <summary>
        /// Add a collection of report configurations.
        /// </summary>
        /// <param name="reportConfigData">List of report configurations to be saved.</param>
        public void AddCustomReportConfigurations(List<CustomReportConfigData> reportConfigData)
        {
            try
            {
                Logger.Info("Adding {0} report configurations", LoggingCategory, reportConfigData.Count());
                // Each configuration is staged with commit false so that one SaveChanges writes
                // the batch.
                reportConfigData.ForEach(rc => AddCustomReportConfiguration(rc, false));
                Context.SaveChanges();
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when added {0} report configurations: {1}", LoggingCategory, reportConfigData.Count(), ex);
                //restore the database state
                ((IObjectContextAdapter)Context).ObjectContext.Refresh(RefreshMode.StoreWins, Context.Set<CustomReportConfigData>());
                throw;
            }
        }

        /// <summary>
        /// Add a report configuration to the store.
        /// </summary>
        /// <param name="reportConfigData">Report configuration to be saved</param>
        public void AddCustomReportConfiguration(CustomReportConfigData reportConfigData, bool commit = true)
        {
            var reportConfig = new CustomReportConfiguration(reportConfigData);
            AddReportConfiguration(reportConfig, commit);
        }

        /// <summary>
        /// Add a report configuration to the store.
        /// </summary>
        /// <param name="reportConfigData">Report configuration to be saved</param>
        /// <param name="bool">Whether or not the context should be committed.</param>
        /// If the value is false, the caller is required to call SaveChanges() on the context.
        /// This is useful in bulk adding where a batch of reportConfigData need to be added to the store.
        /// Since the save operation would be extremely costly, the commit is defered until the last item to be added/updated.
        private void AddReportConfiguration(CustomReportConfiguration reportConfig, bool commit)
        {
            // Save the report if we will commit it, but have the option to revert everything if
            // an error occured while commiting it to the database.
            bool reportAdded = false;
            try
            {
                Logger.Info(LogAddingConfig, LoggingCategory, reportConfig.ReportConfiguration.Guid);

                // Validate the owners
                var owners = new List<Owner>(reportConfig.ReportConfiguration.ReportOwners);
                // Unlike AddReport, the owner match here uses the default string Equals on
                // OwnerGuid, so whether it ignores case depends on how the query is translated and
                // the database collation.
                owners.ForEach(baseOwner =>
                {
                    // Check if an existing owner can be found. If so, add him and remove the new one
                    Owner existingOwner = Context.Owners.FirstOrDefault(owner => owner.OwnerGuid.Equals(baseOwner.OwnerGuid));
                    if (existingOwner != null)
                    {
                        reportConfig.ReportConfiguration.ReportOwners.Remove(baseOwner);
                        reportConfig.ReportConfiguration.ReportOwners.Add(existingOwner);
                    }
                });

                // Validate the forward to emails
                var forwardToAddresses = new List<Email>(reportConfig.ReportConfiguration.ForwardTo);
                forwardToAddresses.ForEach(email =>
                {
                    // Check if an existing email can be found. If so, add him and remove the new one
                    Email existingEmail = Context.ForwardToEmails.FirstOrDefault(em2 => em2.Address.Equals(email.Address, StringComparison.InvariantCultureIgnoreCase));
                    if (existingEmail != null)
                    {
                        reportConfig.ReportConfiguration.ForwardTo.Remove(email);
                        reportConfig.ReportConfiguration.ForwardTo.Add(existingEmail);
                    }
                });

                // The configuration, its ReportConfiguration, owners and emails are added as one
                // graph; reused owners and emails found above are attached rather than inserted.
                Context.CustomConfigurations.Add(reportConfig);
                reportAdded = true;
                if (commit)
                {
                    Context.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // Errors here are logged and rethrown after the added configuration is detached,
                // so callers, including the batch method, receive the exception from this path.
                Logger.Error(LogError, LoggingCategory, ex);
                // The save did not succeeded, delete the inserted report
                if (reportAdded)
                {
                    Context.CustomConfigurations.Remove(reportConfig);
                }
                throw;
            }
        }

        /// <summary>
        /// Find a report configuration document.
        /// </summary>
        /// <param name="guid">Report configuration GUID.</param>
        private CustomReportConfiguration FindCustomReportConfiguration(string guid)
        {
            Logger.Info("Getting report with GUID {0}.", LoggingCategory, guid);
            return Context.CustomConfigurations
                                  .Include(report => report.ReportConfiguration)
                                  .Include(report => report.ReportConfiguration.ForwardTo)
                                  .Include(report => report.ReportConfiguration.ReportOwners)
                                  .FirstOrDefault(rcd => rcd.ReportConfiguration.Guid.Equals(guid, StringComparison.Ordinal));
        }

        /// <summary>
        /// Get an existing report configuration using its GUID.
        /// </summary>
        /// <param name="viewSettingsGuid">GUID of the report configuration.</param>
        /// <returns>The report configuration. Null if not found.</returns>
        public CustomReportConfigData GetCustomReportConfiguration(string guid)
        {
            Logger.Info("Getting report with GUID {0}.", LoggingCategory, guid);
            var reportConfigDoc = Context.CustomConfigurations
                                           .Include(report => report.ReportConfiguration)
                                           .Include(report => report.ReportConfiguration.ForwardTo)
                                           .Include(report => report.ReportConfiguration.ReportOwners)
                                           .FirstOrDefault(rcd => rcd.ReportConfiguration.Guid.Equals(guid, StringComparison.Ordinal));

            if (reportConfigDoc == null)
            {
                return null;
            }

            // Check if the view configuration is a schedule.
            if (reportConfigDoc is ReportScheduleConfiguration)
            {
                return Context.CustomConfigurations.OfType<ReportScheduleConfiguration>()
                                               .Include(customConfig => customConfig.ReportConfiguration)
                                               .Include(customConfig => customConfig.ReportConfiguration.ForwardTo)
                                               .Include(customConfig => customConfig.ReportConfiguration.ReportOwners)
                                               .Include(customConfig => customConfig.DailySchedules)
                                               .FirstOrDefault(reportSchedule => reportSchedule.ReportConfiguration.Guid.Equals(guid, StringComparison.Ordinal)).AsScheduledReportConfigData();
            }

            return reportConfigDoc.AsCustomReportConfigData();
        }

        /// <summary>
        /// Get all custom report configurations using their report type.
        /// </summary>
        /// <param name="reportTypeId">Report type identifier.</param>
        public IEnumerable<CustomReportConfigData> GetCustomReportConfigurationsByType(int reportTypeId)
        {
            Logger.Info("Getting all reports of type {0}.", LoggingCategory, reportTypeId.ToString());

            var reportConfigs = Context.CustomConfigurations
                            .Include(customConfig => customConfig.ReportConfiguration)
                            .Include(customConfig => customConfig.ReportConfiguration.ForwardTo)
                            .Include(customConfig => customConfig.ReportConfiguration.ReportOwners)
                            .Where(reportConfig => reportConfig.ReportConfiguration.ReportTypeId == reportTypeId);

            var result = new List<CustomReportConfigData>();
            foreach (var reportConig in reportConfigs)
            {
                result.Add(reportConig.AsCustomReportConfigData());
            }

            return result;
        }

        /// <summary>
        /// Get all report configurations in the store.
        /// </summary>
        /// <returns>IEnumerable of report configurations.</returns>
        public IEnumerable<CustomReportConfigData> GetAllCustomReportConfigurationData()
        {
            Logger.Info("Getting all report configurations.", LoggingCategory);
            var reportsRefs = Context.CustomConfigurations
                                      .Include(customConfig => customConfig.ReportConfiguration)
                                      .Include(customConfig => customConfig.ReportConfiguration.ForwardTo)
                                      .Include(customConfig => customConfig.ReportConfiguration.ReportOwners);

            if (reportsRefs == null)
            {
                return Enumerable.Empty<CustomReportConfigData>();
            }

            List<CustomReportConfigData> result = new List<CustomReportConfigData>();

            // Convert the documents to their respective report configurataitons
            foreach (var viewRef in reportsRefs)
            {
                // Is the current version a schedule?
                if (viewRef is ReportScheduleConfiguration)
                {
                    // Cast it as a report schedule configuration so it can be
                    // converted into the corresponding schedule report configuration class.
                    var configAsSchedule = viewRef as ReportScheduleConfiguration;
                    result.Add(configAsSchedule.AsScheduledReportConfigData());
                }
                else
                {
                    result.Add(viewRef.AsCustomReportConfigData());
                }
            }

            return result;
        }

        /// <summary>
        /// Update some or all report configuration elements.
        /// </summary>
        /// <param name="updated">Report configuration to be updated.</param>
        /// <returns>The updated version of the original report configuration.</returns>
        public CustomReportConfigData UpdateCustomReportConfig(CustomReportConfigData updated)
        {
            if (updated == null)
            {
                Logger.Warn("Null value provided for update. No update will take place.", LoggingCategory);
                return null;
            }

            var foundReportCongif = Context.CustomConfigurations
                                        .Include(customConfig => customConfig.ReportConfiguration)
                                        .Include(customConfig => customConfig.ReportConfiguration.ForwardTo)
                                        .Include(customConfig => customConfig.ReportConfiguration.ReportOwners)
                                        .FirstOrDefault(reportConfig => reportConfig.ReportConfiguration.Guid == updated.ReportConfiguration.Guid);

            if (foundReportCongif != null)
            {
                var updatedReportCongif = new CustomReportConfiguration(updated);

                // If the existing document is a schedule 
                // Delete the existing document and re-add it in order to properly apply
                // all changes within it
                if (foundReportCongif is ReportScheduleConfiguration)
                {
                    // A stored schedule is replaced by deleting it and adding the data as a plain
                    // custom configuration, so the entry is no longer a schedule after this
                    // update.
                    DeleteScheduleReportConfiguration(updated.ReportConfiguration.Guid);
                    AddCustomReportConfiguration(updated);
                }
                else
                {
                    // The existing key is copied onto the new entity so the navigation-property
                    // helpers match it to the tracked row.
                    updatedReportCongif.Id = foundReportCongif.Id;

                    // Update navigation properties:
                    // - Update the existing entity
                    Context.UpdateNavigationProperty(foundReportCongif, updatedReportCongif);
                    // - Update the report configuration
                    Context.UpdateNavigationProperty(foundReportCongif.ReportConfiguration, updatedReportCongif.ReportConfiguration);
                    Context.UpdateComplexNavigationProperty(foundReportCongif.ReportConfiguration.ReportOwners, updatedReportCongif.ReportConfiguration.ReportOwners, false);
                    Context.UpdateComplexNavigationProperty(foundReportCongif.ReportConfiguration.ForwardTo, updatedReportCongif.ReportConfiguration.ForwardTo, false);
                }

                // Commits whichever path ran above in one call.
                Context.SaveChanges();

                Logger.Info("Report configuration with GUID {0} updated.", LoggingCategory, updated.ReportConfiguration.Guid);
            }
            else
            {
                Logger.Warn("Report configuration data with GUID {0} does not exist. No updates will take place.", LoggingCategory, updated.ReportConfiguration.Guid);
                return null;
            }

            return foundReportCongif.AsCustomReportConfigData();
        }

        /// <summary>
        /// Delete the reference to an existing report configuration and all associated data.
        /// </summary>
        /// <param name="viewSettingsGuid">GUID of the report configuration.</param>
        public void DeleteCustomReportConfiguration(string reportConfigGuid)
        {
            // Fetch the existing document to delete
            CustomReportConfiguration rconfigDoc = FindCustomReportConfiguration(reportConfigGuid);

            // if found, delete it
            if (rconfigDoc != null && rconfigDoc is ReportScheduleConfiguration)
            {
                Logger.Info("Report configuration with GUID {0} exist, but is a schedule. No deletion will take place.", LoggingCategory, reportConfigGuid);
            }
            else if (rconfigDoc != null)
            {
                DeleteCustomReportConfiguration(rconfigDoc);
            }
            else
            {
                Logger.Warn("Report configuration with GUID {0} does not exist.", LoggingCategory, reportConfigGuid);
            }
        }

        /// <summary>
        /// Delete the reference to an existing report configuration and all associated data.
        /// </summary>
        /// <param name="viewSettingsGuid">GUID of the report configuration.</param>
        private void DeleteCustomReportConfiguration(CustomReportConfiguration rConfig)
        {
            // if found, delete it
            if (rConfig != null)
            {
                Logger.Info("Removing report configuration with GUID {0}.", LoggingCategory, rConfig.ReportConfiguration.Guid);

                // Delete any schedules
                if (rConfig is ReportScheduleConfiguration)
                {
                    // Schedules are copied to a list before removal because removing them changes
                    // the DailySchedules collection being read.
                    var schedules = (rConfig as ReportScheduleConfiguration).DailySchedules.ToList();
                    schedules.ForEach(ds => this.Context.DailySchedules.Remove(ds));
                }

                // Delete the config and the view configuration
                this.Context.ReportConfigurations.Remove(rConfig.ReportConfiguration);
                this.Context.CustomConfigurations.Remove(rConfig);
                this.Context.SaveChanges();
            }
            else
            {
                Logger.Warn("Report configuration with GUID {0} does not exist.", LoggingCategory, rConfig.ReportConfiguration.Guid);
            }
        }

        /// <summary>
        /// Sets the favorite status of a report configuration. Useful when user only change favorite status and don't need to change anything else.
        /// </summary>
        /// <param name="viewSettingsGuid">GUID of the report configuration to update.</param>
        /// <param name="favStatus">New status of the favorite flag.</param>
        public void SetCustomConfigFavouriteStatus(string reportConfigGuid, bool favStatus)
        {
            var existingConfigDoc = Context.CustomConfigurations.Include("ReportConfiguration").FirstOrDefault(reportConfig => reportConfig.ReportConfiguration.Guid == reportConfigGuid);
            if (existingConfigDoc != null)
            {
                var updatedConfigDoc = FindCustomReportConfiguration(reportConfigGuid);
                // Set the id to the updated doc from the existing doc
                updatedConfigDoc.Id = existingConfigDoc.Id;
                updatedConfigDoc.ReportConfiguration.IsFavourite = favStatus;

                // Update the existing configuration from the updated one
                this.Context.Entry(existingConfigDoc).CurrentValues.SetValues(updatedConfigDoc);

                this.Context.SaveChanges();

                Logger.Info("Report configuration with GUID {0} updated.", LoggingCategory, reportConfigGuid);
            }
            else
            {
                Logger.Warn("Report configuration data with GUID {0} does not exist. No updates will take place.", LoggingCategory, reportConfigGuid);
            }
        }

        /// <summary>
        /// Sets whether or not a report is shared.
        /// </summary>
        /// <param name="reportConfigGuid">GUID of the report configuration to set.</param>
        /// <param name="shareType">Public or Private sharing status.</param>
        public void SetCustomConfigSharedStatus(string reportConfigGuid, ReportAccessType shareType)
        {
            var existingConfigDoc = Context.ReportConfigurations.FirstOrDefault(reportConfig => reportConfig.Guid.Equals(reportConfigGuid, StringComparison.OrdinalIgnoreCase));
            if (existingConfigDoc != null)
            {
                // Updated doc is the existing configuration data with the specified sharing flag
                var updatedConfigDoc = new ReportConfiguration(existingConfigDoc.AsReportConfigData());
                updatedConfigDoc.Id = existingConfigDoc.Id;
                updatedConfigDoc.ReportAccessType = shareType;

                // Update the existing configuration from the updated one
                this.Context.Entry(existingConfigDoc).CurrentValues.SetValues(updatedConfigDoc);

                this.Context.SaveChanges();

                Logger.Info("Report configuration with GUID {0} updated.", LoggingCategory, reportConfigGuid);
            }
            else
            {
                Logger.Warn("Report configuration data with GUID {0} does not exist. No updates will take place.", LoggingCategory, reportConfigGuid);
            }
        }
        #endregion

        #region Schedule Report Configuration

        /// <summary>
        /// Get the schedule report configuration from the store.
        /// This function cast the original report configuration into a
        /// schedule report configuration for proper type identification.
        /// </summary>
        /// <param name="guid">GUID of the report configuration to get an 
        /// associated schedule for.</param>
        /// <returns>The schedule report configuration. Null if not found.</returns>
        public ScheduledReportConfigData GetScheduledReportConfiguration(string guid)
        {
            Logger.Info("Getting report with GUID {0}.", LoggingCategory, guid);
            var reportSchedule = Context.CustomConfigurations.OfType<ReportScheduleConfiguration>()
                                         .Include("ReportConfiguration")
                                         .Include(customConfig => customConfig.ReportConfiguration.ForwardTo)
                                         .Include(customConfig => customConfig.ReportConfiguration.ReportOwners)
                                         .Include(scheduleConfig => scheduleConfig.DailySchedules)
                                         .FirstOrDefault(rcd => rcd.ReportConfiguration.Guid.Equals(guid, StringComparison.Ordinal));

            // If no schedule were found, return.
            if (reportSchedule == null)
            {
                return null;
            }

            return reportSchedule.AsScheduledReportConfigData();
        }

        /// <summary>
        /// Add a report schedule configuration.
        /// </summary>
        /// <param name="reportConfigData">Report configuration to be saved.</param>
        public void AddScheduleReportConfiguration(ScheduledReportConfigData reportConfigData, bool commit = true)
        {
            var configDoc = new ReportScheduleConfiguration(reportConfigData);
            AddReportConfiguration(configDoc, commit);
        }

        /// <summary>
        /// Delete the reference to an existing schedule configuration and all associated data.
        /// </summary>
        /// <param name="viewSettingsGuid">GUID of the report configuration.</param>
        public void DeleteScheduleReportConfiguration(string reportConfigGuid)
        {
            Logger.Info("Deleting report schedule configuration with GUID {0}.", LoggingCategory, reportConfigGuid);

            // Fetch the existing report schedule document to delete
            var rconfigDoc = FindReportScheduleConfiguration(reportConfigGuid);
            if (rconfigDoc != null)
            {
                DeleteCustomReportConfiguration(rconfigDoc as CustomReportConfiguration);
            }
            else
            {
                Logger.Warn("Report configuration with GUID {0} does not exist.", LoggingCategory, reportConfigGuid);
            }
        }

        /// <summary>
        /// Update an existing report schedule configuration to reflect any new changes contained
        /// in the report schedule configuration provided argument.
        /// Replaces any sub-documents (daily, email, target, etc.)
        /// </summary>
        /// <param name="updated">New version of the report schedule configuration</param>
        /// <returns>Updated version of report schedule configuration object.</returns>
        public ScheduledReportConfigData UpdateScheduledReportConfig(ScheduledReportConfigData updated)
        {
            if (updated == null)
            {
                Logger.Warn("Null schedule configuration provided for update. No update will take place.", LoggingCategory);
                return null;
            }

            // Find the correct document to update
            var existingDoc = Context.CustomConfigurations
                .FirstOrDefault(reportSchedule => reportSchedule.ReportConfiguration.Guid.Equals(updated.ReportConfiguration.Guid, StringComparison.Ordinal));
            if (existingDoc != null)
            {
                var updatedDoc = new ReportScheduleConfiguration(updated);

                // If the existing document is not a schedule
                // Delete the existing document and re-add it in order to properly apply
                // all changes within it
                if (existingDoc is ReportScheduleConfiguration)
                {
                    // Refresh the existing document to make sure all complex navigation properties are filled
                    ReportScheduleConfiguration refreshedDocNav = Context.CustomConfigurations.OfType<ReportScheduleConfiguration>()
                                     .Include(customConfig => customConfig.ReportConfiguration)
                                     .Include(customConfig => customConfig.ReportConfiguration.ForwardTo)
                                     .Include(customConfig => customConfig.ReportConfiguration.ReportOwners)
                                     .Include(customConfig => customConfig.DailySchedules)
                                     .FirstOrDefault(reportSchedule => reportSchedule.ReportConfiguration.Guid.Equals(updated.ReportConfiguration.Guid, StringComparison.Ordinal));

                    if (refreshedDocNav != null)
                    {
                        updatedDoc.Id = refreshedDocNav.Id;

                        // Update navigation properties:
                        // - Update the existing entity
                        Context.UpdateNavigationProperty(refreshedDocNav, updatedDoc);
                        // - Update the report configuration
                        Context.UpdateNavigationProperty(refreshedDocNav.ReportConfiguration, updatedDoc.ReportConfiguration);
                        Context.UpdateComplexNavigationProperty(refreshedDocNav.ReportConfiguration.ReportOwners, updatedDoc.ReportConfiguration.ReportOwners, false);
                        Context.UpdateComplexNavigationProperty(refreshedDocNav.ReportConfiguration.ForwardTo, updatedDoc.ReportConfiguration.ForwardTo, false);
                        // - Update the schedule configurations
                        Context.UpdateComplexNavigationProperty(refreshedDocNav.DailySchedules, updatedDoc.DailySchedules, false);
                    }
                }
                else
                {
                    // A plain configuration is turned into a schedule by deleting it and adding
                    // the data anew, each step committing on its own.
                    DeleteCustomReportConfiguration(updated.ReportConfiguration.Guid);
                    AddScheduleReportConfiguration(updated);
                }

                // Save the changes
                Context.SaveChanges();

                return updatedDoc.AsScheduledReportConfigData();
            }
            else
            {
                Logger.Warn("Report schedule configuration with GUID {0} does not exist.", LoggingCategory, updated.ReportConfiguration.Guid);
            }

            return null;
        }

        /// <summary>
        /// Get all schedule report configurations in the store.
        /// This function will reverse query the database for all custom
        /// report configurations and limit the results to schedule report configurations.
        /// </summary>
        /// <returns>IEnumerable of schedule report configurations.</returns>
        public IEnumerable<ScheduledReportConfigData> GetAllScheduledReportConfigurationData()
        {
            Logger.Info("Getting all report configurations.", LoggingCategory);
            var reportSchedules = Context.CustomConfigurations
                .OfType<ReportScheduleConfiguration>()
                                          .Include("ReportConfiguration")
                                          .Include(customConfig => customConfig.ReportConfiguration.ForwardTo)
                                          .Include(customConfig => customConfig.ReportConfiguration.ReportOwners)
                                          .Include(scheduleConfig => scheduleConfig.DailySchedules);
            
            if (reportSchedules == null)
            {
                return Enumerable.Empty<ScheduledReportConfigData>();
            }

            List<ScheduledReportConfigData> viewSchedules = new List<ScheduledReportConfigData>();

            // Convert the documents to their respective report configurataitons
            foreach (var schedule in reportSchedules)
            {
                viewSchedules.Add(schedule.AsScheduledReportConfigData());
            }

            return viewSchedules;
        }

        #region Helper Functions
        /// <summary>
        /// Find a report schedule configuration document.
        /// </summary>
        /// <param name="guid">Report configuration GUID.</param>
        private ReportScheduleConfiguration FindReportScheduleConfiguration(string guid)
        {
            Logger.Info("Finding report schedule configuration with GUID {0}.", LoggingCategory, guid);
            return Context.CustomConfigurations.OfType<ReportScheduleConfiguration>()
                .Include(customConfig => customConfig.ReportConfiguration)
                .Include(customConfig => customConfig.ReportConfiguration.ForwardTo)
                .Include(customConfig => customConfig.ReportConfiguration.ReportOwners)
                .Include(scheduleConfig => scheduleConfig.DailySchedules)
                .FirstOrDefault(rcd => rcd.ReportConfiguration.Guid.Equals(guid, StringComparison.Ordinal));
        }
        #endregion
        #endregion

        #region Configuration statistics

        /// <summary>
        /// Get the count of all generated report for a specific user.
        /// </summary>
        /// <param name="tenantName">Currently active tenant name.</param>
        /// <param name="userGuid">User GUID to get all reports for.</param>
        /// <returns>Count of all generated reports.</returns>
        public int GetGeneratedReportCountForUser(string tenantName, string userGuid)
        {
            Logger.Info("Retrieving all generated report count for user {0}...", LoggingCategory, userGuid);

            // Is user a super user?
            bool isAllOwners = IsUserSuperUser(tenantName, userGuid);

            // The Count predicate is translated by Entity Framework into SQL, so the captured
            // isAllOwners flag becomes a query parameter; when it is true every report document is
            // counted regardless of owners.
            return Context.ReportDocuments
                        .Include(report => report.ReportConfiguration)
                        .Count(report => isAllOwners || report.ReportConfiguration.ReportOwners.Any(owner => owner.OwnerGuid.Equals(userGuid, StringComparison.Ordinal)));
        }

        /// <summary>
        /// Get the count of all shared report for a specific user.
        /// </summary>
        /// <param name="tenantName">Currently active tenant name.</param>
        /// <param name="userGuid">User GUID to get all reports for.</param>
        /// <returns>Count of all generated reports.</returns>
        public int GetSharedReportCountForUser(string tenantName, string userGuid)
        {
            Logger.Info("Retrieving all shared report count for user {0}...", LoggingCategory, userGuid);

            // Is user a super user?
            bool isAllOwners = IsUserSuperUser(tenantName, userGuid);

            return Context.ReportDocuments
                        .Include(report => report.ReportConfiguration)
                        .Include(report => report.ReportConfiguration.ReportOwners)
                        .Count(report =>
                            report.ReportConfiguration.ReportAccessType == ReportAccessType.Shared &&
                            (isAllOwners || report.ReportConfiguration.ReportOwners.Any(owner => owner.OwnerGuid.Equals(userGuid, StringComparison.Ordinal)))
                        );
        }

        /// <summary>
        /// Get the count of all generated scheduled report for a specific user.
        /// </summary>
        /// <param name="tenantName">Currently active tenant name.</param>
        /// <param name="userGuid">User GUID to get all reports for.</param>
        /// <returns>Count of all generated reports.</returns>
        public int GetScheduledReportCountForUser(string tenantName, string userGuid)
        {
            Logger.Info("Retrieving all scheduled report count for user {0}...", LoggingCategory, userGuid);

            // Is user a super user?
            bool isAllOwners = IsUserSuperUser(tenantName, userGuid);

            return Context.CustomConfigurations.OfType<ReportScheduleConfiguration>()
                                          .Include(scheduleConfig => scheduleConfig.ReportConfiguration)
                                          .Include(scheduleConfig => scheduleConfig.ReportConfiguration.ReportOwners)
                                          .Count(scheduleConfig => isAllOwners || scheduleConfig.ReportConfiguration.ReportOwners.Any(owner => owner.OwnerGuid.Equals(userGuid, StringComparison.Ordinal)));
        }

        /// <summary>
        /// Get the count of all created custom report configurations for a specific user.
        /// </summary>
        /// <param name="tenantName">Currently active tenant name.</param>
        /// <param name="userGuid">User GUID to get all report configurations for.</param>
        /// <returns>Count of all generated reports.</returns>
        public int GetCustomReportCountForUser(string tenantName, string userGuid)
        {
            Logger.Info("Retrieving all custom report count for user {0}...", LoggingCategory, userGuid);

            // Is user a super user?
            bool isAllOwners = IsUserSuperUser(tenantName, userGuid);

            if (isAllOwners)
            {
                return Context.CustomConfigurations
                   .Include(scheduleConfig => scheduleConfig.ReportConfiguration)
                   .Count(scheduleConfig => !(scheduleConfig is ReportScheduleConfiguration));
            }

            return Context.CustomConfigurations
                                          .Include(scheduleConfig => scheduleConfig.ReportConfiguration)
                                          .Include(scheduleConfig => scheduleConfig.ReportConfiguration.ReportOwners)
                                          .Count(scheduleConfig => !(scheduleConfig is ReportScheduleConfiguration) &&
                                                                    scheduleConfig.ReportConfiguration.ReportOwners.Any(owner => owner.OwnerGuid.Equals(userGuid, StringComparison.Ordinal)));
        }

        /// <summary>
        /// Get the count of all marked custom report configurations as favorite for a specific user.
        /// </summary>
        /// <param name="tenantName">Currently active tenant name.</param>
        /// <param name="userGuid">User GUID to get all report configurations for.</param>
        /// <returns>Count of all generated reports.</returns>
        public int GetFavouriteReportCountForUser(string tenantName, string userGuid)
        {
            Logger.Info("Retrieving all favourite report count for user {0}...", LoggingCategory, userGuid);

            // Is user a super user?
            bool isAllOwners = IsUserSuperUser(tenantName, userGuid);

            if (isAllOwners)
            {
                return Context.CustomConfigurations
                           .Include(report => report.ReportConfiguration)
                           .Count(report => report.ReportConfiguration.IsFavourite);
            }

            // Check if the views are owned by the user
            return Context.CustomConfigurations
                           .Include(report => report.ReportConfiguration)
                           .Include(report => report.ReportConfiguration.ReportOwners)
                           .Count(report =>
                               report.ReportConfiguration.IsFavourite &&
                               report.ReportConfiguration.ReportOwners.Any(owner => owner.OwnerGuid.Equals(userGuid, StringComparison.Ordinal))
                           );
        }

        /// <summary>
        /// Get the count of all generated reports.
        /// </summary>
        /// <param name="sharedOnly">Flag which, if true, limits the count to shared reports only</param>
        /// <returns>Count of all generated reports.</returns>
        public int GetReportGeneratedCount(bool sharedOnly = false)
        {
            Logger.Info("Retrieving all generated report count...", LoggingCategory);

            if (sharedOnly)
            {
                return Context.ReportDocuments
                        .Include(report => report.ReportConfiguration)
                        .Count(report => (report.ReportConfiguration.ReportAccessType == ReportAccessType.Shared));
            }

            return Context.ReportDocuments.Count();
        }


        /// <summary>
        /// Get the count of all generated reports.
        /// </summary>
        /// <param name="sharedOnly">Flag which, if true, limits the count to shared reports only</param>
        /// <returns>Count of all generated reports.</returns>
        public int GetReportGeneratedCount(bool sharedOnly, DateTime startDate, DateTime endDate)
        {
            Logger.Info("Retrieving all generated report count...", LoggingCategory);
            
            if (sharedOnly)
            {
                return Context.ReportDocuments.Count(report => (report.ReportConfiguration.ReportAccessType == ReportAccessType.Shared) && 
                                report.DateGenerated >= startDate &&
                                report.DateGenerated <= endDate);
            }

            return Context.ReportDocuments.Count(report => report.DateGenerated >= startDate &&
                                                            report.DateGenerated <= endDate);
        }

        /// <summary>
        /// Get the count of all custom report configurations.
        /// </summary>
        /// <param name="sharedOnly">Flag which, if true, limits the count to favourited report configurations only</param>
        /// <returns>Count of all created custom report configurations.</returns>
        public int GetCustomReportConfigurationCount(bool favouriteOnly)
        {
            Logger.Info("Getting all the report configuration counts...", LoggingCategory);

            if (favouriteOnly)
            {
                return Context.CustomConfigurations.OfType<CustomReportConfiguration>()
                                                   .Include(customConfig => customConfig.ReportConfiguration)
                                                   .Count(report => report.ReportConfiguration.IsFavourite);
            }

            return Context.CustomConfigurations.OfType<CustomReportConfiguration>().Include(customConfig => customConfig.ReportConfiguration).Count();
        }

        /// <summary>
        /// Get all report schedule configurations count from the store.
        /// </summary>
        /// <param name="sharedOnly">Flag which, if true, limits the count to favorite report schedule configurations only</param>
        /// <returns>Count of schedule report schedule configurations.</returns>
        public int GetReportScheduleConfigurationCount(bool favouriteOnly)
        {
            Logger.Info("Getting all the report schedule configurations.", LoggingCategory);
            if (favouriteOnly)
            {
                return Context.CustomConfigurations.OfType<ReportScheduleConfiguration>()
                   .Include(scheduleConfig => scheduleConfig.ReportConfiguration)
                   .Count(scheduleConfig => scheduleConfig.ReportConfiguration.IsFavourite);
            }
            return Context.CustomConfigurations.OfType<ReportScheduleConfiguration>().Count();
        }

        /// <summary>
        /// Get all generated report for a specific user.
        /// </summary>
        /// <param name="tenantName">Currently active tenant name.</param>
        /// <param name="userGuid">User GUID to get all reports for.</param>
        /// <returns>IEnumerable of reports</returns>
        public IEnumerable<Report> GetAllGeneratedReportsForUser(string tenantName, string userGuid)
        {
            Logger.Info("Retrieving all generated reports for user {0}...", LoggingCategory, userGuid);

            List<Report> result = new List<Report>();
            IEnumerable<ReportDocument> generatedReports = null;

            // Is user a super user?
            if (IsUserSuperUser(tenantName, userGuid))
            {
                generatedReports = Context.ReportDocuments
                                    .Include(report => report.ReportConfiguration)
                                    .Include(report => report.ReportConfiguration.ReportOwners)
                                    .Include(report => report.ReportConfiguration.ForwardTo);
            }
            else
            {
                generatedReports = Context.ReportDocuments
                                    .Include(report => report.ReportConfiguration)
                                    .Include(report => report.ReportConfiguration.ReportOwners)
                                    .Include(report => report.ReportConfiguration.ForwardTo)
                                    .Where(report => report.ReportConfiguration.ReportOwners.Any(owner => owner.OwnerGuid.Equals(userGuid, StringComparison.Ordinal)));
            }

            // Check if we got any reports
            if (generatedReports == null)
            {
                return Enumerable.Empty<Report>();
            }

            foreach (var rep in generatedReports)
            {
                result.Add(rep.AsReport());
            }

            return result;
        }

        /// <summary>
        /// Get all scheduled report configuration for a specific user.
        /// </summary>
        /// <param name="tenantName">Currently active tenant name.</param>
        /// <param name="userGuid">User GUID to get all report schedules for.</param>
        /// <returns>IEnumerable of schedule report configuration.</returns>
        public IEnumerable<ScheduledReportConfigData> GetAllScheduleConfigsForUser(string tenantName, string userGuid)
        {
            Logger.Info("Retrieving all scheduled report configurations for user {0}...", LoggingCategory, userGuid);

            List<ScheduledReportConfigData> result = new List<ScheduledReportConfigData>();
            IEnumerable<ReportScheduleConfiguration> schedules = null;

            // Is user a super user?
            if (IsUserSuperUser(tenantName, userGuid))
            {
                schedules = Context.CustomConfigurations.OfType<ReportScheduleConfiguration>()
                                          .Include(scheduleConfig => scheduleConfig.ReportConfiguration)
                                          .Include(scheduleConfig => scheduleConfig.ReportConfiguration.ReportOwners)
                                          .Include(scheduleConfig => scheduleConfig.ReportConfiguration.ForwardTo)
                                          .Include(scheduleConfig => scheduleConfig.DailySchedules);
            }
            else
            {
                schedules = Context.CustomConfigurations.OfType<ReportScheduleConfiguration>()
                                          .Include(scheduleConfig => scheduleConfig.ReportConfiguration)
                                          .Include(scheduleConfig => scheduleConfig.ReportConfiguration.ReportOwners)
                                          .Include(scheduleConfig => scheduleConfig.ReportConfiguration.ForwardTo)
                                          .Include(scheduleConfig => scheduleConfig.DailySchedules)
                                          .Where(scheduleConfig => scheduleConfig.ReportConfiguration.ReportOwners.Any(owner => owner.OwnerGuid.Equals(userGuid, StringComparison.Ordinal)));
            }

            // Check if we got any schedules
            if (schedules == null)
            {
                return Enumerable.Empty<ScheduledReportConfigData>();
            }

            foreach (var sched in schedules)
            {
                result.Add(sched.AsScheduledReportConfigData());
            }

            return result;
        }

        /// <summary>
        /// Get all shared report for a specific user.
        /// </summary>
        /// <param name="tenantName">Currently active tenant name.</param>
        /// <param name="userGuid">User GUID to get all reports for.</param>
        /// <returns>IEnumerable of reports</returns>
        public IEnumerable<Report> GetAllSharedReportsForUser(string tenantName, string userGuid)
        {
            Logger.Info("Retrieving all shared reports for user {0}...", LoggingCategory, userGuid);

            List<Report> result = new List<Report>();
            IEnumerable<ReportDocument> generatedReports = null;

            // Is user a super user?
            if (IsUserSuperUser(tenantName, userGuid))
            {
                generatedReports = Context.ReportDocuments
                        .Include(report => report.ReportConfiguration)
                        .Include(report => report.ReportConfiguration.ReportOwners)
                        .Include(report => report.ReportConfiguration.ForwardTo)
                        .Where(report => report.ReportConfiguration.ReportAccessType == ReportAccessType.Shared);
            }
            else
            {
                generatedReports = Context.ReportDocuments
                        .Include(report => report.ReportConfiguration)
                        .Include(report => report.ReportConfiguration.ReportOwners)
                        .Include(report => report.ReportConfiguration.ForwardTo)
                        .Where(report =>
                            report.ReportConfiguration.ReportAccessType == ReportAccessType.Shared &&
                            report.ReportConfiguration.ReportOwners.Any(owner => owner.OwnerGuid.Equals(userGuid, StringComparison.Ordinal))
                        );
            }
            
            foreach (var rep in generatedReports)
            {
                result.Add(rep.AsReport());
            }

            return result;
        }

        /// <summary>
        /// Get all custom report configuration for a specific user.
        /// </summary>
        /// <param name="tenantName">Currently active tenant name.</param>
        /// <param name="userGuid">User GUID to get all report configurations for.</param>
        /// <returns>IEnumerable of Custom report configuration.</returns>
        public IEnumerable<CustomReportConfigData> GetAllCustomReportConfigsForUser(string tenantName, string userGuid)
        {
            Logger.Info("Retrieving all custom report configurations for user {0}...", LoggingCategory, userGuid);

            List<CustomReportConfigData> result = new List<CustomReportConfigData>();
            IEnumerable<CustomReportConfiguration> resultReports = null;

            // Is user a super user?
            if (IsUserSuperUser(tenantName, userGuid))
            {
                resultReports = Context.CustomConfigurations
                                   .Include(scheduleConfig => scheduleConfig.ReportConfiguration)
                                   .Include(scheduleConfig => scheduleConfig.ReportConfiguration.ReportOwners)
                                   .Include(scheduleConfig => scheduleConfig.ReportConfiguration.ForwardTo)
                                   .Where(scheduleConfig => !(scheduleConfig is ReportScheduleConfiguration));
            }
            else
            {
                resultReports = Context.CustomConfigurations
                                             .Include(scheduleConfig => scheduleConfig.ReportConfiguration)
                                             .Include(scheduleConfig => scheduleConfig.ReportConfiguration.ReportOwners)
                                             .Include(scheduleConfig => scheduleConfig.ReportConfiguration.ForwardTo)
                                             .Where(scheduleConfig => !(scheduleConfig is ReportScheduleConfiguration) &&
                                                                       scheduleConfig.ReportConfiguration.ReportOwners.Any(owner => owner.OwnerGuid.Equals(userGuid, StringComparison.Ordinal)));

            }
            
            foreach (var report in resultReports)
            {
                result.Add(report.AsCustomReportConfigData());
            }

            return result;
        }

        /// <summary>
        /// Get all favourite report configuration for a specific user.
        /// </summary>
        /// <param name="tenantName">Currently active tenant name.</param>
        /// <param name="userGuid">User GUID to get all favourite report configurations for.</param>
        /// <returns>IEnumerable of favourite report configuration.</returns>
        public IEnumerable<CustomReportConfigData> GetAllFavouriteReportConfigsForUser(string tenantName, string userGuid)
        {
            Logger.Info("Retrieving all favourite report configurations for user {0}...", LoggingCategory, userGuid);

            List<CustomReportConfigData> result = new List<CustomReportConfigData>();
            IEnumerable<CustomReportConfiguration> resultReports = null;
            // check if user is superuser
            if (IsUserSuperUser(tenantName, userGuid))
            {
                resultReports = Context.CustomConfigurations
                                   .Include(report => report.ReportConfiguration)
                                   .Include(report => report.ReportConfiguration.ReportOwners)
                                   .Where(report => report.ReportConfiguration.IsFavourite);
            }
            else
            {
                resultReports = Context.CustomConfigurations
                                    .Include(report => report.ReportConfiguration)
                                    .Include(report => report.ReportConfiguration.ReportOwners)
                                    .Where(report =>
                                        report.ReportConfiguration.IsFavourite &&
                                        report.ReportConfiguration.ReportOwners.Any(owner => owner.OwnerGuid.Equals(userGuid, StringComparison.Ordinal))
                                    );
            }

            foreach (var report in resultReports)
            {
                if (report is ReportScheduleConfiguration)
                {
                    result.Add((report as ReportScheduleConfiguration).AsScheduledReportConfigData());
                }
                else
                {
                    result.Add(report.AsCustomReportConfigData());
                }
            }
            return result;
        }

        /// <summary>
        /// Check with the directory management service if a user is a superuser.
        /// </summary>
        /// <param name="userGuid">User GUID to verify.</param>
        /// <returns>True if the user is a superuser, false otherwise.</returns>
        private static bool IsUserSuperUser(string tenantName, string userGuid)
        {
            // A new unauthenticated directory client is opened and closed on every call, and the
            // whole super-user list for the tenant is fetched each time, so each per-user count or
            // listing costs one service round trip before any database work.
            using (var directoryMgmtClient = new SEPClient<IDirectoryManagement, SEPFormsInspector>(Authentication.Unauthenticated))
            {
                // Get the list of users that are superuser, then check if the user in question exists in that list
                return directoryMgmtClient.Client.GetAllSuperUsers(tenantName).Any(superUser => superUser.ObjectGuid.Equals(userGuid, StringComparison.Ordinal));
            }
        }
        #endregion
        #endregion

        #region Disposable pattern

        /// <summary>
        /// The context is disposed at most once; after the first call further calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    if (Context != null)
                    {
                        // Call Dispose on the context
                        Context.Dispose();
                    }
                }
            }

            disposed = true;
        }

        public void Dispose()
        {
            // Call Dispose with disposing = true.
            Dispose(true);
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
