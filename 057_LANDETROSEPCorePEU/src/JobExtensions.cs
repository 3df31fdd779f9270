namespace LANDETRO.SEP.Core.PEU
{
	using LANDETRO.Common.Utilities;
	using LANDETRO.Common.WCF.Base;
	using LANDETRO.SEP.Base;
	using LANDETRO.SEP.Core.ControllerManager.Base;
	using LANDETRO.SEP.Core.PEU.API;
	using LANDETRO.SEP.Core.PEU.Base;
	using LANDETRO.SEP.Core.PEU.Facade;
	using LANDETRO.SEP.Core.PEU.JobQueue;
	using LANDETRO.SEP.Core.Reporting.Base;
	using LANDETRO.SEP.WCF.Client;
	using System;
	using System.Collections.Generic;
	using System.ServiceModel;
	using System.Threading.Tasks;

	/// <summary>
	/// JobExtensions
	/// </summary>
	public static class JobExtensions
	{
		#region Private Properties

		/// <summary>
		/// Tag passed with every log entry from this class, so all of its messages can be filtered
		/// together.
		/// </summary>
		private static string Category = "PEUJobExtensions";

		/// <summary>
		/// Shared by every job on every thread for the life of the process, not created per call.
		/// </summary>
		private static NotificationFacade notificationFacade = new NotificationFacade();
		private static AgentFacade agentFacade = new AgentFacade();

		#endregion Private Properties

		/// <summary>
		/// Is the job an uninstall job?
		/// </summary>
		/// <param name="job"></param>
		/// <returns></returns>
		public static bool IsUninstallJob(this SEPJob job)
		{
			// False for any other job type, and also when the arguments are missing or of another
			// type.
			bool result = false;
			if (job.JobType == SEPJobType.InstallUninstallJob)
			{
				SEPJobChangeArgs changeArgs = job.JobArguments as SEPJobChangeArgs;

				if ((changeArgs != null) && !changeArgs.Install)
				{
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Is the job an uninstall for subagent job?
		/// </summary>
		/// <param name="job"></param>
		/// <returns></returns>
		public static bool IsUninstallSubAgentJob(this SEPJob job)
		{
			// Same rule as IsUninstallJob but for sub-agent jobs, whose arguments are a
			// SEPJobChangeServiceArgs.
			bool result = false;
			if (job.JobType == SEPJobType.InstallUninstallSubAgent)
			{
				SEPJobChangeServiceArgs changeServiceArgs = job.JobArguments as SEPJobChangeServiceArgs;

				if ((changeServiceArgs != null) && !changeServiceArgs.Install)
				{
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Fetches the status of the current job
		/// </summary>
		/// <param name="job"></param>
		/// <returns></returns>
		public static SEPJobStatus GetStatus(this SEPJob job)
		{
			// Returned when the remote call throws, so a job whose status cannot be read is
			// reported as Failed.
			SEPJobStatus currentStatus = SEPJobStatus.Failed;

			try
			{
				// per job instance
				using (SEPClient<IJob, SEPFormsInspector> jobClient = new SEPClient<IJob, SEPFormsInspector>(Authentication.Forms))
				{
					// The ticket is built with JobManager.TruncateHashLength and has to match the
					// ticket under which the job was stored, or the lookup misses.
					currentStatus = jobClient.Client.GetJobStatus(job.GetJobTicket(JobManager.TruncateHashLength));
				}
			}
			catch (Exception ex)
			{
				Logger.Error("GetStatus: Failed with [{0}]", Category, ex);
			}

			Logger.Info("GetStatus() currentStatus: {0}", Category, currentStatus);

			return currentStatus;
		}

		/// <summary>
		/// Updates the status of a job file
		/// </summary>
		/// <param name="job"></param>
		/// <param name="jobStatus"></param>
		public static void UpdateFileJobStatus(this SEPJob job, SEPJobStatus jobStatus)
		{
			Logger.Info("UpdateFileJobStatus jobType={0}, jobStatus={1} >>", Category, job.JobType, jobStatus);

			try
			{
				// per job instance
				using (SEPClient<IJob, SEPFormsInspector> jobClient = new SEPClient<IJob, SEPFormsInspector>(Authentication.Forms))
				{
					// Only a Failed update reads the stored status first, because a worker may
					// already have written a more specific status such as EnableAntivirusFailed.
					if (jobStatus == SEPJobStatus.Failed)
					{
						// get status as the worker might have updated it 
						SEPJobStatus currentJobStatus = jobClient.Client.GetJobStatus(job.GetJobTicket(JobManager.TruncateHashLength));

						// A failure already set by an earlier handler is kept, and only
						// StartStopServices jobs get a failure inferred from the status.
						if (job.JobType == SEPJobType.StartStopServices && (job.JobFailure == null || job.JobFailure.JobFailureType == SEPJobFailureType.NoFailure))
						{
							// can only know which services failed based on the last status
							switch (currentJobStatus)
							{
								// Each Enable*Failed status maps to one service and its source;
								// any other status leaves JobFailure unchanged.
								case SEPJobStatus.EnableAntivirusFailed:
									job.JobFailure = new SEPJobFailure(SEPJobFailureType.FailedStartingStoppingAService, SEPJobFailureSource.Antivirus, "Failed to enable Antivirus service");
									break;

								case SEPJobStatus.EnablePatchManagementFailed:
									job.JobFailure = new SEPJobFailure(SEPJobFailureType.FailedStartingStoppingAService, SEPJobFailureSource.LanGuard, "Failed to enable PatchManagement service");
									break;

								case SEPJobStatus.EnableAssetTrackingFailed:
									job.JobFailure = new SEPJobFailure(SEPJobFailureType.FailedStartingStoppingAService, SEPJobFailureSource.LanGuard, "Failed to enable AssetTracking service");
									break;

								case SEPJobStatus.EnableEndPointControlFailed:
									job.JobFailure = new SEPJobFailure(SEPJobFailureType.FailedStartingStoppingAService, SEPJobFailureSource.EndPointSecurity, "Failed to enable EndPoint Control service");
									break;
							}
						}

						// Runs before UpdateJobStatus, so the notification sees the JobFailure set
						// above but the stored status is still the earlier one.
						notificationFacade.SendFailedNotificationIfRequired(job);
					}

					// Any exception here or above is logged and swallowed, so callers never learn
					// that the status was not written.
					jobClient.Client.UpdateJobStatus(job, jobStatus);
				}
			}
			catch (Exception ex)
			{
				Logger.Error("UpdateJobStatus: Failed with [{0}]", Category, ex);
			}
		}

		/// <summary>
		/// Executes the error handler asynchronous.
		/// </summary>
		/// <param name="job">The job.</param>
		/// <param name="func">The function.</param>    
		public static async Task ExecuteErrorHandlerAsync(this SEPJob job, Func<Task> func)
		{
			// Returns normally when the handler accepts the exception, so the job's failure is
			// then treated as expected.
			try
			{
				// Awaiting a faulted task rethrows its first inner exception rather than an
				// AggregateException, so the first catch runs only when func throws an
				// AggregateException itself.
				await func();
			}
			catch (AggregateException ex)
			{
				bool handled = false;
				// Handle throws a new AggregateException of the inner exceptions that returned
				// false, so the code after it runs only when all returned true.
				ex.Handle(rv =>
				{
					return handled = HandleException(job, rv);
				});

				//if unhandled then rethrow exception
				if (!handled)
				{
					// A bare throw keeps the original stack trace.
					throw;
				}
			}
			catch (Exception ex)
			{
				// Exceptions that HandleException accepts, such as agent-not-installed faults on
				// uninstall jobs, are swallowed here.
				if (!HandleException(job, ex))
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Executes the error handler.
		/// </summary>
		/// <param name="job"></param>
		/// <param name="action"></param>
		public static void ExecuteErrorHandler(this SEPJob job, Action action)
		{
			// Unlike the async version, this always rethrows. The handlers are used only to record
			// the failure on the job and update its status.
			try
			{
				action();
			}
			catch (AggregateException ex)
			{
				// If any inner exception returns false, Handle throws a new AggregateException of
				// those exceptions before the rethrow below.
				ex.Handle(rv =>
				{
					return HandleException(job, rv);
				});

				throw;
			}
			catch (Exception ex)
			{
				HandleException(job, ex);

				throw;
			}
		}

		#region Private Methods

		/// <summary>
		/// Handles the exception. This is an extension of the Queueworkers HandleException to handle
		/// </summary>
		/// <param name="job">The job.</param>
		/// <param name="exception">The exception.</param>
		private static bool HandleException(SEPJob job, Exception exception)
		{
			// A null job would otherwise fail later inside the handlers when JobFailure is
			// assigned.
			if (job == null)
			{
				throw new ArgumentNullException("job");
			}

			if (exception == null)
			{
				throw new ArgumentNullException("exception");
			}

			// Process aggregate exception. This should come from parallel execution of tasks
			if (exception is AggregateException)
			{
				// Nested aggregates are walked recursively through HandleAggregateException.
				return HandleAggregateException(job, exception as AggregateException);
			}

			// Handle antivirus errors
			if (exception is FaultException<WrapperAntivirusException>)
			{
				return HandleAntivirusExceptions(job, exception as FaultException<WrapperAntivirusException>);
			}

			// Handle endpointsecurity errors
			if (exception is FaultException<WrapperEndPointSecurityException>)
			{
				return HandleEndPolicyExceptions(job, exception as FaultException<WrapperEndPointSecurityException>);
			}

			if (exception is FaultException<WrapperLanguardException>)
			{
				return HandleLanGuardExceptions(job, exception as FaultException<WrapperLanguardException>);
			}

			// Handle agent errors
			if (exception is FaultException<WrapperAgentException>)
			{
				return HandleAgentExceptions(job, exception as FaultException<WrapperAgentException>);
			}

			// Handle controller errors
			if (exception is FaultException<WrapperControllerException>)
			{
				return HandleControllerExceptions(job, exception as FaultException<WrapperControllerException>);
			}

			// Handle unmanaged controller errors
			if (exception is FaultException<BaseControllerException>)
			{
				return HandleBaseControllerException(job, exception as FaultException<BaseControllerException>);
			}

			// NoPendingJobs is not a job failure. It returns false without setting JobFailure or
			// status, so the caller still sees it rethrown.
			SEPPEUException sepPEUException = exception as SEPPEUException;
			if ((sepPEUException != null) && ((PEUError)sepPEUException.GetMessageEventLogID() == PEUError.NoPendingJobs))
			{
				return false;
			}

			// Process unknown exceptions
			return ProcessUnhandledExceptions(job, exception);
		}

		/// <summary>
		/// Processes the unhandled exceptions.
		/// </summary>
		/// <param name="job"></param>
		/// <param name="exception"></param>
		/// <returns></returns>
		private static bool ProcessUnhandledExceptions(SEPJob job, Exception exception)
		{
			Logger.Error(string.Format("HandleException: Failed with common exception [{0}]....", exception), Category);

			// The failure type is NoFailure with no source, but setting a JobFailure lets the
			// failure pipeline run with the exception's message.
			job.JobFailure = new SEPJobFailure(SEPJobFailureType.NoFailure, SEPJobFailureSource.NoSource, exception.Message);

			// Not handled: returns false after recording the failure.
			UpdateFileJobStatus(job, SEPJobStatus.Failed);

			return false;
		}

		/// <summary>
		/// Handles the base controller exceptions.
		/// </summary>
		/// <param name="job"></param>
		/// <param name="exception"></param>
		/// <returns></returns>
		private static bool HandleBaseControllerException(SEPJob job, FaultException<BaseControllerException> exception)
		{
			BaseControllerException controllerException = exception.Detail;

			Logger.Error(string.Format("HandleException: Failed with base exception [{0}]....", controllerException), Category);

			// We always need to give a job failure, so that the pipeline works.
			job.JobFailure = new SEPJobFailure(SEPJobFailureType.NoFailure, SEPJobFailureSource.Unmanaged, controllerException.Message);

			// we always want to set the status as failed on failure
			UpdateFileJobStatus(job, SEPJobStatus.Failed);

			return false;
		}

		/// <summary>
		/// Handles the controller exceptions.
		/// </summary>
		/// <param name="job"></param>
		/// <param name="exception"></param>
		/// <returns></returns>
		private static bool HandleControllerExceptions(SEPJob job, FaultException<WrapperControllerException> exception)
		{
			WrapperControllerException controllerException = exception.Detail;
			Logger.Error(string.Format("HandleException: Failed with controller exception [{0}]....", controllerException), Category);

			ControllerError controllerError = (ControllerError)controllerException.GetMessageEventLogID();

			//Agent not installed - but this is not a problem if we are uninstalling
			if ((controllerError == ControllerError.AgentNotInstalled) && job.IsUninstallJob())
			{
				return true;
			}

			// set sep job error
			SEPJobFailureType jobFailure = ControllerErrorToJobFailure(job, controllerError);

			job.JobFailure = new SEPJobFailure(jobFailure, SEPJobFailureSource.Controller, controllerException.Message);

			// we always want to set the status as failed on failure
			UpdateFileJobStatus(job, SEPJobStatus.Failed);

			return false;
		}

		/// <summary>
		/// Converts the Controller error to SEP error.
		/// </summary>
		/// <param name="job"></param>
		/// <param name="controllerError"></param>
		/// <returns></returns>
		private static SEPJobFailureType ControllerErrorToJobFailure(SEPJob job, ControllerError controllerError)
		{
			// Codes without a case fall to NoFailure, but the caller still marks the job Failed.
			switch (controllerError)
			{
				case ControllerError.InvalidArgumentCombination:
					return SEPJobFailureType.InvalidArgument;

				case ControllerError.InvalidArgument:
					return SEPJobFailureType.AgentNotFound;

				// The reinstall happens as a side effect of mapping, and the failure type is
				// returned whether or not the install succeeds.
				case ControllerError.ControllerNotInstalled:
					// install agent
					InstallAgent(job);

					return SEPJobFailureType.AgentNotInstalled;

				case ControllerError.ControllerInvalidState:
					return SEPJobFailureType.InvalidState;

				case ControllerError.InstallUpdatesFileNotFound:
					return SEPJobFailureType.ControllerError_InstallUpdatesFileNotFound;

				case ControllerError.ControllerBusyState:
					return SEPJobFailureType.BusyState;

				case ControllerError.ControllerAccessDenied:
					return SEPJobFailureType.ControllerError_ControllerAccessDenied;

				case ControllerError.ControllerUpdaterBusy:
					return SEPJobFailureType.ControllerError_ControllerUpdaterBusy;

				case ControllerError.ControllerInvalidConfiguration:
					return SEPJobFailureType.InvalidConfiguration;

				case ControllerError.ControllerGenericFailure:
					return SEPJobFailureType.ControllerError_ControllerGenericFailure;

				case ControllerError.AgentAccessDenied:
					return SEPJobFailureType.FailedStartingStoppingAService;

				case ControllerError.ControllerDataMissing:
					return SEPJobFailureType.ControllerError_ControllerDataMissing;

				case ControllerError.ControllerProfileNotExist:
					return SEPJobFailureType.ControllerError_ControllerProfileNotExist;

				case ControllerError.ControllerGenericException:
					return SEPJobFailureType.ControllerError_ControllerGenericException;

				case ControllerError.None:
					return SEPJobFailureType.NoFailure;

				default:
					return SEPJobFailureType.NoFailure;
			}
		}

		/// <summary>
		/// Installs the agent as part of failsafe
		/// </summary>
		/// <param name="job"></param>
		private static void InstallAgent(SEPJob job)
		{
			// Blocks the calling thread until the install finishes. Errors, which Wait wraps in an
			// AggregateException, are logged and swallowed so failure handling carries on.
			try
			{
				Logger.Info("ExecuteErrorSafe: Installing master agent as job found missing agent >>", Category);

				// The facade receives the failed job itself.
				agentFacade.InstallAgentAsync(job).Wait();

				Logger.Info("ExecuteErrorSafe: Installed <<", Category);
			}
			catch (Exception exception)
			{
				Logger.Error("ExecuteErrorSafe: Failed to install agent and subagent as part of fail safe with [{0}]", Category, exception);
			}
		}

		/// <summary>
		/// Handles the exceptions from agent (master).
		/// </summary>
		/// <param name="job"></param>
		/// <param name="exception"></param>
		/// <returns></returns>
		private static bool HandleAgentExceptions(SEPJob job, FaultException<WrapperAgentException> exception)
		{
			WrapperAgentException controllerException = exception.Detail;
			Logger.Error(string.Format("ExecuteErrorSafe: Failed with agent exception [{0}]....", controllerException), Category);

			AgentError agentError = (AgentError)controllerException.GetMessageEventLogID();

			//Agent not installed - but this is not a problem if we are uninstalling
			if ((agentError == AgentError.AgentNotInstalled) && job.IsUninstallJob())
			{
				return true;
			}

			// set sep job error
			SEPJobFailureType jobFailure = AgentErrorToJobFailure(job, agentError);

			job.JobFailure = new SEPJobFailure(jobFailure, SEPJobFailureSource.Agent, controllerException.Message);

			// we always want to set the status as failed on failure
			UpdateFileJobStatus(job, SEPJobStatus.Failed);

			return false;
		}

		/// <summary>
		/// Converts the Agent error to SEP error.
		/// </summary>
		/// <param name="job"></param>
		/// <param name="agentError"></param>
		/// <returns></returns>
		private static SEPJobFailureType AgentErrorToJobFailure(SEPJob job, AgentError agentError)
		{
			// Codes without a case map to NoFailure. AgentNotInstalled also starts a blocking
			// reinstall.
			switch (agentError)
			{
				case AgentError.InvalidArgument:
					return SEPJobFailureType.InvalidArgument;

				case AgentError.AgentAccessDenied:
					return SEPJobFailureType.AgentNotFound;

				case AgentError.AgentNotInstalled:
					// install agent
					InstallAgent(job);

					return SEPJobFailureType.AgentNotInstalled;

				case AgentError.AgentInvalidState:
					return SEPJobFailureType.InvalidState;

				case AgentError.AgentBusyState:
					return SEPJobFailureType.BusyState;

				case AgentError.UpdaterInitializationFailed:
					return SEPJobFailureType.InvalidConfiguration;

				case AgentError.PEUSubAgentNotInstalledOrInvaliddata:
					return SEPJobFailureType.SubAgentNotInstalled;

				case AgentError.PEUSubAgentServiceNotInstalledOrInvaliddata:
					return SEPJobFailureType.SubAgentServiceNotInstalledOrInvalidData;

				case AgentError.PEUSubAgentServiceUpdatingAgentDetected:
					return SEPJobFailureType.AgentError_PEUSubAgentServiceUpdatingAgentDetected;

				case AgentError.None:
					return SEPJobFailureType.NoFailure;

				case AgentError.AgentInternalException:
					return SEPJobFailureType.AgentError_AgentInternalException;

				default:
					return SEPJobFailureType.NoFailure;
			}
		}

		/// <summary>
		/// Handles the exceptions from LanGuard.
		/// </summary>
		/// <param name="job"></param>
		/// <param name="exception"></param>
		/// <returns></returns>
		private static bool HandleLanGuardExceptions(SEPJob job, FaultException<WrapperLanguardException> exception)
		{
			WrapperLanguardException controllerException = exception.Detail;
			Logger.Error(string.Format("HandleException: Failed with languard exception [{0}]....", controllerException), Category);

			LanGuardError lanGuardError = (LanGuardError)controllerException.GetMessageEventLogID();

			//Agent not installed - but this is not a problem if we are uninstalling
			if ((((lanGuardError == LanGuardError.AgentNotInstalled) && job.IsUninstallJob())) || ((lanGuardError == LanGuardError.SubAgentNotInstalled) && job.IsUninstallSubAgentJob()))
			{
				return true;
			}

			// set sep job error
			SEPJobFailureType jobFailure = LanGuardErrorToJobFailure(job, lanGuardError);

			job.JobFailure = new SEPJobFailure(jobFailure, SEPJobFailureSource.LanGuard, controllerException.Message);

			// we always want to set the status as failed on failure
			UpdateFileJobStatus(job, SEPJobStatus.Failed);

			return false;
		}

		/// <summary>
		/// Converts the LanGuardError error to SEP error.
		/// </summary>
		/// <param name="job"></param>
		/// <param name="lanGuardError"></param>
		/// <returns></returns>
		private static SEPJobFailureType LanGuardErrorToJobFailure(SEPJob job, LanGuardError lanGuardError)
		{
			switch (lanGuardError)
			{
				case LanGuardError.AgentNotFound:
					return SEPJobFailureType.AgentNotFound;

				case LanGuardError.AgentNotInstalled:
					// install agent
					InstallAgentAndService(job, "languard", SEPPEUServiceType.LanguardService);

					return SEPJobFailureType.AgentNotInstalled;

				case LanGuardError.AgentInvalidState:
					return SEPJobFailureType.InvalidArgument;

				case LanGuardError.InstallUpdatesFileNotFound:
					return SEPJobFailureType.InvalidState;

				case LanGuardError.AgentBusyState:
					return SEPJobFailureType.BusyState;

				case LanGuardError.ApplyingAgentPolicy:
					return SEPJobFailureType.LanGuardError_ApplyingAgentPolicy;

				case LanGuardError.AgentInvalidPolicy:
					return SEPJobFailureType.InvalidConfiguration;

				case LanGuardError.UpdaterBusyState:
					return SEPJobFailureType.LanGuardError_UpdaterBusyState;

				case LanGuardError.ComputerScanInProgress:
					return SEPJobFailureType.LanGuardError_ComputerScanInProgress;

				case LanGuardError.WaitingForManualScanRequest:
					return SEPJobFailureType.LanGuardError_WaitingForManualScanRequest;

				case LanGuardError.NewScanRequestedBySNS:
					return SEPJobFailureType.LanGuardError_NewScanRequestedBySNS;

				case LanGuardError.PeuSubAgentNotInstalled:
					// install agent
					InstallAgentAndService(job, "languard", SEPPEUServiceType.LanguardService);

					return SEPJobFailureType.SubAgentNotInstalled;

				case LanGuardError.PeuSubAgentReturnedEarlyForAutoRemediationJob:
					return SEPJobFailureType.LanGuardError_PeuSubAgentReturnedEarlyForAutoRemediationJob;

				case LanGuardError.NewScanRequestedBySNS2:
					return SEPJobFailureType.LanGuardError_NewScanRequestedBySNS2;

				case LanGuardError.None:
					return SEPJobFailureType.NoFailure;

				case LanGuardError.AgentDetectedDuringEnablingAssetTracking:
					return SEPJobFailureType.LanGuardError_AgentDetectedDuringEnablingAssetTracking;

				default:
					return SEPJobFailureType.NoFailure;
			}
		}

		/// <summary>
		/// Installs the agent and service.
		/// </summary>
		/// <param name="job"></param>
		/// <param name="name"></param>
		/// <param name="serviceType"></param>
		private static void InstallAgentAndService(SEPJob job, string name, SEPPEUServiceType serviceType)
		{
			try
			{
				Logger.Info(string.Format("ExecuteErrorSafe: Installing master agent and {0} agent as job found missing agents >>", name), Category);

				// The list always holds the single service type passed in.
				agentFacade.InstallAgentAndServicesAsync(job, new List<SEPPEUServiceType>() { serviceType }).Wait();

				Logger.Info("ExecuteErrorSafe: Installed <<", Category);
			}
			catch (Exception exception)
			{
				Logger.Error("ExecuteErrorSafe: Failed to install agent and subagent as part of fail safe with [{0}]", Category, exception);
			}
		}

		/// <summary>
		/// Handles the EndPolicy exceptions.
		/// </summary>
		/// <param name="job"></param>
		/// <param name="exception"></param>
		/// <returns></returns>
		private static bool HandleEndPolicyExceptions(SEPJob job, FaultException<WrapperEndPointSecurityException> exception)
		{
			WrapperEndPointSecurityException controllerException = exception.Detail;
			Logger.Error(string.Format("HandleException: Failed with languard exception [{0}]....", controllerException), Category);

			SEPJobFailureType jobFailure;

			EndPointSecurityError endpointsecurityError = (EndPointSecurityError)controllerException.GetMessageEventLogID();
			// Both codes trigger a reinstall unless the job is an uninstall job. Here
			// IsUninstallJob covers 9201 as well, and sub-agent uninstall jobs are accepted for 9201.
			if (endpointsecurityError == EndPointSecurityError.AgentNotInstalled || endpointsecurityError == EndPointSecurityError.SubagentNotInstalled)
			{
				if (job.IsUninstallJob() || ((endpointsecurityError == EndPointSecurityError.SubagentNotInstalled) && job.IsUninstallSubAgentJob()))
				{
					//Agent/Service not installed - but this is not a problem if we are uninstalling
					return true;
				}

				// install agent
				InstallAgentAndService(job, "endpoint", SEPPEUServiceType.EndPointSecurityService);

				// 9101 maps to AgentNotInstalled and 9201 maps to SubAgentNotInstalled.
				jobFailure = endpointsecurityError == EndPointSecurityError.AgentNotInstalled ? SEPJobFailureType.AgentNotInstalled : SEPJobFailureType.SubAgentNotInstalled;
			}
			else
			{
				// Every other endpoint security code is recorded as NoFailure, but the job is
				// still marked Failed.
				jobFailure = SEPJobFailureType.NoFailure;
			}

			job.JobFailure = new SEPJobFailure(jobFailure, SEPJobFailureSource.EndPointSecurity, controllerException.Message);

			// we always want to set the status as failed on failure
			UpdateFileJobStatus(job, SEPJobStatus.Failed);

			return false;
		}

		/// <summary>
		/// Handles the Antivirus exceptions.
		/// </summary>
		/// <param name="job"></param>
		/// <param name="exception"></param>
		/// <returns></returns>
		private static bool HandleAntivirusExceptions(SEPJob job, FaultException<WrapperAntivirusException> exception)
		{
			WrapperAntivirusException controllerException = exception.Detail;
			Logger.Error(string.Format("HandleException: Failed with languard exception [{0}]....", controllerException), Category);

			AntivirusError antivirusError = (AntivirusError)controllerException.GetMessageEventLogID();

			//Agent not installed - but this is not a problem if we are uninstalling
			if ((((antivirusError == AntivirusError.AgentNotInstalled) && job.IsUninstallJob())) || ((antivirusError == AntivirusError.SubagentNotInstalled) && job.IsUninstallSubAgentJob()))
			{
				return true;
			}

			// set sep job error
			SEPJobFailureType jobFailure = AntivirusErrorToJobFailure(job, antivirusError);

			job.JobFailure = new SEPJobFailure(jobFailure, SEPJobFailureSource.Antivirus, controllerException.Message);

			// we always want to set the status as failed on failure
			UpdateFileJobStatus(job, SEPJobStatus.Failed);

			return false;
		}

		/// <summary>
		/// Converts the Antivirus error to SEP error.
		/// </summary>
		/// <param name="job"></param>
		/// <param name="antivirusError"></param>
		/// <returns></returns>
		private static SEPJobFailureType AntivirusErrorToJobFailure(SEPJob job, AntivirusError antivirusError)
		{
			switch (antivirusError)
			{
				case AntivirusError.AgentNotFound:
					return SEPJobFailureType.AgentNotFound;

				// AgentNotInstalled and PEUSubAgentNotInstalledOrInvaliddata reinstall the
				// agent with the AV service. PEUSubAgentServiceNotInstalledOrInvaliddata does not.
				case AntivirusError.AgentNotInstalled:
					// install agent
					InstallAgentAndService(job, "daldario", SEPPEUServiceType.AVService);

					return SEPJobFailureType.AgentNotInstalled;

				case AntivirusError.AgentInvalidState:
					return SEPJobFailureType.InvalidArgument;

				case AntivirusError.AgentAccessDenied:
					return SEPJobFailureType.AntivirusError_AgentAccessDenied;

				case AntivirusError.InstallUpdatesFileNotFound:
					return SEPJobFailureType.InvalidState;

				case AntivirusError.AgentBusyInvalidState:
					return SEPJobFailureType.BusyState;

				case AntivirusError.UpdaterOperationFailed:
					return SEPJobFailureType.InvalidConfiguration;

				case AntivirusError.PEUSubAgentNotInstalledOrInvaliddata:
					// install agent
					InstallAgentAndService(job, "daldario", SEPPEUServiceType.AVService);

					return SEPJobFailureType.SubAgentNotInstalled;

				case AntivirusError.PEUSubAgentServiceNotInstalledOrInvaliddata:
					return SEPJobFailureType.SubAgentServiceNotInstalledOrInvalidData;

				case AntivirusError.None:
					return SEPJobFailureType.NoFailure;

				default:
					return SEPJobFailureType.NoFailure;
			}
		}

		/// <summary>
		/// Handle multiple exceptions
		/// </summary>
		/// <param name="job"></param>
		/// <param name="exception"></param>
		/// <returns></returns>
		private static bool HandleAggregateException(SEPJob job, AggregateException exception)
		{
			// Stays false for an aggregate with no inner exceptions.
			bool handled = false;

			// If any inner exception returns false, Handle throws, so this method otherwise
			// returns the result for the last inner exception.
			exception.Handle(ex =>
			{
				handled = HandleException(job, ex);
				return handled;
			});

			return handled;
		}

		#endregion Private Methods
	}
}
