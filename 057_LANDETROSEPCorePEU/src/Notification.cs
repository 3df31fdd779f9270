/*
 * Exposes notification operations as a WCF job service. Reading notifications, sending a test
 * email, marking one deleted and setting its read status go straight to an INotificationFacade and
 * block on its task. Creating a notification, plain or tied to a report, is wrapped in an SEPJob
 * and queued on the job manager, which returns a ticket. Every operation logs entry and exit under
 * the PEUNotification category and turns any failure into a FaultException carrying a
 * SEPPEUException, so WCF clients receive a typed fault. The instance owns the facade and releases
 * it in Dispose.
 */
using LANDETRO.Common;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Facade;
using LANDETRO.SEP.Core.PEU.Interfaces;
using LANDETRO.SEP.Core.PEU.JobQueue;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Provisioning.Base;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace LANDETRO.SEP.Core.PEU
{
    public class Notification : WCFJobService, INotification, IDisposable
    {
        #region Private data membmers

        /// <summary>
        /// Passed to every Logger call in this class alongside the message.
        /// </summary>
        static string Category = "PEUNotification";
        /// <summary>
        /// Set once by a constructor and used by the read, test-email, delete and read-status
        /// calls; Dispose releases it.
        /// </summary>
        INotificationFacade notificationFacade;

        #endregion

        #region Constructors

        /// <summary>
        /// Assigns the job manager to the static WCFJobService.JobManager, so it replaces the job
        /// manager seen by every service sharing that base, not only this instance. The facade is
        /// used as given, and this instance will still dispose it.
        /// </summary>
        public Notification(IJobManager jobManager, INotificationFacade facade)
        {
            WCFJobService.JobManager = jobManager; 
            notificationFacade = facade;
        }

        /// <summary>
        /// Leaves WCFJobService.JobManager as already set, so CreateNotification and
        /// CreateNotificationForReporting rely on it having been assigned before they run.
        /// </summary>
        public Notification()
        {
            notificationFacade = new NotificationFacade();
        }


        #endregion
        #region Implemenation of INotification
        /// <summary>
        /// Blocks on the facade's task through Result and passes page, page size, sort, filter and
        /// owner through unchanged, so paging and filtering rules live in the facade. Any
        /// exception, including an AggregateException from the task, is logged in full and replaced
        /// by a generic ExceptionOccurred fault, so callers never see the original message.
        /// </summary>
        public IEnumerable<NotificationEvent> GetNotifications(int page, int notificationsPerPage, NotificationSortStrategy sortStrategy, NotificationFilter filter, string owner, string tenantName)
        {
            IEnumerable<NotificationEvent> events = null;
            Logger.Info("GetNotifications: For Tenant [{0}] >>", Category, tenantName);

            try
            {
                events = notificationFacade.RetrieveNotifications(page, notificationsPerPage, sortStrategy, filter, owner, tenantName).Result;
            }
            catch (Exception e)
            {
                Logger.Error("GetNotifications: Failed with [{0}]", Category, e.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccurred));
            }

            Logger.Info("GetNotifications: <<", Category, tenantName);

            return events;
        }

        /// <summary>
        /// Sends a test message with the supplied SMTP settings through the facade and waits for
        /// its result. The exit log records whether the result is non-null and reports
        /// EmailSubmissionResult.Success; any failure becomes a generic ExceptionOccurred fault.
        /// </summary>
        public TestEmailResult SubmitTestEmail(string originator, string recipient, string smtpHost, int smtpPort, bool useSsl, string smtpUserName, string smtpPassword, bool useAuthentication)
        {
            TestEmailResult result = null;
            Logger.Info("SubmitTestEmail: For Tenant [{0}] >>", Category, originator);

            try
            {
                result = notificationFacade.SubmitTestEmail(originator, recipient, smtpHost, smtpPort, useSsl, smtpUserName, smtpPassword, useAuthentication).Result;
            }
            catch (Exception e)
            {
                Logger.Error("SubmitTestEmail: Failed with [{0}]", Category, e.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccurred));
            }

            Logger.Info("SubmitTestEmail: Success [{0}] <<", Category, result != null && result.Result == EmailSubmissionResult.Success);

            return result;
        }

        /// <summary>
        /// Does not create the notification itself: it packages the data and tenant into a
        /// CreateNotification job and returns the queue's ticket, so the work happens later when
        /// the job runs. A SEPPEUException from building or enqueueing the job reaches the client
        /// with its own message, while any other exception becomes a generic ExceptionOccurred
        /// fault.
        /// </summary>
        public SEPJobTicket CreateNotification(NotificationData notification, string tenantName)
        {
            Logger.Info("CreateNotification: For Tenant [{0}] >>", Category, tenantName);

            SEPJobTicket ticket = null;

            try
            {
                SEPJob job = new SEPJob(SEPJobType.CreateNotification, new SEPJobCreateNotificationArgs(notification, tenantName));

                // enqueue job
                ticket = JobManager.EnqueueJob(job);
            }
            catch (SEPPEUException fSepPeuException)
            {
                Logger.Error("CreateNotification: Failed with [{0}]", Category, fSepPeuException.ToString());
                throw new FaultException<SEPPEUException>(fSepPeuException, fSepPeuException.Message);
            }
            catch (Exception e)
            {
                Logger.Error("CreateNotification: Failed with [{0}]", Category, e.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccurred));
            }

            Logger.Info("CreateNotification: Scan submitted with ID [{0}] <<", Category, ticket == null ? "null" : ticket.Id);

            return ticket;
        }

        /// <summary>
        /// Same queuing path and fault mapping as CreateNotification, but with the
        /// CreateNotificationForReporting job type and arguments that also carry reportGuid, which
        /// is written to the entry log.
        /// </summary>
        public SEPJobTicket CreateNotificationForReporting(NotificationData notification, string reportGuid, string tenantName)
        {
            Logger.Info("CreateNotificationForReporting: For Tenant [{0}] for report with GUID {1}>>", Category, tenantName, reportGuid);

            SEPJobTicket ticket = null;

            try
            {
                SEPJob job = new SEPJob(SEPJobType.CreateNotificationForReporting, new SEPJobCreateNotificationForReportArgs(notification, tenantName, reportGuid));

                // enqueue job
                ticket = JobManager.EnqueueJob(job);
            }
            catch (SEPPEUException fSepPeuException)
            {
                Logger.Error("CreateNotificationForReporting: Failed with [{0}]", Category, fSepPeuException.ToString());
                throw new FaultException<SEPPEUException>(fSepPeuException, fSepPeuException.Message);
            }
            catch (Exception e)
            {
                Logger.Error("CreateNotificationForReporting: Failed with [{0}]", Category, e.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccurred));
            }

            Logger.Info("CreateNotificationForReporting: Scan submitted with ID [{0}] <<", Category, ticket == null ? "null" : ticket.Id);

            return ticket;
        }
        /// <summary>
        /// Unlike the create calls, this works synchronously through the facade rather than through
        /// the job queue.
        /// </summary>
        public SEPJobTicket MarkAsDeleted(string notificationId, string owner, string tenantName)
        {
            Logger.Info("MarkAsDeleted: For Tenant [{0}] >>", Category, tenantName);

            SEPJobTicket ticket = null;

            try
            {
                // Failures raised inside the task come out of Wait() wrapped in AggregateException
                // and so reach the general handler; only a SEPPEUException thrown directly by the
                // call keeps its message in the fault.
                notificationFacade.MarkAsDeleted(notificationId, owner, tenantName).Wait();
            }
            catch (SEPPEUException fSepPeuException)
            {
                Logger.Error("MarkAsDeleted: Failed with [{0}]", Category, fSepPeuException.ToString());
                throw new FaultException<SEPPEUException>(fSepPeuException, fSepPeuException.Message);
            }
            catch (Exception e)
            {
                Logger.Error("MarkAsDeleted: Failed with [{0}]", Category, e.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccurred));
            }

            Logger.Info("MarkAsDeleted: Submitted <<", Category);

            return ticket;
        }

        /// <summary>
        /// Follows the same synchronous facade path and fault mapping as MarkAsDeleted, passing
        /// isRead through to the facade unchanged.
        /// </summary>
        public SEPJobTicket SetReadStatus(string notificationId, bool isRead, string owner, string tenantName)
        {
            Logger.Info("SetReadStatus: For Tenant [{0}] >>", Category, tenantName);

            SEPJobTicket ticket = null;

            try
            {
                notificationFacade.SetReadStatus(notificationId, isRead, owner, tenantName).Wait();
            }
            catch (SEPPEUException fSepPeuException)
            {
                Logger.Error("SetReadStatus: Failed with [{0}]", Category, fSepPeuException.ToString());
                throw new FaultException<SEPPEUException>(fSepPeuException, fSepPeuException.Message);
            }
            catch (Exception e)
            {
                Logger.Error("SetReadStatus: Failed with [{0}]", Category, e.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.ExceptionOccurred));
            }

            Logger.Info("SetReadStatus: Submitted <<", Category);
           
            return ticket;
        }
        #endregion

        /// <summary>
        /// Managed resources are released only when disposing is true; with false nothing is
        /// touched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The facade is disposed whether it was created here or injected, so an injected
                // facade must not be used elsewhere after this instance is disposed.
                if (notificationFacade != null)
                { notificationFacade.Dispose(); }
            }
        }
        #region IDisposable members
        public void Dispose()
        {
            this.Dispose(true);
            // Dispose has already done the cleanup, so finalization is skipped for this object.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
