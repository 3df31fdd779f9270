using System;
using System.Collections.Generic;

namespace LANDETRO.SEP.Core.ControllerManager.Utility.EPS
{
    /// <summary>
    /// Represents the encryption settings for volumes of a policy
    /// </summary>
    [Serializable]
    public class PolicySettingsVolumeEncryptionSettings
    {
        #region Constructors


        /// <summary>
        /// Initializes a new instance of the <see cref="PolicySettingsVolumeEncryptionSettings" /> class.
        /// </summary>
        public PolicySettingsVolumeEncryptionSettings()
        {
            // Both lists are created here so that a constructed instance never exposes null lists;
            // the private setters stop callers from replacing them, so they must add and remove
            // items instead.
            Users = new List<PolicySettingsVolumeEncryptionSettingsUser>();
            // Traveler users are kept in a list separate from the recovery users, so one user may
            // appear in both, and nothing checks for duplicates within either list.
            TravelerUsers = new List<PolicySettingsVolumeEncryptionSettingsUser>();
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets a value indicating whether this volume encryption settings is enabled.
        /// </summary>
        /// <value>        
        /// <c>true</c> if this volume encryption settings is enabled; otherwise, <c>false</c>.
        /// </value>        
        public bool IsVolumeEncryptionEnabled { get; set; }

        /// <summary>
        /// Gets or sets the operation to determine the users/groups who can access the recovery password.
        /// </summary>
        /// <value>          
        /// The operation.
        /// </value>        
        public PolicySettingsVolumeEncryptionSettingsOperation Operation { get; set; }

        /// <summary>
        /// Gets list of users/groups able to recover the recovery password
        /// </summary>        
        public List<PolicySettingsVolumeEncryptionSettingsUser> Users { get; private set; }

        /// <summary>
        /// Gets or sets the recovery password key.
        /// </summary>
        /// <value>          
        /// The recovery key.
        /// </value>        
        public string RecoveryKey { get; set; }

        /// <summary>
        /// Gets or sets the operation to determine the users/groups who can use the traveler.
        /// </summary>
        /// <value>          
        /// The operation.
        /// </value>        
        public PolicySettingsVolumeEncryptionSettingsOperation TravelerOperation { get; set; }

        /// <summary>
        /// Gets list of users who can use the traveler
        /// </summary>        
        public List<PolicySettingsVolumeEncryptionSettingsUser> TravelerUsers { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether password security is enabled.
        /// </summary>
        /// <value>        
        /// <c>true</c> if is password security is enabled; otherwise, <c>false</c>.
        /// </value>        
        public bool IsPasswordSecurityEnabled { get; set; }

        /// <summary>
        /// Gets or sets the minimum password length.
        /// </summary>
        /// <value>        
        /// The minimum password length.
        /// </value>        
        public int MinimumPasswordLength { get; set; }

        /// <summary>
        /// Gets or sets the encryption method algorithm length.
        /// </summary>
        /// <value>        
        /// The encryption method.
        /// </value>        
        public PolicySettingsVolumeEncryptionSettingsAlgorithm EncryptionMethod { get; set; }

        #endregion
    }

    /// <summary>
    /// Represents user related settings for volume encryption
    /// </summary>
    [Serializable]
    public class PolicySettingsVolumeEncryptionSettingsUser
    {
        #region Public properties

        /// <summary>
        /// Gets or sets the name of the user or group.
        /// </summary>
        /// <value>        
        /// The name.
        /// </value>        
        public String Name { get; set; }

        /// <summary>
        /// Gets or sets the SID.
        /// </summary>
        /// <value>        
        /// The SID.
        /// </value>        
        public String SID { get; set; }

        #endregion
    }

    /// <summary>
    /// Encryption algorithms length
    /// </summary>    
    public enum PolicySettingsVolumeEncryptionSettingsAlgorithm
    {
        /// <summary>
        /// Aes128 is the first member and so has value 0, which makes it the default
        /// EncryptionMethod when none is set.
        /// </summary>
        Aes128,

        /// <summary>
        /// Members have implicit values, so reordering them changes the stored numbers and how
        /// previously serialized settings read back.
        /// </summary>
        Aes256
    }

    /// <summary>
    /// User related settings for operations
    /// </summary>    
    public enum PolicySettingsVolumeEncryptionSettingsOperation
    {
        /// <summary>
        /// AllInList is value 0 and therefore the default for both Operation and TravelerOperation
        /// on a new instance.
        /// </summary>
        AllInList,
        /// <summary>
        /// The operation decides how the matching user list is applied; an empty list with
        /// AllNotInList excludes no one, while an empty list with AllInList names no one.
        /// </summary>
        AllNotInList
    }
}
