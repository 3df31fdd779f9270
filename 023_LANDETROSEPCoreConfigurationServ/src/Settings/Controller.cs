/*
 * Holds a deployment controller's address, host name, last-seen time and credentials as an entity
 * whose setters raise EntityChanged only when a value differs. The password is kept as cipher text
 * only: ControllerPassword encrypts on write and decrypts on read. NotMapped and Column keep the
 * plain-text form out of the Entity Framework mapping while the cipher text is stored in the
 * ControllerPassword column.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Settings
{
    /// <summary>
    /// Class that represents a deployment controller
    /// </summary>
    [DataContract]
    public class Controller : Entity
    {
        [DataMember]
        private String ipAddress;
        [DataMember]
        private String hostName;
        [DataMember]
        private DateTime lastSeen;
        [DataMember]
        private bool useDefaultCredentials;
        [DataMember]
        private string controllerUserName;
        [DataMember]
        private string encryptedControllerPassword;

        #region Public Properties

        public String IpAddress
        {
            get { return ipAddress; }
            set
            {
                if (ipAddress != value) EntityChanged = true;
                ipAddress = value;
            }
        }

        public String HostName
        {
            get { return hostName; }
            set
            {
                if (hostName != value) EntityChanged = true;
                hostName = value;
            }
        }

        /// <summary>
        /// Time controller was last seen
        /// </summary>
        public DateTime LastSeen
        {
            get { return lastSeen; }
            set
            {
                // DateTime equality compares ticks, so a later sighting, even by one tick, marks
                // the controller changed.
                if (lastSeen != value) EntityChanged = true;
                lastSeen = value;
            }
        }

        /// <summary>
        /// Use default LocalSystem for Deployment or specific credentials
        /// </summary>
        public bool UseDefaultCredentials
        {
            get { return useDefaultCredentials; }
            set
            {
                if (useDefaultCredentials != value) EntityChanged = true;
                useDefaultCredentials = value;
            }
        }

        /// <summary>
        /// Controller username for Deployment
        /// </summary>
        public string ControllerUserName
        {
            get { return controllerUserName; }
            set
            {
                if (controllerUserName != value) EntityChanged = true;
                controllerUserName = value;
            }
        }

        /// <summary>
        /// Controller password for Deployment
        /// </summary>
        [NotMapped]
        public string ControllerPassword
        {
            // The flag comes from the EncryptedControllerPassword setter, so it rises only when
            // the resulting cipher text differs from the stored one.
            get { return Crypto.DecryptPassword(EncryptedControllerPassword); }
            set { EncryptedControllerPassword = Crypto.EncryptPassword(value); }
        }

        /// <summary>
        /// Controller password (encrypted) for Deployment
        /// </summary>
        [Column("ControllerPassword")]
        public string EncryptedControllerPassword
        {
            get { return encryptedControllerPassword; }
            set
            {
                if (encryptedControllerPassword != value) EntityChanged = true;
                encryptedControllerPassword = value;
            }
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public Controller()
        {
            // Defaults are written to the fields, not through the setters, so building a
            // controller doesn't set EntityChanged; default credentials stay on until
            // UseDefaultCredentials is set to false.
            useDefaultCredentials = true;
            lastSeen = new DateTime(1753, 1, 1);
        }
    }
}
