/*
 * Exposes reporting operations as a WCF service whose methods log the request, forward it to an
 * IReportingFacade and turn any failure into a FaultException<SEPPEUException>, so clients receive
 * a typed fault. Report generation is the one operation that is not plain delegation. It works out
 * the target devices or group display names from the report filters, packs them into a
 * GenerateReport job and enqueues that job through the job manager reached statically via
 * WCFJobService. It returns the queued job ticket rather than a report. The facade is either
 * injected together with that job manager or built by the parameterless constructor, and this
 * instance disposes it when it is itself disposed.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Facade;
using LANDETRO.SEP.Core.PEU.Interfaces;
using LANDETRO.SEP.Core.PEU.JobQueue;
using LANDETRO.SEP.Core.Reporting.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.WCF.Client;
using System.ServiceModel;

namespace LANDETRO.SEP.Core.PEU
{
	/// <summary>
	/// Each service operation here follows the same log, delegate, three-catch shape. A change to
	/// fault handling therefore has to be repeated in every method, or clients will see different
	/// fault shapes from different calls.
	/// </summary>
	public class Reporting : WCFJobService, IReporting, IDisposable
	{
		#region Fields
		private static string Category = "PEUReporting";
		/// <summary>
		/// Facade that does the storage and lookup work for every operation. Dispose(bool) disposes
		/// it even when it was injected, so any other holder of the same facade finds it disposed
		/// once this service is.
		/// </summary>
		private IReportingFacade reportingFacade = null;
		#endregion

		#region Constructor
		/// <summary>
		/// Injection constructor. jobManager is written to a static member reached through the
		/// WCFJobService type, so it replaces the manager for every Reporting instance in the
		/// process, not only this one; GenerateReport later reads it from that same place.
		/// </summary>
		public Reporting(IJobManager jobManager, IReportingFacade facade)
		{
			WCFJobService.JobManager = jobManager;
			this.reportingFacade = facade;
		}

		/// <summary>
		/// Default constructor that builds its own ReportingFacade but leaves
		/// WCFJobService.JobManager untouched. GenerateReport then works only if the manager was
		/// set elsewhere before the first call; otherwise the null dereference ends in the generic
		/// fault branch.
		/// </summary>
		public Reporting()
		{
			this.reportingFacade = new ReportingFacade();
		}
		#endregion

		#region IReportingService
		#region Basic functionality
		/// <summary>
		/// Deletes one report by GUID through the facade. The catch order here repeats in every
		/// operation below. A SEPPEUException from the facade is wrapped so the client gets it as
		/// fault detail with its own message. A FaultException&lt;SEPPEUException&gt; is already a
		/// typed fault, so it is only logged and rethrown. Anything else is logged in full and
		/// replaced by a generic ExceptionOccured fault that carries just the original message.
		/// </summary>
		public void DeleteReport(string tenantName, string reportGuid)
		{
			
			try
			{
				// Arguments after TraceCategory fill the placeholders in order, so reportGuid is
				// {0} and tenantName is {1}; swapping them changes only the log text, not the
				// call.
				Logger.Info("Deleting report with GUID {0} for tenant {1}.", TraceCategory, reportGuid, tenantName);
                this.reportingFacade.DeleteReport(tenantName, reportGuid);
				Logger.Info("Reporting with GUID {0} for tenant {1} deleted.", TraceCategory, reportGuid, tenantName);
			}
			catch (SEPPEUException pe)
			{
				Logger.Error("Report deletion failed for report with GUID {0} for tenant {1}. {2}", TraceCategory, reportGuid, tenantName, pe.ToString());
				// The existing exception becomes the fault detail, and its Message becomes the
				// fault reason that the client reads.
				throw new FaultException<SEPPEUException>(pe, pe.Message);
			}
			catch (FaultException<SEPPEUException> fe)
			{
				Logger.Error("Report deletion failed for report with GUID {0} for tenant {1}. {2}", TraceCategory, reportGuid, tenantName, fe.ToString());
				// A bare throw rethrows the same fault object with its stack trace intact. Without
				// this clause the general Exception handler below would catch the fault and
				// replace it with a generic one.
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("Report deletion failed for report with GUID {0} for tenant {1}. {2}", TraceCategory, reportGuid, tenantName, ex.ToString());
				// Only the message of an unexpected exception crosses to the client. Its type and
				// stack survive only in the ToString() written to the log just above.
				throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
			}
		}

		/// <summary>
		/// Returns the tenant's reports in the date range as the facade supplies them. The log uses
		/// ToShortDateString, so any time of day in startDate or endDate is missing from the log
		/// even though it is passed on unchanged.
		/// </summary>
		public IEnumerable<Report> GetReports(string tenantName, DateTime startDate, DateTime endDate)
		{
			
			try
			{
				Logger.Info("Getting all reports for tenant {0} between {1} and {2}.", TraceCategory, tenantName, startDate.ToShortDateString(), endDate.ToShortDateString());
				// The try covers only this call. If the facade returns a lazily evaluated
				// sequence, work done while the caller enumerates it runs outside these handlers.
				return this.reportingFacade.GetReports(tenantName, startDate, endDate);
			}
			catch (SEPPEUException pe)
			{
				Logger.Error("Report retrieval failed for all reports for tenant {0} between {1} and {2}. {3}", TraceCategory, tenantName, startDate.ToShortDateString(), endDate.ToShortDateString(), pe.ToString());
				throw new FaultException<SEPPEUException>(pe, pe.Message);
			}
			catch (FaultException<SEPPEUException> fe)
			{
				Logger.Error("Report retrieval failed for all reports for tenant {0} between {1} and {2}. {3}", TraceCategory, tenantName, startDate.ToShortDateString(), endDate.ToShortDateString(), fe.ToString());
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("Report retrieval failed for all reports for tenant {0} between {1} and {2}. {3}", TraceCategory, tenantName, startDate.ToShortDateString(), endDate.ToShortDateString(), ex.ToString());
				throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
			}
		}

		/// <summary>
		/// Same as GetReports with a reportTypeId filter. The id is not checked here, so any int,
		/// including zero or a negative value, reaches the facade.
		/// </summary>
		public IEnumerable<Report> GetReportsByType(string tenantName, DateTime startDate, DateTime endDate, int reportTypeId)
		{
			
			try
			{
				Logger.Info("Getting all reports for tenant {0} from {1} to {2} with type {3}.", TraceCategory, tenantName, startDate.ToShortDateString(), endDate.ToShortDateString(), reportTypeId.ToString());
                return this.reportingFacade.GetReportsByType(tenantName, startDate, endDate, reportTypeId);
			}

			catch (SEPPEUException pe)
			{
                Logger.Error("Error when getting all reports for tenant {0} from {1} to {2} with type {3}. {4}", TraceCategory, tenantName, startDate.ToShortDateString(), endDate.ToShortDateString(), reportTypeId.ToString(), pe.ToString());
				throw new FaultException<SEPPEUException>(pe, pe.Message);
			}
			catch (FaultException<SEPPEUException> fe)
			{
                Logger.Error("Error when getting all reports for tenant {0} from {1} to {2} with type {3}. {4}", TraceCategory, tenantName, startDate.ToShortDateString(), endDate.ToShortDateString(), reportTypeId.ToString(), fe.ToString());
				throw;
			}
			catch (Exception ex)
			{
                Logger.Error("Error when getting all reports for tenant {0} from {1} to {2} with type {3}. {4}", TraceCategory, tenantName, startDate.ToShortDateString(), endDate.ToShortDateString(), reportTypeId.ToString(), ex.ToString());
				throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
			}
		}

		/// <summary>
		/// Fetches the ReportInfo for one report GUID and hands back the facade's result unchanged,
		/// including null if the facade returns null.
		/// </summary>
		public ReportInfo GetReportInfo(string tenantName, string reportGuid)
		{
			
			try
			{
				Logger.Info("Getting report with GUID {0} for tenant {1}.", TraceCategory, reportGuid, tenantName);
                return this.reportingFacade.GetReportInfo(tenantName, reportGuid);
			}
			catch (SEPPEUException pe)
			{
				Logger.Error("Error when getting report with GUID {0} for tenant {1}. {2}", TraceCategory, reportGuid, tenantName, pe.ToString());
				throw new FaultException<SEPPEUException>(pe, pe.Message);
			}
			catch (FaultException<SEPPEUException> fe)
			{
				Logger.Error("Error when getting report with GUID {0} for tenant {1}. {2}", TraceCategory, reportGuid, tenantName, fe.ToString());
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("Error when getting report with GUID {0} for tenant {1}. {2}", TraceCategory, reportGuid, tenantName, ex.ToString());
				throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
			}
		}

		/// <summary>
		/// Fetches the full Report for one GUID by the same route as GetReportInfo; only the facade
		/// method and the return type differ.
		/// </summary>
		public Report GetReport(string tenantName, string reportGuid)
		{
			
			try
			{
				Logger.Info("Getting report info for report with GUID {0} for tenant {1}.", TraceCategory, reportGuid, tenantName);
                return this.reportingFacade.GetReport(tenantName, reportGuid);
			}
			catch (SEPPEUException pe)
			{
				Logger.Error("Error when getting report info for report with GUID {0} for tenant {1}. {2}", TraceCategory, reportGuid, tenantName, pe.ToString());
				throw new FaultException<SEPPEUException>(pe, pe.Message);
			}
			catch (FaultException<SEPPEUException> fe)
			{
				Logger.Error("Error when getting report info for report with GUID {0} for tenant {1}. {2}", TraceCategory, reportGuid, tenantName, fe.ToString());
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("Error when getting report info for report with GUID {0} for tenant {1}. {2}", TraceCategory, reportGuid, tenantName, ex.ToString());
				throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
			}
		}
		#endregion

		#region Scheduled Reports
		/// <summary>
		/// Stores a new schedule configuration for the tenant through the facade's
		/// AddScheduleReportConfiguration. The start and end log lines carry no identifiers; the
		/// configuration GUID, read from scheduledReportConfigData.ReportConfiguration, appears
		/// only in the failure logs.
		/// </summary>
		public void AddReportScheduleConfiguration(string tenantName, ScheduledReportConfigData scheduledReportConfigData)
		{
			
			try
			{
				Logger.Info("Generating report schedule", TraceCategory);
				this.reportingFacade.AddScheduleReportConfiguration(tenantName, scheduledReportConfigData);
				Logger.Info("Report schedule generated.", TraceCategory);
			}
			catch (SEPPEUException pe)
			{
				Logger.Error("Report generation failed for configuration with GUID {0} for tenant {1}, {2}", TraceCategory, scheduledReportConfigData.ReportConfiguration.Guid, tenantName, pe.ToString());
				throw new FaultException<SEPPEUException>(pe, pe.Message);
			}
			catch (FaultException<SEPPEUException> fe)
			{
				Logger.Error("Report generation failed for configuration with GUID {0} for tenant {1}, {2}", TraceCategory, scheduledReportConfigData.ReportConfiguration.Guid, tenantName, fe.ToString());
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("Report generation failed for configuration with GUID {0} for tenant {1}, {2}", TraceCategory, scheduledReportConfigData.ReportConfiguration.Guid, tenantName, ex.ToString());
				throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
			}
		}

		/// <summary>
		/// Passes newScheduledConfigData to the facade's UpdateReportSchedule. The only identifier
		/// this method logs is newScheduledConfigData.ReportConfiguration.Guid, which is read both
		/// before and after the facade call.
		/// </summary>
		public void UpdateReportScheduleConfiguration(string tenantName, ScheduledReportConfigData newScheduledConfigData)
		{
			
			try
			{
				Logger.Info("Updating report schedule with GUID {0} for tenant {1}.", TraceCategory, newScheduledConfigData.ReportConfiguration.Guid, tenantName);
				this.reportingFacade.UpdateReportSchedule(tenantName, newScheduledConfigData);
				Logger.Info("Report schedule with GUID {0} for tenant {1} updated.", TraceCategory, newScheduledConfigData.ReportConfiguration.Guid, tenantName);
			}
			catch (SEPPEUException pe)
			{
				Logger.Error("Error when updating report schedule with GUID {0} for tenant {1}. {2}", TraceCategory, newScheduledConfigData.ReportConfiguration.Guid, tenantName, pe.ToString());
				throw new FaultException<SEPPEUException>(pe, pe.Message);
			}
			catch (FaultException<SEPPEUException> fe)
			{
				Logger.Error("Error when updating report schedule with GUID {0} for tenant {1}. {2}", TraceCategory, newScheduledConfigData.ReportConfiguration.Guid, tenantName, fe.ToString());
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("Error when updating report schedule with GUID {0} for tenant {1}. {2}", TraceCategory, newScheduledConfigData.ReportConfiguration.Guid, tenantName, ex.ToString());
				throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
			}
		}

		/// <summary>
		/// Removes the schedule with reportScheduleGuid. The completion line is written only after
		/// the facade returns, so a start line without a following completion or error line points
		/// to a call that never finished.
		/// </summary>
		public void DeleteReportScheduleConfiguration(string tenantName, string reportScheduleGuid)
		{
			
			try
			{
				Logger.Info("Deleting report schedule with GUID {0} for tenant {1}.", TraceCategory, reportScheduleGuid, tenantName);
				this.reportingFacade.DeleteReportSchedule(tenantName, reportScheduleGuid);
				Logger.Info("Deleting report schedule with GUID {0} for tenant {1} updated.", TraceCategory, reportScheduleGuid, tenantName);
			}
			catch (SEPPEUException pe)
			{
				Logger.Error("Error when deleting report schedule with GUID {0} for tenant {1}. {2}", TraceCategory, reportScheduleGuid, tenantName, pe.ToString());
				throw new FaultException<SEPPEUException>(pe, pe.Message);
			}
			catch (FaultException<SEPPEUException> fe)
			{
				Logger.Error("Error when deleting report schedule with GUID {0} for tenant {1}. {2}", TraceCategory, reportScheduleGuid, tenantName, fe.ToString());
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("Error when deleting report schedule with GUID {0} for tenant {1}. {2}", TraceCategory, reportScheduleGuid, tenantName, ex.ToString());
				throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
			}
		}

		/// <summary>
		/// Lists the tenant's schedule configurations exactly as the facade returns them; no
		/// filtering, ordering or copying happens here.
		/// </summary>
		public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurations(string tenantName)
		{
			
			try
			{
				Logger.Info("Getting all report schedules for tenant {0}.", TraceCategory, tenantName);
				return this.reportingFacade.GetAllReportSchedules(tenantName);
			}
			catch (SEPPEUException pe)
			{
				Logger.Error("Error when getting all report schedules for tenant {0}. {1}", TraceCategory, tenantName, pe.ToString());
				throw new FaultException<SEPPEUException>(pe, pe.Message);
			}
			catch (FaultException<SEPPEUException> fe)
			{
				Logger.Error("Error when getting all report schedules for tenant {0}. {1}", TraceCategory, tenantName, fe.ToString());
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("Error when getting all report schedules for tenant {0}. {1}", TraceCategory, tenantName, ex.ToString());
				throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
			}
		}

		/// <summary>
		/// Looks up one schedule by GUID. The log arguments here are tenantName then GUID, the
		/// reverse of most other methods, which matches this method's own format strings.
		/// </summary>
		public ScheduledReportConfigData GetReportScheduleConfiguration(string tenantName, string reportScheduleGuid)
		{
			
			try
			{
				Logger.Info("Getting schedule for tenant {0} with scheduled GUID {1}.", TraceCategory, tenantName, reportScheduleGuid);
				return this.reportingFacade.GetReportSchedule(tenantName, reportScheduleGuid);
			}
			catch (SEPPEUException pe)
			{
				Logger.Error("Error when Getting schedule for tenant {0} with scheduled GUID {1}. {2}", TraceCategory, tenantName, reportScheduleGuid, pe.ToString());
				throw new FaultException<SEPPEUException>(pe, pe.Message);
			}
			catch (FaultException<SEPPEUException> fe)
			{
				Logger.Error("Error when Getting schedule for tenant {0} with scheduled GUID {1}. {2}", TraceCategory, tenantName, reportScheduleGuid, fe.ToString());
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("Error when Getting schedule for tenant {0} with scheduled GUID {1}. {2}", TraceCategory, tenantName, reportScheduleGuid, ex.ToString());
				throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
			}
		}

		/// <summary>
		/// Schedule configurations filtered by report type. ToString() on the id is only for
		/// logging; the facade receives the int itself.
		/// </summary>
		public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByType(string tenantName, int reportTypeId)
		{
			
			try
			{
				Logger.Info("Getting all schedules for tenant {0} with type {1}.", TraceCategory, tenantName, reportTypeId.ToString());
				return this.reportingFacade.GetAllReportSchedulesByType(tenantName, reportTypeId);
			}
			catch (SEPPEUException pe)
			{
				Logger.Error("Error when getting all schedules for tenant {0} with type {1}. {2}", TraceCategory, tenantName, reportTypeId.ToString(), pe.ToString());
				throw new FaultException<SEPPEUException>(pe, pe.Message);
			}
			catch (FaultException<SEPPEUException> fe)
			{
				Logger.Error("Error when getting all schedules for tenant {0} with type {1}. {2}", TraceCategory, tenantName, reportTypeId.ToString(), fe.ToString());
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("Error when getting all schedules for tenant {0} with type {1}. {2}", TraceCategory, tenantName, reportTypeId.ToString(), ex.ToString());
				throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
			}
		}

		/// <summary>
		/// Schedule configurations filtered by a ReportOccurrence value. Unlike its siblings, it
		/// stores the facade result in a local and returns after the try block. Every catch throws,
		/// so that return is reached only when the facade call succeeded.
		/// </summary>
		public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByOccurrence(string tenantName, ReportOccurrence reportOccurrence)
		{
			// Stays null after the try only if the facade itself returned null, since every
			// failure path leaves by throwing.
			IEnumerable<ScheduledReportConfigData> scheduledReportConfigDatas = null;
			
			try
			{
				Logger.Info("Getting all schedules for tenant {0} with occurrence {1}.", TraceCategory, tenantName, reportOccurrence.ToString());
				scheduledReportConfigDatas = this.reportingFacade.GetAllReportSchedulesByOccurrence(tenantName, reportOccurrence);
			}
			catch (SEPPEUException pe)
			{
				Logger.Error("Error when getting all schedules for tenant {0} with occurrence {1}. {2}", TraceCategory, tenantName, reportOccurrence.ToString(), pe.ToString());
				throw new FaultException<SEPPEUException>(pe, pe.Message);
			}
			catch (FaultException<SEPPEUException> fe)
			{
				Logger.Error("Error when getting all schedules for tenant {0} with occurrence {1}. {2}", TraceCategory, tenantName, reportOccurrence.ToString(), fe.ToString());
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("Error when getting all schedules for tenant {0} with occurrence {1}. {2}", TraceCategory, tenantName, reportOccurrence.ToString(), ex.ToString());
				throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
			}

			// Holds exactly what the facade returned; nothing is added or filtered after the call.
			return scheduledReportConfigDatas;
		}
		#endregion

        #region Custom Reports

        /// <summary>
        /// Saves a new custom report configuration through the facade. As with schedules, the GUID
        /// from reportConfigData.ReportConfiguration appears only in the failure logs, not in the
        /// start or completion lines.
        /// </summary>
        public void AddCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData)
        {
            
            try
            {
                Logger.Info("Creating report configuration...", TraceCategory);
                this.reportingFacade.AddCustomReportConfiguration(tenantName, reportConfigData);
                Logger.Info("Report configuration created.", TraceCategory);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Report configuration generation failed for configuration with GUID {0} for tenant {1}. {2}", TraceCategory, reportConfigData.ReportConfiguration.Guid, tenantName, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Report configuration generation failed for configuration with GUID {0} for tenant {1}. {2}", TraceCategory, reportConfigData.ReportConfiguration.Guid, tenantName, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Report configuration generation failed for configuration with GUID {0} for tenant {1}. {2}", TraceCategory, reportConfigData.ReportConfiguration.Guid, tenantName, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }

        /// <summary>
        /// Updates a custom configuration. No completion line is logged, so success shows only as
        /// the absence of an error after the start line.
        /// </summary>
        public void UpdateCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData)
        {
            
            try
            {
                Logger.Info("Updating report configuration for report configuration with GUID {0} belonging to tenant {1}.", TraceCategory, reportConfigData.ReportConfiguration.Guid, tenantName);
                this.reportingFacade.UpdateCustomReportConfiguration(tenantName, reportConfigData);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Error when updating report configuration with GUID {0} belonging to tenant {1}. {2}", TraceCategory, reportConfigData.ReportConfiguration.Guid, tenantName, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Error when updating report configuration with GUID {0} belonging to tenant {1}. {2}", TraceCategory, reportConfigData.ReportConfiguration.Guid, tenantName, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Error when updating report configuration with GUID {0} belonging to tenant {1}. {2}", TraceCategory, reportConfigData.ReportConfiguration.Guid, tenantName, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }

        /// <summary>
        /// Deletes a custom configuration by GUID. As in the update, success is marked only by the
        /// absence of an error line.
        /// </summary>
        public void DeleteCustomReportConfiguration(string tenantName, string reportConfigGuid)
        {
            
            try
            {
                Logger.Info("Deleting report configuration with GUID {0} belonging to tenant {1}.", TraceCategory, reportConfigGuid, tenantName);
                this.reportingFacade.DeleteCustomReportConfiguration(tenantName, reportConfigGuid);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Error when deleting report configuration with GUID {0} belonging to tenant {1}. {2}", TraceCategory, reportConfigGuid, tenantName, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Error when deleting report configuration with GUID {0} belonging to tenant {1}. {2}", TraceCategory, reportConfigGuid, tenantName, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Error when deleting report configuration with GUID {0} belonging to tenant {1}. {2}", TraceCategory, reportConfigGuid, tenantName, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }

        /// <summary>
        /// Returns one custom configuration by GUID, passing through whatever the facade returns.
        /// </summary>
        public CustomReportConfigData GetCustomReportConfiguration(string tenantName, string reportConfigurationGuid)
        {
            
            try
            {
                Logger.Info("Getting report configuration with GUID {0} belonging to tenant {1}.", TraceCategory, reportConfigurationGuid, tenantName);
                return this.reportingFacade.GetCustomReportConfiguration(tenantName, reportConfigurationGuid);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Error when getting report configuration with GUID {0} belonging to tenant {1}. {2}", TraceCategory, reportConfigurationGuid, tenantName, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Error when getting report configuration with GUID {0} belonging to tenant {1}. {2}", TraceCategory, reportConfigurationGuid, tenantName, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Error when getting report configuration with GUID {0} belonging to tenant {1}. {2}", TraceCategory, reportConfigurationGuid, tenantName, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }

        /// <summary>
        /// Returns all custom configurations of the tenant, with no further filtering here.
        /// </summary>
        public IEnumerable<CustomReportConfigData> GetCustomReportConfigurations(string tenantName)
        {
            
            try
            {
                Logger.Info("Getting all report configurations for tenant {0}.", TraceCategory, tenantName);
                return this.reportingFacade.GetCustomReportConfigurations(tenantName);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Error when getting all report configurations for tenant {0}. {1}", TraceCategory, tenantName, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Error when getting all report configurations for tenant {0}. {1}", TraceCategory, tenantName, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Error when getting all report configurations for tenant {0}. {1}", TraceCategory, tenantName, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }

        /// <summary>
        /// Sets or clears the favourite flag on a custom configuration. tenantName reaches the
        /// facade but is not logged, so log lines for the same GUID under different tenants cannot
        /// be told apart.
        /// </summary>
        public void SetCustomConfigFavouriteStatus(string tenantName, string reportGuid, bool favStatus)
        {
            
            try
            {
                Logger.Info("Updating report configuration favourite status for report with GUID {0}.", TraceCategory, reportGuid);
                this.reportingFacade.SetCustomConfigFavouriteStatus(tenantName, reportGuid, favStatus);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Error when updating report configuration favourite status for report with GUID {0}. {1}", TraceCategory, reportGuid, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Error when updating report configuration favourite status for report with GUID {0}. {1}", TraceCategory, reportGuid, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Error when updating report configuration favourite status for report with GUID {0}. {1}", TraceCategory, reportGuid, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }

        /// <summary>
        /// Changes a custom configuration's sharing level to the given ReportAccessType. Only the
        /// GUID is logged, not the tenant or the new level.
        /// </summary>
        public void SetCustomConfigSharedStatus(string tenantName, string reportGuid, ReportAccessType sharedType)
        {
            
            try
            {
                Logger.Info("Updating report configuration shared status for report with GUID {0}.", TraceCategory, reportGuid);
                this.reportingFacade.SetCustomConfigSharedStatus(tenantName, reportGuid, sharedType);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Error when updating report configuration shared status for report with GUID {0}. {1}", TraceCategory, reportGuid, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Error when updating report configuration shared status for report with GUID {0}. {1}", TraceCategory, reportGuid, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Error when updating report configuration shared status for report with GUID {0}. {1}", TraceCategory, reportGuid, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }

        /// <summary>
        /// Returns a report count from the facade. sharedOnly is forwarded but not logged, so the
        /// log does not show which variant of the count was requested.
        /// </summary>
        public int GetReportGeneratedCount(string tenantName, bool sharedOnly)
        {
            
            try
            {
                Logger.Info("Getting generated report count for tenant {0}.", TraceCategory, tenantName);
                return this.reportingFacade.GetReportGeneratedCount(tenantName, sharedOnly);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Error when getting generated report count for tenant {0}. {1}", TraceCategory, tenantName, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Error when getting generated report count for tenant {0}. {1}", TraceCategory, tenantName, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Error when getting generated report count for tenant {0}. {1}", TraceCategory, tenantName, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }

        /// <summary>
        /// Counts schedule configurations, with favouriteOnly passed straight through. A failure
        /// never shows up as a count of zero; it always reaches the client as a fault.
        /// </summary>
        public int GetReportScheduleConfigurationCount(string tenantName, bool favouriteOnly)
        {
            
            try
            {
                Logger.Info("Getting report schedule count for tenant {0}.", TraceCategory, tenantName);
                return this.reportingFacade.GetReportScheduleConfigurationCount(tenantName, favouriteOnly);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Error when getting report schedule count for tenant {0}. {1}", TraceCategory, tenantName, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Error when getting report schedule count for tenant {0}. {1}", TraceCategory, tenantName, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Error when getting report schedule count for tenant {0}. {1}", TraceCategory, tenantName, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }

        /// <summary>
        /// Returns counts keyed by ReportConfigurationTypes exactly as the facade builds them.
        /// Which keys are present, for example whether an empty type appears with 0, is decided by
        /// the facade, not here.
        /// </summary>
        public Dictionary<ReportConfigurationTypes, int> GetReportCounts(string tenantName)
        {
            
            try
            {
                Logger.Info("Getting report count for tenant {0}.", TraceCategory, tenantName);
                return this.reportingFacade.GetReportCounts(tenantName);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Error when getting report count for tenant {0}. {1}", TraceCategory, tenantName, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Error when getting report count for tenant {0}. {1}", TraceCategory, tenantName, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Error when getting report count for tenant {0}. {1}", TraceCategory, tenantName, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }     
        #endregion

        #region User Controlled
        /// <summary>
        /// User-scoped query. Only tenantName is passed on, so any choice of user is made inside
        /// the facade; nothing in this method identifies one.
        /// </summary>
        public IEnumerable<Report> GetAllGeneratedReportsForUser(string tenantName)
        {
            
            try
            {
                Logger.Info("Getting all generated reports for user...", TraceCategory);
                return this.reportingFacade.GetAllGeneratedReportsForUser(tenantName);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Error when getting all generated reports for user. {0}", TraceCategory, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Error when getting all generated reports for user. {0}", TraceCategory, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Error when getting all generated reports for user. {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }

        /// <summary>
        /// User-scoped list of schedule configurations. As with the other "ForUser" methods, the
        /// facade receives only tenantName.
        /// </summary>
        public IEnumerable<ScheduledReportConfigData> GetAllScheduleConfigsForUser(string tenantName)
        {
            
            try
            {
                Logger.Info("Getting all schedule report configurations for user...", TraceCategory);
                return this.reportingFacade.GetAllScheduleConfigsForUser(tenantName);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Error when getting all schedule report configurations for user: {0}", TraceCategory, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Error when getting all schedule report configurations for user: {0}", TraceCategory, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Error when getting all schedule report configurations for user: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }

        /// <summary>
        /// User-scoped list of shared reports. The shape and fault handling are the same as in
        /// GetAllGeneratedReportsForUser.
        /// </summary>
        public IEnumerable<Report> GetAllSharedReportsForUser(string tenantName)
        {
            
            try
            {
                Logger.Info("Getting all shared reports for user...", TraceCategory);
                return this.reportingFacade.GetAllSharedReportsForUser(tenantName);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Error when getting all shared reports for user: {0}", TraceCategory, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Error when getting all shared reports for user: {0}", TraceCategory, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Error when getting all shared reports for user: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }
 	
		/// <summary>
		/// User-scoped list of custom configurations, forwarded to the facade with only tenantName.
		/// </summary>
		public IEnumerable<CustomReportConfigData> GetAllCustomReportConfigsForUser(string tenantName)
        {
            
            try
            {
                Logger.Info("Getting all custom report configurations for user...", TraceCategory);
                return this.reportingFacade.GetAllCustomReportConfigsForUser(tenantName);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Error when getting all custom report configurations for user: {0}", TraceCategory, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Error when getting all custom report configurations for user: {0}", TraceCategory, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Error when getting all custom report configurations for user: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }

        /// <summary>
        /// User-scoped list of favourite custom configurations. The failure logs carry only the
        /// exception text, with no tenant or user identifier.
        /// </summary>
        public IEnumerable<CustomReportConfigData> GetAllFavouriteReportConfigsForUser(string tenantName)
        {
            
            try
            {
                Logger.Info("Getting all the favourite report configurations for user...", TraceCategory, tenantName);
                return this.reportingFacade.GetAllFavouriteReportConfigsForUser(tenantName);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Error when getting all the favourite report configurations for user: {0}", TraceCategory, pe.ToString());
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch (FaultException<SEPPEUException> fe)
            {
                Logger.Error("Error when getting all the favourite report configurations for user: {0}", TraceCategory, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Error when getting all the favourite report configurations for user: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }
        }
        #endregion
        #endregion

        #region Report Management
        /// <summary>
        /// Maps a set of group GUIDs to display names by scanning the groups exposed by a CsClient.
        /// It never throws: every failure is logged and the names gathered so far are returned.
        /// </summary>
        private List<string> ToFriendlyGroupsNames(HashSet<string> groupsGuids)
        {
            List<string> friendlyGroups = new List<string>();
            try
            {
                // Null or empty input returns an empty list without opening a client.
                if (groupsGuids != null && groupsGuids.Count > 0)
                {
                    // The using block disposes the client on both the normal and the exception
                    // path, before the catch below runs.
                    using (CsClient groupsService = new CsClient())
                    {
                        // Every group in every category is visited rather than looked up by GUID,
                        // so the cost grows with the total number of groups the client exposes.
                        foreach (CSGroups groupCategory in groupsService.Groups.Values)
                        {
                            foreach (Group group in groupCategory.Groups)
                            { 
                                // Deduplicates on display name. If two GUIDs g1 and g2 both map to
                                // groups named "Sales", the list gets one "Sales". Names keep the
                                // order in which they were first met in the scan.
                                if (groupsGuids.Contains(group.Guid) && !friendlyGroups.Contains(group.DisplayName))
                                {
                                    friendlyGroups.Add(group.DisplayName);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed. The returned list then holds only the names
                // collected before the failure, which may be none.
                Logger.Error("ToFriendlyGroupsNames failed: {0}", TraceCategory, ex.ToString());
            }
            return friendlyGroups;
        }

        /// <summary>
        /// Chooses the text that describes a report job's targets. Explicit host names win.
        /// Otherwise, filters that are not GroupsReportFilters give the all-devices marker, and
        /// GroupsReportFilters give the group marker or resolved group names. For example,
        /// DeviceHostNames ["web01","db02"] returns those two names and ignores any groups.
        /// </summary>
        private List<string> DetermineAffectedDevices(ReportFilters filters)
        {
            List<string> devices = new List<string>();
            // Starts true and is cleared only when host names are present. That first test is what
            // sends control into the filter-type branch below.
            bool notATestForAllGroups = true;
            // A null collection and an empty one are treated the same: both mean no explicit
            // devices.
            if (filters.DeviceHostNames == null || filters.DeviceHostNames.Count == 0)
            {
                Logger.Info("No DeviceHostNames specified", TraceCategory);
            }
            else
            {
                Logger.Info("filters.DeviceHostNames.Count: {0}", TraceCategory, filters.DeviceHostNames.Count);
                // A copy is taken, so later changes to the filter's collection do not alter the
                // returned list.
                devices = new List<string>(filters.DeviceHostNames);
                notATestForAllGroups = false;
            }
            if (notATestForAllGroups) //If there were devices then we dont need groups :)
            {
                // The "as" cast picks the branch by runtime type. A plain ReportFilters gives null
                // here, and GroupsReportFilters continues to group resolution.
                GroupsReportFilters gfilters = filters as GroupsReportFilters;
                if (gfilters == null)
                {
                    notATestForAllGroups = false;
                    // A bracketed literal marker, not a device name; it becomes the job's
                    // DeviceName text in place of a list.
                    devices = new List<string>() { "[ALL_DEVICES_PLACEHOLDER]" };
                }
                else
                {
                    notATestForAllGroups = true;
                    // As with host names, a null groups set and an empty one both fall back to the
                    // marker.
                    if (gfilters.Groups == null || gfilters.Groups.Count == 0)
                    {
                        Logger.Info("No Groups specified. Assuming All", TraceCategory);
                        // A second literal marker, used when group filtering is in use but no
                        // groups were chosen.
                        devices = new List<string>() { "[ALL_GROUPS_PLACEHOLDER]" }; 
                    }
                    else
                    {
                        Logger.Info("gfilters.Groups.Count: {0}", TraceCategory, gfilters.Groups.Count);

                        // Group GUIDs become display names. If none match or the lookup fails,
                        // this is an empty list, and GenerateReport then sets DeviceName to an
                        // empty string.
                        devices = ToFriendlyGroupsNames(gfilters.Groups);
                    }
                }
            }
            // Never null: every branch assigns a list, though the group-resolution branch can
            // return an empty one.
            return devices;
        }

        /// <summary>
        /// Queues report generation instead of running it. It builds the job arguments from the
        /// tenant and configuration, adds the target description, and enqueues a GenerateReport job
        /// on the shared job manager. The returned ticket is what callers track; this method does
        /// not wait for or produce the report itself.
        /// </summary>
        public SEPJobTicket GenerateReport(string tenantName, ReportConfigData configurationData)
        {
            SEPJobTicket toReturn = null;
            
            try
            {
                Logger.Info("Generating report job...", TraceCategory);
                // The argument object carries the tenant and the whole configuration into the job;
                // DeviceName is filled in separately on the next steps.
                SEPJobCreateReportArgs args = new SEPJobCreateReportArgs(tenantName,configurationData);
                // Reads configurationData.ReportFilters without a null check. A null configuration
                // or a null filters object ends as a NullReferenceException in the generic fault
                // branch.
                List<string> devices = DetermineAffectedDevices(configurationData.ReportFilters);
                // Joins with a comma and a space. ["web01","db02"] gives "web01, db02", a single
                // marker stays as is, and an empty list gives "".
                args.DeviceName = String.Join(", ", devices);
                SEPJob genReportJob = new SEPJob(SEPJobType.GenerateReport, args);
                // Uses the static JobManager, so the job goes to whichever manager was last
                // assigned through the injection constructor or elsewhere.
                toReturn = WCFJobService.JobManager.EnqueueJob(genReportJob);
                // The ternary keeps the log call from dereferencing a null ticket; a null ticket
                // is still returned to the caller as is.
                Logger.Info("Report job ticket with ID {0} generated.", TraceCategory, toReturn == null ? "null" : toReturn.Id);
            }
            catch (SEPPEUException pe)
            {
                Logger.Error("Report generation failed for configuration with GUID {0} for tenant {1},", TraceCategory, configurationData.Guid, tenantName);
                throw new FaultException<SEPPEUException>(pe, pe.Message);
            }
            catch(FaultException<SEPPEUException>)
            {
                Logger.Error("Report generation failed for configuration with GUID {0} for tenant {1},", TraceCategory, configurationData.Guid, tenantName);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Report generation failed for configuration with GUID {0} for tenant {1},", TraceCategory, configurationData.Guid, tenantName);
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccured), ex.Message);
            }

            // Reached only on success, because every catch above throws.
            return toReturn;
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Virtual so subclasses can release their own resources and then call this. With disposing
        /// false, nothing is touched, since the facade is a managed object that may already have
        /// been finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Guards against a facade that was never assigned; the injection constructor
                // stores whatever it is given, null included.
                if (reportingFacade != null)
                {
                    reportingFacade.Dispose();
                }
            }
        }

        /// <summary>
        /// Public dispose entry that releases the facade through Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime that no finalizer needs to run for this object, because cleanup
            // has already happened.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
