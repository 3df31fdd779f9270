/*
 * Builds the licensing alert to show a tenant. It first asks the provisioning service for the
 * master tenant name and returns nothing for any other tenant. It then fetches account info from
 * the licensing service and maps each license's state to a message type. Grace, evaluation,
 * expires-soon and expired messages are merged per type by CreateOrUpdate, which appends further
 * service names to one message. When two or more messages result, only the one with the lowest
 * message type value is kept, and any exception becomes a single NotValid message carrying the
 * error text.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.PEU.Utility
{
    public static class LicensingMessageProvider
    {

        /// <summary>
        /// Returns at most one message on every path, and blocks until the asynchronous account
        /// lookup has finished so the list is complete when returned.
        /// </summary>
        public static IEnumerable<LicensingMessage> GetLicensingMessages(NotificationLanguage language, string tenantName)
        {
            try
            {
                Logger.Info("Retrieving licensing information for tenant {0} with language {1}.", LoggingCategory, tenantName, language.ToString());
                // Filled by the continuation below and read only after that continuation's Wait
                // returns.
                List<LicensingMessage> messages = new List<LicensingMessage>();
                using (var msp = new SEPClient<Provisioning.Base.IProvisioning, SEPFormsInspector>(Authentication.STS))
                {
                    string masterTenant = msp.Client.GetMasterTenantName();

                    // A null or empty master name lets every tenant through; otherwise any tenant
                    // other than the master gets an empty list, e.g. master "A" with tenant "B"
                    // returns no messages.
                    if (!string.IsNullOrEmpty(masterTenant) && tenantName != masterTenant)
                    {
                        return messages;
                    }
                }
                using (var client = new SEPClient<ILicensingInfo, SEPFormsInspector>(Authentication.Forms))
                {
                    // IsCompleted is also true for a faulted task, and then reading Result throws
                    // inside the continuation; Wait rethrows that as an AggregateException, which
                    // the catch below turns into a NotValid error message.
                    client.Client.GetAccountInfoAsync(false).ContinueWith(previousTask =>
                        {
                            if (previousTask.IsCompleted)
                            {
                                AccountInfo accountInfo = previousTask.Result;

                                // On authorization failure only the error message is added and no
                                // license is examined, so the list ends with exactly one message.
                                if (accountInfo.Code == ReturnCode.AuthorizationFailed)
                                {
                                    Logger.Warn("Authorization failed!", LoggingCategory);
                                    messages.Add(new LicensingMessage(language, LicenseMessageType.NotValid, new Dictionary<string, string>() { { "[ERROR]", "Authorization Failed" } }, tenantName));
                                    return;
                                }

                                foreach (var licenseInfo in accountInfo.Licenses)
                                {
                                    // Checks run in priority order: overage beats grace period,
                                    // which beats trial, which beats the yearly expiry warning; a
                                    // valid license in none of these states adds nothing.
                                    if (licenseInfo.IsValid)
                                    {
                                        if (licenseInfo.InOveragePeriod)
                                        {
                                            Logger.Info("Adding In Overage Period Message", LoggingCategory);
                                            // Overage messages are added per license rather than
                                            // merged, so several overage licenses give several
                                            // entries.
                                            messages.Add(new LicensingMessage(language, LicenseMessageType.Overage, tenantName));
                                        }
                                        else if (licenseInfo.InGracePeriod)
                                        {
                                            Logger.Info("Adding In Grace Period Message", LoggingCategory);
                                            CreateOrUpdate(messages, LicenseMessageType.GracePeriod, licenseInfo.Service.ToString(), tenantName, language, licenseInfo.LicenseEndDate);
                                        }
                                        else if (licenseInfo.IsTrial)
                                        {
                                            Logger.Info("Adding Is Trial Message", LoggingCategory);
                                            CreateOrUpdate(messages, LicenseMessageType.Evaluation, licenseInfo.Service.ToString(), tenantName, language, licenseInfo.LicenseEndDate);
                                        }
                                        else if (licenseInfo.IsYearly)//not in overage, not in grace period, but is yearly service
                                        {
                                            // Warns when the end date falls within 30 days: an end
                                            // date 20 days away is earlier than now plus 30 days,
                                            // so ExpiresSoon is added, while one 40 days away adds
                                            // nothing.
                                            if (DateTime.UtcNow.AddDays(30) > licenseInfo.LicenseEndDate)
                                            {
                                                Logger.Info("Adding Is Yearly and Less than 30 days left for expiry.", LoggingCategory);
                                                CreateOrUpdate(messages, LicenseMessageType.ExpiresSoon, licenseInfo.Service.ToString(), tenantName, language, licenseInfo.LicenseEndDate);
                                            }
                                        }
                                    }
                                    else if (licenseInfo.IsExpired && !licenseInfo.IsTrial)
                                    {
                                        Logger.Info("Adding Is Expired and Is Not Trial Message", LoggingCategory);
                                        CreateOrUpdate(messages, LicenseMessageType.IsExpired, licenseInfo.Service.ToString(), tenantName, language, licenseInfo.LicenseEndDate);
                                    }
                                    else if (licenseInfo.IsExpired && licenseInfo.IsTrial)
                                    {
                                        Logger.Info("Adding Is Expired and Is Trial Message", LoggingCategory);
                                        CreateOrUpdate(messages, LicenseMessageType.EvaluationExpired, licenseInfo.Service.ToString(), tenantName, language, licenseInfo.LicenseEndDate);
                                    }
                                    else if (!licenseInfo.IsValid)
                                    {
                                        // Reached only for invalid licenses that are not expired,
                                        // so the condition always holds here; like overage, each
                                        // such license adds its own entry.
                                        Logger.Info("Adding License Is Not Valid.", LoggingCategory);

                                        messages.Add(new LicensingMessage(language, LicenseMessageType.NotValid, tenantName));
                                    }
                                }
                            }
                        }).Wait();

                    Logger.Info("Constructed {0} licensing messages.", LoggingCategory, messages.Count());
                    // Zero or one message needs no sorting and is returned unchanged.
                    if (messages.Count < 2)
                    {
                        return messages;
                    }

                    ///Sort messages by type Eg. Is Not Valid & Exprires Soon should become Expires Soon only, assuming this expires soon.
                    //We are sorting the messages and getting one only because of the UI guideline. The shell UI shows 1 alert only per logged-in user at a time.
                    //So if the user is in a tenant that has multiple message types that can show (eg is not valid & expires soon) we only show one of the messages
                    //since we know that having received the top one of the sorted list, the user will still have the opportunity to logout, login, and get the other message type.
                    messages.Sort((licMsg1, licMsg2) => licMsg1.MessageType.CompareTo(licMsg2.MessageType));
                    // After the ascending sort by the enum's underlying value, keeps only the
                    // first entry and drops every other message.
                    messages.RemoveRange(1, messages.Count - 1);
                }
                return messages;
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when attempting to retrieve information for tenant {0}: {1}.", LoggingCategory, tenantName, ex.ToString());
                // Any failure, including a faulted account lookup rethrown by Wait, yields one
                // NotValid message whose [ERROR] parameter holds the exception message.
                return new List<LicensingMessage>() { new LicensingMessage(language, LicenseMessageType.NotValid, new Dictionary<string, string>() { { "[ERROR]", ex.Message } }, tenantName) };
            }
        }

        /// <summary>
        /// Merges messages of the same type. The first license of a type creates a message with
        /// [SERVICENAME] and [DATE]; later ones only add their service name under a key suffixed
        /// with the current parameter count, so the second service goes under "[SERVICENAME]_2" and
        /// the third under "[SERVICENAME]_3". Later end dates are not recorded. Returns the
        /// existing message, or null when a new one was created; callers here ignore the result.
        /// </summary>
        private static LicensingMessage CreateOrUpdate(List<LicensingMessage> messages, LicenseMessageType messageType,
            string serviceName, string tenantName, NotificationLanguage language, DateTime endDate)
        {
            LicensingMessage msg = messages.FirstOrDefault(msgTemp => msgTemp.MessageType == messageType);
            if (msg == null)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("[SERVICENAME]", serviceName);
                // The format puts the time first, then day, month and year.
                parameters.Add("[DATE]", endDate.ToString(DateFormat));
                messages.Add(new LicensingMessage(language, messageType, parameters, tenantName));
            }
            else
                msg.Parameters.Add("[SERVICENAME]_" + msg.Parameters.Count, serviceName);
            return msg;
        }

        private static string LoggingCategory = "LicensingMessageProvider";
        private static string DateFormat = "HH:mm:ss dd/MM/yyyy";
    }
}
