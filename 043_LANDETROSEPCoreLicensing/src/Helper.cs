using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Client;
using CsDeviceType = LANDETRO.SEP.Core.ConfigurationService.Base.DeviceType;

// ReSharper disable CheckNamespace
namespace LANDETRO.SEP.Core.Licensing
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// What the licensing service asks of the other services: the tenants and the deployment mode
    /// (provisioning), the notifications it raises (notification service), the device types
    /// (configuration service), and the licence notices and timings.
    /// </summary>
    internal static class Helper
    {
        static readonly Random random = new Random();

        /// <summary>
        /// A placeholder for a newly registered service until the server's licence arrives. It is
        /// not a licence: its billing state is Undefined, so it is never valid.
        /// </summary>
        internal static ServiceDetails CreateDummyLicense(ServiceCode serviceCode)
        {
            return new ServiceDetails
            {
                Code = serviceCode,
                License = new LicInfo(true, false, false, false, BillingStatus.Undefined, 0, DateTime.Now, null, null, null)
            };
        }

        internal static Dictionary<string, string> GetCommonTemplateData(ServiceCode serviceCode)
        {
            return new Dictionary<string, string> { { "[SERVICE]", serviceCode.ToString() } };
        }

        /// <summary>
        /// Raises a notification for the tenant. A failure is logged, never thrown.
        /// </summary>
        internal static void SendNotification(NotificationCategory category, Dictionary<string, string> templateData,
            NotificationDetail detail, string tenantName)
        {
            try
            {
                using (var client = new SEPClient<INotificationService, SEPFormsInspector>(Authentication.Machine))
                {
                    client.Client.CreateNotification(new NotificationData(category, NotificationSource.Platform, templateData, detail), tenantName);
                }
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to send [{0}] notification to tenant '{1}'. {2}", Config.TraceCategory, detail, tenantName, ex.Message);
            }
        }

        internal static IEnumerable<string> GetTenantNames()
        {
            using (var client = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.Machine))
            {
                return client.Client.GetTenantNames().ToList();
            }
        }

        internal static string GetMasterTenant()
        {
            using (var client = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.Machine))
            {
                return client.Client.GetMasterTenantName();
            }
        }

        internal static void SwitchToMspEnvironment()
        {
            using (var client = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.Machine))
            {
                client.Client.SwitchToMspEnvironment();
            }
        }

        /// <summary>
        /// The host type of each named device of the tenant, as the configuration service knows
        /// it: domain controllers and servers are servers; a device it does not know is Unknown.
        /// </summary>
        internal static List<DeviceType> GetDeviceTypes(List<string> deviceFriendlyNames, string tenantName)
        {
            using (var cs = new CsClient(tenantName, true))
            {
                var devices = cs.GetDevices(tenantName);
                return deviceFriendlyNames.Select(name =>
                {
                    var device = devices.FindDeviceByName(name);
                    if (device == null)
                        return DeviceType.Unknown;
                    switch (device.DeviceType)
                    {
                        case CsDeviceType.DC:
                        case CsDeviceType.Server:
                            return DeviceType.WindowsServer;
                        case CsDeviceType.Workstation:
                            return DeviceType.WindowsWorkstation;
                        default:
                            return DeviceType.Unknown;
                    }
                }).ToList();
            }
        }

        /// <summary>
        /// Seconds until the next licence pass: a random time between LicenseProcessMinSeconds
        /// (default one hour) and LicenseProcessMaxSeconds (default two hours).
        /// </summary>
        internal static int GetRandomTimeInSeconds()
        {
            int min = Setting("LicenseProcessMinSeconds", 3600);
            int max = Math.Max(min, Setting("LicenseProcessMaxSeconds", 7200));
            lock (random)
            {
                return random.Next(min, max + 1);
            }
        }

        /// <summary>
        /// Sends the notices a licence calls for that were not sent yet: while evaluating, a
        /// reminder every <see cref="TenantSettings.EvaluationProcessDays"/> and one when it
        /// expires; for a subscription, one 60, 30 and 5 days before its end, one when it expires
        /// and one when its grace period is over. Returns whether the settings changed.
        /// </summary>
        internal static bool SendLicenseExpiryNotifications(string tenantName, LicenseInfo license, ref TenantSettings settings)
        {
            var data = GetCommonTemplateData(license.Service);
            data.Add("[DATE]", license.LicenseEndDate.ToShortDateString());
            var now = DateTime.Now;
            bool changed = false;

            if (license.IsTrial)
            {
                if (license.IsExpired)
                {
                    if (!settings.EvaluationExpiredSent)
                    {
                        SendNotification(NotificationCategory.Critical, data, NotificationDetail.EvaluationExpired, tenantName);
                        settings.EvaluationExpiredSent = changed = true;
                    }
                }
                else if (!settings.EvaluationProcessLastSentDate.HasValue ||
                         now - settings.EvaluationProcessLastSentDate.Value >= TenantSettings.EvaluationProcessDays)
                {
                    data.Add("[DAYS]", Math.Max(0, (license.LicenseEndDate - now).Days).ToString(CultureInfo.InvariantCulture));
                    SendNotification(NotificationCategory.Information, data, NotificationDetail.EvaluationProcess, tenantName);
                    settings.EvaluationProcessLastSentDate = now;
                    changed = true;
                }
            }
            else if (license.IsExpired)
            {
                if (!settings.SubscriptionExpiredSent)
                {
                    SendNotification(NotificationCategory.Critical, data, NotificationDetail.SubscriptionExpired, tenantName);
                    settings.SubscriptionExpiredSent = changed = true;
                }
                if (!license.InGracePeriod && !settings.GracePeriodExpiredSent)
                {
                    SendNotification(NotificationCategory.Critical, data, NotificationDetail.TotalShutdown, tenantName);
                    settings.GracePeriodExpiredSent = changed = true;
                }
            }
            else
            {
                var daysLeft = (license.LicenseEndDate - now).Days;
                data.Add("[DAYS]", daysLeft.ToString(CultureInfo.InvariantCulture));
                if (daysLeft <= 5)
                {
                    if (!settings.SubscriptionNotice5DaysSent)
                    {
                        SendNotification(NotificationCategory.Warning, data, NotificationDetail.SubscriptionFinalWarning, tenantName);
                        settings.SubscriptionNotice5DaysSent = settings.SubscriptionNotice30DaysSent = settings.SubscriptionNotice60DaysSent = changed = true;
                    }
                }
                else if (daysLeft <= 30)
                {
                    if (!settings.SubscriptionNotice30DaysSent)
                    {
                        SendNotification(NotificationCategory.Warning, data, NotificationDetail.SubscriptionNotice, tenantName);
                        settings.SubscriptionNotice30DaysSent = settings.SubscriptionNotice60DaysSent = changed = true;
                    }
                }
                else if (daysLeft <= 60 && !settings.SubscriptionNotice60DaysSent)
                {
                    SendNotification(NotificationCategory.Information, data, NotificationDetail.SubscriptionNotice, tenantName);
                    settings.SubscriptionNotice60DaysSent = changed = true;
                }
            }

            return changed;
        }

        private static int Setting(string key, int fallback)
        {
            int value;
            return int.TryParse(System.Configuration.ConfigurationManager.AppSettings[key], out value) && value > 0 ? value : fallback;
        }
    }
}
