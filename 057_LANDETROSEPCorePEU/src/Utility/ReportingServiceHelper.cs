namespace LANDETRO.SEP.Core.PEU.Utility
{
    #region

    using LANDETRO.SEP.Base;
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.WCF.Base;
    using LANDETRO.SEP.WCF.Client;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using LANDETRO.Common.WCF.Base;

    #endregion

    public static class ReportingServiceHelper
    {
        /// <summary>
        /// One handler is shared by every call that passes EventHandler, and its tenant name is
        /// always empty because it is built through the parameterless constructor. Calls that need
        /// the tenant on the handler side build their own ReportingEventHandler(tenantName) instead
        /// of using this one.
        /// </summary>
        private static ReportingEventHandler EventHandler = new ReportingEventHandler();

        /// <summary>
        /// This is the callback object that SEPClient needs for the duplex channel. The On*
        /// notifications have no effect here. The object's only observable state is the tenant name
        /// it reports through TenantName.
        /// </summary>
        private class ReportingEventHandler : IReportingCallback, ISEPDuplexSubscriber
        {
            /// <summary>
            /// Chains to the tenant constructor with an empty name. This is the form used for the
            /// shared static handler.
            /// </summary>
            public ReportingEventHandler() : this(string.Empty)
            {
            }

            private string tenantName = string.Empty;

            public ReportingEventHandler(string tenantName)
            {
                this.tenantName = tenantName;
            }

            public void OnReportAdded(ReportingEventArgs handler)
            {
            }

            public void OnReportScheduleConfigurationAdded(ReportingEventArgs handler)
            {
            }

            public void OnReportScheduleConfigurationRemoved(ReportingEventArgs handler)
            {
            }

            public void OnReportScheduleConfigurationUpdated(ReportingEventArgs handler)
            {
            }

            /// <summary>
            /// Returns the tenant supplied at construction, or an empty string for the shared
            /// handler.
            /// </summary>
            public string TenantName()
            {
                return tenantName;
            }
        }

        #region Generate Report

        /// <summary>
        /// Generates a report
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="configurationData">configuration data</param>
        public static async Task<GenerateReportResult> GenerateReport(string tenantName, ReportConfigData configurationData)
        {
            GenerateReportResult reportGenerationTask = null;
            using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(EventHandler, Authentication.Windows))
            {
                // The reply is captured in a continuation, and the client is disposed only after
                // the awaited continuation finishes. Because of that order, the channel stays open
                // until the result has been read. If the service call faults, reading task.Result
                // inside the continuation rethrows, and the await surfaces that exception.
                await slClient.Client.GenerateReport(tenantName, configurationData).ContinueWith(task =>
                {
                    reportGenerationTask = task.Result;
                });
            }

            return reportGenerationTask;
        }

        #endregion

        #region Add Report Schedule Configuration

        /// <summary>
        /// Adds the a report schedule configuration to the server
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="scheduledReportConfigData">schedule configuration</param>
        public static async Task AddReportSchedule(string tenantName, ScheduledReportConfigData scheduledReportConfigData)
        {
            // The synchronous service call runs on a pool thread via StartNew, so the caller is
            // not blocked. The client is created and disposed on that same thread, inside the
            // using, after the call returns. An exception from the call faults the task and is
            // rethrown at the await.
            await Task.Factory.StartNew(() =>
            {
                // Uses a tenant-specific handler and Forms authentication, unlike the delete and
                // query calls, which use the shared handler with Windows authentication.
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Forms))
                {
                    slClient.Client.AddReportScheduleConfiguration(tenantName, scheduledReportConfigData);
                }
            });
        }
        #endregion

        #region Update Report Schedule Configuration

        /// <summary>
        /// Updates report schedule configuration to the server
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="newScheduleConfigData">schedule configuration</param>
        public static async Task UpdateReportSchedule(string tenantName, ScheduledReportConfigData newScheduleConfigData)
        {
            await Task.Factory.StartNew(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Forms))
                {
                    slClient.Client.UpdateReportScheduleConfiguration(tenantName, newScheduleConfigData);
                }
            });
        }
        #endregion

        #region Delete Report Schedule Configuration

        /// <summary>
        /// Deletes a report schedule configuration
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="reportScheduleGuid">schdeule configuration guid</param>
        public static async Task DeleteReportSchedule(string tenantName, string reportScheduleGuid)
        {
            await Task.Factory.StartNew(() =>
            {
                // Uses the shared handler with Windows authentication, so the handler's tenant
                // name is empty here. The tenant is passed only as the service argument.
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(EventHandler, Authentication.Windows))
                {
                    slClient.Client.DeleteReportScheduleConfiguration(tenantName, reportScheduleGuid);
                }
            });
        }
        #endregion

        #region Get Report Schedule Configurations

        /// <summary>
        /// Gets all the report schedule configurations in the server
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <returns>a collection of schedule configurations</returns>
        public static async Task<IEnumerable<ScheduledReportConfigData>> GetAllReportSchedules(string tenantName)
        {
            // Stays null until the task completes and assigns the reply. It is returned only after
            // the await, so the caller never sees the initial null when the call succeeds.
            IEnumerable<ScheduledReportConfigData> result = null;
            await Task.Factory.StartNew(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(EventHandler, Authentication.Windows))
                {
                    // The collection is whatever the service returns. No null or empty check is
                    // applied here.
                    result = slClient.Client.GetAllReportScheduleConfigurations(tenantName);
                }
            });

            return result;
        }

        /// <summary>
        /// Gets a report schedule configurations for the GUID provided
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="reportScheduleGuid">configuration guid</param>
        /// <returns>a schedule configuration</returns>
        public static async Task<ScheduledReportConfigData> GetReportSchedule(string tenantName, string reportScheduleGuid)
        {
            ScheduledReportConfigData result = null;
            await Task.Factory.StartNew(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(EventHandler, Authentication.Windows))
                {
                    // The guid string is passed through unvalidated. Handling of an unknown or
                    // malformed guid is left to the service.
                    result = slClient.Client.GetReportScheduleConfiguration(tenantName, reportScheduleGuid);
                }
            });

            return result;
        }

        /// <summary>
        /// Retrieves a collection of report schedule configurations by the type
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="reportTypeId">schedule report type</param>
        /// <returns>a collection of schedule configurations</returns>
        public static async Task<IEnumerable<ScheduledReportConfigData>> GetAllReportSchedulesByType(string tenantName, int reportTypeId)
        {
            IEnumerable<ScheduledReportConfigData> result = null;
            await Task.Factory.StartNew(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(EventHandler, Authentication.Windows))
                {
                    result = slClient.Client.GetAllReportScheduleConfigurationsByType(tenantName, reportTypeId);
                }
            });

            return result;
        }

        /// <summary>
        /// Retrieves a collection of report schedule configurations by the specified occurrence
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="reportOccurrence">schedule configuarion occurence type</param>
        /// <returns>a collection of schedule configurations</returns>
        public static async Task<IEnumerable<ScheduledReportConfigData>> GetAllReportSchedulesByOccurrence(string tenantName, ReportOccurrence reportOccurrence)
        {
            IEnumerable<ScheduledReportConfigData> result = null;
            await Task.Factory.StartNew(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(EventHandler, Authentication.Windows))
                {
                    result = slClient.Client.GetAllReportScheduleConfigurationsByOccurrence(tenantName, reportOccurrence);
                }
            });

            return result;
        }

        #endregion

        #region Delete Report

        /// <summary>
        /// Deletes a report
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="reportGuid">report guid</param>
        public static async Task DeleteReport(string tenantName, string reportGuid)
        {
            await Task.Factory.StartNew(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(EventHandler, Authentication.Windows))
                {
                    slClient.Client.DeleteReport(tenantName, reportGuid);
                }
            });
        }
        #endregion

        #region Retrieve Reports and Report Info

        /// <summary>
        /// Retrieves a collection of reports stored in the specified startdate and end date period 
        /// startDate inclusive and endDate exclusive
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="startDate">start date</param>
        /// <param name="endDate">end date</param>
        /// <returns>a collection of reports</returns>
        public static async Task<IEnumerable<Report>> GetReports(string tenantName, DateTime startDate, DateTime endDate)
        {
            IEnumerable<Report> result = null;
            await Task.Factory.StartNew(() =>
            {
                // Forms authentication with a per-tenant handler. The date range is passed as
                // given; per the summary, startDate is inclusive and endDate is exclusive.
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Forms))
                {
                        result = slClient.Client.GetReports(tenantName, startDate, endDate);
                }
            });

            return result;
        }

        /// <summary>
        /// Retrieves a collection of reports of the provided type, stored in the specified startdate and end date period 
        /// startDate inclusive and endDate exclusive
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="startDate">start date</param>
        /// <param name="endDate">end date</param>
        /// <param name="reportTypeId">report type</param>
        /// <returns>a collection of reports</returns>
        public static async Task<IEnumerable<Report>> GetReportsByType(string tenantName, DateTime startDate, DateTime endDate, int reportTypeId)
        {
            IEnumerable<Report> result = null;
            await Task.Factory.StartNew(() =>
            {
                // Same range rule as GetReports, but over the shared handler with Windows
                // authentication.
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(EventHandler, Authentication.Windows))
                {
                    result = slClient.Client.GetReportsByType(tenantName, startDate, endDate, reportTypeId);
                }
            });

            return result;
        }

        /// <summary>
        /// Retrieves a report info object
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="reportGuid">report guid</param>
        /// <returns>report info</returns>
        public static async Task<ReportInfo> GetReportInfo(string tenantName, string reportGuid)
        {
            ReportInfo result = null;
            await Task.Factory.StartNew(() =>
            {
                // The choice of authentication is made inside the task, so it depends on the
                // principal seen on the thread that runs it. A SEPPrincipal gets Forms
                // authentication, and any other principal, including none, gets
                // Authentication.None.
                if (System.Threading.Thread.CurrentPrincipal is SEPPrincipal)
                {
                    using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Forms))
                    {
                        result = slClient.Client.GetReportInfo(tenantName, reportGuid);
                    }
                }
                else
                {
                    // The fallback branch makes the identical GetReportInfo call with no
                    // authentication.
                    using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.None))
                    {
                        result = slClient.Client.GetReportInfo(tenantName, reportGuid);
                    }
                }
            });

            return result;
        }

        /// <summary>
        /// Retrieves a report
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="reportGuid">report guid</param>
        /// <returns>report</returns>
        public static async Task<Report> GetReport(string tenantName, string reportGuid)
        {
            Report result = null;

            await Task.Factory.StartNew(() =>
            {
                // Forms authentication with a tenant-specific handler, matching GetReportInfo when
                // the principal is a SEPPrincipal.
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Forms))
                {
                    result = slClient.Client.GetReport(tenantName, reportGuid);
                }
            });

            return result;
        }
        #endregion

        #region Add/Update/Delete Custom Report Configuration

        /// <summary>
        /// Add Custom Report Config to the server
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="reportConfigData">custom report configuration</param>
        public static async Task AddCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData)
        {
            await Task.Factory.StartNew(() =>
            {
                // Add and update of custom configurations use Forms authentication, while delete
                // and the getters use Windows authentication.
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Forms))
                {
                    slClient.Client.AddCustomReportConfiguration(tenantName, reportConfigData);
                }
            });
        }

        /// <summary>
        /// Updates a custom report configuration
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="reportConfigData">custom report configuration</param>
        public static async Task UpdateCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData)
        {
            await Task.Factory.StartNew(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Forms))
                {
                    slClient.Client.UpdateCustomReportConfiguration(tenantName, reportConfigData);
                }
            });
        }

        /// <summary>
        /// Removes a custom report configuration
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="reportConfigGuid">custom report configuration guid</param>
        public static async Task DeleteCustomReportConfiguration(string tenantName, string reportConfigGuid)
        {
            await Task.Factory.StartNew(() =>
            {
                // Shared handler, Windows authentication; the tenant appears only in the service
                // arguments.
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(EventHandler, Authentication.Windows))
                {
                    slClient.Client.DeleteCustomReportConfiguration(tenantName, reportConfigGuid);
                }
            });
        }
        #endregion

        #region Get Custom Report Configurations

        /// <summary>
        /// Retrieves a custom report configuration by its Guid
        /// </summary>
        /// <param name="reportConfigurationGuid">configuration guid</param>
        /// <returns>a custom report confiugration object</returns>
        public static async Task<CustomReportConfigData> GetCustomReportConfiguration(string tenantName, string reportConfigurationGuid)
        {
            CustomReportConfigData result = null;
            await Task.Factory.StartNew(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(EventHandler, Authentication.Windows))
                {
                    result = slClient.Client.GetCustomReportConfiguration(tenantName, reportConfigurationGuid);
                }
            });

            return result;
        }

        /// <summary>
        /// Retrieves all the custom report configurations 
        /// </summary>
        /// <returns>a collection of custom configuration objects</returns>
        public static async Task<IEnumerable<CustomReportConfigData>> GetCustomReportConfigurations(string tenantName)
        {
            IEnumerable<CustomReportConfigData> result = null;
            await Task.Factory.StartNew(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(EventHandler, Authentication.Windows))
                {
                    result = slClient.Client.GetCustomReportConfigurations(tenantName);
                }
            });

            return result;
        }
        #endregion

        #region Favourite/Share 

        /// <summary>
        /// Toggles the favourite status of a custom report configuration
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="reportGuid">custom report guid</param>
        /// <param name="favStatus">true or false</param>
        public static async Task SetCustomConfigFavouriteStatus(string tenantName, string reportGuid, bool favStatus)
        {
            await Task.Factory.StartNew(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(EventHandler, Authentication.Windows))
                {
                    // Sets the status to favStatus, which is an explicit value rather than a flip.
                    // Calling it twice with the same value leaves the same state.
                    slClient.Client.SetCustomConfigFavouriteStatus(tenantName, reportGuid, favStatus);
                }
            });
        }

        /// <summary>
        /// Sets the report share type of a custom report confiugration
        /// </summary>
        /// <param name="tenantName">tenant name</param>
        /// <param name="reportGuid">report guid</param>
        /// <param name="sharedType">share type</param>
        public static async Task SetCustomConfigSharedStatus(string tenantName, string reportGuid, ReportAccessType sharedType)
        {
            await Task.Factory.StartNew(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(EventHandler, Authentication.Windows))
                {
                    // sharedType is forwarded unchanged as a ReportAccessType.
                    slClient.Client.SetCustomConfigSharedStatus(tenantName, reportGuid, sharedType);
                }
            });
        }
        #endregion

        #region For User

        /// <summary>
        /// Retrieves the number of reports available for the user
        /// </summary>
        /// <returns>the number of reports</returns>
        public static async Task<int> GetReportGeneratedCount(string tenantName, bool sharedOnly)
        {
            // StartNew<int> yields Task<int>. The count is computed before the using disposes the
            // client, so disposal never affects the returned value.
            return await Task.Factory.StartNew<int>(() =>
                {
                    // The per-user counts use a tenant-specific handler but Windows
                    // authentication, unlike the per-user list calls below, which use Forms.
                    using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Windows))
                    {
                        return slClient.Client.GetReportGeneratedCount(tenantName, sharedOnly);
                    }
                });
        }

        /// <summary>
        /// Retrieves the number of schdule report configurations available for the user
        /// </summary>
        /// <param name="favouriteOnly">true to get only fav configurations</param>
        /// <returns>the number of schdeule configurations</returns>
        public static async Task<int> GetReportScheduleConfigurationCount(string tenantName, bool favouriteOnly)
        {
            return await Task.Factory.StartNew<int>(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Windows))
                {
                    return slClient.Client.GetReportScheduleConfigurationCount(tenantName, favouriteOnly);
                }
            });
        }

        /// <summary>
        /// Retrieves the report coubnts of the report types including:
        ///     Reports Configs,
        ///     Schedule Configs,
        ///     Shared Reports,
        ///     Favourites 
        /// </summary>
        public static async Task<Dictionary<ReportConfigurationTypes, int>> GetReportCounts(string tenantName)
        {
            // The dictionary is returned exactly as the service sends it. Keys for types with no
            // items may or may not be present, depending on the service.
            return await Task.Factory.StartNew<Dictionary<ReportConfigurationTypes, int>>(() =>
                {
                    // Calls GetReportCountsForUser, so the counts depend on the identity that
                    // Forms authentication attaches, not just on the tenant.
                    using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Forms))
                    {
                        return slClient.Client.GetReportCountsForUser(tenantName);
                    }
                });
        }

        /// <summary>
        /// Returns a collection of all generated reports for a user
        /// </summary>
        /// <returns>a collection of reports</returns>
        public static async Task<IEnumerable<Report>> GetAllGeneratedReportsForUser(string tenantName)
        {
            return await Task.Factory.StartNew<IEnumerable<Report>>(() =>
                {
                    // Every per-user call in this region opens its own client. Calling several of
                    // them creates one channel per call, with no reuse between them.
                    using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Forms))
                    {
                        return slClient.Client.GetAllGeneratedReportsForUser(tenantName);
                    }
                });
        }

        /// <summary>
        /// Retrieves all schedule configurations for the specified user
        /// </summary>
        /// <returns>report configurations</returns>
        public static async Task<IEnumerable<ScheduledReportConfigData>> GetAllScheduleConfigsForUser(string tenantName)
        {
            // The user is not a parameter. It is determined from the authenticated caller, with
            // the tenant given explicitly.
            return await Task.Factory.StartNew<IEnumerable<ScheduledReportConfigData>>(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Forms))
                {
                    return slClient.Client.GetAllScheduleConfigsForUser(tenantName);
                }
            });
        }

        /// <summary>
        /// Get all shared reports for the specified user
        /// </summary>
        /// <returns>reports</returns>
        public static async Task<IEnumerable<Report>> GetAllSharedReportsForUser(string tenantName)
        {
            return await Task.Factory.StartNew<IEnumerable<Report>>(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Forms))
                {
                    return slClient.Client.GetAllSharedReportsForUser(tenantName);
                }
            });
        }

        /// <summary>
        /// Retrieves all the custom report configs for the user
        /// </summary>
        public static async Task<IEnumerable<CustomReportConfigData>> GetAllCustomReportConfigsForUser(string tenantName)
        {
            return await Task.Factory.StartNew<IEnumerable<CustomReportConfigData>>(() =>
            {
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Forms))
                {
                    return slClient.Client.GetAllCustomReportConfigsForUser(tenantName);
                }
            });
        }

        /// <summary>
        /// Get all favourite report configs for user
        /// </summary>
        public static async Task<IEnumerable<CustomReportConfigData>> GetAllFavouriteReportConfigsForUser(string tenantName)
        {
            return await Task.Factory.StartNew<IEnumerable<CustomReportConfigData>>(() =>
            {
                // Returns custom report configurations marked favourite, as set through
                // SetCustomConfigFavouriteStatus.
                using (SEPClient<IReportingService, SEPFormsInspector> slClient = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(tenantName), Authentication.Forms))
                {
                    return slClient.Client.GetAllFavouriteReportConfigsForUser(tenantName);
                }
            });
        }
        #endregion
    }
}
