/*
 * Drives SMTPQueueSender and SMTPTest against an in-process SmtpListener on a loopback port. The
 * queue tests put mail files into the tenant's pickup or queue folder and start a sender. They
 * wait for the listener to receive the mail, then stop the sender in a finally block, so its work
 * ends even when an assertion fails. The test-email tests call SendTestEmail directly and check
 * what its callback receives.
 */
namespace Mail.Tests
{
    using System;
    using System.IO;
    using System.Net.Mail;
    using LANDETRO.Common.SMTP;
    using Xunit;

    public class QueueSenderTests
    {
        /// <summary>
        /// Polls every 100 ms until the condition holds or the timeout passes, then checks once
        /// more, so a condition met right at the deadline still counts; it returns false rather
        /// than throwing and leaves the assertion to the caller.
        /// </summary>
        private static bool WaitUntil(Func<bool> condition, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (!condition() && DateTime.UtcNow < end)
            {
                System.Threading.Thread.Sleep(100);
            }

            return condition();
        }

        [Fact]
        public void FailedSendIsRetriedFromTheRetryFolder()
        {
            // The listener answers the first DATA with 451, so the first send fails and only a
            // later attempt can deliver the mail.
            using (SmtpListener listener = new SmtpListener(refuseFirst: 1))
            {
                SMTPSettings settings = MailFolder.Settings("tenantR", listener.Port);
                // Each mail sits as mail.eml in its own GUID-named subfolder of the pickup path;
                // the file holds the envelope commands, then the headers and body, and ends with
                // the lone "." line.
                string folder = Path.Combine(settings.EmailTransmissionPickupPath, Guid.NewGuid().ToString());
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "mail.eml"),
                    "MAIL FROM: <notify@test.local>\r\nRCPT TO: <admin@test.local>\r\nDATA\r\n" +
                    "From: notify@test.local\r\nTo: admin@test.local\r\nSubject: Retried\r\n\r\nSecond time lucky.\r\n\r\n.\r\n");

                SMTPQueueSender sender = new SMTPQueueSender(settings);
                try
                {
                    Assert.Single(listener.WaitForMessages(1, TimeSpan.FromSeconds(30)));
                    // Delivery alone is not enough: the queue folder must also be empty within ten
                    // seconds.
                    Assert.True(WaitUntil(() => Directory.GetFiles(settings.EmailTransmissionQueuePath).Length == 0, TimeSpan.FromSeconds(10)));
                }
                finally
                {
                    sender.Stop();
                }

                // Two attempts means the refused one and the delivered one, so the mail was sent
                // again exactly once.
                Assert.Equal(2, listener.Attempts);
                // A zero timeout returns the messages already received without waiting.
                Assert.Equal("Retried", MailFolder.Parse(listener.WaitForMessages(1, TimeSpan.Zero)[0]).Subject);
                // After the retried mail is delivered, nothing may be left in the retry pickup
                // folder.
                Assert.Empty(Directory.GetFiles(settings.EmailRetryPickUpPath));
            }
        }

        private static string Mail(string subject)
        {
            return "MAIL FROM: <notify@test.local>\r\nRCPT TO: <admin@test.local>\r\nDATA\r\n" +
                "From: notify@test.local\r\nTo: admin@test.local\r\nSubject: " + subject + "\r\n\r\nBody.\r\n\r\n.\r\n";
        }

        private static void Pickup(SMTPSettings settings, string subject)
        {
            string folder = Path.Combine(settings.EmailTransmissionPickupPath, Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "mail.eml"), Mail(subject));
        }

        [Fact]
        public void MailIsSentWithoutLoginOnceAuthenticationIsTurnedOff()
        {
            using (SmtpListener listener = new SmtpListener())
            {
                SMTPSettings settings = MailFolder.Settings("tenantAuth", listener.Port);
                // A second settings object for the same tenant and port, which differs only by its
                // credentials.
                SMTPSettings withLogin = MailFolder.Settings("tenantAuth", listener.Port);
                withLogin.UseAuthentication = true;
                withLogin.SmtpUserName = "notify";
                withLogin.SmtpPassword = "secret";
                SMTPQueueSender sender = new SMTPQueueSender(settings);
                try
                {
                    // The listener offers no login, so a client that still holds the user fails.
                    sender.UpdateSMTPSettings(withLogin);
                    // Back to settings without login; the mail can arrive only if this update
                    // drops the user that the previous update set.
                    sender.UpdateSMTPSettings(settings);
                    Pickup(settings, "No login");
                    Assert.Equal("No login", MailFolder.Parse(Assert.Single(listener.WaitForMessages(1, TimeSpan.FromSeconds(30)))).Subject);
                }
                finally
                {
                    sender.Stop();
                }
            }
        }

        [Fact]
        public void AMailAlreadyQueuedUnderTheSameNameIsNotLost()
        {
            using (SmtpListener listener = new SmtpListener())
            {
                SMTPSettings settings = MailFolder.Settings("tenantQ", listener.Port);
                // This file already waits in the queue before the sender starts. The test passes
                // only if both it and the picked-up mail reach the listener, so neither may
                // replace the other.
                Directory.CreateDirectory(settings.EmailTransmissionQueuePath);
                File.WriteAllText(Path.Combine(settings.EmailTransmissionQueuePath, "mail.queued"), Mail("Queued"));
                Pickup(settings, "Picked up");

                SMTPQueueSender sender = new SMTPQueueSender(settings);
                try
                {
                    var subjects = listener.WaitForMessages(2, TimeSpan.FromSeconds(30)).ConvertAll(m => MailFolder.Parse(m).Subject);
                    Assert.Contains("Queued", subjects);
                    Assert.Contains("Picked up", subjects);
                }
                finally
                {
                    sender.Stop();
                }
            }
        }

        [Fact]
        public void TestEmailReportsARefusedConnection()
        {
            // Nullable, so a callback that never runs leaves null and fails the assertion.
            SMTPTestResult? result = null;
            SMTPException error = null;
            // Nothing listens on this port, so the connection is refused. The asserts follow
            // without any wait, so the callback must have run before SendTestEmail returns.
            new SMTPTest().SendTestEmail(new MailMessage("notify@test.local", "admin@test.local", "Test", "Test body"),
                (r, e) => { result = r; error = e; }, "127.0.0.1", SmtpListener.UnusedPort(), false, false, null, null);

            Assert.Equal(SMTPTestResult.Fail, result);
            Assert.Equal((int)SmtpError.ConnectFailed, error.GetMessageEventLogID());
        }

        [Fact]
        public void TestEmailReportsSuccessOnceTheMessageIsSent()
        {
            using (SmtpListener listener = new SmtpListener())
            {
                SMTPTestResult? result = null;
                new SMTPTest().SendTestEmail(new MailMessage("notify@test.local", "admin@test.local", "Test", "Test body"),
                    (r, e) => result = r, "127.0.0.1", listener.Port, false, false, null, null);

                Assert.Equal(SMTPTestResult.Success, result);
                Assert.Equal("Test", MailFolder.Parse(Assert.Single(listener.WaitForMessages(1, TimeSpan.FromSeconds(5)))).Subject);
            }
        }
    }
}
