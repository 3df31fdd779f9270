/*
 * Builds the nagware model for the UI. GetMessages fetches custom and licensing messages from the
 * remote nagware service for a language and tenant, and converts each one to a display model
 * through the ConvertToModel overloads. The licensing overload picks a button link by message type
 * and fills its localized title through ReplaceStringParameters. Any failure is logged and
 * whatever model has been built so far is returned, so callers never see an exception from
 * GetMessages.
 */
namespace LANDETRO.SEP.UI.Helpers
{
    using LANDETRO.SEP.Core.NotificationServices.Base;
    using LANDETRO.SEP.Core.PEU.Base;
    using LANDETRO.SEP.UI.Gateway.Communication;
    using LANDETRO.SEP.UI.Models.Nagware;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Globalization;
    using LANDETRO.SEP.UI.Localization;
    using LANDETRO.SEP.UI.Helpers.WebProfile;
    /// <summary>
    /// Nagware Helper
    /// </summary>
    public class NagwareHelper : HelperBase
    {
        private const string _cat = "ServicesHelper";
        /// <summary>
        /// Gets the messages.
        /// </summary>
        /// <param name="language">The language.</param>
        public static NagwareModel GetMessages(string language, string tenantName)
        {
            var remote = RemoteNagware.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
            NagwareMessage nagwareMessageCol = null;
            NagwareModel nagwareMessage = new NagwareModel();
            try
            {
                // An unknown language name makes ConvertLanguage throw; the outer catch logs it
                // and the empty model is returned with NagwareMessages left unset.
                var convertedLanguage = ConvertLanguage(language);
                nagwareMessageCol = remote.GetNagwareMessages(convertedLanguage, tenantName);

                if (nagwareMessageCol != null)
                {
                    nagwareMessage.NagwareMessages = new List<NagwareMessageModel>();

                    // The inner handlers rethrow with only the message, so the outer catch logs
                    // it. Messages added before the failing item stay in the returned model.
                    try
                    {
                        foreach (var item in nagwareMessageCol.CustomMessages)
                            nagwareMessage.NagwareMessages.Add(ConvertToModel(item));
                    }
                    catch (Exception ex) { throw new Exception(ex.Message); }

                    try
                    {
                        foreach (var item in nagwareMessageCol.LicensingMessages)
                            nagwareMessage.NagwareMessages.Add(ConvertToModel(item));
                    }
                    catch (Exception ex) { throw new Exception(ex.Message); }
                }
            }
            catch (Exception ex)
            {
                LogError(ex, _cat, "Failed while getting messages in GetMessages.");
            }
            return nagwareMessage;
        }

        /// <summary>
        /// Substitutes license message parameters into a localized template. All keys starting with
        /// [SERVICENAME] are joined into one comma-separated list that replaces the literal
        /// [SERVICENAME] token. A [DATE] key is parsed and replaced with a formatted date. Other
        /// keys are ignored.
        /// </summary>
        private static string ReplaceStringParameters(Dictionary<string, string> parameters, string replacingString)
        {
            string services = "";
            // With no parameters or an empty template, the template is returned unchanged.
            if(parameters.Count > 0 && !string.IsNullOrEmpty(replacingString))
            {
                parameters.ToList().ToList().ForEach(p =>
                {
                    if (p.Key.ToUpper().StartsWith("[SERVICENAME]"))
                        services += string.Format("{0}, ", p.Value);
                    else if (p.Key.ToUpper() == "[DATE]")
                    {
                        string dateResolved = "";
                        // A value in any other format makes ParseExact throw a FormatException,
                        // which propagates to the caller.
                        var dateTime = DateTime.ParseExact(p.Value, "HH:mm:ss dd/MM/yyyy", CultureInfo.InvariantCulture);
                        // A date that falls on today is shown with its time. Otherwise only the
                        // short date is shown, both in the current culture.
                        if (dateTime.Date == DateTime.Now.Date)
                            dateResolved = dateTime.ToString();
                        else
                            dateResolved = dateTime.ToShortDateString();
                        replacingString = replacingString.Replace(p.Key, dateResolved);
                    }
                });
            }
            if (!string.IsNullOrEmpty(services))
            {
                // Drops the trailing ", ". For example, values A and B accumulate as "A, B, " and
                // become "A, B".
                services = services.Remove(services.Length - 2);
                replacingString = replacingString.Replace("[SERVICENAME]", services);
            }
            return replacingString;
        }

        /// <summary>
        /// Converts to model.
        /// </summary>
        /// <param name="nagwareMessage">The nagware message.</param>
        public static NagwareMessageModel ConvertToModel(CustomMessage nagwareMessage)
        {
            NagwareMessageModel msgModel = new NagwareMessageModel()
            {
                Title = nagwareMessage.Title,
                Message = nagwareMessage.Message,
                NagwareButton = LinkHelper.GetNagwareButtonLink(nagwareMessage.LinkAction, nagwareMessage.LinkText),
                HasHeader = true
            };

            return msgModel;
        }

        public static NagwareMessageModel ConvertToModel(LicensingMessage nagwareMessage)
        {
            string nagwareButton = "";
            // Message types with no case here leave the button as an empty string.
            switch (nagwareMessage.MessageType)
            {
                case LicenseMessageType.EvaluationExpired:
                case LicenseMessageType.IsExpired:
                    nagwareButton = LinkHelper.GetNagwareButtonLink(AuthenticationHelper.ActiveTenant, "Settings", "LicensingSettings", GetString("Nagware_action_License"));
                    break;
                case LicenseMessageType.ProxyEnabled:
                    nagwareButton = LinkHelper.GetNagwareButtonLink(AuthenticationHelper.ActiveTenant, "Settings", "ProxySettings", GetString("Nagware_action_Proxy"));
                    break;
                case LicenseMessageType.Evaluation:
                case LicenseMessageType._30dTrialAboutToExpire:
                case LicenseMessageType._10dTrialAboutToExpire:
                case LicenseMessageType._5dTrialAboutToExpire:
                    nagwareButton = LinkHelper.GetNagwareButtonLink(null, GetString("Nagware_action_BuyNow"));
                    break;
                case LicenseMessageType.ExpiresSoon:
                    nagwareButton = LinkHelper.GetNagwareButtonLink(null, GetString("Nagware_action_RenewNow"));
                    break;
            }
            NagwareMessageModel msgModel = new NagwareMessageModel()
            {
                Title = ReplaceStringParameters(nagwareMessage.Parameters,GetString(string.Format("Nagware_LicenseMessage_{0}", nagwareMessage.MessageType.ToString()))),
                NagwareButton = nagwareButton,
                HasHeader = true
            };

            return msgModel;
        }

        /// <summary>
        /// Converts the language.
        /// </summary>
        /// <param name="language">The language.</param>
        public static NotificationLanguage ConvertLanguage(string language)
        {
            // The name is parsed case-insensitively into LanguageCulture and then cast to
            // NotificationLanguage by its underlying value. This relies on both enums sharing
            // numeric values, and it throws ArgumentException for an unknown name.
            return (NotificationLanguage)(LanguageCulture)Enum.Parse(typeof(LanguageCulture), language, true);
        }
    }
}
