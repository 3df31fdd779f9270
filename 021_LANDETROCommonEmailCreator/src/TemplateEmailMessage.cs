/*
 * Builds one MIME email from a template folder and writes it into a tenant's pickup folder. The
 * constructor resolves the template URL to a folder, loads subject.txt, text.txt and html.txt into
 * string builders, and creates an empty multipart/related message from the service's MIME context.
 * ResolveTemplates fills tag values into those builders. Submit then adds the plain-text and HTML
 * alternatives, inline images from img and files from Attachments, sets From and To, and saves
 * either an SMTP pickup file with envelope commands or a bare MIME dump. Body parts are added only
 * once; the bodyAdded flag lets later submits reuse them with another envelope.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using LANDETRO.MimeCOM;
using LANDETRO.Common.Utilities;
using IStream = System.Runtime.InteropServices.ComTypes.IStream;
using System.Collections.Generic;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;
using System.Globalization;
using System.Collections.Concurrent;
using LANDETRO.Common.Utilities.TemplateResolver;


namespace LANDETRO.Common.EmailCreator
{
    internal class TemplateEmailMessage
    {
        /// <summary>
        /// Chunk size, 64 KB, for copying image and attachment files into MIME part streams.
        /// </summary>
        private const int BUFFER_SIZE = 65536;
        /// <summary>
        /// Static and reloaded from settings by every constructor; each template URL must start
        /// with it.
        /// </summary>
        internal static string scUrlPrefix;

        /// <summary>
        /// The message built in the constructor; Submit, the file writers and the header indexer
        /// all work on it.
        /// </summary>
        internal IMimeMessage msg;
        /// <summary>
        /// Folder resolved from the template URL; subject, bodies, img and Attachments are all read
        /// relative to it.
        /// </summary>
        string templatePath;
        StringBuilder subject;
        StringBuilder plainTextBody;
        StringBuilder htmlTextBody;
        /// <summary>
        /// Set after the first submit that writes bodies, images and attachments, so later submits
        /// only change headers and destination.
        /// </summary>
        bool bodyAdded;
        private EmailCreatorService notificationServiceHost;

        static string LoggingCategory = "TemplateEmailMessage";

        /// <summary>
        /// Get returns the value of the first field the MIME entity holds for the header, or an
        /// empty string when that entry is null; set replaces the header value.
        /// </summary>
        internal string this[string header]
        {
            get
            {
                IHeaderField f = (msg as IMimeEntity).GetHeader(header)[0];
                if (f != null)
                {
                    return f.Value;
                }
                else
                {
                    return String.Empty;
                }
            }
            set
            {
                (msg as IMimeEntity).SetHeader(header, value);
            }
        }

        internal string tenantName { get; set; }

        /// <summary>
        /// Validates all three arguments before any file is read; the chained private constructor
        /// has already loaded scUrlPrefix, which the URL check below needs.
        /// </summary>
        internal TemplateEmailMessage(string templateUrl, EmailCreatorService host, string tenantName) : this()
        {
            if (string.IsNullOrEmpty(templateUrl))
            {
                throw new EmailCreatorException(EmailError.EmptyNotificationTemplateUrl, new ArgumentException("templateUrl cannot be empty!", "templateUrl"));
            }

            if (string.IsNullOrEmpty(tenantName))
            {
                throw new EmailCreatorException(EmailError.EmptyTenantId, new ArgumentException("tenantName cannot be empty!", "tenantName"));
            }

            if (host == null)
            {
                throw new EmailCreatorException(EmailError.EmailCreatorNotInitialized, new ArgumentNullException("host", "host cannot be null!"));
            }

            notificationServiceHost = host;
            this.tenantName = tenantName;

            //Resolve Template path
            if (templateUrl.StartsWith(scUrlPrefix, StringComparison.Ordinal))
            {
                // The resolver gets the product path and prefix so it can turn the URL into a
                // folder under the service's working directory.
                templatePath = TemplateNameResolver.ResolveTemplateName(templateUrl, notificationServiceHost.productPath, scUrlPrefix);
            }
            else
            {
                // Any URL without the prefix is logged and rejected before a MIME message is
                // created.
                Logger.Error("Invalid notification template url[{0}]", TemplateEmailMessage.LoggingCategory, templateUrl);
                throw new EmailCreatorException(EmailError.InvalidNotificationTemplateUrl,
                    new Exception(string.Format(CultureInfo.InvariantCulture, "Invalid template url [{0}]", templateUrl)));
            }

            // Missing template files give empty builders rather than errors, so a template may
            // supply only some of the three parts.
            subject = new StringBuilder();
            subject.Append(ResolveSubject(Path.Combine(templatePath, "subject.txt")));

            plainTextBody = new StringBuilder();
            plainTextBody.Append(ResolveBody(Path.Combine(templatePath, "text.txt")));

            htmlTextBody = new StringBuilder();
            htmlTextBody.Append(ResolveBody(Path.Combine(templatePath, "html.txt")));
        
            msg = MIMEFactory.CreateMimeMessage(notificationServiceHost.mimeContext);          
            msg.MimeFormatted = true;
          
            ((IMimeEntity)msg).SetHeader("Content-Type", "multipart/related");

            Logger.Info("Notification created", TemplateEmailMessage.LoggingCategory);
        }

        private TemplateEmailMessage()
        {
            scUrlPrefix = EmailCreatorSettings.TemplateUrlPrefix;
        }

        /// <summary>
        /// Returns the whole file, or an empty string when the path is blank or the file doesn't
        /// exist.
        /// </summary>
        private String ResolveBody(String path)
        {
            if (String.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
            {
                return String.Empty;
            }

            using (StreamReader reader = new StreamReader(path))
            {
                return reader.ReadToEnd();
            }

        }

        /// <summary>
        /// Replaces %PREPEND% only when the file starts with it, then strips leading spaces and
        /// dashes. E.g. with an empty prefix, "%PREPEND% - Alert" becomes " - Alert" and then
        /// "Alert". Replace swaps every occurrence, not only the leading one.
        /// </summary>
        private String ResolveSubject(String path)
        {
            if (String.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
            {
                return String.Empty;
            }

            string fileContent = string.Empty;
            using (StreamReader reader = new StreamReader(path))
            {
                fileContent = reader.ReadToEnd();
                if (fileContent.StartsWith("%PREPEND%", StringComparison.Ordinal))
                {
                    fileContent = fileContent.Replace("%PREPEND%", notificationServiceHost.GetSubjectPrependingString());
                }
            }
            return fileContent.TrimStart(' ', '-');
        }     

        /// <summary>
        /// Resolves tag values in place in the three builders, so a second call works on already
        /// resolved text; returns their current contents.
        /// </summary>
        internal ResolvedTemplateObject ResolveTemplates(Dictionary<string, string> dicTagValues)
        {
            if (subject != null)
            {
                TemplateValuesResolver.ResolveTemplateValues(subject, dicTagValues);
            }
            if (plainTextBody != null)
            {
                TemplateValuesResolver.ResolveTemplateValues(plainTextBody, dicTagValues);
            }
            if (htmlTextBody != null)
            {
                TemplateValuesResolver.ResolveTemplateValues(htmlTextBody, dicTagValues);
            }
            return new ResolvedTemplateObject
            {
                Subject = subject == null ? string.Empty : subject.ToString(),
                HtmlBody = htmlTextBody == null ? string.Empty : htmlTextBody.ToString(),
                PlainTextBody = plainTextBody == null ? string.Empty : plainTextBody.ToString()
            };
        }

        /// <summary>
        /// Gives the same kind of result as the dictionary overload, but each builder is replaced
        /// by a new one built from the XML-resolved string.
        /// </summary>
        internal ResolvedTemplateObject ResolveTemplates(System.Xml.XmlDocument xmlData)
        {

            if (subject != null)
            {
                subject = new StringBuilder(TemplateValuesResolver.ResolveTemplateValues(xmlData, subject.ToString()));
            }
            if (plainTextBody != null)
            {
                plainTextBody = new StringBuilder(TemplateValuesResolver.ResolveTemplateValues(xmlData, plainTextBody.ToString()));
            }
            if (htmlTextBody != null)
            {
                htmlTextBody = new StringBuilder(TemplateValuesResolver.ResolveTemplateValues(xmlData, htmlTextBody.ToString()));
            }

            return new ResolvedTemplateObject
            {
                Subject = subject == null ? string.Empty : subject.ToString(),
                HtmlBody = htmlTextBody == null ? string.Empty : htmlTextBody.ToString(),
                PlainTextBody = plainTextBody == null ? string.Empty : plainTextBody.ToString()
            };
        }

        /// <summary>
        /// Writes an SMTP pickup file: MAIL FROM, one RCPT TO per recipient, DATA, the saved MIME
        /// message, then a blank line and a lone dot that ends the data section.
        /// </summary>
        internal void WriteNotificationToFile(EmailMessageEnvelope envelope, String path)
        {
            //smtpsend doesnt care about the content. all the required info is set in the envelope object
            using (StreamWriter Writer = new StreamWriter(path))
            {
                string sendersEmail = envelope.Sender.Trim('<', '>');
                if (string.IsNullOrWhiteSpace(sendersEmail))
                {
                    try
                    {
                        sendersEmail = "no-reply@" + System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain().Name;
                    }
                    catch (Exception ex)
                    {
                        sendersEmail = "no-reply@domain.com";
                        Logger.Warn("Failed to get domain name for dummy 'From' email address. Use '{0}' instead. Details: [{1}]", TemplateEmailMessage.LoggingCategory, sendersEmail, ex.Message);
                    }
                }

                Writer.WriteLine("MAIL FROM: <{0}>", sendersEmail);
                foreach (var itRecipient in envelope.Recipients)
                {
                    Logger.Info("Submit: recipient[{0}]", TemplateEmailMessage.LoggingCategory, itRecipient);
                    Writer.WriteLine("RCPT TO: <{0}>", itRecipient.Trim('<', '>'));
                }
                Writer.WriteLine("DATA");

                //we expect mime message in raw and unformatted state so we will just save it as it is
                Writer.Flush();

                //copy to bufferwriter inner stream
                using (LANDETRO.Common.Utilities.ManagedIStream comStream = new LANDETRO.Common.Utilities.ManagedIStream(Writer.BaseStream))
                {
                    // Save writes straight into the file stream under the writer, bypassing its
                    // buffer; that is why the writer is flushed just before and just after,
                    // keeping the command lines in order around the MIME bytes.
                    msg.Save(comStream, true);
                }

                Writer.Flush();
                Writer.WriteLine();
                Writer.WriteLine(".");

                Writer.Flush();
            }
        }

        /// <summary>
        /// Picks the subfolder of basePath with the latest creation time, creating basePath and a
        /// first GUID-named subfolder when needed, and starts a new GUID-named sibling once the
        /// chosen folder holds MaxFileCount files. E.g. with MaxFileCount 1000 and the newest
        /// folder holding 1000 files, a fresh empty folder is created and returned.
        /// </summary>
        private string GetFilePath(string basePath, string pTenantName)
        {

            if (!System.IO.Directory.Exists(basePath))
            {
                System.IO.Directory.CreateDirectory(basePath);
            }

            // Starting from DateTime.MinValue lets the first folder examined replace it; on equal
            // creation times the earlier folder in the list is kept.
            DateTime max = DateTime.MinValue;
            var directories = System.IO.Directory.GetDirectories(basePath);
            if (directories.Length > 0)
            {
                foreach (var d in directories)
                {
                    var tmp = System.IO.Directory.GetCreationTime(d);
                    if (tmp > max)
                    {
                        max = tmp;
                        basePath = d;
                    }
                }
            }
            else //no folders yet
            {
                basePath = Path.Combine(basePath, Guid.NewGuid().ToString());
                System.IO.Directory.CreateDirectory(basePath);
            }

            var fileNames = System.IO.Directory.GetFiles(basePath).Length;
            if (fileNames >= EmailCreatorSettings.MaxFileCount)
            {
                //create new folder and return
                basePath = System.IO.Directory.GetParent(basePath).FullName;

                basePath = Path.Combine(basePath, Guid.NewGuid().ToString());
                System.IO.Directory.CreateDirectory(basePath);
            }

            return basePath;
        }

        /// <summary>
        /// Defaults to writing an SMTP pickup file.
        /// </summary>
        internal void Submit(EmailMessageEnvelope envelope)
        {
            Submit(envelope, true);
        }

        internal void Submit(EmailMessageEnvelope envelope, bool submitViaSmtp)
        {
            Logger.Info("Submit: >> {0}", TemplateEmailMessage.LoggingCategory, submitViaSmtp.ToString());

            //find multipart/related section
            BodyExtractor bE = new BodyExtractor(msg);
            // Bodies and images hang under the multipart/related part the constructor set as the
            // message type.
            IMimeEntity related = bE.FindPart("multipart/related");

            // The bodies, images and static attachments go into the message with its first submit;
            // a later submit sends the same message to its own envelope.
            IMimeEntity aRoot = bodyAdded ? null : related.AddBodyPart("multipart/alternative");
            IMimeEntity global = (msg as IMimeEntity);

            // Starts true when bodies were added earlier, so a re-submit goes ahead even if the
            // builders were null.
            bool hasValidNotification = bodyAdded;

            if (subject != null)
            {
                // The subject is set on every call, so a re-submit picks up any change made to the
                // builder since; setting it alone counts the notification as sendable.
                global.SetHeader("Subject", subject.ToString());
                Logger.Info("Submit: subject[{0}]", TemplateEmailMessage.LoggingCategory, subject.ToString());
                hasValidNotification = true;
            }

            if (plainTextBody != null && !bodyAdded)
            {
                // Each alternative is written as UTF-8 bytes into the part's COM stream and
                // committed, and the stream's COM reference is released right away instead of
                // waiting for finalization.
                IMimeEntity rawMsg = aRoot.AddBodyPart("text/plain; charset=\"utf-8\"");
                rawMsg.SetHeader("Content-Transfer-Encoding", "quoted-printable");
                IStream stTextStrm = (IStream)rawMsg.GetData();
                byte[] textArrBy = Encoding.UTF8.GetBytes(plainTextBody.ToString());
                stTextStrm.Write(textArrBy, textArrBy.Length, IntPtr.Zero);
                stTextStrm.Commit(0);
                if (Marshal.IsComObject(stTextStrm)) Marshal.ReleaseComObject(stTextStrm);
                hasValidNotification = true;
            }

            if (htmlTextBody != null && !bodyAdded)
            {
                // HTML is added after plain text; in multipart/alternative the later part is the
                // one mail clients prefer.
                IMimeEntity rawMsg = aRoot.AddBodyPart("text/html; charset=\"utf-8\"");
                rawMsg.SetHeader("Content-Transfer-Encoding", "quoted-printable");
                IStream stTextStrm = (IStream)rawMsg.GetData();
                byte[] htmlArrBy = Encoding.UTF8.GetBytes(htmlTextBody.ToString());
                stTextStrm.Write(htmlArrBy, htmlArrBy.Length, IntPtr.Zero);
                stTextStrm.Commit(0);
                if (Marshal.IsComObject(stTextStrm)) Marshal.ReleaseComObject(stTextStrm);
                hasValidNotification = true;
            }

            if (hasValidNotification)
            {
                if (!bodyAdded)
                {
                    Logger.Info("Submit: adding images...", LoggingCategory);
                    // Images go under the related part so cid: references in the HTML resolve;
                    // static files are attached to the message itself.
                    AppendImgs(related);

                    Logger.Info("Submit: adding static attachments...", LoggingCategory);
                    AppendAttachments(msg);
                    bodyAdded = true;
                }

                Logger.Info("Submit: sender[{0}]", LoggingCategory, envelope.Sender);
                global.SetHeader("From", envelope.Sender);

                string allRecipients = string.Join(";", envelope.Recipients);
                global.SetHeader("To", allRecipients);

                if (submitViaSmtp)
                {
                    // The file name is the skip prefix, a new GUID and .eml, placed in the
                    // subfolder GetFilePath picks under the tenant's pickup path.
                    WriteNotificationToFile(envelope, Path.Combine(GetFilePath(notificationServiceHost.GetPickupPath(tenantName), tenantName), EmailCreatorService._sSkipMe + Guid.NewGuid().ToString() + ".eml"));
                }
                else
                {
                    // This mode saves only the MIME message, with no envelope commands, straight
                    // into the tenant's pickup folder under a GUID .raw name.
                    using (StreamWriter writer = new StreamWriter(Path.Combine(notificationServiceHost.GetPickupPath(tenantName), Guid.NewGuid().ToString() + ".raw")))
                    {
                        //copy to bufferwriter inner stream
                        using (LANDETRO.Common.Utilities.ManagedIStream comStream = new LANDETRO.Common.Utilities.ManagedIStream(writer.BaseStream))
                        {
                            msg.Save(comStream, true);
                        }
                        writer.Flush();
                    }
                }
            }
            else
            {
                Logger.Info("Notification template is empty, nothing to send", LoggingCategory);
            }

            Logger.Info("Notification::Submit: <<", LoggingCategory);
        }

        /// <summary>
        /// Scans the HTML for tags with a src attribute, strips a leading cid:, and embeds each
        /// file found under the template's img folder once as an image part whose Content-ID is
        /// that name. E.g. &lt;img src="cid:logo.png"&gt; adds logo.png as image/png with
        /// Content-ID logo.png. Names with no file are skipped, and a failure on one image is
        /// logged while the scan continues.
        /// </summary>
        void AppendImgs(IMimeEntity related)
        {
            try
            {
                String path = Path.Combine(templatePath, "img");

                if (!Directory.Exists(path))
                {
                    return;
                }

                Hashtable hRegistered = new Hashtable();

                // The lazy .*? stops at the first closing quote so only the src value is captured;
                // the pattern needs a space before src and double quotes around its value.
                Regex regex = new Regex("<[^>]* src=\"(.*?)\"[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                Match m = regex.Match(htmlTextBody.ToString());

                while (m.Success)
                {

                    string imgPath = m.Groups[1].Value;

                    if (imgPath.StartsWith("cid:", StringComparison.Ordinal))
                    {
                        imgPath = imgPath.Substring(4);
                    }

                    string absPath = Path.Combine(path, imgPath);

                    // The Hashtable is keyed on the name after the cid: strip, so a file
                    // referenced twice is embedded once.
                    if (File.Exists(absPath) && hRegistered[imgPath] == null)
                    {
                        IStream imgStream = null;
                        try
                        {
                            // The extension becomes the subtype, e.g. photo.JPG gives image/JPG; a
                            // name without an extension gives "image/".
                            String imgExt = Path.GetExtension(imgPath);

                            if (imgExt.StartsWith(".", StringComparison.Ordinal))
                            {
                                imgExt = imgExt.Substring(1);
                            }

                            IMimeEntity img = related.AddBodyPart("image/" + imgExt);

                            img.SetHeader("Content-ID", imgPath);
                            img.SetHeader("Content-Transfer-Encoding", "base64");

                            imgStream = (IStream)img.GetData();

                            byte[] fileBuffer = new byte[BUFFER_SIZE];

                            // Not using Managed IStream here because this is faster
                            using (FileStream fStream = new FileStream(absPath, FileMode.Open, FileAccess.Read))
                            {
                                while (true)
                                {
                                    int readBytes = fStream.Read(fileBuffer, 0, BUFFER_SIZE);

                                    if (readBytes == 0)
                                    {
                                        break;
                                    }

                                    imgStream.Write(fileBuffer, readBytes, IntPtr.Zero);
                                }

                                imgStream.Commit(0);
                            }

                            // Recorded only after a full copy, so an image that failed is tried
                            // again at its next reference.
                            hRegistered[imgPath] = true; // dont add images twice
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("AppendImg: failed to add image[{0}], err[{1}]", LoggingCategory, absPath, ex.ToString());
                        }
                        finally
                        {
                            if (imgStream != null)
                            {
                                if (System.Runtime.InteropServices.Marshal.IsComObject(imgStream)) System.Runtime.InteropServices.Marshal.ReleaseComObject(imgStream);
                            }
                        }
                    }

                    m = m.NextMatch();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("AppendImg: failed to enumerate images[{0}]", LoggingCategory, ex.ToString());
            }
        }

        /// <summary>
        /// Adds every file directly inside the template's Attachments folder as an
        /// application/octet-stream attachment whose name, Content-ID and Content-Location are its
        /// file name, copied in 64 KB chunks. Subfolders are not read, and a failure on one file is
        /// logged while the rest are still added.
        /// </summary>
        void AppendAttachments(IMimeMessage message)
        {
            try
            {
                string attachmentPath = Path.Combine(templatePath, "Attachments");
                if (!Directory.Exists(attachmentPath))
                    return ; //not exist


                DirectoryInfo di = new DirectoryInfo(attachmentPath);
                var files = di.GetFiles();
                foreach (var file in files)
                {
                    IStream attStream = null;
                    try
                    {                     
                        IMimeEntity attach = message.AddAttachment("application/octet-stream", file.Name, false);
                        attach.SetHeader("Content-ID", file.Name);
                        attach.SetHeader("Content-Location", file.Name);
                        attach.SetHeader("Content-Transfer-Encoding", "base64");

                        attStream = (IStream)attach.GetData();

                        byte[] fileBuffer = new byte[BUFFER_SIZE];

                        // Not using Managed IStream here because this is faster
                        using (FileStream fStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
                        {
                            while (true)
                            {
                                int readBytes = fStream.Read(fileBuffer, 0, BUFFER_SIZE);

                                if (readBytes == 0)
                                {
                                    break;
                                }

                                attStream.Write(fileBuffer, readBytes, IntPtr.Zero);
                            }

                            attStream.Commit(0);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("AppendAttachments: failed to add attachment[{0}], err[{1}]", LoggingCategory, file.FullName, ex.ToString());
                    }
                    finally
                    {
                        if (attStream != null)
                        {
                            // Releases the COM stream even when the copy stopped partway.
                            if (System.Runtime.InteropServices.Marshal.IsComObject(attStream)) System.Runtime.InteropServices.Marshal.ReleaseComObject(attStream);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("AppendAttachments: failed to enumerate static attachments[{0}]", LoggingCategory, ex.ToString());
            }
        }
    }
}
