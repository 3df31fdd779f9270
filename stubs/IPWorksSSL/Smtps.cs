// Stands in for the Smtps component of the commercial nsoftware.IPWorksSSL library: an SMTP client
// that sends one message or a folder of queued message files. MailKit does the SMTP work.
namespace nsoftware.IPWorksSSL
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Security;
    using System.Text;
    using System.Threading;
    using MailKit;
    using MailKit.Net.Smtp;
    using MailKit.Security;
    using MimeKit;

    public class Smtps : IDisposable
    {
        public delegate void OnErrorHandler(object sender, SmtpsErrorEventArgs e);

        public delegate void OnEndTransferHandler(object sender, SmtpsEndTransferEventArgs e);

        public delegate void OnSSLServerAuthenticationHandler(object sender, SmtpsSSLServerAuthenticationEventArgs e);

        public event OnErrorHandler OnError;

        public event OnEndTransferHandler OnEndTransfer;

        public event OnSSLServerAuthenticationHandler OnSSLServerAuthentication;

        private SmtpClient client;
        private CancellationTokenSource cancel = new CancellationTokenSource();

        public string MailServer { get; set; }

        /// <summary>
        /// 0 takes the standard port, 25.
        /// </summary>
        public int MailPort { get; set; }

        public SmtpsAuthMechanisms AuthMechanism { get; set; }

        /// <summary>
        /// When set, the client authenticates with it and <see cref="Password"/> after connecting.
        /// </summary>
        public string User { get; set; }

        public string Password { get; set; }

        public SmtpsSSLStartModes SSLStartMode { get; set; }

        public string From { get; set; }

        /// <summary>
        /// Comma-separated recipient addresses, as are <see cref="Cc"/> and <see cref="BCc"/>.
        /// </summary>
        public string SendTo { get; set; }

        public string Cc { get; set; }

        public string BCc { get; set; }

        public string Subject { get; set; }

        public string MessageText { get; set; }

        public bool Connected
        {
            get { return client != null && client.IsConnected; }
        }

        /// <summary>
        /// Connects to the mail server, with STARTTLS when <see cref="SSLStartMode"/> asks for it,
        /// and logs in when a user is set.
        /// </summary>
        public void Connect()
        {
            if (client != null)
            {
                client.Dispose();
            }

            cancel = new CancellationTokenSource();
            client = new SmtpClient();
            client.ServerCertificateValidationCallback = (s, certificate, chain, errors) =>
            {
                SmtpsSSLServerAuthenticationEventArgs e = new SmtpsSSLServerAuthenticationEventArgs(errors == SslPolicyErrors.None, errors.ToString());
                if (OnSSLServerAuthentication != null)
                {
                    OnSSLServerAuthentication(this, e);
                }

                return e.Accept;
            };

            try
            {
                client.Connect(MailServer, MailPort == 0 ? 25 : MailPort,
                    SSLStartMode == SmtpsSSLStartModes.sslStartTLS ? SecureSocketOptions.StartTls : SecureSocketOptions.None,
                    cancel.Token);
                if (!string.IsNullOrEmpty(User))
                {
                    client.Authenticate(new SaslMechanismLogin(new NetworkCredential(User, Password)), cancel.Token);
                }
            }
            catch (Exception e)
            {
                throw new IPWorksSSLSmtpsException(string.Format("Connecting to {0}:{1} failed: {2}", MailServer, MailPort, e.Message), e);
            }
        }

        /// <summary>
        /// Sends the message made of From, SendTo, Cc, BCc, Subject and MessageText, connecting first
        /// when not connected.
        /// </summary>
        public void Send()
        {
            if (!Connected)
            {
                Connect();
            }

            MimeMessage message = new MimeMessage();
            message.From.Add(MailboxAddress.Parse(From));
            AddAddresses(message.To, SendTo);
            AddAddresses(message.Cc, Cc);
            AddAddresses(message.Bcc, BCc);
            message.Subject = Subject ?? string.Empty;
            message.Body = new TextPart("plain") { Text = MessageText ?? string.Empty };
            try
            {
                client.Send(message, cancel.Token);
            }
            catch (Exception e)
            {
                throw new IPWorksSSLSmtpsException("Sending failed: " + e.Message, e);
            }

            RaiseEndTransfer();
        }

        /// <summary>
        /// Sends every *.queued file of the folder over the open connection. A queued file holds the
        /// envelope as SMTP commands (MAIL FROM, RCPT TO, DATA), then the message, then a line with
        /// a single dot. A sent file is deleted; a file that fails raises OnError and is renamed to
        /// *.failed, so it stays in the folder.
        /// </summary>
        public void ProcessQueue(string queueDir)
        {
            foreach (string file in Directory.GetFiles(queueDir, "*.queued").OrderBy(f => f, StringComparer.Ordinal))
            {
                try
                {
                    SendQueueFile(file);
                    File.Delete(file);
                    RaiseEndTransfer();
                }
                catch (Exception e)
                {
                    SmtpCommandException command = e as SmtpCommandException;
                    if (OnError != null)
                    {
                        OnError(this, new SmtpsErrorEventArgs(command != null ? (int)command.StatusCode : 0, Path.GetFileName(file) + ": " + e.Message));
                    }

                    File.Move(file, Path.ChangeExtension(file, ".failed"));
                }
            }
        }

        public void Disconnect()
        {
            if (client != null && client.IsConnected)
            {
                client.Disconnect(true, cancel.Token);
            }
        }

        /// <summary>
        /// Breaks off the operation in progress.
        /// </summary>
        public void Interrupt()
        {
            cancel.Cancel();
        }

        public void Dispose()
        {
            if (client != null)
            {
                client.Dispose();
                client = null;
            }
        }

        private void SendQueueFile(string file)
        {
            if (client == null)
            {
                throw new ServiceNotConnectedException("Not connected.");
            }

            byte[] content = File.ReadAllBytes(file);
            MailboxAddress sender = null;
            List<MailboxAddress> recipients = new List<MailboxAddress>();
            int position = 0;
            while (true)
            {
                int end = Array.IndexOf(content, (byte)'\n', position);
                if (end < 0)
                {
                    throw new FormatException("No DATA line in the queued file.");
                }

                string line = Encoding.ASCII.GetString(content, position, end - position).TrimEnd('\r').Trim();
                position = end + 1;
                if (line.StartsWith("MAIL FROM:", StringComparison.OrdinalIgnoreCase))
                {
                    sender = MailboxAddress.Parse(line.Substring(10).Trim().Trim('<', '>'));
                }
                else if (line.StartsWith("RCPT TO:", StringComparison.OrdinalIgnoreCase))
                {
                    recipients.Add(MailboxAddress.Parse(line.Substring(8).Trim().Trim('<', '>')));
                }
                else if (string.Equals(line, "DATA", StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
            }

            // The message ends where the last line holding only a dot starts.
            int stop = content.Length;
            while (stop > position && (content[stop - 1] == '\n' || content[stop - 1] == '\r'))
            {
                stop--;
            }

            if (stop > position && content[stop - 1] == '.' && (stop - 1 == position || content[stop - 2] == '\n'))
            {
                stop--;
            }

            MimeMessage message;
            using (MemoryStream data = new MemoryStream(content, position, stop - position))
            {
                message = MimeMessage.Load(data, cancel.Token);
            }

            client.Send(message, sender, recipients, cancel.Token);
        }

        private static void AddAddresses(InternetAddressList list, string addresses)
        {
            if (!string.IsNullOrWhiteSpace(addresses))
            {
                list.AddRange(InternetAddressList.Parse(addresses));
            }
        }

        private void RaiseEndTransfer()
        {
            if (OnEndTransfer != null)
            {
                OnEndTransfer(this, new SmtpsEndTransferEventArgs());
            }
        }
    }
}
