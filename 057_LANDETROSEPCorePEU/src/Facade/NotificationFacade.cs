namespace LANDETRO.SEP.Core.PEU.Facade
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading.Tasks;
  using System.Xml.Serialization;
  using LANDETRO.Common.Utilities;
  using LANDETRO.SEP.Core.ConfigurationService.Base;
  using LANDETRO.SEP.Core.NotificationServices.Base;
  using LANDETRO.SEP.Core.PEU.Base;
  using LANDETRO.SEP.Core.PEU.Interfaces;
  using LANDETRO.SEP.Core.PEU.JobQueue;
  using LANDETRO.SEP.Core.PEU.Utility;

  /// <summary>
  /// This class provides the business logic for message creation on the notification queue
  /// </summary>
  public class NotificationFacade : BaseFacade, INotificationFacade
  {
    /// <summary>
    /// The category for the notification facade
    /// </summary>
    private string Category = "PEUNotificationFacade";

    /// <summary>
    /// Default constructor
    /// </summary>
    public NotificationFacade() : base() { }

    /// <summary>
    /// Constructor that takes in a policy cache a param
    /// </summary>
    /// <param name="policyCache">IPolicyCache</param>
    public NotificationFacade(IPolicyCache policyCache) : base(policyCache) { }
    
    /// <summary>
    /// Check the job validity
    /// </summary>
    /// <param name="job">The job to check</param>
    /// <returns>True if job is valid</returns>
    public override bool CheckJobValidity(SEPJob job)
    {
      // Every job counts as valid here, so the JobNotValid throw in CreateNotification is never
      // reached through this override.
      return true;
    }

    /// <summary>
    /// Create a notification based on the job argument
    /// </summary>
    /// <param name="job">The job to base the creation on</param>
    public async Task CreateNotification(SEPJob job)
    {
      // if job is valid
      if (this.CheckJobValidity(job))
      {
        //Get the NotificationArgs
        SEPJobCreateNotificationArgs notificationArgs = job.JobArguments as SEPJobCreateNotificationArgs;
        // A job whose arguments are not SEPJobCreateNotificationArgs ends quietly, with no status
        // update and no exception.
        if(notificationArgs == null) return;

        var deviceName = notificationArgs.DeviceName;
        // Category is passed as the first format argument, so the device name is the second
        // argument after the format string.
        Logger.Info("CreateNotification: For [{0}] >>", Category, deviceName);
        // update file job
        job.UpdateFileJobStatus(SEPJobStatus.CreatingNotification);

        // execute
        await job.ExecuteErrorHandlerAsync(async () =>
          {
            // create notificaiton 
            await NotificationServiceHelper.CreateNotification(notificationArgs.Notification, notificationArgs.TenantName);
          })
          .ContinueWith(task =>
          {
            // The continuation runs whether or not the handler failed, so success is logged only
            // when the task did not fault.
            if (!task.IsFaulted)
            {
              Logger.Info("CreateNotification: Notification created for [{0}] <<", Category, deviceName);
            }
            else
            {
              // Waiting on a faulted task rethrows its original exception rather than an
              // AggregateException, so the caller's await still sees the failure.
              task.GetAwaiter().GetResult();
            }
          });
      }
      else
      {
        // Only reachable if an override of CheckJobValidity returns false.
        throw new SEPPEUException(SEPPEUErrorType.JobNotValid);
      }
    }

    /// <summary>
    /// Create a notification for report generation
    /// </summary>
    /// <param name="job">The job to base the creation on</param>
    public async Task CreateNotificationForReportGeneration(SEPJob job)
    {
      // if job is valid
      if (this.CheckJobValidity(job))
      {
        //Get the NotificationArgs
        SEPJobCreateNotificationForReportArgs notificationArgs = job.JobArguments as SEPJobCreateNotificationForReportArgs;
        // Unlike CreateNotification, there is no null check after the cast, so arguments of any
        // other type fail here when ReportGuid is read.
        Logger.Info("Creating notification for the creation of the report with GUID {0} belonging to tenant {1}.", Category, notificationArgs.ReportGuid, notificationArgs.TenantName);
        // update file job
        job.UpdateFileJobStatus(SEPJobStatus.CreatingNotificationForReporting);

        // execute
        await job.ExecuteErrorHandlerAsync(async () =>
        {
          // create notificaiton 
          await NotificationServiceHelper.CreateNotificationForReporting(notificationArgs.Notification, notificationArgs.ReportGuid, notificationArgs.TenantName);
        })
        .ContinueWith(task =>
        {
          // The continuation runs on both outcomes; the success log is written only when the task
          // did not fault.
          if (!task.IsFaulted)
          {
            Logger.Info("CreateNotificationForReporting: Notification created for report with GUID [{0}] <<", Category, notificationArgs.ReportGuid);
          }
          else
          {
            // Rethrows the original exception from the faulted task so it reaches the awaiting
            // caller.
            task.GetAwaiter().GetResult();
          }
        });
      }
    }

    /// <summary>
    /// Set the read status
    /// </summary>
    /// <param name="notificationId">The notification id</param>
    /// <param name="isRead">The read status</param>
    /// <param name="owner">The owner</param>
    /// <param name="tenantName">The tenant</param>
    public async Task SetReadStatus(string notificationId, bool isRead, string owner, string tenantName)
    {
      Logger.Info("SetReadStatus: For [{0}] >>", Category, owner);

      // The continuation exists only to log on success; a fault is passed back to the caller by
      // the rethrow below.
      await NotificationServiceHelper.SetReadStatus(notificationId, isRead, owner, tenantName).ContinueWith(task =>
      {
        if (!task.IsFaulted)
        {
          Logger.Info("SetReadStatus: <<", Category);
        }
        else
        {
          // Rethrows the faulted task's own exception instead of swallowing it inside the
          // continuation.
          task.GetAwaiter().GetResult();
        }
      });
    }

    /// <summary>
    /// Mark a notification as deleted
    /// </summary>
    /// <param name="notificationId">The notification id</param>
    /// <param name="owner">The owner</param>
    /// <param name="tenantName">The tenant</param>
    public async Task MarkAsDeleted(string notificationId, string owner, string tenantName)
    {
      Logger.Info("MarkAsDeleted: For [{0}] >>", Category, owner);

      // Same pattern as SetReadStatus: log on success, otherwise rethrow through the continuation.
      await NotificationServiceHelper.MarkAsDeleted(notificationId, owner, tenantName).ContinueWith(task =>
      {
        if (!task.IsFaulted)
        {
          Logger.Info("MarkAsDeleted: <<", Category);
        }
        else
        {
          task.GetAwaiter().GetResult();
        }
      });
    }

    /// <summary>
    /// Submits and test email result
    /// </summary>
    /// <param name="originator">The notification originator</param>
    /// <param name="recipient">The test recipient</param>
    /// <param name="smtpHost">Host name</param>
    /// <param name="smtpPort">Port</param>
    /// <param name="useSsl">if SSL to be used</param>
    /// <param name="smtpUserName">User name for SMTP</param>
    /// <param name="smtpPassword">Password for SMTP</param>
    /// <param name="useAuthentication">true or false</param>
    /// <returns>Returns TestEmailResult object</returns>
    public async Task<TestEmailResult> SubmitTestEmail(string originator, string recipient, string smtpHost, int smtpPort, bool useSsl, string smtpUserName, string smtpPassword, bool useAuthentication)
    {
      Logger.Info("SubmitTestEmail: For [{0}] >>", Category, originator);

      // The closing log line is written only when the send did not fault.
      return await NotificationServiceHelper.SubmitTestEmail(originator, recipient, smtpHost, smtpPort, useSsl, smtpUserName, smtpPassword, useAuthentication).ContinueWith(task =>
      {
        if (!task.IsFaulted)
        {
          Logger.Info("SubmitTestEmail: Notification created for [{0}] <<", Category, originator);
        }
        // If the task faulted, the original error is rethrown to the caller.
        return task.GetAwaiter().GetResult();
      });
    }

    /// <summary>
    /// Asynchronously retrieves a set of notifications.
    /// </summary>
    /// <param name="page">The current page, scrolling from 0 to X</param>
    /// <param name="notificationsPerPage">Equals to the number of notification to show</param>
    /// <param name="sortStrategy">The sorting sttrategy to use</param>
    /// <param name="filter">The filtering mechanism to use</param>
    /// <param name="owner">The notification owner</param>
    /// <param name="tenantName">The Tenant To Get It From</param>
    /// <returns>Returns a task in charge of sending back a list of notifications</returns>
    public async Task<IEnumerable<NotificationEvent>> RetrieveNotifications(int page, int notificationsPerPage, NotificationSortStrategy sortStrategy, NotificationFilter filter, string owner, string tenantName)
    {
      Logger.Info("RetrieveNotifications: For [{0}] >>", Category, owner);

      // The paging, sort and filter values go to the helper unchanged; no range checks are made
      // here.
      return await NotificationServiceHelper.RetrieveNotifications(
          page,
          notificationsPerPage,
          sortStrategy,
          filter,
          owner,
          tenantName
        ).ContinueWith(task =>
        {
          // This log line is written only when retrieval did not fault.
          if (!task.IsFaulted)
          {
            Logger.Info("RetrieveNotifications: Notifications retrieved for [{0}] <<", Category, owner);
          }
          // A fault is rethrown here as the original exception.
          return task.GetAwaiter().GetResult();
        });
    }

    /// <summary>
    /// Send a notification for failed operation on endpoint device
    /// </summary>
    /// <param name="job">The job that contains the failed parent job type</param>
    public void SendFailedNotificationIfRequired(SEPJob job)
    {
      Logger.Info("SendFailedNotificationIfRequired: >>", Category);
      Dictionary<string, string> args = new Dictionary<string, string>();
      // The device is looked up before the job type is checked, and each handled case reads
      // device.ParentGuid without a null check.
      Device device = PolicyCache.GetDevice(job.JobArguments.DeviceName, job.JobArguments.TenantName);
      switch (job.JobType)
      {
        // Only failed message, reboot and shutdown jobs produce a warning; every other job type
        // falls through to default.
        case SEPJobType.SendMensaFailedCommand:
          Logger.Info("SendFailedNotificationIfRequired: Sending failed notification for failed send message for [{0}]", Category, job.JobArguments.DeviceName);
          args.Add("[DEVICENAME]", job.JobArguments.DeviceName);
          // The returned task is not awaited, so this method returns before the notification is
          // stored, and any failure is not seen here.
          NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.Warning, NotificationSource.System, args, NotificationDetail.SendFailedMensaCommand)
          {
            DeviceGroupGuid = device.ParentGuid,
            DeviceName = job.JobArguments.DeviceName,
          }, job.JobArguments.TenantName);
          break;
        case SEPJobType.DeviceReboot:
          Logger.Info("SendFailedNotificationIfRequired: Sending failed notification for failed reboot for [{0}]", Category, job.JobArguments.DeviceName);
          // The reboot and shutdown cases both need SEPJobRebootArgs for the Forced flag; if the
          // cast fails, only a warning is logged and no notification is sent.
          SEPJobRebootArgs rebootArgs = job.JobArguments as SEPJobRebootArgs;
          if (rebootArgs == null)
          {
            Logger.Warn("SendFailedNotificationIfRequired: Send failure notification failed as object could not be cast", Category);
            break;
          }

          // The placeholder keys must match the tokens in the RebootFailed template; adding a
          // duplicate key to the dictionary would throw.
          args.Add("[REBOOTTYPE]", rebootArgs.Forced ? "Force" : "Non-Forced");
          args.Add("[DEVICENAME]", job.JobArguments.DeviceName);
          NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.Warning, NotificationSource.System, args, NotificationDetail.RebootFailed)
          {
            DeviceGroupGuid = device.ParentGuid,
            DeviceName = job.JobArguments.DeviceName,
          }, job.JobArguments.TenantName);
          break;
        case SEPJobType.DeviceShutdown:
          Logger.Info("SendFailedNotificationIfRequired: Sending failed notification for failed shutdown for [{0}]", Category, job.JobArguments.DeviceName);

          // Shutdown jobs also use SEPJobRebootArgs, which carries the Forced flag.
          SEPJobRebootArgs shutdownArgs = job.JobArguments as SEPJobRebootArgs;
          if (shutdownArgs == null)
          {
            Logger.Warn("SendFailedNotificationIfRequired: Send failure notification failed as object could not be cast", Category);
            break;
          }

          // The key is [SHUTDOWNTYPE], not [REBOOTTYPE], to match the ShutdownFailed template.
          args.Add("[SHUTDOWNTYPE]", shutdownArgs.Forced ? "Force" : "Non-Forced");
          args.Add("[DEVICENAME]", job.JobArguments.DeviceName);
          NotificationServiceHelper.CreateNotification(new NotificationData(NotificationCategory.Warning, NotificationSource.System, args, NotificationDetail.ShutdownFailed)
          {
            DeviceGroupGuid = device.ParentGuid,
            DeviceName = job.JobArguments.DeviceName
          }, job.JobArguments.TenantName);
          break;
        default:
          //do nothing as this a job that we don't care about the results
          break;
      }
      Logger.Info("SendFailedNotificationIfRequired: <<", Category);
    }
  }
}
