/*
 * Defines serializable message types for custom and licensing notices, plus settings read from the
 * app configuration. BaseMessage carries language and tenant. CustomMessage adds text, a start and
 * end date, a link and a version. LicensingMessage adds a message type and a parameter dictionary.
 * NagwareMessage bundles lists of both kinds so they travel as one message. NagwareSettings reads
 * three appSettings keys once, falling back to built-in defaults when a key is absent.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Globalization;

using LANDETRO.SEP.Core.NotificationServices.Base;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.PEU.Base
{
    [DataContract]
    public class BaseMessage
    {
        [DataMember]
        public NotificationLanguage Language { get; set; }
        [DataMember]
        public string TenantName { get; set; }

        public BaseMessage(NotificationLanguage language, string tenantName)
        {
            Language = language;
            TenantName = tenantName;
        }

        /// <summary>
        /// Gives an empty tenant name; CustomMessage uses this constructor, so its TenantName
        /// starts empty.
        /// </summary>
        public BaseMessage(NotificationLanguage language)
            : this(language, string.Empty)
        {
        }
    }

    [DataContract]
    public class CustomMessage : BaseMessage
    {
        /// <summary>
        /// Not a DataMember, so data-contract serialization leaves it out.
        /// </summary>
        public string Guid { get; set; }
        
        [DataMember]
        public DateTime StartingDate { get; set; }
        [DataMember]
        public DateTime EndingDate { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string LinkText { get; set; }
        [DataMember]
        public string LinkAction { get; set; }
        [DataMember]
        public string Version { get; set; }

        public CustomMessage(string guid, NotificationLanguage language, DateTime startingDate, DateTime endingDate, string title, string message, string linkText, string linkAction, string version)
            : base(language)
        {
            Guid = guid;
            StartingDate = startingDate;
            EndingDate = endingDate;
            Title = title;
            Message = message;
            LinkText = linkText;
            LinkAction = linkAction;
            Version = version;
        }

        public override bool Equals(object obj)
        {
            var msg = obj as CustomMessage;

            if (msg == null)
                return false;

            // Only Language, Version and Guid count: two messages differing just in title, text or
            // dates are equal, so a HashSet or Distinct keeps only one of them.
            return this.Language == msg.Language && this.Version == msg.Version && this.Guid == msg.Guid;
        }

        public override int GetHashCode()
        {
            // Built from the same three values as Equals, so equal messages always hash equally; a
            // null Guid or Version concatenates as an empty string.
            return (this.Language.ToString() + this.Guid + this.Version).GetHashCode();
        }

    }

    [DataContract]
    public class LicensingMessage : BaseMessage
    {
        [DataMember]
        public LicenseMessageType MessageType { get; set; }

        [DataMember]
        public Dictionary<string, string> Parameters { get; set; }
        

        public LicensingMessage(NotificationLanguage language, LicenseMessageType messageType, Dictionary<string, string> parameters, string tenantName)
            : base(language, tenantName)
        {
            MessageType = messageType;
            // A null dictionary becomes an empty one, so Parameters is never null after either
            // constructor.
            Parameters = parameters != null ? parameters : new Dictionary<string, string>();
        }

        public LicensingMessage(NotificationLanguage language, LicenseMessageType messageType, string tenantName)
            :this(language, messageType, new Dictionary<string, string>(), tenantName)
        {
        }
    }

    /// <summary>
    /// Used to package CustomMessages and licensing messages as one single message
    /// </summary>
    [DataContract]
    public class NagwareMessage
    {
        #region data members
        /// <summary>
        /// The private lists are the serialized state; the IEnumerable properties below are not
        /// DataMembers.
        /// </summary>
        [DataMember]
        List<CustomMessage> customMessages;

        [DataMember]
        List<LicensingMessage> licensingMessages; 
        #endregion

        #region properties
        /// <summary>
        /// Returns the stored list itself, so later Add calls show through an enumeration taken
        /// earlier.
        /// </summary>
        public IEnumerable<LicensingMessage> LicensingMessages { get { return licensingMessages; } }
        public IEnumerable<CustomMessage> CustomMessages { get { return customMessages; } } 
        #endregion


        public NagwareMessage(IEnumerable<LicensingMessage> licensingMessages, IEnumerable<CustomMessage> customMessages)
        {
            // Copies the input into new lists, so later changes to the caller's collections do not
            // leak in; null becomes an empty list.
            this.licensingMessages = licensingMessages != null ? new List<LicensingMessage>(licensingMessages) : new List<LicensingMessage>();
            this.customMessages = customMessages != null ? new List<CustomMessage>(customMessages) : new List<CustomMessage>();
        }

        public NagwareMessage()
            : this(Enumerable.Empty<LicensingMessage>(), Enumerable.Empty<CustomMessage>())
        {
        }

        /// <summary>
        /// Add one Licensing message
        /// </summary>
        /// <param name="message"></param>
        public void AddLicensingMessage(LicensingMessage message)
        {
            // No check for null or duplicate messages.
            licensingMessages.Add(message);
        }

        /// <summary>
        /// Add one Custom message
        /// </summary>
        /// <param name="message"></param>
        public void AddCustomMessage(CustomMessage message)
        {
            customMessages.Add(message);
        }
        
    }


    /// <summary>
    /// Can be added to App.config.
    /// </summary>
    public static class NagwareSettings
    {
        /// <summary>
        /// The amount of seconds (double) to wait before running the workflow checking if there is new data
        /// </summary>
        public static double? RunNagwareInXSeconds;

        /// <summary>
        /// url call used to retrieve new custom message information
        /// </summary>
        public static string HomeURL;

        /// <summary>
        /// The directory where all the custom message files, version files. Given as an realtive path
        /// </summary>
        public static string NagwareDirectory;

        /// <summary>
        /// Runs once, before the first use of any field, so configuration edits made afterwards are
        /// not seen unless a field is assigned directly.
        /// </summary>
        static NagwareSettings()
        {
            if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["RunCustomMessagesInXSeconds"]))
            {
                // Invariant culture means "1.5" is always read as 1.5 seconds. Text that does not
                // parse throws here, and a throw inside a static constructor surfaces as a
                // TypeInitializationException.
                RunNagwareInXSeconds = Convert.ToDouble(ConfigurationManager.AppSettings["RunCustomMessagesInXSeconds"], CultureInfo.InvariantCulture);
            }
            else
            {
                // Run once directly at starup
                RunNagwareInXSeconds = null;
            }

            // ?? replaces only a missing key; a key present with an empty value keeps the empty
            // string.
            NagwareDirectory = ConfigurationManager.AppSettings["CustomMessagesDirectory"] ?? "SummaryData\\RemoteData\\CustomMessages";

            // Same rule: the default URL is used only when the key is absent.
            HomeURL = ConfigurationManager.AppSettings["CustomMessagesCallHomeURL"] ?? "http://cdn.vendor.example/messages/message.xml";
        }
    }
}
