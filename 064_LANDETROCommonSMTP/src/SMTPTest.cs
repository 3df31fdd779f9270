using System;
using System.Globalization;
using System.Linq;
using System.Net.Mail;

namespace LANDETRO.Common.SMTP
{
    using LANDETRO.Common.Utilities;
    using nsoftware.IPWorksSSL;

    /// <summary>
    /// Callback used to send test email.
    /// </summary>
    /// <param name="result"><see cref="SMTPTestResult"/> giving the result of the test.</param>
    /// <param name="e">The exception that might have occurred during the test. If there was no exception this will be null.</param>
    public delegate void SMTPTestCallback(SMTPTestResult result, SMTPException e);

    /// <summary>
    /// The enumeration that of values that represent the result of the sent test email.
    /// </summary>
    public enum SMTPTestResult
    {
        /// <summary>
        /// Update operation finished successfully
        /// </summary>
        Success,
        /// <summary>
        /// Update operation failed due to a SMTP exception
        /// </summary>
        Fail
    }//end SMTPTestResult

    /// <summary>
    /// Sends one mail with a new client built from explicit parameters, independent of
    /// SMTPQueueSender, and reports the result through the callback.
    /// </summary>
    public class SMTPTest
    {
        private static string LoggingCategory = "SMTPTest";
        /// <summary>
        /// Stored per instance so the component's event handlers can reach it. Concurrent calls on
        /// one instance overwrite each other's callback.
        /// </summary>
        private SMTPTestCallback callback;
        /// <summary>
        /// Set once a failure has been reported for the current send, so it is reported only once.
        /// </summary>
        private bool failureReported;

        public void SendTestEmail(MailMessage testMail, SMTPTestCallback pCallback, string smtpHost, int smtpPort, bool useSsl, bool useAuthentication, string smtpUserName, string smtpPassword)
        {
            // Argument errors are thrown to the caller and never reach the callback. Only failures
            // after these checks are reported through it.
            if (testMail == null) throw new SMTPException(SmtpError.NullMessage, new ArgumentNullException("testMail", "testMail cannot be null."));
            if (string.IsNullOrEmpty(testMail.Body)) throw new SMTPException(SmtpError.TestEmailNobody, new ArgumentException("The test email cannot have an empty body.", "testMail"));
            if (testMail.To.Count < 1) throw new SMTPException(SmtpError.MissingTestMailRecipients, new ArgumentException("No recipients found!", "testMail"));
            if (pCallback == null) throw new SMTPException(SmtpError.NullCallback, new ArgumentNullException("pCallback", "Call back cannot be null!"));
            this.callback = pCallback;
            this.failureReported = false;

            try
            {
                using (var smtpClient = this.InitializeSMTP(smtpHost, smtpPort, useSsl, useAuthentication, smtpUserName, smtpPassword))
                {
                    // The recipients are joined with MailAddress.ToString, which may include
                    // display names, while To below uses bare addresses.
                    smtpClient.BCc = string.Join(",", testMail.Bcc);
                    smtpClient.Cc = string.Join(",", testMail.CC);
                    // A message without a From address throws a NullReferenceException here, which
                    // is reported as General.
                    smtpClient.From = testMail.From.Address;
                    smtpClient.MessageText = testMail.Body;
                    smtpClient.Subject = !string.IsNullOrEmpty(testMail.Subject) ? testMail.Subject : "Test Message";
                    smtpClient.SendTo = string.Join(",", testMail.To.Select(message => message.Address));
                    Logger.Info("Connecting to SMTP server...", LoggingCategory);
                    smtpClient.Connect();
                    Logger.Info("Sending message...", LoggingCategory);
                    // On success, the callback is invoked by OnEndTransfer during Send, not after
                    // it returns. A component error reports Fail once, from OnError or from the
                    // exception caught below, whichever comes first.
                    smtpClient.Send();
                }
            }
            catch (IPWorksSSLSmtpsException e)
            {
                Logger.Error("Test email transmission failed: {0}", LoggingCategory, e.ToString());
                this.ReportFail(new SMTPException(SmtpError.ConnectFailed, e));
            }
            catch (SMTPException e)
            {
                Logger.Error("Test email transmission failed: {0}", LoggingCategory, e.ToString());
                this.ReportFail(e);
            }
            catch (Exception e)
            {
                Logger.Error("Test email transmission failed: {0}", LoggingCategory, e.ToString());
                this.ReportFail(new SMTPException(SmtpError.General, e));
            }
        }//end SendTestEmail

        private void ReportFail(SMTPException ex)
        {
            if (this.failureReported) return;
            this.failureReported = true;
            this.callback(SMTPTestResult.Fail, ex);
        }

        /// <summary>
        /// Same validation and setup rules as SMTPQueueSender.SetSMTPSettings, applied to a new
        /// client with this class's own handlers.
        /// </summary>
        private Smtps InitializeSMTP(string smtpHost, int smtpPort, bool useSsl, bool useAuthentication, string smtpUserName, string smtpPassword)
        {
            if (string.IsNullOrEmpty(smtpHost)) throw new SMTPException(SmtpError.HostNameEmpty);
            if (smtpPort < 0 || smtpPort > 65535) throw new SMTPException(SmtpError.HostPortOutOfRange);
            if (useAuthentication)
            {
                if (string.IsNullOrEmpty(smtpUserName)) throw new SMTPException(SmtpError.SmtpUserEmpty);
                if (string.IsNullOrEmpty(smtpPassword)) throw new SMTPException(SmtpError.SmtpPasswordEmpty);
            }
            var smtpClient = new Smtps();
            smtpClient.MailServer = smtpHost;
            smtpClient.MailPort = smtpPort;
            if (useAuthentication)
            {
                smtpClient.AuthMechanism = SmtpsAuthMechanisms.amLogin;
                smtpClient.User = smtpUserName;
                smtpClient.Password = smtpPassword;
            }
            smtpClient.SSLStartMode = useSsl ? SmtpsSSLStartModes.sslStartTLS : SmtpsSSLStartModes.sslNone;

            smtpClient.OnError += new Smtps.OnErrorHandler(smtpClient_OnError);
            smtpClient.OnEndTransfer += new Smtps.OnEndTransferHandler(smtpClient_OnEndTransfer);
            smtpClient.OnSSLServerAuthentication += new Smtps.OnSSLServerAuthenticationHandler(smtpClient_OnSSLServerAuthentication);

            Logger.Info("Setting up test mail SMTP server[{0}], port[{1}]", LoggingCategory, smtpHost, smtpPort.ToString(CultureInfo.InvariantCulture));
            return smtpClient;
        }//end InitializeSMTP

        void smtpClient_OnEndTransfer(object sender, SmtpsEndTransferEventArgs e)
        {
            this.callback(SMTPTestResult.Success, null);
        }

        void smtpClient_OnError(object sender, SmtpsErrorEventArgs e)
        {
            Logger.Error("An error has occured during transfer... Description: {0}, Error Code: {1}", LoggingCategory, e.Description, e.ErrorCode);
            this.ReportFail(new SMTPException(SmtpError.General, new SMTPException(string.Format(CultureInfo.InvariantCulture, "An error has occurred: {0}, ID: {1}", e.Description, e.ErrorCode))));
        }

        void smtpClient_OnSSLServerAuthentication(object sender, SmtpsSSLServerAuthenticationEventArgs e)
        {
            // Only logs the status. Acceptance of the certificate is left to the component's own
            // decision.
            Logger.Info("Validating SSL certificate... Status: {0}", LoggingCategory, e.Status);
        }

    }
}
