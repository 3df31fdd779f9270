/*
 * Turns incoming notification data into per-tenant notifications that are written to the Windows
 * event log, saved in the notification store and, for email-type notifications, mailed. It also
 * exposes store queries to read, count, mark read and delete notifications. Creation converts the
 * data, resolves owners, languages and type, resolves each owner's text, logs and stores it, then
 * uses the device group's policy to decide whether mail goes and to whom. Per-tenant SMTP queue
 * senders and a configuration-service client live in static fields, are created lazily and are
 * updated through the client's settings-changed event. Init must run before requests are served,
 * and UnInit stops every sender.
 */
#region Usings

using LANDETRO.Common.EmailCreator;
using LANDETRO.Common.SMTP;
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.WCF.Base;
using LANDETRO.SEP.WCF.Client;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

#endregion usings

namespace LANDETRO.SEP.Core.NotificationServices
{
    /// <summary>
    /// Every public operation checks its arguments first and throws
    /// FaultException&lt;SEPNotificationServiceException&gt; with a specific error type. Failures
    /// inside the try blocks are logged and rethrown as faults, and unexpected exceptions are
    /// reported as UnknownError. All working state is static, so every service instance shares the
    /// same senders, configuration client and event log settings.
    /// </summary>
    public class NotificationService : WCFServiceBase, INotificationService
    {
        #region Constants

        /// <summary>
        /// Chunk size in bytes that Attach uses when streaming a file into an attachment. A
        /// 200,000-byte file is written as 80,000, 80,000 and 40,000 bytes.
        /// </summary>
        private const int MaxBufferSize = 80000;

        /// <summary>
        /// Fallbacks for the SMTP settings getters, used when neither the app settings nor the
        /// tenant's configuration settings supply a value.
        /// </summary>
        private const string DefaultSmtpHost = "localhost";
        private const bool DefaultIsSmtpEnabled = true;
        private const bool DefaultAuthenticationEnabled = false;
        /// <summary>
        /// Port 25 is also returned when a configured port falls outside 0 to 65535.
        /// </summary>
        private const int DefaultSmtpPort = 25;
        private const string DefaultSmtpUserName = "";
        private const string DefaultSmtpPassword = "";

        /// <summary>
        /// The three directory names are relative roots, and the tenant name is appended with
        /// Path.Combine. For example, PickUpDirectory and tenant1 give PickUpDirectory\tenant1.
        /// </summary>
        private const string DefaultOriginatorEmail = "";
        private const string DefaultReplyToEmail = "";
        private const string DefaultPickUpDirectory = "PickUpDirectory";
        private const string DefaultEmailTransmissionDirectory = "QueueDirectory";
        private const string DefaultEmailRetryDirectory = "RetryDirectory";
        /// <summary>
        /// Both frequencies default to 600 seconds when the matching app setting is absent or
        /// empty.
        /// </summary>
        private const int DefaultTransmissionFrequencyInSeconds = 600;
        private const int DefaultRetransmissionFrequencyInSeconds = 600;

        #endregion

        #region Variables

        /// <summary>
        /// Init replaces this with the service's trace category. Every static method logs under
        /// whichever value is current at the time.
        /// </summary>
        private static string LoggingCategory = "NotificationService";
        /// <summary>
        /// Holds one SMTP queue sender per tenant name. InitializeSMTPListenerForTenant fills it on
        /// demand and UpdateSMTPSettings updates its entries. Code that reads the originator
        /// address indexes it directly, so InitializeSMTPForTenant must run for the tenant first.
        /// </summary>
        private static ConcurrentDictionary<string, SMTPQueueSender> availableSMTPListeners
                                                          = new ConcurrentDictionary<string, SMTPQueueSender>();
        /// <summary>
        /// InitializeCSClient creates this lazily and UnInit disposes it. Its settings and policies
        /// supply the SMTP configuration, the notification admin list and the alert policies.
        /// </summary>
        private static CsClient csClient = null;
        /// <summary>
        /// Callback object passed to the duplex reporting client when a report is fetched.
        /// </summary>
        private static ReportingEventHandler reportingEventHandler = new ReportingEventHandler();
        /// <summary>
        /// InitEventLogSettings can override these three event log values from app settings. When
        /// IsNotificationEventLogEnabled is false, no event log entries are written for
        /// notifications.
        /// </summary>
        private static bool IsNotificationEventLogEnabled = true;
        private static string EventLogName = "AlraDex Events";
        private static string EventLogSource = "AlraDex";
        /// <summary>
        /// Base event ID. SubmitToEventLog adds the numeric EventLogEntryType, giving 5511 for
        /// Error, 5512 for Warning and 5514 for Information.
        /// </summary>
        private static int EventLogIdInitial = 5510;

        #endregion

        #region INotificationService Methods

        /// <summary>
        /// Checks the tenant and data, converts and decorates the notification, and stops with a
        /// warning if no owner was resolved. Otherwise the owners' texts are logged and stored.
        /// Only notifications resolved to Email go further, routed by source: patch management and
        /// antivirus consult the device group's policy, and Windows Update Agent mails the
        /// notification admins directly. Any other email source stops after storage.
        /// </summary>
        public void CreateNotification(NotificationData notificationData, string tenantName)
        {
            if(string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingTenantId),
                    "Missing tenant name.");
            }

            if(notificationData == null)
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.InvalidNotification),
                   "Invalid Notification.");
            }               

            try
            {
                Notification notification = NotificationDataToNotificationConverter(notificationData);

                Logger.Info("Creating notification for tenant {0}", LoggingCategory, tenantName);

                // Fills Owners, their languages and Type. The converter leaves Type as None, so
                // without this step the switch below never reaches the email branch.
                DecorateNotification(tenantName, notification);
                
                // With no resolved owners nothing is stored, logged to the event log or mailed;
                // only a warning is written.
                if(notification.Owners.Any())
                {
                    // This call must come before the email branch. It sets each owner's Text,
                    // which the email templates use, and stores the notification. If storing
                    // fails, a StoreError is thrown and no mail is attempted.
                    HandleNotificationEventSubmission(notificationData.Arguments,tenantName, notification);

                    switch(notification.Type)
                    {
                        case NotificationType.Email:
                        {
                            if(notification.Source == NotificationSource.PatchManagement)
                            {   
                                // The result can be null when no effective patch policy is found
                                // for the device group. In that case the handler mails all
                                // notification admins.
                                PatchManagementPolicy patchManagement = ResolvePatchManagementPolicy(tenantName, notification);
                                HandleNotificationEmailSubmission(notificationData.Arguments,tenantName, notification, patchManagement, notificationData.Attachments);
                            }
                            else if (notification.Source == NotificationSource.AntiVirus)
                            {
                                // As with patch management, a null antivirus policy means mail
                                // goes to all notification admins and no per-reason filtering
                                // applies.
                                AntivirusPolicy avManagement = ResolveAVPolicy(tenantName, notification);
                                HandleNotificationEmailSubmission(notificationData.Arguments,tenantName, notification, avManagement, notificationData.Attachments);
                            }
                            else if(notification.Source == NotificationSource.WindowsUpdateAgent)
                            {
                                // This source has no policy lookup, so the tenant's SMTP sender is
                                // prepared here before the admins are mailed.
                                InitializeSMTPForTenant(tenantName);

                                // Null attachments become an empty sequence because
                                // SubmitNotificationToAdmins enumerates them without a null check.
                                // ToArray takes a single snapshot of the list.
                                IEnumerable<AttachmentInfo> attachments = null;
                                if (notificationData.Attachments != null)
                                {
                                    attachments = notificationData.Attachments.ToArray();
                                }
                                else
                                {
                                    attachments = Enumerable.Empty<AttachmentInfo>();
                                }

                                SubmitNotificationToAdmins(notificationData.Arguments,tenantName, notification, attachments);
                            }
                            break;
                        } 
                        // Notification types other than Email end here, after the event log and
                        // store submissions above.
                        default:
                        {
                            break;
                        }                                    
                    }
                }
                else
                {
                    Logger.Warn("Warning: No owners found for notification with Id {0} belonging to tenant {1}.", 
                    LoggingCategory, notification.Guid, tenantName);
                }
            }       
            catch(SEPNotificationServiceException error)
            {
                // A service exception keeps its own error type in the fault. Any other exception
                // is reported as UnknownError with the original message.
                Logger.Info("Error while creating the notification for tenant {0}. Error: {1}.", LoggingCategory, tenantName, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(error, error.Message);
            }
            catch(Exception error)
            {
                Logger.Info("Error while creating the notification for tenant {0}. Error: {1}.", LoggingCategory, tenantName, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.UnknownError),
                  error.Message);            
            }
        }

        /// <summary>
        /// Creates a notification for a generated report. The report is fetched from the reporting
        /// service, and each report owner becomes a NotificationDetails with the platform language
        /// and its own resolved text; the notification is then logged and stored. One email body,
        /// resolved for the first owner, optionally gets the report file and is sent to the
        /// report's creator and to each forward-to address. A missing report only logs a warning
        /// and returns.
        /// </summary>
        public void CreateNotificationForReportGeneration(NotificationData notificationData, string reportGuid, string tenantName)
        {
            // The report GUID is checked before the tenant, so a call missing both gets
            // MissingReportGuid.
            if (string.IsNullOrEmpty(reportGuid))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingReportGuid),
                    "Missing report GUID.");
            }

            if(string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingTenantId),
                   "Missing tenant name.");
            }

            if(notificationData == null)
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.InvalidNotification));
            }

            try
            {
                Report report = null;
                // The duplex reporting client needs a callback object, and the shared handler
                // fills that role. The client is disposed as soon as the report has been read.
                using (SEPClient<IReportingService, SEPFormsInspector> reportingClient = new SEPClient<IReportingService, SEPFormsInspector>(reportingEventHandler, Authentication.CertificateUsingWSHttpBinding))
                {
                    report = reportingClient.Client.GetReport(tenantName, reportGuid);
                }

                if (report == null)
                {
                    Logger.Warn("Report with GUID {0} belonging to tenant {1} does not exist.", LoggingCategory, reportGuid, tenantName);
                    return;
                }

                // On this path owners come from the report configuration rather than from
                // DecorateNotification, so the owner, language and type resolvers are not run.
                if (report.ReportConfiguration.ReportOwners.Any())
                {
                    // Initialize SMTP Listener for report tenant
                    InitializeSMTPForTenant(tenantName);

                    // The converted notification's Type stays None; this method does not branch on
                    // it.
                    Notification notification = NotificationDataToNotificationConverter(notificationData);

                    foreach (string recipient in report.ReportConfiguration.ReportOwners)
                    {
                        NotificationDetails owner = new NotificationDetails()
                        {
                            IsDeleted = false,
                            IsRead = false,
                            Language = GetPlatformLanguage(),
                            OwnerGuid = recipient
                        };

                        // Text is resolved for each owner, so each stored owner entry and each
                        // event log entry carries that owner's body.
                        owner.Text = EventTemplateResolver.Instance.ResolveNotificationTemplate(notification, notificationData.Arguments, owner, tenantName).ResolvedNotificationBody;

                        notification.Owners.Add(owner);
                    }

                    // NOTE: file attachment will be only added in emails sent

                    SubmitNotificationToEventLog(notification, tenantName);
                    // The store call clears Owners and restores them when it succeeds, so
                    // Owners.First() below still finds the first report owner.
                    SubmitNotificationToStore(notification, tenantName);

                    // submit notification via email
                    string smtpSenderEmail = availableSMTPListeners[tenantName].SMTPSettings.OriginatorEmail;
                    // The body is resolved once for the first owner, and the same object is
                    // submitted to every envelope below, so all recipients get that owner's
                    // language. Leaving the using block disposes the body together with any
                    // attachment.
                    using (TemplateEmailObject teo = EmailTemplateResolver.Instance.ResolveNotificationTemplate(
                                notification, notificationData.Arguments, notification.Owners.First(), tenantName))
                    {
                        if (report.ReportConfiguration.IsAttachment)
                        {
                            // Pdf maps to pdf and every other document type to xlsx. The file name
                            // follows reportType_yyyy-MM-dd.ext, built from the report type and
                            // the generation date.
                            var extension = report.ReportConfiguration.ReportDocumentType == ReportDocumentType.Pdf
                                ? "pdf"
                                : "xlsx";

                            string reportFileName = string.Format("{0}_{1}.{2}", report.ReportConfiguration.GetReportType(), report.DateGenerated.ToString("yyyy-MM-dd"), extension);

                            // The given file name replaces the on-disk name that Attach would
                            // otherwise use.
                            Attach(teo, new FileInfo(report.FilePath), "application/octet-stream", false, reportFileName);
                        }

                        // When enabled, the creator's address is looked up in the directory
                        // service from the CreatedBy GUID.
                        if (report.ReportConfiguration.SendNotification)
                        {
                            EmailMessageEnvelope envelope = new EmailMessageEnvelope()
                            {
                                Sender = smtpSenderEmail
                            };

                            envelope.AddRecipient(GetUserEmail(report.ReportConfiguration.CreatedBy, tenantName));

                            teo.Submit(envelope);
                        }

                        // forward report to others emails
                        foreach (string address in report.ReportConfiguration.ForwardTo)
                        {
                            // Each forward-to address gets its own envelope with the tenant's
                            // originator as sender. These Submit calls, like the one above, omit
                            // the viaSmtp argument that the admin and custom-recipient paths pass
                            // as true.
                            EmailMessageEnvelope envelope = new EmailMessageEnvelope()
                            {
                                Sender = smtpSenderEmail
                            }; 

                            envelope.AddRecipient(address);

                            teo.Submit(envelope);
                        }
                    }
                }
                else
                {
                    Logger.Warn("No owners found for report with GUID {0} belonging to tenant {1}. No notification will be created and transmitted.",
                        LoggingCategory, reportGuid, tenantName);
                }
            }
            catch (SEPNotificationServiceException error)
            {
                Logger.Info("Error while creating the notification for report for tenant {0}. Error: {1}.",
                    LoggingCategory, tenantName, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(error, error.Message);
            }
            catch(Exception error)
            {
                Logger.Info("Error while creating the notification for report for tenant {0}. Error: {1}.",
                    LoggingCategory, tenantName, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.UnknownError), error.Message);
            }
        }

        /// <summary>
        /// Creates an EndPoint Control notification tied to one policy rule. Besides the usual
        /// checks, the rule GUID must not be blank and the source must be EndPointControl. After
        /// decoration, logging and storage, an email-type notification is mailed only if the rule
        /// is found in the device group's effective policy and its flags allow the notification's
        /// reason.
        /// </summary>
        public void CreateEndPointControlNotification(NotificationData notificationData, string policyRuleGuid, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingTenantId),
                    "Missing tenant name.");
            }

            if (notificationData == null)
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.InvalidNotification),
                   "Invalid Notification.");
            }

            // IsNullOrWhiteSpace, unlike the other checks here, also rejects a GUID made only of
            // spaces.
            if(string.IsNullOrWhiteSpace(policyRuleGuid))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.NullOrInvalidECPolicyRuleGuid),
                    "The guid of the EndPoint Control Policy rule is missing");
            }

            // The source is checked before conversion, so other sources are rejected before
            // anything is stored.
            if(notificationData.Source != NotificationSource.EndPointControl)
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.InvalidNotification),
                    "The notification source is not EndPoint Control");
            }

            try
            {
                Notification notification = NotificationDataToNotificationConverter(notificationData);

                Logger.Info("Creating notification for tenant {0}", LoggingCategory, tenantName);

                DecorateNotification(tenantName, notification);

                if(notification.Owners.Any())
                {
                    HandleNotificationEventSubmission(notificationData.Arguments, tenantName, notification);

                    switch(notification.Type)
                    {
                        case NotificationType.Email:
                            {
                                EndPointControlPolicyRule ecPolicyRule = ResolveEndPointControlPolicy(tenantName, policyRuleGuid, notification);
                                // The ArgumentException is caught below and reported as
                                // NullOrInvalidECPolicyRuleGuid. By this point the notification
                                // has already been written to the event log and the store.
                                if(ecPolicyRule == null)
                                    throw new ArgumentException(string.Format("No EndPoint Control Policy rule found for the given guid {0}", policyRuleGuid), "policyRuleGuid");

                                HandleNotificationEmailSubmission(notificationData.Arguments, tenantName, notification, ecPolicyRule, notificationData.Attachments);
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
                else
                {
                    Logger.Warn("Warning: No owners found for notification with Id {0} belonging to tenant {1}.", 
                    LoggingCategory, notification.Guid, tenantName);
                }
            }       
            catch(SEPNotificationServiceException error)
            {
                Logger.Info("Error while creating the notification for tenant {0}. Error: {1}.", LoggingCategory, tenantName, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(error, error.Message);
            }
            catch(ArgumentException error)
            {
                // This catch comes before the general one, so a missing rule gets its own error
                // type instead of UnknownError.
                Logger.Info("Error while creating the notification for tenant {0}. Error: {1}.", LoggingCategory, tenantName, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.NullOrInvalidECPolicyRuleGuid),
                    error.Message);
            }
            catch (Exception error)
            {
                Logger.Info("Error while creating the notification for tenant {0}. Error: {1}.", LoggingCategory, tenantName, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.UnknownError),
                  error.Message);            
            }
        }

        /// <summary>
        /// Returns the caller's own view of a stored notification. The owner GUID comes from the
        /// SEPFormsIdentity on the current thread principal, and the matching owner entry is
        /// converted to a NotificationEvent. A principal whose identity is not a SEPFormsIdentity
        /// produces SEPIdentityExpected.
        /// </summary>
        public NotificationEvent GetNotification(string notificationGuid, string tenantName)
        {
            if (string.IsNullOrEmpty(notificationGuid))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingNotificationId),
                    "Missing notification Id.");
            }

            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingTenantId),
                    "Missing tenant Id");
            }

            Logger.Info("Getting notification with GUID: {0} for tenant {1}.", LoggingCategory, notificationGuid, tenantName);
            
            try
            {
                SEPFormsIdentity identity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                if (identity == null)
                {
                    Logger.Error("Unable to extract SEP Forms Identity for {0} belonging to tenant {1}", LoggingCategory, Thread.CurrentPrincipal.Identity.Name, tenantName);
                    throw new SEPNotificationServiceException(NotificationServiceErrorType.SEPIdentityExpected);
                }

                string ownerGuid = identity.ObjectGuid;

                // This store call authenticates with Authentication.Token, whereas the other store
                // calls in this class use CertificateUsingWSHttpBinding.
                using (SEPClient<INotificationStore, SEPFormsInspector> notificationStoreClient =
                            new SEPClient<INotificationStore, SEPFormsInspector>(Authentication.Token))
                {
                    Notification notification = notificationStoreClient.Client.GetNotification(notificationGuid);
                    // Owner GUIDs are compared with ordinal string equality, so letter case must
                    // match exactly.
                    NotificationDetails owner = notification.Owners.FirstOrDefault(currentOwner => currentOwner.OwnerGuid == ownerGuid);

                    return NotificationToNotificationEventConverter(owner);
                }
            }
            catch (SEPNotificationServiceException error)
            {
                Logger.Error("An error has occurred while retrieving a notification with GUID {0} for tenant {1}: {2}.",
                  LoggingCategory, notificationGuid, tenantName, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(error, error.Message);
            }
            catch(Exception error)
            {
                Logger.Error("An error has occurred while retrieving a notification with GUID {0} for tenant {1}: {2}.",
                    LoggingCategory, notificationGuid, tenantName, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.UnknownError),
                    error.Message);
            }
        }

        /// <summary>
        /// Sends a fixed test message with the given SMTP parameters and reports success, or a
        /// mapped error, in the result rather than throwing on a failed send. A user name and
        /// password are required only when useAuthentication is true. Host, port and SSL are passed
        /// to SMTPTest without checks here.
        /// </summary>
        public TestEmailResult SubmitTestEmail(string originator, string recipient, string smtpHost, int smtpPort, bool useSsl, bool useAuthentication, string smtpUserName, string smtpPassword)
        {
            if(string.IsNullOrEmpty(originator))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingOriginator),
                    "Missing originator.");
            }

            if(string.IsNullOrEmpty(recipient))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingRecipient),
                    "Missing recipient.");
            }

            if(useAuthentication)
            {
                if(string.IsNullOrEmpty(smtpUserName))
                {
                    throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.SmtpUserEmpty),
                        "SMTP user name empty.");
                }

                if(string.IsNullOrEmpty(smtpPassword))
                {
                    throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.SmtpPasswordEmpty),
                        "SMTP password empty.");
                }
            }

            Logger.Info("Submitting test email. Originator {0}, Recipient {1}, SMTPHost: {2}, SMTP Port: {3}, Use SSL: {4}, SMTP User Name: {5}", LoggingCategory,
                originator, recipient, smtpHost, smtpPort, useSsl, smtpUserName);
            
            try
            {
                SMTPTest smtpTest = new SMTPTest();

                using (MailMessage mailMessage = new MailMessage(originator, recipient))
                {
                    mailMessage.Subject = "Test";
                    mailMessage.Body = "This is a test email. If you are reading this, then it means that your SMTP configuration is correct.";

                    TestEmailResult submissionResult = new TestEmailResult();

                    // SendTestEmail reports through a callback. The event blocks this thread until
                    // the callback has filled submissionResult, and because WaitOne has no timeout
                    // the method returns only after the callback runs.
                    using (ManualResetEvent mre = new ManualResetEvent(false))
                    {
                        // submit the test email
                        smtpTest.SendTestEmail(mailMessage, delegate(SMTPTestResult smtpTestResult, SMTPException smtpException)
                        {
                            if (smtpTestResult == SMTPTestResult.Fail)
                            {
                                // ResolveSMTPError translates the SMTP exception into a service
                                // error type, and the failure is returned as data.
                                submissionResult.Error = ResolveSMTPError(smtpException);
                                submissionResult.Result = EmailSubmissionResult.Fail;
                            }
                            else
                            {
                                submissionResult.Error = null;
                                submissionResult.Result = EmailSubmissionResult.Success;
                            }

                            mre.Set();
                        }, smtpHost, smtpPort, useSsl, useAuthentication, smtpUserName, smtpPassword);

                        mre.WaitOne();
                    }

                    return submissionResult;
                }
            }
            catch (SMTPException smtpException)
            {
                // An SMTPException thrown straight out of SendTestEmail, rather than passed to the
                // callback, becomes an SmtpError fault.
                Logger.Error(
                    "An error occurred when submitting test email. Originator {0}, Recipient {1}, SMTPHost: {2}, SMTP Port: {3}, Use SSL: {4}, SMTP User Name: {5}: {6}",
                    LoggingCategory, originator, recipient, smtpHost, smtpPort, useSsl, smtpUserName,
                    smtpException.ToString());
                throw new FaultException<SEPNotificationServiceException>(
                    new SEPNotificationServiceException(NotificationServiceErrorType.SmtpError), smtpException.Message);
            }
            catch(Exception error)
            {
                Logger.Error(
                    "An error occurred when submitting test email. Originator {0}, Recipient {1}, SMTPHost: {2}, SMTP Port: {3}, Use SSL: {4}, SMTP User Name: {5}: {6}",
                    LoggingCategory, originator, recipient, smtpHost, smtpPort, useSsl, smtpUserName,
                    error.ToString()); 

                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.UnknownError),
                    error.Message);
            }
        }

        /// <summary>
        /// Passes paging, sort, filter and owner straight to the notification store and converts
        /// the returned owner entries into NotificationEvent objects. A null result from the store
        /// becomes an empty list. Store faults map to StoreError and other exceptions to
        /// UnknownError.
        /// </summary>
        public IEnumerable<NotificationEvent> GetNotifications(int page, int notificationsPerPage, 
            NotificationSortStrategy sortStrategy, NotificationFilter filter, string owner, string tenantName)
        {
            if(string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingTenantId),
                    "Missing tenant name.");
            }

            if(filter == null)
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.NullFilter),
                    "Null filter.");
            }

            if(string.IsNullOrEmpty(owner))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingOwnerId),
                    "Missing owner Id.");
            }

            Logger.Info("Getting paged notifications for tenant {0}.", LoggingCategory, tenantName);

            try
            {
                using(SEPClient<INotificationStore, SEPFormsInspector> notificationStoreClient = 
                    new SEPClient<INotificationStore, SEPFormsInspector>(Authentication.CertificateUsingWSHttpBinding))
                {
                    List<NotificationDetails> notifications = notificationStoreClient.Client.GetNotifications(page, notificationsPerPage,
                        sortStrategy, filter, owner, tenantName);

                    if(notifications != null)
                    {
                        Logger.Info("Notifications for tenant {0}.", LoggingCategory, tenantName);

                        return NotificationToNotificationEventConverter(notifications).Select(notificationDetail => notificationDetail);
                    }
                    else
                    {
                        Logger.Info("No notifications for tenant {0}.", LoggingCategory, tenantName);

                        return new List<NotificationEvent>();
                    }
                }
            }
            catch(FaultException error)
            {
                Logger.Error("An error has occurred while getting paged notifications for tenant {0}: {1}.",
                    LoggingCategory, tenantName, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.StoreError), error.Message);
            }
            catch(Exception error)
            {
                Logger.Error("An error has occurred while getting paged notifications for tenant {0}: {1}.",
                    LoggingCategory, tenantName, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.UnknownError),
                    error.Message);
            }
        }

        /// <summary>
        /// Asks the store to mark one notification as deleted for one owner in the tenant. All
        /// three identifiers must be non-empty, and store faults are reported as StoreError.
        /// </summary>
        public void MarkAsDeleted(string notificationId, string owner, string tenantName)
        {
            if (string.IsNullOrEmpty(notificationId))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingNotificationId),
                    "Missing notification Id.");
            }

            if(string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingTenantId),
                    "Missing tenant name.");
            }

            if(string.IsNullOrEmpty(owner))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingOwnerId),
                    "Missing owner Id.");
            }

            Logger.Info("Marking notification with GUID {0} for tenant {1} with owner {2} as deleted.", LoggingCategory,
                notificationId, tenantName, owner);

            try
            {
                using(SEPClient<INotificationStore, SEPFormsInspector> notificationStoreClient = 
                new SEPClient<INotificationStore, SEPFormsInspector>(Authentication.CertificateUsingWSHttpBinding))
                {
                    notificationStoreClient.Client.MarkNotificationAsDeleted(notificationId, owner, tenantName);
                }   
            }
            catch (FaultException error)
            {
                Logger.Error("An error has occurred while setting notification with GUID {0} for tenant {1} with owner {2} as deleted: {3}", LoggingCategory,
                     notificationId, tenantName, owner, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.StoreError), error.Message);
            }
            catch(Exception error)
            {
                Logger.Error("An error has occurred while setting notification with GUID {0} for tenant {1} with owner {2} as deleted: {3}", LoggingCategory,
                    notificationId, tenantName, owner, error.ToString());

                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.UnknownError),
                    error.Message);
            }
        }

        /// <summary>
        /// Forwards a read or unread status for one owner's copy of a notification to the store.
        /// Store faults map to StoreError and other exceptions to UnknownError.
        /// </summary>
        public void SetReadStatus(string notificationId, bool isRead, string owner, string tenantName)
        {
            if(string.IsNullOrEmpty(notificationId))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingNotificationId),
                    "Missing notification Id");
            }

            if(string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingTenantId),
                    "Missing tenant Id");
            }

            if(string.IsNullOrEmpty(owner))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingOwnerId),
                   "Missing owner Id.");
            }

            Logger.Info("Setting notification with GUID {0} for tenant {1} with owner {2} as read.", LoggingCategory,
                notificationId, tenantName, owner);

            try
            {
                // True gives Read and false gives Unread, the two values the store accepts.
                NotificationReadStatus readStatus = isRead ? NotificationReadStatus.Read : NotificationReadStatus.Unread;

                using(SEPClient<INotificationStore, SEPFormsInspector> notificationStoreClient =
                  new SEPClient<INotificationStore, SEPFormsInspector>(Authentication.CertificateUsingWSHttpBinding))
                {
                    notificationStoreClient.Client.ChangeNotificationReadStatus(notificationId, readStatus, owner, tenantName);
                }
            }
            catch (FaultException error)
            {
                Logger.Error("An error has occurred while setting notification with GUID {0} for tenant {1} with owner {2} as read: {3}", LoggingCategory,
                     notificationId, tenantName, owner, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.StoreError), error.Message);
            }
            catch(Exception error)
            {
                Logger.Error("An error has occurred while setting notification with GUID {0} for tenant {1} with owner {2} as read: {3}", LoggingCategory,
                    notificationId, tenantName, owner, error.ToString());

                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.UnknownError),
                    error.Message);
            }
        }
        /// <summary>
        /// Returns the store's count of notifications that match the filter for one owner. This
        /// method takes the tenant first, while the store call takes filter, owner and then tenant.
        /// </summary>
        public int GetNotificationCount(string tenantName, NotificationFilter filter, string owner)
        {
            if(string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingTenantId),
                    "Missing tenant Id");
            }

            if(filter == null)
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.NullFilter),
                    "Null filter");
            }

            if(string.IsNullOrEmpty(owner))
            {
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.MissingOwnerId),
                    "Missing owner Id.");
            }

            Logger.Info("Getting notification count for owner {0} belonging to tenant {1}.", LoggingCategory, owner, tenantName);

            try
            {
                using(SEPClient<INotificationStore, SEPFormsInspector> notificationStoreClient = 
                new SEPClient<INotificationStore, SEPFormsInspector>(Authentication.CertificateUsingWSHttpBinding))
                {
                    return notificationStoreClient.Client.GetNotificationCount(filter, owner, tenantName);
                }   
            }
            catch (FaultException error)
            {
                Logger.Error("An error has occurred when attempting to get the notification count for owner {0} belonging to tenant {1}: {2}",
                    LoggingCategory, owner, tenantName, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.StoreError), error.Message);
            }
            catch(Exception error)
            {
                Logger.Error("An error has occurred when attempting to get the notification count for owner {0} belonging to tenant {1}: {2}",
                    LoggingCategory, owner, tenantName, error.ToString());
                throw new FaultException<SEPNotificationServiceException>(new SEPNotificationServiceException(NotificationServiceErrorType.UnknownError),
                    error.Message);
            }
        }

        #endregion

        #region WCFServiceBase Methods

        /// <summary>
        /// Starts the email creator on a thread-pool task without waiting for it, loads the event
        /// log settings, then hands over to the base class. Any exception here is logged and the
        /// method returns false. Exceptions raised inside the started task are not observed by this
        /// method.
        /// </summary>
        public override bool Init(string configDir)
        {
            try
            {
                // LoggingCategory is static, so the instance that initialises last sets the
                // category used by all logging.
                LoggingCategory = this.TraceCategory;       
                Logger.Info("Initializing Notification Service.", LoggingCategory);

                Task.Factory.StartNew(() => EmailCreatorService.Instance());

                Logger.Info("Initializing Event Log Settings.", LoggingCategory);
                InitEventLogSettings();
            
                return base.Init(configDir);
            }
            catch(Exception error)
            {
                Logger.Error("An error occurred while attempting to start the Email Creator Service: {0}.", LoggingCategory, error.ToString());
            }

            // Something went bad, return false
            return false;
        }

        /// <summary>
        /// Stops the email creator, disposes the configuration client and stops every tenant's SMTP
        /// sender, then runs the base shutdown. The first exception skips the remaining steps and
        /// is only logged.
        /// </summary>
        public override void UnInit()
        {
            try
            {
                Logger.Info("Stopping Notification Service.", LoggingCategory);
                EmailCreatorService.Instance().Stop();

                if (csClient != null)
                {
                    csClient.Dispose();
                }

                foreach (SMTPQueueSender smtpSender in availableSMTPListeners.Values)
                {
                    smtpSender.Stop();
                }
    
                base.UnInit();
            }
            catch(Exception error)
            {
                Logger.Error("An error occurred while attempting to stop the Email Creator Service: {0}.", LoggingCategory, error.ToString());
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Overrides the event log switch, log name and source from app settings, and keeps the
        /// defaults for absent or empty keys. Convert.ToBoolean accepts only true or false, in any
        /// letter case. Any other value throws; the error is logged, the method returns false, and
        /// the log name and source keep their current values.
        /// </summary>
        private static bool InitEventLogSettings()
        {
            try
            {
                string nsEventLogEnabled = ConfigurationManager.AppSettings["IsNotificationEventLogEnabled"];
                if(!string.IsNullOrEmpty(nsEventLogEnabled))
                {
                    IsNotificationEventLogEnabled = Convert.ToBoolean(nsEventLogEnabled,
                        CultureInfo.InvariantCulture);
                }

                string mlEventLogName = ConfigurationManager.AppSettings["MiddleLayerEventLogName"];
                if(!string.IsNullOrEmpty(mlEventLogName))
                {
                    EventLogName = mlEventLogName;
                }

                string mlEventLogSource = ConfigurationManager.AppSettings["MiddleLayerEventLogSource"];
                if(!string.IsNullOrEmpty(mlEventLogSource))
                {
                    EventLogSource = mlEventLogSource;
                }

                return true;
            }
            catch(Exception error)
            {
                Logger.Error("An error occurred while initializing event log settings: {0}.", LoggingCategory, error.ToString());
                return false;
            }
        }

        #endregion

        #region Notification Submission

        /// <summary>
        /// Streams a file into a new attachment on the template email, marked base64, in chunks of
        /// MaxBufferSize bytes. BinaryReader.ReadBytes returns an empty array at end of file, which
        /// ends the loop. An empty or blank fileName falls back to the file's own name.
        /// </summary>
        private static void Attach(TemplateEmailObject teo, FileInfo file, string contentType, bool isCompressed, string fileName = "")
        {
            fileName = string.IsNullOrWhiteSpace(fileName) ? file.Name : fileName;

            using (AttachmentObject ao = teo.AddAttachment(contentType, fileName, isCompressed))
            {
                ao["Content-Transfer-Encoding"] = "base64";
                
                using (BinaryReader binaryReader = new BinaryReader(File.OpenRead(file.FullName)))
                {
                     
                    byte[] buffer = binaryReader.ReadBytes(MaxBufferSize);
                    while (buffer.Length != 0)
                    {
                        ao.Write(buffer);
                        buffer = binaryReader.ReadBytes(MaxBufferSize);
                    }
                }

                // Flush pushes any buffered data before the using block disposes the attachment.
                ao.Flush();
            }
        }

        /// <summary>
        /// Resolves the notification text for each owner and submits the notification to the event log and the store
        /// </summary>
        private static void HandleNotificationEventSubmission(Dictionary<string, string> arguments, string tenantName, Notification notification)
        {
            // Text is resolved for every owner before either submission, because the event log
            // writes each owner's Text and the store saves it.
            foreach(NotificationDetails detail in notification.Owners)
            {
                TemplateEventObject teo = EventTemplateResolver.Instance.ResolveNotificationTemplate(notification, arguments, detail, tenantName);
                detail.Text = teo.ResolvedNotificationBody;
            }

            // The event log write comes first and catches its own errors. The store call can throw
            // StoreError, which the public methods rethrow as a fault.
            SubmitNotificationToEventLog(notification, tenantName);
            SubmitNotificationToStore(notification, tenantName);
        }

        /// <summary>
        /// Checks if email is enabled and submits the notification via email
        /// </summary>
        private static void HandleNotificationEmailSubmission(Dictionary<string, string> arguments, string tenantName, Notification notification, PatchManagementPolicy patchManagement, IEnumerable<AttachmentInfo> attachments)
        {
            // Sending is allowed by default; a null policy or a source other than patch management
            // never blocks it.
            bool canSendEmail = true;
            
            if(notification.Source == NotificationSource.PatchManagement && patchManagement != null)
            {
                // Mail is suppressed when alerts are disabled, or when the reason is
                // DevicePatchFailed and failed-install alerts are off. For example, EnableAlerts
                // true, SendAlertOnFailedPatchInstall false and reason DevicePatchFailed produce
                // no mail.
                if((notification.Reason == NotificationDetail.DevicePatchFailed && !patchManagement.SendAlertOnFailedPatchInstall) ||
                   !patchManagement.EnableAlerts)
                {
                    canSendEmail = false;
                }
            }

            if (canSendEmail)
            {
                // Prepares the tenant's SMTP sender before either submission reads its originator
                // address.
                InitializeSMTPForTenant(tenantName);

                // if notification policy is not null and we don't forward notification to admins
                // then send it to custom admins defined in settings for patch management                 
                if (patchManagement != null && !patchManagement.ForwardAlertsToAllAdmins)
                {
                    // When the policy does not forward alerts to all admins, only the addresses in
                    // AlertEmailRecipients get mail.
                    SubmitNotificationsToCustomAdmins(arguments,tenantName, notification, patchManagement.AlertEmailRecipients, attachments);
                }
                else //otherwise, send notification to all admins found for the given device group
                {
                    SubmitNotificationToAdmins(arguments,tenantName, notification, attachments);
                }
            }
            else
            {
                Logger.Info("Notification created {0} but no notification will be transmitted.", LoggingCategory, notification.Guid);
            }
        }

        /// <summary>
        /// Antivirus variant. DontSendEmail decides whether mail goes out, and
        /// NotifyUsersWithAccess chooses between all notification admins and the policy's alert
        /// recipients. A null policy always mails all notification admins.
        /// </summary>
        private static void HandleNotificationEmailSubmission(Dictionary<string, string> arguments, string tenantName, Notification notification, AntivirusPolicy avPolicy, IEnumerable<AttachmentInfo> attachments)
        {
            bool canSendEmail = true;

            if(DontSendEmail(notification, avPolicy))
            {
                canSendEmail = false;
            }

            if (canSendEmail)
            {
                InitializeSMTPForTenant(tenantName);

                // if notification policy is not null and we don't notify users with access
                // then send it to custom recipients defined in the policy                 
                if (avPolicy != null && !avPolicy.NotifyUsersWithAccess)
                {
                     // The Data value of each alert recipient is used as the email address.
                     SubmitNotificationsToCustomAdmins(arguments, tenantName, notification, avPolicy.AlertRecipients.Select((recicpient) => recicpient.Data), attachments);
                }
                else //otherwise, send notification to all admins found for the given device group
                {
                    SubmitNotificationToAdmins(arguments, tenantName, notification, attachments);
                }
            }
            else
            {
                Logger.Info("Notification created {0} but no notification will be transmitted.", LoggingCategory, notification.Guid);
            }
        }

        /// <summary>
        /// Returns true when mail should be suppressed. A non-antivirus notification or a null
        /// policy is never suppressed. Otherwise a reason whose flag is off is suppressed, for
        /// example BlockedObject with NotifyBlockedFile false, and EnableAlerts false suppresses
        /// every reason.
        /// </summary>
        private static bool DontSendEmail(Notification notification, AntivirusPolicy avPolicy)
        {
            if (notification.Source != NotificationSource.AntiVirus || avPolicy == null)
            {
                return false;
            }

            if (!avPolicy.NotifyQuarantineAdded && notification.Reason == NotificationDetail.QuarantineItemFound)
            {
                return true;
            }

            if (!avPolicy.NotifyUnprocessedFile && notification.Reason == NotificationDetail.UnprocessedObject)
            {
                return true;
            }

            if (!avPolicy.NotifyBlockedFile && notification.Reason == NotificationDetail.BlockedObject)
            {
                return true;
            }

            if (!avPolicy.EnableAlerts)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// EndPoint Control variant. Its caller throws before this point when the rule is null.
        /// NotifyAllAdministrator false sends mail to the rule's alert recipients instead of all
        /// notification admins.
        /// </summary>
        private static void HandleNotificationEmailSubmission(Dictionary<string, string> arguments, string tenantName, Notification notification, EndPointControlPolicyRule ecPolicyRule, IEnumerable<AttachmentInfo> attachments)
        {
            bool canSendEmail = true;

            if (DontSendEmail(notification, ecPolicyRule))
            {
                canSendEmail = false;
            }

            if (canSendEmail)
            {
                InitializeSMTPForTenant(tenantName);

                // if policy rule is not null and we don't notify all administrators
                // then send it to custom recipients defined in the policy rule                 
                if (ecPolicyRule != null && !ecPolicyRule.NotifyAllAdministrator)
                {
                    SubmitNotificationsToCustomAdmins(arguments, tenantName, notification, ecPolicyRule.AlertRecipients.Select((recicpient) => recicpient.Data), attachments);
                }
                else //otherwise, send notification to all admins found for the given device group
                {
                    SubmitNotificationToAdmins(arguments, tenantName, notification, attachments);
                }
            }
            else
            {
                Logger.Info("Notification created {0} but no notification will be transmitted.", LoggingCategory, notification.Guid);
            }
        }

        /// <summary>
        /// Returns true when mail should be suppressed, using the rule's flag groups: errors
        /// (filter driver installation or management), violations (blocked DLP reads or writes and
        /// blocked file writes), encrypted device mounts, blocked device ports or classes, and
        /// device port or class access. A reason is suppressed only when its group's flag is off,
        /// and EnableAlerts false suppresses all reasons. For example, DevicePortAccessed with
        /// NotifyWhenAccessEventsOccurs false returns true. An EndPointControl notification needs a
        /// non-null rule here.
        /// </summary>
        private static bool DontSendEmail(Notification notification, EndPointControlPolicyRule ecPolRule)
        {
            if(notification.Source != NotificationSource.EndPointControl)
            {
                return false;
            }

            if(!ecPolRule.NotifyWhenErrorOccurs)
            {
                if(notification.Reason == NotificationDetail.FilterDriverInstallationError ||
                   notification.Reason == NotificationDetail.FilterDriverManagementError)
                {
                    return true;
                }
            }

            if(!ecPolRule.NotifyWhenViolationEventsOccurs)
            {
                if(notification.Reason == NotificationDetail.DLPBlockedWrite ||
                   notification.Reason == NotificationDetail.DLPBlockedRead ||
                   notification.Reason == NotificationDetail.FileBlockedWrite)
                {
                    return true;
                }
            }

            if(!ecPolRule.NotifyWhenEncryptedDeviceIsMounted && notification.Reason == NotificationDetail.EncryptedDeviceMounted)
            {
                return true;
            }

            if(!ecPolRule.NotifyWhenBlockedEventOccurs)
            {
                if(notification.Reason == NotificationDetail.DevicePortBlocked ||
                   notification.Reason == NotificationDetail.DeviceClassBlocked)
                {
                    return true;
                }
            }

            if(!ecPolRule.NotifyWhenAccessEventsOccurs)
            {
                if(notification.Reason == NotificationDetail.DevicePortAccessed ||
                   notification.Reason == NotificationDetail.DeviceClassAccessed)
                {
                    return true;
                }
            }

            if(!ecPolRule.EnableAlerts)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mails the notification to those owners who are also configured notification admins for
        /// the tenant. Owners not in the admin list are removed from notification.Owners itself, so
        /// the caller's list shrinks too. If the settings object is null, every owner is removed
        /// and nothing is sent. One body, resolved for the first remaining owner and carrying all
        /// attachments, is submitted by SMTP to each owner's envelope.
        /// </summary>
        private static void SubmitNotificationToAdmins(Dictionary<string, string> arguments, string tenantName, Notification notification, IEnumerable<AttachmentInfo> attachments)
        {
            if (notification.Owners!=null && notification.Owners.Any())
            {
                // csClient is not created here. Callers run InitializeSMTPForTenant first, and
                // creating a sender always goes through InitializeCSClient.
                CSSettings csSettings = csClient.GetSettings(tenantName);
                List<Administrator> notificationAdmins = new List<Administrator>();

                if (csSettings.Settings != null) 
                    notificationAdmins = csSettings.Settings.NotificationAdmins;

                //check for admins. An administrator may not have a notification, or may not be a notification admin.
                notification.Owners.RemoveAll(owner => !notificationAdmins.Exists(admin => admin.ObjectGuid == owner.OwnerGuid)); 

                if (notification.Owners.Any()) //after cleanup, if the list has notification owners, send notifications
                {
                    // Envelopes come from directory lookups made before the body is resolved, one
                    // per distinct owner GUID.
                    Dictionary<string, EmailMessageEnvelope> envelopes = GetEnvelopesForNotification(notification, tenantName);

                    using (TemplateEmailObject teo = EmailTemplateResolver.Instance.ResolveNotificationTemplate(
                            notification, arguments, notification.Owners.First(), tenantName))
                    {
                        foreach (AttachmentInfo attachment in attachments)
                        {
                            Attach(teo, new FileInfo(attachment.FilePath), attachment.ContentType, attachment.IsCompressed);
                        }

                        foreach (NotificationDetails owner in notification.Owners)
                        {
                            // Each owner's envelope is found by OwnerGuid;
                            // GetEnvelopesForNotification creates an entry for every owner in the
                            // list.
                            teo.Submit(envelopes[owner.OwnerGuid], viaSmtp: true);
                        }
                    }
                }
                else
                {
                    Logger.Warn("No notification owners left. No transmission will take place.", LoggingCategory);
                }
            }
            else
            {
                Logger.Warn("No notification owners found for notification with Id {0}. No transmission will be made.",
                    LoggingCategory, notification.Guid);
            }
        }

        /// <summary>
        /// Mails the notification to an explicit list of addresses. The template is resolved
        /// against a detail that carries only the platform language, with no owner. Attachments are
        /// added once, the same email object is submitted to one envelope per recipient, and it is
        /// then disposed. A null or empty recipient list only logs a warning.
        /// </summary>
        private static void SubmitNotificationsToCustomAdmins(Dictionary<string, string> arguments, string tenantName, Notification notification, IEnumerable<string> recipients, IEnumerable<AttachmentInfo> attachments)
        {      
            if(recipients != null && recipients.Any())
            {
                NotificationDetails details = new NotificationDetails()
                {
                    Language = GetPlatformLanguage()
                };

                // Indexing the sender dictionary requires the tenant's sender to exist; the email
                // handlers call InitializeSMTPForTenant before calling this method.
                string senderEmail = availableSMTPListeners[tenantName].SMTPSettings.OriginatorEmail;
                TemplateEmailObject teo = EmailTemplateResolver.Instance.ResolveNotificationTemplate(
                    notification, arguments, details, tenantName);

                foreach (AttachmentInfo attachment in attachments)
                {
                    Attach(teo, new FileInfo(attachment.FilePath), attachment.ContentType, attachment.IsCompressed);
                }
                    
                foreach(string recipient in recipients)
                {
                    EmailMessageEnvelope envelope = new EmailMessageEnvelope()
                    {
                        Sender = senderEmail
                    };

                    envelope.AddRecipient(recipient);

                    teo.Submit(envelope, viaSmtp: true);
                }

                teo.Dispose();
            }
            else
            {
                Logger.Warn("No custom recipients defined for notification with Id {0}. No transmission will take place.", LoggingCategory, notification.Guid);
            }
        }

        /// <summary>
        /// Creates the tenant's SMTP sender only when none is registered. If the tenant has no
        /// configuration settings, nothing is added, so the next call tries again.
        /// </summary>
        private static void InitializeSMTPForTenant(string tenantName)
        {
            if (!availableSMTPListeners.ContainsKey(tenantName))
            {
                Logger.Info("SMTP Transmitter not found for {0}. Initializing now...", LoggingCategory, tenantName);
                InitializeSMTPListenerForTenant(tenantName);
                Logger.Info("SMTP Transmitter for {0} initialized.", LoggingCategory, tenantName);
            }    
        }

        /// <summary>
        /// Returns the first effective patch management policy of the entry whose key equals the
        /// notification's device group GUID, or null for other sources. The null-conditional turns
        /// an entry without a value list into null. Disabled alerts are only logged here;
        /// HandleNotificationEmailSubmission applies them.
        /// </summary>
        private static PatchManagementPolicy ResolvePatchManagementPolicy(string tenantName, Notification notification)
        {
            if(notification.Source == NotificationSource.PatchManagement)
            {
                Logger.Info("Retrieving patch management policy for notification with GUID {0}", LoggingCategory, notification.Guid);

                InitializeCSClient();
                PatchManagementPolicy patchMangement =
                    csClient.GetPolicies(tenantName).GetEffectivePolicies<PatchManagementPolicy>()
                    .Where(group => group.Key == notification.DeviceGroupGuid)
                    .FirstOrDefault()
                    .Value?.FirstOrDefault();

                if (patchMangement != null && !patchMangement.EnableAlerts)
                {
                    Logger.Warn("Notification alerts for tenant {0} and device group {1} are not enabled for this policy.", LoggingCategory,
                        tenantName, notification.DeviceGroupGuid);
                }

                Logger.Info("Retrieved patch management policy for notification with GUID {0}", LoggingCategory, notification.Guid);
                return patchMangement;
            }

            return null;
        }

        /// <summary>
        /// Same lookup as the patch management one, for the antivirus policy type. A policy with
        /// EnableAlerts false is still returned, and DontSendEmail suppresses its mail later.
        /// </summary>
        private static AntivirusPolicy ResolveAVPolicy(string tenantName, Notification notification)
        {
            if(notification.Source == NotificationSource.AntiVirus)
            {
                Logger.Info("Retrieving anti virus policy for notification with GUID {0}", LoggingCategory, notification.Guid);

                InitializeCSClient();
                AntivirusPolicy avPolicy =
                    csClient.GetPolicies(tenantName).GetEffectivePolicies<AntivirusPolicy>()
                    .Where(group => group.Key == notification.DeviceGroupGuid)
                    .FirstOrDefault()
                    .Value?.FirstOrDefault();

                if (avPolicy != null && !avPolicy.EnableAlerts)
                {
                    Logger.Warn("Notification alerts for tenant {0} and device group {1} are not enabled for this policy.", LoggingCategory,
                        tenantName, notification.DeviceGroupGuid);
                }

                Logger.Info("Retrieved anti virus policy for notification with GUID {0}", LoggingCategory, notification.Guid);
                return avPolicy;
            }

            return null;
        }
        
        /// <summary>
        /// Find and return the EndPoint Policy rule (if any) that matches the guid
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="policyRuleGuid"></param>
        /// <param name="notification"></param>
        /// <returns>Returns <see cref="EndPointControlPolicyRule"/> if rule exists, NULL otherwise </returns>
        private static EndPointControlPolicyRule ResolveEndPointControlPolicy(string tenantName, string policyRuleGuid, Notification notification)
        {
            // Only EndPointControl notifications are looked up; any other source returns null.
            if(notification.Source == NotificationSource.EndPointControl)
            {
                Logger.Info("Retrieving EndPoint Control policy rule for notification with GUID {0}", LoggingCategory, notification.Guid);

                InitializeCSClient();
                // Takes the first EndPoint Control protection policy for the device group and
                // searches its rules for the requested GUID, ignoring case, so ABC and abc match.
                EndPointControlPolicyRule policyRule =
                    csClient.GetPolicies(tenantName).GetEffectivePolicies<EndPointControlProtectionPolicy>()
                    .Where(group => group.Key == notification.DeviceGroupGuid)
                    .FirstOrDefault()
                    .Value?.FirstOrDefault()
                    ?.PolicyRules.Find(rule => rule.Guid.Equals(policyRuleGuid, StringComparison.InvariantCultureIgnoreCase));


                if(policyRule == null)
                {
                    Logger.Error("No EndPointControl policy rule found for tenant {0} that match the given guid {1}.",
                        LoggingCategory, tenantName, policyRuleGuid);
                    return null;
                }

                if (policyRule != null && !policyRule.EnableAlerts)
                {
                    Logger.Warn("Notification alerts for tenant {0} and device group {1} are not enabled for this policy.", LoggingCategory,
                        tenantName, notification.DeviceGroupGuid);
                }

                Logger.Info("Retrieved EndPoint Policy rule for notification with GUID {0}", LoggingCategory, notification.Guid);
                return policyRule;
            }

            return null;
        }

        /// <summary>
        /// The three resolvers run in this order on the same notification: owners first, then their
        /// languages, then the delivery type.
        /// </summary>
        private static void DecorateNotification(string tenantName, Notification notification)
        {
            NotificationOwnerResolver.Instance.ResolveNotificationOwners(notification, tenantName);
            NotificationLanguageResolver.Instance.ResolveOwnerLanguage(notification);
            NotificationTypeResolver.Instance.ResolveNotificationType(notification);
        }

        /// <summary>
        /// Creates the client once and subscribes UpdateSMTPSettings to its settings changes, so
        /// later configuration edits reach the existing tenant senders.
        /// </summary>
        private static void InitializeCSClient()
        {
            if (csClient == null)
            {
                Logger.Info("Initializing CS Client for the Notification Service...", LoggingCategory);
                csClient = new CsClient();
                Logger.Info("Initialized CS Client for the Notification Service.", LoggingCategory);

                Logger.Info("Attaching event for notification settings update...", LoggingCategory);
                csClient.SettingsChanged += UpdateSMTPSettings;
            }
        }

        /// <summary>
        /// Builds one envelope per distinct owner GUID, addressed to the email the directory
        /// service returns for that user, with the tenant sender's originator as Sender. A single
        /// directory client serves all lookups, and repeated GUIDs are skipped.
        /// </summary>
        private static Dictionary<string, EmailMessageEnvelope> GetEnvelopesForNotification(Notification notification, string tenantName)
        {
            Dictionary<string, EmailMessageEnvelope> envelopes = new Dictionary<string, EmailMessageEnvelope>();

            string sender = availableSMTPListeners[tenantName].SMTPSettings.OriginatorEmail;

            using (SEPClient<IDirectoryManagement, SEPFormsInspector> directoryManagementCli = new SEPClient<IDirectoryManagement, SEPFormsInspector>(Authentication.CertificateUsingWSHttpBinding))
            {
                foreach (NotificationDetails owner in notification.Owners)
                {
                    if (!envelopes.ContainsKey(owner.OwnerGuid))
                    {
                        EmailMessageEnvelope envelope = new EmailMessageEnvelope();
                        envelope.AddRecipient(directoryManagementCli.Client.GetUser(owner.OwnerGuid, tenantName).EmailAddress);
                        envelope.Sender = sender;

                        envelopes.Add(owner.OwnerGuid, envelope);
                    }
                }
            }

            return envelopes;
        }

        /// <summary>
        /// Returns the directory service's email address for a user GUID, opening and disposing a
        /// client on each call.
        /// </summary>
        internal static string GetUserEmail(string userGuid, string tenantName)
        {
            using (SEPClient<IDirectoryManagement, SEPFormsInspector> directoryManagementCli = new SEPClient<IDirectoryManagement, SEPFormsInspector>(Authentication.CertificateUsingWSHttpBinding))
            {
                return directoryManagementCli.Client.GetUser(userGuid, tenantName).EmailAddress;
            }
        }

        /// <summary>
        /// Sends the notification and its owners to the store as separate arguments; Owners is
        /// cleared on the notification for the call and restored afterwards from the array copy. If
        /// the store call fails, the error is logged, Owners stays null and a StoreError exception
        /// replaces the original one.
        /// </summary>
        private static void SubmitNotificationToStore(Notification notification, string tenantName)
        {
            // if not owners assigned, notification will not be submitted
            if(notification.Owners.Any())
            {
                // The array keeps the owners, with their resolved Text, while Owners is null.
                NotificationDetails[] owners = notification.Owners.ToArray();
                notification.Owners = null;

                try
                {
                    Logger.Info("Attempting to pass notification to store.", LoggingCategory);
                    using (SEPClient<INotificationStore, SEPFormsInspector> notificationStoreClient = 
                    new SEPClient<INotificationStore, SEPFormsInspector>(Authentication.CertificateUsingWSHttpBinding))
                    {
                        notificationStoreClient.Client.StoreNotification(notification, tenantName, owners);
                    }

                    Logger.Info("Notification passed to store successfully.", LoggingCategory);

                    // we need to revert the notification to original state because we pass by ref
                    // also we need to preserve resolved text for device owners
                    notification.Owners = owners.ToList();
                }
                catch(Exception error)
                {
                    Logger.Error("An error has occurred while attempting to store the notification to the store: {0}", LoggingCategory, error.ToString());
                    throw new SEPNotificationServiceException(NotificationServiceErrorType.StoreError);
                }
            }
            else
            {
                Logger.Warn("Notification with Id {0} belonging to tenant {1} will not be submitted to the store since it is not assigned to an owner.",
                    LoggingCategory, notification.Guid, tenantName);
            }
        }

        /// <summary>
        /// Writes one event log entry per owner, using that owner's resolved Text, with a severity
        /// taken from the notification category. Critical maps to Error, and any other category
        /// keeps the Information default. Errors are logged and swallowed, so storage and email
        /// still go ahead.
        /// </summary>
        private static void SubmitNotificationToEventLog(Notification notification, string tenantName)
        {
            try
            {
                if(IsNotificationEventLogEnabled)
                {
                    // get the message & severity
                    EventLogEntryType eventLogEntryType = EventLogEntryType.Information;
                    switch(notification.Category)
                    {
                        case NotificationCategory.Information:
                        {
                            eventLogEntryType = EventLogEntryType.Information;
                            break;
                        }
                        case NotificationCategory.Warning:
                        {
                            eventLogEntryType = EventLogEntryType.Warning;
                            break;
                        }
                        case NotificationCategory.Critical:
                        {
                            eventLogEntryType = EventLogEntryType.Error;
                            break;
                        }
                    }

                    foreach(NotificationDetails details in notification.Owners)
                    {
                        SubmitToEventLog(details.Text, eventLogEntryType, tenantName);
                    }

                    Logger.Info("Notification passed to EventLog successfully.", LoggingCategory);
                }
            }
            catch(Exception error)
            {
                Logger.Error("An error has occurred while attempting to submit the notification to the event log: {0}", LoggingCategory, error.ToString());
            }
        }

        /// <summary>
        /// Submit the notification to the Event Log
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <param name="eventLogEntryType">The event log entry type</param>
        public static bool SubmitToEventLog(string message, EventLogEntryType eventLogEntryType, string tenantName)
        {
            // Any failure, including a null tenant name or a failed source creation, is logged and
            // makes the method return false instead of throwing.
            try
            {
                // The event ID is the base plus the entry type's numeric value, for example 5510
                // plus Warning (2) gives 5512.
                int eventLogId = EventLogIdInitial + (int)eventLogEntryType;
                // Each tenant gets its own source: the configured source, a hyphen and the
                // upper-cased tenant name, so tenant1 gives source-TENANT1. ToUpper uses the
                // current culture.
                string eventLogSource = EventLogSource + "-" +  tenantName.ToUpper();
                if(!EventLog.SourceExists(eventLogSource))
                {
                    // this operation requires admin privileges
                    EventLog.CreateEventSource(eventLogSource, EventLogName);
                }

                using(EventLog eventLog = new EventLog())
                {
                    eventLog.Source = eventLogSource;
                    eventLog.WriteEntry(message, eventLogEntryType, eventLogId);
                }
                return true;
            }
            catch (Exception error)
            {
                Logger.Error("An error has occurred while attempting to submit the message to the event log: {0}", LoggingCategory, error.ToString());
                return false;
            }
        }

        /// <summary>
        /// Maps the SMTP exception's event log ID to the matching service error type. Unrecognised
        /// IDs become SmtpTestError. Only the test email result uses this mapping.
        /// </summary>
        private static SEPNotificationServiceException ResolveSMTPError(LANDETRO.Common.SMTP.SMTPException smtpException)
        {
            switch (smtpException.GetMessageEventLogID())
            {
                case (int)SmtpError.HostNameEmpty:
                {
                    return new SEPNotificationServiceException(NotificationServiceErrorType.HostNameEmpty);
                }
                case (int)SmtpError.HostPortOutOfRange:
                {
                    return new SEPNotificationServiceException(NotificationServiceErrorType.HostPortOutOfRange);
                }
                case (int)SmtpError.SmtpPasswordEmpty:
                {
                    return new SEPNotificationServiceException(NotificationServiceErrorType.SmtpPasswordEmpty);
                }
                case (int)SmtpError.SmtpUserEmpty:
                {
                    return new SEPNotificationServiceException(NotificationServiceErrorType.SmtpUserEmpty);
                }
                case (int)SmtpError.ConnectFailed:
                {
                    return new SEPNotificationServiceException(NotificationServiceErrorType.ConnectFailed);
                }
                default:
                {
                    return new SEPNotificationServiceException(NotificationServiceErrorType.SmtpTestError);
                }
            }
        }
        #endregion
        
        #region CS Methods

        /// <summary>
        /// Builds and registers the tenant's SMTP queue sender from the configuration client's
        /// cached settings, and registers the tenant's pickup path with the email creator. An empty
        /// tenant throws MissingTenantId, and missing settings only log a warning. Any other
        /// failure, such as a non-numeric port or frequency app setting, becomes
        /// SmtpSettingsInitializationError.
        /// </summary>
        public static void InitializeSMTPListenerForTenant(string tenantName)
        {
            if(string.IsNullOrEmpty(tenantName))
            {
                throw new SEPNotificationServiceException(NotificationServiceErrorType.MissingTenantId);
            }

            try
            {
                InitializeCSClient();

                // Get the SMTP settings from CS.               
                Logger.Info("Retrieving SMTP settings for tenant {0}.", LoggingCategory, tenantName);
                CSSettings smtpCs;
                // Reads the client's cached Settings dictionary, whereas
                // SubmitNotificationToAdmins calls GetSettings. TryGetValue leaves smtpCs null
                // when the tenant is absent.
                csClient.Settings.TryGetValue(tenantName, out smtpCs);

                if(smtpCs == null || smtpCs.Settings == null)
                {
                    Logger.Warn("No CS Settings found for tenant {0}. SMTP listeners will not be initialized.", LoggingCategory, tenantName);
                }
                else
                {
                    SMTPSettings smtpOptions = SetSMTPSettings(smtpCs.Settings, tenantName);
                    SMTPQueueSender smtpListener = new SMTPQueueSender(smtpOptions);

                    // TryAdd keeps the first sender registered for a tenant, and the pickup-path
                    // TryAdd likewise keeps the first path.
                    availableSMTPListeners.TryAdd(tenantName, smtpListener);
                    EmailCreatorService.Instance().TenantPathInfo.TryAdd(tenantName, smtpOptions.EmailTransmissionPickupPath);
                    Logger.Info("Set SMTP settings for tenant {0}.", LoggingCategory, tenantName);
                }
            }
            catch(Exception error)
            {
                Logger.Info("Error obtaining SMTP Settings for tenant: {0}.", LoggingCategory, error.ToString());
                throw new SEPNotificationServiceException(NotificationServiceErrorType.SmtpSettingsInitializationError);
            }
        }
        
        /// <summary>
        /// Handles the configuration client's settings-changed event, taking the sender's ToString
        /// as the tenant name. A modified settings entry takes precedence over an added one, and
        /// only the first entry of either list is used. The rebuilt options go to the tenant's
        /// existing sender and to the email creator's pickup path. Exceptions from SetSMTPSettings
        /// are not caught here.
        /// </summary>
        public static void UpdateSMTPSettings(object sender, ConfigurationServiceEventArgs<Core.ConfigurationService.Base.Settings.Settings> args)
        {
            if(sender == null)
            {
                Logger.Warn("Sender is null for SMTP settings update. No changes will take place!", LoggingCategory);
                return;
            }

            string tenantName = sender.ToString();
            Logger.Info("Attempting to update settings for tenant {0}.", LoggingCategory, tenantName);
                    
            SMTPSettings smtpOptions = null;

            if(args.Changes.Modified.Any())
            {
                smtpOptions = SetSMTPSettings(args.Changes.Modified.FirstOrDefault(), tenantName);
            }
            else if(args.Changes.Added.Any())
            {
                 smtpOptions = SetSMTPSettings(args.Changes.Added.FirstOrDefault(), tenantName);
            }

            if(smtpOptions != null)
            {
                // A tenant's sender not made yet reads the changed settings from the configuration client when it is made.
                SMTPQueueSender smtpListener;
                if(availableSMTPListeners.TryGetValue(tenantName, out smtpListener))
                {
                    smtpListener.UpdateSMTPSettings(smtpOptions);
                }

                // The indexer adds or overwrites the tenant's path, unlike the TryAdd used when
                // the sender is created.
                EmailCreatorService.Instance().TenantPathInfo[tenantName] = smtpOptions.EmailTransmissionPickupPath;
            }
            else
            {
                Logger.Info("No new settings provided for notifications belonging to tenant {0}. No changes will be made.", LoggingCategory, tenantName);
            }
        }

        /// <summary>
        /// Builds SMTPSettings for a tenant. For host, port, SSL, authentication, credentials and
        /// addresses, a non-empty app setting overrides the configuration value, which overrides
        /// the default. Transmission enablement, folder paths and frequencies come only from app
        /// settings or defaults. Returns null for null settings and throws MissingTenantId for an
        /// empty tenant.
        /// </summary>
        public static SMTPSettings SetSMTPSettings(LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings smtpSettings, string tenantName)
        {
            if(string.IsNullOrEmpty(tenantName))
            {
                throw new SEPNotificationServiceException(NotificationServiceErrorType.MissingTenantId);
            }

            if(smtpSettings == null)
            {
                Logger.Warn("Null settings provided for update settings for tenant {0}!", LoggingCategory, tenantName);
                return null;
            }

            // Set the SMTP Transmitter for the tenant found in the CS.
            SMTPSettings smtpOptions = new SMTPSettings()
            {
                IsSmtpTransmissionEnabled = GetIsSmtpEnabled(),
                SmtpHostName = GetSmtpHostName(smtpSettings),
                SmtpPort = GetSmtpPort(smtpSettings),
                IsSslEnabled = GetSSLEnabled(smtpSettings),
                UseAuthentication = GetUseAuthentication(smtpSettings),
                SmtpUserName = GetSmtpUserName(smtpSettings),
                SmtpPassword = GetSmtpPassword(smtpSettings),
                OriginatorEmail = GetOriginatorEmail(smtpSettings),
                ReplyToEmail = GetReplyToEmail(smtpSettings),
                EmailTransmissionPickupPath = GetEmailTransmissionPickupPath(tenantName),
                EmailTransmissionQueuePath = GetEmailTransmissionQueuePath(tenantName),
                EmailRetryPickUpPath = GetEmailRetryPickUpPath(tenantName),
                EmailTransmissionFrequencyInSeconds = GetEmailTransmissionFrequencyInSeconds(),
                EmailRetransmissionFrequencyInSeconds = GetEmailReTransmissionFrequencyInSeconds(),
            };

            return smtpOptions;
        }

        #endregion    

        #region Converters

        /// <summary>
        /// Copies category, date, device name, device group, reason and source. Timestamp gets the
        /// same Date, and Type starts as None until NotificationTypeResolver sets it. Arguments and
        /// attachments stay on the NotificationData, and callers pass them separately.
        /// </summary>
        public static Notification NotificationDataToNotificationConverter(NotificationData notificationData)
        {
            Notification notification = new Notification()
            {
                Category = notificationData.Category,
                Date = notificationData.Date,
                DeviceGroupGuid = notificationData.DeviceGroupGuid,
                DeviceName = notificationData.DeviceName,
                Reason = notificationData.Reason,
                Source = notificationData.Source,
            };

            notification.Timestamp = notificationData.Date;
            notification.Type = NotificationType.None;

            return notification;
        }

        /// <summary>
        /// Builds the event from one owner entry. Guid, device, source, category and reason come
        /// from the entry's Notification, Date from its Timestamp, and text, language and read and
        /// deleted flags from the owner entry itself.
        /// </summary>
        public static NotificationEvent NotificationToNotificationEventConverter(NotificationDetails notification)
        {
            return new NotificationEvent()
            {
                Guid = notification.Notification.Guid,
                DeviceName = notification.Notification.DeviceName,
                DeviceGroupGuid = notification.Notification.DeviceGroupGuid,
                Source = notification.Notification.Source,
                Category = notification.Notification.Category,
                Date = notification.Notification.Timestamp,
                Text = notification.Text,
                Language = notification.Language,
                IsRead = notification.IsRead,
                IsDeleted = notification.IsDeleted,
                Reason = notification.Notification.Reason
            };      
        }

        /// <summary>
        /// Converts each owner entry in order; a null sequence gives an empty list.
        /// </summary>
        public static IEnumerable<NotificationEvent> NotificationToNotificationEventConverter(IEnumerable<NotificationDetails> notifications)
        {
            Logger.Info("NotificationToNotificationEventConverter >> ", LoggingCategory);
            List<NotificationEvent> results = new List<NotificationEvent>();

            if (notifications != null)
            {
                foreach (NotificationDetails detail in notifications)
                {
                    results.Add(NotificationToNotificationEventConverter(detail));
                }
            }
            Logger.Info("NotificationToNotificationEventConverter << ", LoggingCategory);
            return results;
        }

        #endregion

        #region Get Settings Methods

        /// <summary>
        /// Maps the Language registry value under HKEY_LOCAL_MACHINE to a NotificationLanguage: fr,
        /// de, it and es give French, German, Italian and Spanish, and anything else gives English.
        /// Registry.GetValue returns the en default when the value is missing and null when the key
        /// is missing; a non-string value becomes null through as, and null or empty also gives
        /// English. Matching is case-sensitive, so FR gives English.
        /// </summary>
        public static NotificationLanguage GetPlatformLanguage()
        {
            const string LanguageKey = "Language";
            string policiesRegKeyPath = string.Join(@"\", "HKEY_LOCAL_MACHINE", "Software", "LANDETRO", "AlraDex");

            string platformLanguage = Registry.GetValue(policiesRegKeyPath, LanguageKey, "en") as string;
            if (string.IsNullOrEmpty(platformLanguage))
            {
                return NotificationLanguage.English;
            }
            else
            {
                switch (platformLanguage)
                {
                    case "fr":
                    {
                        return NotificationLanguage.French;
                    }
                    case "de":
                    {
                        return NotificationLanguage.German;
                    }
                    case "it":
                    {
                        return NotificationLanguage.Italian;
                    }
                    case "es":
                    {
                        return NotificationLanguage.Spanish;
                    }
                    default:
                    {
                        return NotificationLanguage.English;
                    }
                }
            }
        }

        /// <summary>
        /// Reads IsSmtpTransmissionEnabled from app settings and defaults to true when it is absent
        /// or empty. A value other than true or false throws FormatException.
        /// </summary>
        public static bool GetIsSmtpEnabled()
        {
            if(string.IsNullOrEmpty(ConfigurationManager.AppSettings["IsSmtpTransmissionEnabled"]))
            {
                return DefaultIsSmtpEnabled;
            }

            return Convert.ToBoolean(ConfigurationManager.AppSettings["IsSmtpTransmissionEnabled"], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Host precedence is the SmtpHostName app setting, then the tenant's SmtpServerAddress,
        /// then localhost.
        /// </summary>
        private static string GetSmtpHostName(LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings settings)
        {
            if(string.IsNullOrEmpty(ConfigurationManager.AppSettings["SmtpHostName"]))
            {
                if(string.IsNullOrEmpty(settings.SmtpServerAddress))
                {
                    return DefaultSmtpHost;
                }

                return settings.SmtpServerAddress;
            }

            return ConfigurationManager.AppSettings["SmtpHostName"];
        }

        /// <summary>
        /// When present, the app setting overrides the tenant's SmtpRequiresAuth flag; there is no
        /// constant default.
        /// </summary>
        private static bool GetUseAuthentication(LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings settings)
        {
            if(string.IsNullOrEmpty(ConfigurationManager.AppSettings["SmtpUseAuthentication"]))
            {
                return settings.SmtpRequiresAuth;
            }

            return Convert.ToBoolean(ConfigurationManager.AppSettings["SmtpUseAuthentication"], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Without an IsSslEnabled app setting, SSL is on for any SmtpSecurity value other than
        /// None.
        /// </summary>
        private static bool GetSSLEnabled(LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings settings)
        {
            if(string.IsNullOrEmpty(ConfigurationManager.AppSettings["IsSslEnabled"]))
            {
                return settings.SmtpSecurity != LANDETRO.SEP.Core.ConfigurationService.Base.Settings.SMTPSecurity.None;
            }
           
            return Convert.ToBoolean(ConfigurationManager.AppSettings["IsSslEnabled"], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A port from either source is accepted only within 0 to 65535, so 70000 or -1 falls back
        /// to 25. A non-numeric app setting throws from Convert.ToInt32.
        /// </summary>
        private static int GetSmtpPort(LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings settings)
        {
            if(string.IsNullOrEmpty(ConfigurationManager.AppSettings["SmtpPort"]))
            {
                if(settings.SmtpServerPort < 0 || settings.SmtpServerPort > 65535)
                {
                    return DefaultSmtpPort;
                }

                return settings.SmtpServerPort;
            }

            int smtpPort = Convert.ToInt32(ConfigurationManager.AppSettings["SmtpPort"], CultureInfo.InvariantCulture);
            if(smtpPort < 0 || smtpPort > 65535)
            {
                return DefaultSmtpPort;
            }

            return smtpPort;
        }

        /// <summary>
        /// Precedence is the app setting, then the tenant's SmtpUserName, then the empty default.
        /// </summary>
        private static string GetSmtpUserName(LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings settings)
        {
            if(string.IsNullOrEmpty(ConfigurationManager.AppSettings["SmtpUserName"]))
            {
                if(string.IsNullOrEmpty(settings.SmtpUserName))
                {
                    return DefaultSmtpUserName;
                }

                return settings.SmtpUserName;
            }

            return ConfigurationManager.AppSettings["SmtpUserName"];
        }

        /// <summary>
        /// Same precedence as the user name: app setting, then the tenant's SmtpPassword, then the
        /// empty default.
        /// </summary>
        private static string GetSmtpPassword(LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings settings)
        {
            if(string.IsNullOrEmpty(ConfigurationManager.AppSettings["SmtpPassword"]))
            {
                if(string.IsNullOrEmpty(settings.SmtpPassword))
                {
                    return DefaultSmtpPassword;
                }

                return settings.SmtpPassword;
            }

            return ConfigurationManager.AppSettings["SmtpPassword"];
        }

        /// <summary>
        /// The originator falls back to the tenant's SmtpEmailAddress and then to the empty
        /// default. This value becomes the Sender of every envelope built in this class.
        /// </summary>
        private static string GetOriginatorEmail(LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings settings)
        {
            if(string.IsNullOrEmpty(ConfigurationManager.AppSettings["OriginatorEmail"]))
            {
                if(string.IsNullOrEmpty(settings.SmtpEmailAddress))
                {
                    return DefaultOriginatorEmail;
                }

                return settings.SmtpEmailAddress;
            }

            return ConfigurationManager.AppSettings["OriginatorEmail"];
        }

        /// <summary>
        /// Without its own app setting, reply-to uses the same tenant SmtpEmailAddress as the
        /// originator.
        /// </summary>
        private static string GetReplyToEmail(LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings settings)
        {
            if(string.IsNullOrEmpty(ConfigurationManager.AppSettings["ReplyToEmail"]))
            {
                if(string.IsNullOrEmpty(settings.SmtpEmailAddress))
                {
                    return DefaultReplyToEmail;
                }

                return settings.SmtpEmailAddress;
            }

            return ConfigurationManager.AppSettings["ReplyToEmail"];
        }

        /// <summary>
        /// The tenant name is appended to the configured or default root, so a root of C:\Mail and
        /// tenant1 give C:\Mail\tenant1. This path is also registered with the email creator for
        /// the tenant.
        /// </summary>
        private static string GetEmailTransmissionPickupPath(string tenantName)
        {
          
            if(string.IsNullOrEmpty(ConfigurationManager.AppSettings["EmailTransmissionPickupPath"]))
            {
                return Path.Combine(DefaultPickUpDirectory, tenantName);
            }

            return Path.Combine(ConfigurationManager.AppSettings["EmailTransmissionPickupPath"],tenantName);
        }

        /// <summary>
        /// Same per-tenant layout as the pickup path, applied to the transmission queue root.
        /// </summary>
        private static string GetEmailTransmissionQueuePath(string tenantName)
        {
            if(string.IsNullOrEmpty(ConfigurationManager.AppSettings["EmailTransmissionQueuePath"]))
            {
                return Path.Combine(DefaultEmailTransmissionDirectory, tenantName);
            }

            return Path.Combine(ConfigurationManager.AppSettings["EmailTransmissionQueuePath"],tenantName);
        }

        /// <summary>
        /// Same per-tenant layout as the pickup path, applied to the retry root.
        /// </summary>
        private static string GetEmailRetryPickUpPath(string tenantName)
        {
            if(string.IsNullOrEmpty(ConfigurationManager.AppSettings["EmailRetryPickUpPath"]))
            {
                return Path.Combine(DefaultEmailRetryDirectory, tenantName);
            }

            return Path.Combine(ConfigurationManager.AppSettings["EmailRetryPickUpPath"],tenantName);
        }

        /// <summary>
        /// Frequency in seconds handed to the SMTP sender, 600 by default. A non-numeric value
        /// throws from Convert.ToInt32.
        /// </summary>
        private static int GetEmailTransmissionFrequencyInSeconds()
        {
            if(string.IsNullOrEmpty(ConfigurationManager.AppSettings["EmailTransmissionFrequencyInSeconds"]))
            {
                return DefaultTransmissionFrequencyInSeconds;
            }

            return Convert.ToInt32(ConfigurationManager.AppSettings["EmailTransmissionFrequencyInSeconds"], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Retransmission frequency in seconds, 600 by default, read the same way as the
        /// transmission frequency.
        /// </summary>
        private static int GetEmailReTransmissionFrequencyInSeconds()
        {
            if(string.IsNullOrEmpty(ConfigurationManager.AppSettings["EmailRetransmissionFrequencyInSeconds"]))
            {
                return DefaultRetransmissionFrequencyInSeconds;
            }

            return Convert.ToInt32(ConfigurationManager.AppSettings["EmailRetransmissionFrequencyInSeconds"], CultureInfo.InvariantCulture);
        }

        #endregion

        #region IReportingCallback Members

        /// <summary>
        /// Callback target the duplex reporting client requires. Every report event is ignored, and
        /// TenantName returns null.
        /// </summary>
        private class ReportingEventHandler : IReportingCallback, ISEPDuplexSubscriber
        {
            public void OnReportAdded(ReportingEventArgs handler)
            {
            }

            public void OnReportScheduleConfigurationAdded(ReportingEventArgs eventArgs)
            {
            }

            public void OnReportScheduleConfigurationUpdated(ReportingEventArgs eventArgs)
            {
            }

            public void OnReportScheduleConfigurationRemoved(ReportingEventArgs eventArgs)
            {
            }

            public string TenantName()
            {
                return null;
            }
        }

        #endregion
   }
}
