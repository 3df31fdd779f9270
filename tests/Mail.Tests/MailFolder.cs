using Xunit;

// The e-mail creator is one per process and works in the current directory, so the tests run one
// after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mail.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using LANDETRO.Common.EmailCreator;
    using LANDETRO.Common.SMTP;
    using MimeKit;

    /// <summary>
    /// The folder the e-mail creator works in (its product path): templates, pickup folders and
    /// temporary files.
    /// </summary>
    internal static class MailFolder
    {
        /// <summary>
        /// The prefix of the notification service's template URLs, as the host's settings give it.
        /// </summary>
        internal const string UrlPrefix = "http://templates.landetro.com/alradex/";

        private static readonly Lazy<string> root = new Lazy<string>(() =>
        {
            string path = Path.Combine(Path.GetTempPath(), "mail-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(path, "Temporary"));
            Directory.SetCurrentDirectory(path);
            AppDomain.CurrentDomain.DomainUnload += (sender, e) =>
            {
                try
                {
                    Directory.SetCurrentDirectory(Path.GetTempPath());
                    Directory.Delete(path, true);
                }
                catch (IOException)
                {
                }
            };
            EmailCreatorSettings.TemplateUrlPrefix = UrlPrefix;
            EmailCreatorSettings.TempFolderPath = "Temporary";
            return path;
        });

        internal static string Root
        {
            get { return root.Value; }
        }

        /// <summary>
        /// Writes a template folder (subject.txt, text.txt, html.txt and static attachments) under
        /// the product path and returns its URL.
        /// </summary>
        internal static string Template(string relative, string subject, string text, string html, params string[] staticAttachments)
        {
            string folder = Path.Combine(Root, relative.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "subject.txt"), subject);
            File.WriteAllText(Path.Combine(folder, "text.txt"), text);
            File.WriteAllText(Path.Combine(folder, "html.txt"), html);
            foreach (string name in staticAttachments)
            {
                Directory.CreateDirectory(Path.Combine(folder, "Attachments"));
                File.WriteAllText(Path.Combine(folder, "Attachments", name), "static " + name);
            }

            return UrlPrefix + relative;
        }

        internal static SMTPSettings Settings(string tenant, int port)
        {
            return new SMTPSettings
            {
                IsSmtpTransmissionEnabled = true,
                SmtpHostName = "127.0.0.1",
                SmtpPort = port,
                EmailTransmissionPickupPath = Path.Combine(Root, "PickUpDirectory", tenant),
                EmailTransmissionQueuePath = Path.Combine(Root, "Queue", tenant),
                EmailRetryPickUpPath = Path.Combine(Root, "Retry", tenant),
                EmailTransmissionFrequencyInSeconds = 1,
                EmailRetransmissionFrequencyInSeconds = 1
            };
        }

        /// <summary>
        /// The one pickup file of the tenant, parsed after its DATA line.
        /// </summary>
        internal static MimeMessage PickupMessage(string tenant)
        {
            string file = Directory.GetFiles(Path.Combine(Root, "PickUpDirectory", tenant), "*.eml", SearchOption.AllDirectories).Single();
            string content = File.ReadAllText(file);
            int data = content.IndexOf("DATA", StringComparison.Ordinal);
            return Parse(content.Substring(content.IndexOf('\n', data) + 1));
        }

        internal static MimeMessage Parse(string message)
        {
            return MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(message)));
        }
    }
}
