/*
 * Calls the test mail of the host's notification service, once against a Python SMTP listener on a
 * free local port and once against a free port where nothing listens. The repository root is found
 * by climbing from the test binaries to the folder holding start.sh. The listener writes each mail
 * it receives as an .eml file into a fresh temp folder, which the test reads and then deletes.
 * Listens polls the port so that the mail is only sent once the listener accepts connections.
 */
namespace Host.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net.Sockets;
    using System.Threading;

    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.NotificationServices.Base;
    using LANDETRO.SEP.WCF.Base.Elements;
    using LANDETRO.SEP.WCF.Client;
    using Xunit;

    /// <summary>
    /// The test mail of the notification service that the host publishes, called from this process
    /// as the web console's settings page calls it.
    /// </summary>
    [Collection("Host")]
    public class NotificationMailTests
    {
        /// <summary>
        /// Taking the HostProcess fixture makes xUnit start the shared host before these tests run;
        /// the instance is not kept.
        /// </summary>
        public NotificationMailTests(HostProcess host)
        {
        }

        private static TestEmailResult SubmitTestEmail(int port)
        {
            using (var client = new SEPClient<INotificationService, SEPReauthFormsInspector>(Authentication.System))
            {
                return client.Client.SubmitTestEmail("notifications@test.local", "admin@test.local", "127.0.0.1", port, false, false, "", "");
            }
        }

        /// <summary>
        /// The test mail reaches the SMTP listener that the start script runs (scripts/smtp_listener.py).
        /// </summary>
        [Fact]
        public void TestEmailReachesTheSmtpListener()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // TrimEnd('/') makes GetDirectoryName drop the last folder instead of only the
            // trailing separator.
            while (!File.Exists(Path.Combine(root, "start.sh")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }

            string received = Path.Combine(Path.GetTempPath(), "host-mail-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(received);
            int port = HostProcess.FreePort();
            var start = new ProcessStartInfo("python3", string.Format("\"{0}\" --host 127.0.0.1 --port {1} --out \"{2}\"",
                Path.Combine(root, "scripts", "smtp_listener.py"), port, received)) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process listener = Process.Start(start))
            {
                try
                {
                    // Without this wait, the submission could race the listener's startup and fail
                    // with a refused connection.
                    Assert.True(Listens(port), "the SMTP listener did not start");

                    TestEmailResult result = SubmitTestEmail(port);

                    Assert.Equal(EmailSubmissionResult.Success, result.Result);
                    // Assert.Single requires exactly one .eml file in the folder.
                    string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(received, "*.eml")));
                    Assert.Contains("X-Envelope-To: <admin@test.local>", mail);
                    Assert.Contains("Subject: Test", mail);
                }
                finally
                {
                    // Runs even when an assertion fails, so the listener process and its folder
                    // never outlive the test.
                    listener.Kill();
                    listener.WaitForExit();
                    Directory.Delete(received, true);
                }
            }
        }

        [Fact]
        public void TestEmailReportsARefusedConnectionAsItsErrorResult()
        {
            // A free port with no listener, so the host's connection attempt is refused.
            TestEmailResult result = SubmitTestEmail(HostProcess.FreePort());

            Assert.Equal(EmailSubmissionResult.Fail, result.Result);
            Assert.Equal((int)NotificationServiceErrorType.ConnectFailed, result.Error.GetMessageEventLogID());
        }

        private static bool Listens(int port)
        {
            // Tries to connect every 100 ms for up to 10 seconds; each SocketException means not
            // yet listening.
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (DateTime.UtcNow < end)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                    {
                        return true;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }

            return false;
        }
    }
}
