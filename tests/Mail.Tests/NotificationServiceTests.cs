namespace Mail.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using LANDETRO.Common.EmailCreator;
    using LANDETRO.SEP.Core.ConfigurationService.Base;
    using LANDETRO.SEP.Core.NotificationServices;
    using LANDETRO.SEP.Core.NotificationServices.Base;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Core;
    using MimeKit;
    using Xunit;
    using Settings = LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings;

    [Collection("NotificationServices")]
    public class NotificationServiceTests
    {
        private readonly NotificationServices services;

        public NotificationServiceTests(NotificationServices services)
        {
            this.services = services;
        }

        /// <summary>
        /// An antivirus notification on the manager's group is given to the manager, its text is made
        /// from the event template, and it is stored, counted, marked read and deleted for that owner.
        /// </summary>
        [Fact]
        public void NotificationIsCreatedListedMarkedReadAndDeleted()
        {
            string device = "pc-" + Guid.NewGuid().ToString("N");
            string owner = services.AntivirusManager;
            string tenant = NotificationServices.Tenant;

            // The event templates are read from the working folder, where the host keeps them.
            string folder = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            try
            {
                CreateListMarkReadAndDelete(owner, tenant, device);
            }
            finally
            {
                Directory.SetCurrentDirectory(folder);
            }
        }

        private void CreateListMarkReadAndDelete(string owner, string tenant, string device)
        {
            var unread = new NotificationFilter { ReadStatusFilter = new ReadStatusFilter { Status = NotificationReadStatus.Unread } };
            // The service is called in this process: its Init and UnInit start and stop the process's
            // one e-mail creator, which the mail tests use too.
            INotificationService service = new NotificationService();
            {
                int unreadBefore = service.GetNotificationCount(tenant, unread, owner);
                service.CreateNotification(new NotificationData(NotificationCategory.Critical, NotificationSource.AntiVirus,
                    new Dictionary<string, string>(), NotificationDetail.QuarantineItemFound, services.AntivirusGroup, device), tenant);

                // The owner's list is read from the store service in this process: its answer does not
                // cross WCF under Mono (see the report on the store's notification data contracts).
                NotificationDetails created = Listed(owner, tenant).Single(n => n.Notification.DeviceName == device);
                Assert.Equal("Quarantine Item Found.", created.Text.Trim());
                Assert.Equal(unreadBefore + 1, service.GetNotificationCount(tenant, unread, owner));

                service.SetReadStatus(created.Notification.Guid, true, owner, tenant);
                Assert.Equal(unreadBefore, service.GetNotificationCount(tenant, unread, owner));

                service.MarkAsDeleted(created.Notification.Guid, owner, tenant);
                Assert.DoesNotContain(Listed(owner, tenant), n => n.Notification.Guid == created.Notification.Guid);
            }
        }

        /// <summary>
        /// A malware notification on a group whose saved antivirus policy sends alerts to its own
        /// recipients is mailed to them, built from the reason's e-mail template with the
        /// notification's attachment, through the SMTP server the tenant's settings name.
        /// </summary>
        [Fact]
        public void MalwareNotificationIsMailedToThePolicyRecipientsWithItsAttachment()
        {
            string device = "pc-" + Guid.NewGuid().ToString("N");
            string log = Path.Combine(MailFolder.Root, "scan.log");
            File.WriteAllText(log, "Trojan found in C:\\temp\\a.exe\r\n");
            int before = services.MailServer.WaitForMessages(0, TimeSpan.Zero).Count;

            List<string> received = InMailFolder(NotificationDetail.EPMalwareDetected, () =>
            {
                new NotificationService().CreateNotification(new NotificationData(NotificationCategory.Critical, NotificationSource.AntiVirus,
                    new Dictionary<string, string>(), NotificationDetail.EPMalwareDetected, services.MailGroup, device,
                    new[] { new AttachmentInfo("text/plain", log, false) }), NotificationServices.Tenant);
                return services.MailServer.WaitForMessages(before + 1, TimeSpan.FromSeconds(30));
            });

            MimeMessage message = MailFolder.Parse(Assert.Single(received.Skip(before)));
            Assert.Equal("Notification: EP Malware Detected", message.Subject);
            Assert.Equal("security@test.local", ((MailboxAddress)message.To.Single()).Address);
            Assert.Contains("EP Malware Detected.", message.TextBody);
            MimePart attachment = message.Attachments.OfType<MimePart>().Single();
            Assert.Equal("scan.log", attachment.FileName);
            using (var content = new MemoryStream())
            {
                attachment.Content.DecodeTo(content);
                Assert.Equal(File.ReadAllText(log), System.Text.Encoding.UTF8.GetString(content.ToArray()));
            }

            Assert.Contains(Listed(services.MailManager, NotificationServices.Tenant), n => n.Notification.DeviceName == device);
        }

        /// <summary>
        /// A notification for a policy with two recipients reaches each of them with the
        /// notification's body and attachment once.
        /// </summary>
        [Fact]
        public void EachPolicyRecipientGetsTheBodyAndAttachmentOnce()
        {
            string device = "pc-" + Guid.NewGuid().ToString("N");
            string log = Path.Combine(MailFolder.Root, "scan.log");
            File.WriteAllText(log, "Trojan found\r\n");
            int before = services.MailServer.WaitForMessages(0, TimeSpan.Zero).Count;

            List<string> received = InMailFolder(NotificationDetail.EPMalwareDetected, () =>
            {
                new NotificationService().CreateNotification(new NotificationData(NotificationCategory.Critical, NotificationSource.AntiVirus,
                    new Dictionary<string, string>(), NotificationDetail.EPMalwareDetected, services.TeamGroup, device,
                    new[] { new AttachmentInfo("text/plain", log, false) }), NotificationServices.Tenant);
                return services.MailServer.WaitForMessages(before + 2, TimeSpan.FromSeconds(30));
            });

            Assert.Equal(2, received.Count - before);
            Assert.All(received.Skip(before), mail =>
            {
                MimeMessage message = MailFolder.Parse(mail);
                Assert.Equal("scan.log", message.Attachments.OfType<MimePart>().Single().FileName);
                Assert.Single(message.BodyParts.OfType<TextPart>(), part => part.IsHtml);
            });
        }

        /// <summary>
        /// A notification on a group owned by a directory group, whose policy mails the owners, reaches
        /// the SMTP server at the directory address of the member who is a notification administrator.
        /// </summary>
        [Fact]
        public void NotificationOnAGroupOwnedByADirectoryGroupIsMailedToItsNotificationAdministrator()
        {
            string device = "pc-" + Guid.NewGuid().ToString("N");
            int before = services.MailServer.WaitForMessages(0, TimeSpan.Zero).Count;

            List<string> received = InMailFolder(NotificationDetail.EPMalwareDetected, () =>
            {
                new NotificationService().CreateNotification(new NotificationData(NotificationCategory.Critical, NotificationSource.AntiVirus,
                    new Dictionary<string, string>(), NotificationDetail.EPMalwareDetected, services.StaffGroup, device), NotificationServices.Tenant);
                return services.MailServer.WaitForMessages(before + 1, TimeSpan.FromSeconds(30));
            });

            MimeMessage message = MailFolder.Parse(Assert.Single(received.Skip(before)));
            Assert.Equal("jdoe@sep.test", ((MailboxAddress)message.To.Single()).Address);
            Assert.Contains("EP Malware Detected.", message.TextBody);
        }

        /// <summary>
        /// A notification on a group with no antivirus policy is mailed to the owners who are
        /// notification administrators.
        /// </summary>
        [Fact]
        public void NotificationOnAGroupWithoutAnAntivirusPolicyIsMailedToItsNotificationAdministrator()
        {
            string device = "pc-" + Guid.NewGuid().ToString("N");
            int before = services.MailServer.WaitForMessages(0, TimeSpan.Zero).Count;

            List<string> received = InMailFolder(NotificationDetail.EPMalwareDetected, () =>
            {
                new NotificationService().CreateNotification(new NotificationData(NotificationCategory.Critical, NotificationSource.AntiVirus,
                    new Dictionary<string, string>(), NotificationDetail.EPMalwareDetected, services.UnprotectedGroup, device), NotificationServices.Tenant);
                return services.MailServer.WaitForMessages(before + 1, TimeSpan.FromSeconds(30));
            });

            MimeMessage message = MailFolder.Parse(Assert.Single(received.Skip(before)));
            Assert.Equal("jdoe@sep.test", ((MailboxAddress)message.To.Single()).Address);
        }

        /// <summary>
        /// A mail notification on a group with no antivirus relation at all is created for its owner;
        /// it goes to the owners who are notification administrators, here none.
        /// </summary>
        [Fact]
        public void MailNotificationOnAGroupWithoutPoliciesIsCreatedForItsOwner()
        {
            string device = "pc-" + Guid.NewGuid().ToString("N");

            InMailFolder(NotificationDetail.EPMalwareDetected, () =>
            {
                new NotificationService().CreateNotification(new NotificationData(NotificationCategory.Critical, NotificationSource.AntiVirus,
                    new Dictionary<string, string>(), NotificationDetail.EPMalwareDetected, services.AntivirusGroup, device), NotificationServices.Tenant);
                return true;
            });

            Assert.Contains(Listed(services.AntivirusManager, NotificationServices.Tenant), n => n.Notification.DeviceName == device);
        }

        /// <summary>
        /// The group's antivirus policy decides whether its owners want mail: with its alerts off,
        /// the notification is stored for them and nothing is sent.
        /// </summary>
        [Fact]
        public void NotificationOnAGroupWithAlertsOffIsStoredButNotMailed()
        {
            string device = "pc-" + Guid.NewGuid().ToString("N");
            int before = services.MailServer.WaitForMessages(0, TimeSpan.Zero).Count;

            List<string> received = InMailFolder(NotificationDetail.EPMalwareDetected, () =>
            {
                new NotificationService().CreateNotification(new NotificationData(NotificationCategory.Critical, NotificationSource.AntiVirus,
                    new Dictionary<string, string>(), NotificationDetail.EPMalwareDetected, services.SilentGroup, device), NotificationServices.Tenant);
                return services.MailServer.WaitForMessages(before + 1, TimeSpan.FromSeconds(3));
            });

            Assert.Equal(before, received.Count);
            Assert.Contains(Listed(services.MailManager, NotificationServices.Tenant), n => n.Notification.DeviceName == device);
        }

        /// <summary>
        /// Runs the call in the folder where the host keeps the templates, and where the e-mail
        /// creator and the queue sender keep their pickup folders, with the reason's templates there.
        /// </summary>
        private static T InMailFolder<T>(NotificationDetail reason, Func<T> call)
        {
            string root = MailFolder.Root;
            foreach (string templates in new[] { "email", "events" })
            {
                string from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, templates, "en", reason.ToString().ToLower());
                string to = Path.Combine(root, templates, "en", reason.ToString().ToLower());
                Directory.CreateDirectory(to);
                foreach (string file in Directory.GetFiles(from))
                {
                    File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
                }
            }

            string folder = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(root);
            try
            {
                return call();
            }
            finally
            {
                Directory.SetCurrentDirectory(folder);
            }
        }

        private static List<NotificationDetails> Listed(string owner, string tenant)
        {
            return new NotificationStore().GetNotifications(1, 50, NotificationSortStrategy.NewestFirst, new NotificationFilter(), owner, tenant);
        }

        /// <summary>
        /// Owners are the users holding the permission the notification's reason asks for on its device
        /// group: the antivirus manager for antivirus notifications on that group, nobody for another
        /// group or for a reason that asks for no permission.
        /// </summary>
        [Fact]
        public void OwnersAreTheHoldersOfThePermissionTheReasonAsksForOnTheGroup()
        {
            Assert.Equal(new[] { services.AntivirusManager }, Owners(NotificationSource.AntiVirus, NotificationDetail.BlockedObject, services.AntivirusGroup));
            Assert.Equal(new[] { services.AntivirusManager }, Owners(NotificationSource.PatchManagement, NotificationDetail.OsPatch, services.AntivirusGroup));
            Assert.Empty(Owners(NotificationSource.AntiVirus, NotificationDetail.BlockedObject, Guid.NewGuid().ToString()));
            Assert.Empty(Owners(NotificationSource.Platform, NotificationDetail.DiscoverDevicesFailed, services.AntivirusGroup));
        }

        [Fact]
        public void OwnerResolutionRefusesAMissingTenantAndReportsAnUnknownOne()
        {
            var notification = new Notification { Source = NotificationSource.AntiVirus, DeviceGroupGuid = services.AntivirusGroup };

            var missing = Assert.Throws<SEPNotificationServiceException>(() => NotificationOwnerResolver.Instance.ResolveNotificationOwners(notification, ""));
            Assert.Equal((int)NotificationServiceErrorType.MissingTenantId, missing.GetMessageEventLogID());

            var unknown = Assert.Throws<SEPNotificationServiceException>(() => NotificationOwnerResolver.Instance.ResolveNotificationOwners(notification, "NoSuchTenant"));
            Assert.Equal((int)NotificationServiceErrorType.InvalidNotificationOwner, unknown.GetMessageEventLogID());
        }

        /// <summary>
        /// Every owner's language becomes Unknown, whatever it was, so the templates are read in English.
        /// </summary>
        [Fact]
        public void EveryOwnerGetsTheUnknownLanguage()
        {
            var notification = new Notification();
            notification.Owners.Add(new NotificationDetails { OwnerGuid = "a", Language = NotificationLanguage.German });
            notification.Owners.Add(new NotificationDetails { OwnerGuid = "b", Language = NotificationLanguage.English });

            NotificationLanguageResolver.Instance.ResolveOwnerLanguage(notification);

            Assert.All(notification.Owners, owner => Assert.Equal(NotificationLanguage.Unknown, owner.Language));
            var error = Assert.Throws<SEPNotificationServiceException>(() => NotificationLanguageResolver.Instance.ResolveOwnerLanguage(null));
            Assert.Equal((int)NotificationServiceErrorType.InvalidNotification, error.GetMessageEventLogID());
        }

        [Theory]
        [InlineData(NotificationSource.DataProcessing, NotificationCategory.Alert, NotificationDetail.OsUpdate, NotificationType.Email)]
        [InlineData(NotificationSource.DataProcessing, NotificationCategory.Event, NotificationDetail.OsUpdate, NotificationType.EventLog)]
        [InlineData(NotificationSource.Director, NotificationCategory.Alert, NotificationDetail.NotUpdatedForYear, NotificationType.Email)]
        [InlineData(NotificationSource.Director, NotificationCategory.Event, NotificationDetail.NotUpdatedForOneMonth, NotificationType.EventLog)]
        [InlineData(NotificationSource.Director, NotificationCategory.Event, NotificationDetail.NotUpdatedForOneWeek, NotificationType.Email)]
        [InlineData(NotificationSource.Director, NotificationCategory.Catalog, NotificationDetail.ReportShared, NotificationType.Email)]
        [InlineData(NotificationSource.Director, NotificationCategory.Warning, NotificationDetail.LicensingOverage, NotificationType.EventLog)]
        [InlineData(NotificationSource.Agent, NotificationCategory.Information, NotificationDetail.AgentInstalled, NotificationType.Email)]
        [InlineData(NotificationSource.AntiVirus, NotificationCategory.Information, NotificationDetail.EPMalwareDetected, NotificationType.Email)]
        [InlineData(NotificationSource.AntiVirus, NotificationCategory.Critical, NotificationDetail.QuarantineItemFound, NotificationType.EventLog)]
        [InlineData(NotificationSource.PatchManagement, NotificationCategory.Alert, NotificationDetail.OsUpdate, NotificationType.EventLog)]
        public void TypeFollowsSourceCategoryAndReason(NotificationSource source, NotificationCategory category, NotificationDetail reason, NotificationType expected)
        {
            var notification = new Notification { Source = source, Category = category, Reason = reason };

            NotificationTypeResolver.Instance.ResolveNotificationType(notification);

            Assert.Equal(expected, notification.Type);
        }

        [Fact]
        public void TestEmailIsSentToTheGivenServer()
        {
            using (SmtpListener listener = new SmtpListener())
            {
                TestEmailResult result = new NotificationService().SubmitTestEmail("from@test.local", "to@test.local", "127.0.0.1", listener.Port, false, false, "", "");

                Assert.Equal(EmailSubmissionResult.Success, result.Result);
                Assert.Null(result.Error);
                MimeMessage message = MailFolder.Parse(Assert.Single(listener.WaitForMessages(1, TimeSpan.FromSeconds(5))));
                Assert.Equal("Test", message.Subject);
                Assert.Equal("to@test.local", ((MailboxAddress)message.To.Single()).Address);
                Assert.Contains("your SMTP configuration is correct", message.TextBody);
            }
        }

        /// <summary>
        /// A settings change for a tenant that has not mailed yet records the tenant's pickup folder;
        /// its SMTP sender, made with its first mail, reads the changed settings then.
        /// </summary>
        [Fact]
        public void SettingsChangeForATenantWithoutASenderRecordsItsPickupFolder()
        {
            var changes = new ConfigurationServiceEventArgs<Settings>();
            changes.Changes.Modified.Add(new Settings { SmtpServerAddress = "127.0.0.1" });

            NotificationService.UpdateSMTPSettings("NotMailedYet", changes);

            Assert.Equal(Path.Combine("PickUpDirectory", "NotMailedYet"), EmailCreatorService.Instance().TenantPathInfo["NotMailedYet"]);
        }

        [Fact]
        public void TestEmailReportsARefusedConnectionAsItsErrorResult()
        {
            TestEmailResult result = new NotificationService().SubmitTestEmail("from@test.local", "to@test.local", "127.0.0.1", SmtpListener.UnusedPort(), false, false, "", "");

            Assert.Equal(EmailSubmissionResult.Fail, result.Result);
            Assert.Equal((int)NotificationServiceErrorType.ConnectFailed, result.Error.GetMessageEventLogID());
        }

        private static string[] Owners(NotificationSource source, NotificationDetail reason, string group)
        {
            var notification = new Notification { Source = source, Reason = reason, DeviceGroupGuid = group };
            NotificationOwnerResolver.Instance.ResolveNotificationOwners(notification, NotificationServices.Tenant);
            return notification.Owners.Select(owner => owner.OwnerGuid).ToArray();
        }
    }
}
