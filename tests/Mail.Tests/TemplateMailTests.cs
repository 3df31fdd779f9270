/*
 * Builds mails with the EmailCreator objects and checks the MIME result with MimeKit. A template
 * mail is made from a template URL and a tenant: its bracketed tokens are resolved, attachments
 * are written through AttachmentObject, and it is submitted with an envelope. It is then either
 * delivered by an SMTPQueueSender to an SmtpListener or read back with MailFolder.PickupMessage.
 * Each parsed message is checked for its subject, bodies and decoded attachment bytes.
 */
namespace Mail.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Text;
    using LANDETRO.Common.EmailCreator;
    using LANDETRO.Common.SMTP;
    using MimeKit;
    using Xunit;

    public class TemplateMailTests
    {
        private static EmailMessageEnvelope Envelope()
        {
            EmailMessageEnvelope envelope = new EmailMessageEnvelope();
            envelope.Sender = "notify@test.local";
            envelope.AddRecipient("admin@test.local");
            return envelope;
        }

        /// <summary>
        /// DecodeTo undoes the part's transfer encoding, such as base64, and the bytes are read as
        /// UTF-8, which gives back the attachment's original text.
        /// </summary>
        private static string Content(MimePart part)
        {
            using (MemoryStream data = new MemoryStream())
            {
                part.Content.DecodeTo(data);
                return Encoding.UTF8.GetString(data.ToArray());
            }
        }

        [Fact]
        public void TemplateMailReachesTheListenerWithSubjectBodyAndAttachments()
        {
            // The subject and both bodies carry the [USER] and [DEVICENAME] tokens; readme.txt is
            // the template's own attachment, checked at the end of the test.
            string url = MailFolder.Template("email/en/welcome", "Device [DEVICENAME] needs attention",
                "Hello [USER], device [DEVICENAME] is offline.", "<p>Hello [USER]</p>", "readme.txt");
            using (SmtpListener listener = new SmtpListener())
            {
                using (TemplateEmailObject teo = new TemplateEmailObject(url, "tenantA"))
                {
                    // Each dictionary key is replaced in the texts: "Device [DEVICENAME] needs
                    // attention" becomes "Device PC-7 needs attention".
                    ResolvedTemplateObject resolved = teo.ResolveTemplates(new Dictionary<string, string> { { "[USER]", "Ann" }, { "[DEVICENAME]", "PC-7" } });
                    Assert.Equal("Device PC-7 needs attention", resolved.Subject);
                    using (AttachmentObject ao = teo.AddAttachment("text/csv", "report.csv"))
                    {
                        // The transfer encoding header is set on the attachment before its bytes
                        // are written.
                        ao["Content-Transfer-Encoding"] = "base64";
                        ao.Write(Encoding.UTF8.GetBytes("device,state\r\nPC-7,offline\r\n"));
                        ao.Flush();
                    }

                    // The mail is submitted before any sender exists; the sender started below
                    // then finds it and delivers it.
                    teo.Submit(Envelope());
                }

                SMTPQueueSender sender = new SMTPQueueSender(MailFolder.Settings("tenantA", listener.Port));
                List<string> received;
                try
                {
                    received = listener.WaitForMessages(1, TimeSpan.FromSeconds(30));
                }
                finally
                {
                    sender.Stop();
                }

                MimeMessage message = MailFolder.Parse(Assert.Single(received));
                Assert.Equal("Device PC-7 needs attention", message.Subject);
                Assert.Equal("admin@test.local", ((MailboxAddress)message.To.Single()).Address);
                Assert.Contains("Hello Ann, device PC-7 is offline.", message.TextBody);
                Assert.Contains("<p>Hello Ann</p>", message.HtmlBody);
                MimePart report = message.Attachments.OfType<MimePart>().Single(a => a.FileName == "report.csv");
                Assert.Equal("device,state\r\nPC-7,offline\r\n", Content(report));
                Assert.Equal("static readme.txt", Content(message.Attachments.OfType<MimePart>().Single(a => a.FileName == "readme.txt")));
            }
        }

        [Fact]
        public void CompressedAttachmentIsInflatedIntoTheMessage()
        {
            string url = MailFolder.Template("email/en/log", "Log", "See the log.", "<p>See the log.</p>");
            // 200 repeated lines give the deflate step something to compress.
            byte[] plain = Encoding.UTF8.GetBytes(string.Join("\r\n", Enumerable.Repeat("line of the agent log", 200)));
            MemoryStream zlib = new MemoryStream();
            // 0x78 0x9C is the two-byte zlib header; DeflateStream writes raw deflate data with no
            // header, so the header is written by hand first.
            zlib.WriteByte(0x78);
            zlib.WriteByte(0x9C);
            // leaveOpen is true, so the MemoryStream stays usable after the DeflateStream is
            // disposed, which writes the final block.
            using (DeflateStream deflate = new DeflateStream(zlib, CompressionMode.Compress, true))
            {
                deflate.Write(plain, 0, plain.Length);
            }

            using (TemplateEmailObject teo = new TemplateEmailObject(url, "tenantZ"))
            {
                teo.ResolveTemplates(new Dictionary<string, string>());
                // The last argument marks the data as compressed: the test expects the attachment
                // in the message to equal the plain bytes, so what is written here gets inflated.
                using (AttachmentObject ao = teo.AddAttachment("text/plain", "agent.log", true))
                {
                    ao["Content-Transfer-Encoding"] = "base64";
                    ao.Write(zlib.ToArray());
                    ao.Flush();
                }

                teo.Submit(Envelope());
            }

            // No sender is started; the submitted message is read back for tenantZ directly.
            MimeMessage message = MailFolder.PickupMessage("tenantZ");
            MimePart log = message.Attachments.OfType<MimePart>().Single();
            Assert.Equal("agent.log", log.FileName);
            Assert.Equal(Encoding.UTF8.GetString(plain), Content(log));
            Assert.Contains("See the log.", message.TextBody);
        }

        [Fact]
        public void RawMessageKeepsItsHeadersAndGetsBodiesAndBinaryAttachment()
        {
            // All 256 byte values, so any byte changed on the way shows up in the comparison.
            byte[] binary = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            using (EmailMessageObject message = new EmailMessageObject("tenantM"))
            {
                // Headers and a body written as raw text: the subject must survive, and the body
                // becomes its own plain part beside TextBody and HTMLBody.
                message.Write("Subject: Raw report\r\nFrom: notify@test.local\r\n\r\nraw body", true);
                message.Flush();
                message.TextBody = "Plain text";
                message.HTMLBody = "<b>Html</b>";
                using (AttachmentObject attachment = message.AddAttachment("application/octet-stream", "data.bin"))
                {
                    attachment.Write(binary);
                    attachment.Flush();
                }

                message.Submit(Envelope());
            }

            MimeMessage sent = MailFolder.PickupMessage("tenantM");
            Assert.Equal("Raw report", sent.Subject);
            MimePart data = sent.Attachments.OfType<MimePart>().Single(a => a.FileName == "data.bin");
            // No transfer encoding was set on this attachment, yet it must go out as base64.
            Assert.Equal(ContentEncoding.Base64, data.ContentTransferEncoding);
            using (MemoryStream decoded = new MemoryStream())
            {
                data.Content.DecodeTo(decoded);
                Assert.Equal(binary, decoded.ToArray());
            }

            TextPart[] texts = sent.BodyParts.OfType<TextPart>().ToArray();
            // TrimEnd allows for a line ending added after the raw body.
            Assert.Contains(texts, t => t.IsPlain && t.Text.TrimEnd() == "raw body");
            Assert.Contains(texts, t => t.IsPlain && t.Text == "Plain text");
            Assert.Contains(texts, t => t.IsHtml && t.Text == "<b>Html</b>");
        }

        [Fact]
        public void TemplateUrlOutsideThePrefixIsRefused()
        {
            // The template exists, so the only cause for refusal is the URL's host, which lies
            // outside the prefix.
            MailFolder.Template("email/en/welcome2", "s", "t", "h");
            EmailCreatorException error = Assert.Throws<EmailCreatorException>(() => new TemplateEmailObject("http://elsewhere.test/email/en/welcome2", "tenantA"));
            Assert.Equal((int)EmailError.InvalidNotificationTemplateUrl, error.GetMessageEventLogID());
        }
    }
}
