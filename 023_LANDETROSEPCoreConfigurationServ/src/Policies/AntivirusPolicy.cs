/*
 * Holds the antivirus settings of one policy as a WCF data contract and tracks unsaved edits
 * through EntityChanged. The private fields carry the [DataMember] attributes, so they are what
 * gets serialized. Each public setter raises the flag only when the new value differs from the
 * stored one. The helper methods find an existing child item in one of the lists and edit it in
 * place. The EntityChanged override combines the policy's own flag with the item flags of four
 * child lists, and setting it to false clears those items as well; PrepareForConsumption passes a
 * tenant down through base and the same four lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.ServiceModel;
using LANDETRO.SEP.WCF.Base;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
    [DataContract]
    public class AntivirusPolicy : Policy
    {
        /// <summary>
        /// Serialization reads and writes these fields directly rather than the properties, so
        /// deserializing fills them without running any setter and without raising EntityChanged.
        /// DataContractSerializer does not run constructors either, so after deserialization a list
        /// field holds only what the message carried; this is why the overrides below test each
        /// list for null.
        /// </summary>
        [DataMember]
        private List<ThreatDetection> threatDetectionSettings;
        [DataMember]
        private bool disinfectDetectedThreats;
        [DataMember]
        private bool deleteAfterFailedDisinfection;
        [DataMember]
        private SecurityLevel securityLevel;
        [DataMember]
        private ScanFileType scanFileType;
        [DataMember]
        private HeuristicAnalysis heuristicAnalysis;
          [DataMember]
        private bool scanArchives;
        [DataMember]
        private bool scanInstallationsAndPackages;
        [DataMember]
        private bool scanEmbeddedOleObjects;
        [DataMember]
        private ActiveProtectionScanMode activeProtectionScanMode;
        [DataMember]
        private bool protectRemovableDrives;
        [DataMember]
        private bool protectHardDrives;
        [DataMember]
        private bool protectNetworkDrives;
        [DataMember]
        private bool performIdleScan;
        [DataMember]
        private bool enableSelfDefense;
        [DataMember]
        private bool enableAdvancedDisinfection;
        [DataMember]
        private bool disableScheduledTasksOnBattery;
        [DataMember]
        private bool showTrayIcon;
        [DataMember]
        private bool periodicUpdateCheck;
        /// <summary>
        /// The setter has no range check, so zero or negative values are stored as given.
        /// </summary>
        [DataMember]
        private int periodicUpdateCheckInterval;
        [DataMember]
        private ExclusionListMode exclusionListMode;
        /// <summary>
        /// The helper methods treat Path as the key of this list, compared with
        /// InvariantCultureIgnoreCase.
        /// </summary>
        [DataMember]
        private List<CustomExclusionEntry> customExclusionEntries;
        [DataMember]
        private bool rescanAfterUpdate;
        [DataMember]
        private bool useQuarantineDayLimit;
        [DataMember]
        private int quarantineDayLimit;
        [DataMember]
        private bool useQuarantineSizeLimit;
        [DataMember]
        private int quarantineSizeLimit;
        [DataMember]
        private bool removeThirdParty;
        /// <summary>
        /// This list is not read by the EntityChanged override or by PrepareForConsumption. Edits
        /// to its items count as changes only when they go through UpdateThirdPartyAvAction or when
        /// the whole list is replaced.
        /// </summary>
        [DataMember]
        private List<ThirdPartyAntivirus> thirdPartyAntiviruses;
        [DataMember]
        private bool notifyQuarantineAdded;
        [DataMember]
        private bool notifyUnprocessedFile;
        [DataMember]
        private bool notifyBlockedFile;
        [DataMember]
        private bool notifyUsersWithAccess;
        [DataMember]
        private List<Recipient> alertRecipients;
        /// <summary>
        /// ChangeScanSchedule treats ScanMode as the key of this list and edits the first entry
        /// that matches.
        /// </summary>
        [DataMember]
        private List<AntivirusSchedule> schedules;
        [DataMember]
        private DateTime lastUpdated;

         /// <summary>
        /// Class constructor
        /// </summary>
        public AntivirusPolicy()
            : base()
        {
            // The lists are assigned to the fields rather than the properties, so construction
            // does not run those setters. Every list starts empty instead of null.
            ServiceType = Service.AntiVirus;
            threatDetectionSettings = new List<ThreatDetection>();
            customExclusionEntries = new List<CustomExclusionEntry>();
            thirdPartyAntiviruses = new List<ThirdPartyAntivirus>();
            alertRecipients = new List<Recipient>();
            schedules = new List<AntivirusSchedule>();
            // This is the UTC time of construction. Nothing else in this class refreshes it when
            // other settings change.
            lastUpdated = DateTime.UtcNow;
        }

        #region Public Properties

        /// <summary>
        /// For list properties, != compares references because List&lt;T&gt; does not overload it.
        /// Assigning a different list instance raises EntityChanged even when the contents are
        /// equal. Adding or removing items on the returned list leaves the policy's own flag
        /// untouched, so only the item flags read by the override can report such edits.
        /// </summary>
        public List<ThreatDetection> ThreatDetectionSettings
        {
            get
            {
                return threatDetectionSettings;
            }
            set
            {
                if (threatDetectionSettings != value)
                {
                    EntityChanged = true;
                }
                threatDetectionSettings = value;
            }
        }
        
        /// <summary>
        /// Like every setter in this class, it stores the value even when it is unchanged, and it
        /// only ever raises the flag. Setting a value back to its old state leaves EntityChanged
        /// true until something assigns false.
        /// </summary>
        public bool DisinfectDetectedThreats
        {
            get
            {
                return disinfectDetectedThreats;
            }
            set
            {
                if (disinfectDetectedThreats != value)
                {
                    EntityChanged = true;
                }
                disinfectDetectedThreats = value;
            }
        }
        
        public bool DeleteAfterFailedDisinfection
        {
            get
            {
                return deleteAfterFailedDisinfection;
            }
            set
            {
                if (deleteAfterFailedDisinfection != value)
                {
                    EntityChanged = true;
                }
                deleteAfterFailedDisinfection = value;
            }
        }
        
        /// <summary>
        /// Enum values compare by value, so assigning the same level again does not raise the flag.
        /// </summary>
        public SecurityLevel SecurityLevel
        {
            get
            {
                return securityLevel;
            }
            set
            {
                if (securityLevel != value)
                {
                    EntityChanged = true;
                }
                securityLevel = value;
            }
        }
        
        public ScanFileType ScanFileType
        {
            get
            {
                return scanFileType;
            }
            set
            {
                if (scanFileType != value)
                {
                    EntityChanged = true;
                }
                scanFileType = value;
            }
        }
        
        public HeuristicAnalysis HeuristicAnalysis
        {
            get
            {
                return heuristicAnalysis;
            }
            set
            {
                if (heuristicAnalysis != value)
                {
                    EntityChanged = true;
                }
                heuristicAnalysis = value;
            }
        }
        
        public bool ScanArchives
        {
            get
            {
                return scanArchives;
            }
            set
            {
                if (scanArchives != value)
                {
                    EntityChanged = true;
                }
                scanArchives = value;
            }
        }

        public bool ScanInstallationsAndPackages
        {
            get 
            {
                return scanInstallationsAndPackages;
            }
            set
            {
                if (scanInstallationsAndPackages != value)
                {
                    EntityChanged = true;
                }
                scanInstallationsAndPackages = value;
            }
        }
        
        public bool ScanEmbeddedOleObjects
        {
            get 
            {
                return scanEmbeddedOleObjects;
            }
            set
            {
                if (scanEmbeddedOleObjects != value)
                {
                    EntityChanged = true;
                }
                scanEmbeddedOleObjects = value;
            }
        }
        
        public ActiveProtectionScanMode ActiveProtectionScanMode
        {
            get
            {
                return activeProtectionScanMode;
            }
            set
            {
                if (activeProtectionScanMode != value)
                {
                    EntityChanged = true;
                }
                activeProtectionScanMode = value;
            }
        }

        public bool ProtectRemovableDrives
        {
            get
            {
                return protectRemovableDrives;
            }
            set
            {
                if (protectRemovableDrives != value)
                {
                    EntityChanged = true;
                }
                protectRemovableDrives = value;
            }
        }
        
        public bool ProtectHardDrives
        {
            get
            {
                return protectHardDrives;
            }
            set
            {
                if (protectHardDrives != value)
                {
                    EntityChanged = true;
                }
                protectHardDrives = value;
            }
        }
        
        public bool ProtectNetworkDrives
        {
            get
            {
                return protectNetworkDrives;
            }
            set
            {
                if (protectNetworkDrives != value)
                {
                    EntityChanged = true;
                }
                protectNetworkDrives = value;
            }
        }
        
        public bool PerformIdleScan
        {
            get
            {
                return performIdleScan;
            }
            set
            {
                if (performIdleScan != value)
                {
                    EntityChanged = true;
                }
                performIdleScan = value;
            }
        }
        
        public bool EnableSelfDefense
        {
            get
            {
                return enableSelfDefense;
            }
            set
            {
                if (enableSelfDefense != value)
                {
                    EntityChanged = true;
                }
                enableSelfDefense = value;
            }
        }

        public bool EnableAdvancedDisinfection
        {
            get
            {
                return enableAdvancedDisinfection;
            }
            set
            {
                if (enableAdvancedDisinfection != value)
                {
                    EntityChanged = true;
                }
                enableAdvancedDisinfection = value;
            }
        }
        
        public bool DisableScheduledTasksOnBattery
        {
            get
            {
                return disableScheduledTasksOnBattery;
            }
            set
            {
                if (disableScheduledTasksOnBattery != value)
                {
                    EntityChanged = true;
                }
                disableScheduledTasksOnBattery = value;
            }
        }
        
        public bool ShowTrayIcon
        {
            get
            {
                return showTrayIcon;
            }
            set
            {
                if (showTrayIcon != value)
                {
                    EntityChanged = true;
                }
                showTrayIcon = value;
            }
        }
        
        public bool PeriodicUpdateCheck
        {
            get
            {
                return periodicUpdateCheck;
            }
            set
            {
                if (periodicUpdateCheck != value)
                {
                    EntityChanged = true;
                }
                periodicUpdateCheck = value;
            }
        }
        
        /// <summary>
        /// No validation is done here; any int, including zero or negative, is accepted and stored.
        /// </summary>
        public int PeriodicUpdateCheckInterval
        {
            get
            {
                return periodicUpdateCheckInterval;
            }
            set
            {
                if (periodicUpdateCheckInterval != value)
                {
                    EntityChanged = true;
                }
                periodicUpdateCheckInterval = value;
            }
        }

        public ExclusionListMode ExclusionListMode
        {
            get
            {
                return exclusionListMode;
            }
            set
            {
                if (exclusionListMode != value)
                {
                    EntityChanged = true;
                }

                exclusionListMode = value;
            }
        }
        
        public List<CustomExclusionEntry> CustomExclusionEntries
        {
            get
            {
                return customExclusionEntries;
            }
            set
            {
                if (customExclusionEntries != value)
                {
                    EntityChanged = true;
                }
                customExclusionEntries = value;
            }
        }
        

        public bool RescanAfterUpdate
        {
            get
            {
                return rescanAfterUpdate;
            }
            set
            {
                if (rescanAfterUpdate != value)
                {
                    EntityChanged = true;
                }
                rescanAfterUpdate = value;
            }
        }
        
        public bool UseQuarantineDayLimit
        {
            get
            {
                return useQuarantineDayLimit;
            }
            set
            {
                if (useQuarantineDayLimit != value)
                {
                    EntityChanged = true;
                }
                useQuarantineDayLimit = value;
            }
        }
        
        /// <summary>
        /// The setter accepts any int without a range check.
        /// </summary>
        public int QuarantineDayLimit
        {
            get
            {
                return quarantineDayLimit;
            }
            set
            {
                if (quarantineDayLimit != value)
                {
                    EntityChanged = true;
                }
                quarantineDayLimit = value;
            }
        }

        public bool UseQuarantineSizeLimit
        {
            get
            {
                return useQuarantineSizeLimit;
            }
            set
            {
                if (useQuarantineSizeLimit != value)
                {
                    EntityChanged = true;
                }
                useQuarantineSizeLimit = value;
            }
        }
        
        public int QuarantineSizeLimit
        {
            get
            {
                return quarantineSizeLimit;
            }
            set
            {
                if (quarantineSizeLimit != value)
                {
                    EntityChanged = true;
                }
                quarantineSizeLimit = value;
            }
        }
        
        public bool RemoveThirdParty
        {
            get
            {
                return removeThirdParty;
            }
            set
            {
                if (removeThirdParty != value)
                {
                    EntityChanged = true;
                }
                removeThirdParty = value;
            }
        }

        /// <summary>
        /// NotMapped keeps Entity Framework from mapping this list to the database. The field still
        /// carries [DataMember], so the list still travels in WCF messages.
        /// </summary>
        [NotMapped]
        public List<ThirdPartyAntivirus> ThirdPartyAntiviruses
        {
            get
            {
                return thirdPartyAntiviruses;
            }
            set
            {
                if (thirdPartyAntiviruses != value)
                {
                    EntityChanged = true;
                }
                thirdPartyAntiviruses = value;
            }
        }
        
        public bool NotifyQuarantineAdded
        {
            get
            {
                return notifyQuarantineAdded;
            }
            set
            {
                if (notifyQuarantineAdded != value)
                {
                    EntityChanged = true;
                }
                notifyQuarantineAdded = value;
            }
        }
        
        public bool NotifyUnprocessedFile
        {
            get
            {
                return notifyUnprocessedFile;
            }
            set
            {
                if (notifyUnprocessedFile != value)
                {
                    EntityChanged = true;
                }
                notifyUnprocessedFile = value;
            }
        }
        
        public bool NotifyBlockedFile
        {
            get
            {
                return notifyBlockedFile;
            }
            set
            {
                if (notifyBlockedFile != value)
                {
                    EntityChanged = true;
                }
                notifyBlockedFile = value;
            }
        }
        
        public bool NotifyUsersWithAccess
        {
            get
            {
                return notifyUsersWithAccess;
            }
            set
            {
                if (notifyUsersWithAccess != value)
                {
                    EntityChanged = true;
                }
                notifyUsersWithAccess = value;
            }
        }
        
        public List<Recipient> AlertRecipients
        {
            get
            {
                return alertRecipients;
            }
            set
            {
                if (alertRecipients != value)
                {
                    EntityChanged = true;
                }
                alertRecipients = value;
            }
        }
        
        public List<AntivirusSchedule> Schedules
        {
            get
            {
                return schedules;
            }
            set
            {
                if (schedules != value)
                {
                    EntityChanged = true;
                }
                schedules = value;
            }
        }
        
        /// <summary>
        /// DateTime values compare by their ticks and kind-independent value, so assigning an equal
        /// time does not raise the flag.
        /// </summary>
        public DateTime LastUpdated
        {
            get 
            {
                return lastUpdated;
            }
            set
            {
                if (lastUpdated != value)
                {
                    EntityChanged = true;
                }
                lastUpdated = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Find returns only the first entry with the given type, and an unknown type changes
        /// nothing because no entry is added. The flag is raised only when Detect actually flips;
        /// for example, with Others set to false, calling (Others, true) sets it and flags the
        /// policy, and a second identical call does nothing. ThreatDetectionSettings must not be
        /// null, or Find throws.
        /// </summary>
        public void ChangeDetectionStateForThreat(ThreatType threatType, bool detect)
        {
            var ttSettings = ThreatDetectionSettings.Find(tds => tds.ThreatType == threatType);
            if (ttSettings != null && ttSettings.Detect != detect)
            {
                ttSettings.Detect = detect;
                EntityChanged = true;
            }
        }
        #region Custom Exclusion List methods
        /// <summary>
        /// This works as an upsert keyed by path, ignoring case under the invariant culture, so
        /// "C:\Temp" and "c:\temp" hit the same entry. A match only has its comment replaced.
        /// EntityChanged is raised in both branches, even when the comment is identical. Every
        /// stored entry needs a non-null Path, because Equals is called on it.
        /// </summary>
        public void AddCustomExclusionEntry(string path, string comment)
        {
            var customExclusionEntry = CustomExclusionEntries.Find(cee => cee.Path.Equals(path, StringComparison.InvariantCultureIgnoreCase));
            if (customExclusionEntry == null)
            {
                CustomExclusionEntries.Add(new CustomExclusionEntry
                    {
                        Path = path,
                        Comment = comment,
                    });
            }
            else
            {
                customExclusionEntry.Comment = comment;
            }
            EntityChanged = true;
        }

        /// <summary>
        /// This delegates to AddCustomExclusionEntry, so editing a path that is not present adds
        /// it. The path itself can never be renamed through this method.
        /// </summary>
        public void EditCustomExclusionEntry(string path, string comment)
        {
            AddCustomExclusionEntry(path, comment);
        }

        /// <summary>
        /// Only the first case-insensitive match is removed. The flag is raised only when something
        /// was actually removed.
        /// </summary>
        public void RemoveCustomExclusionEntry(string path)
        {
            var customExclusionEntry = CustomExclusionEntries.Find(cee => cee.Path.Equals(path, StringComparison.InvariantCultureIgnoreCase));
            if (customExclusionEntry != null)
            {
                CustomExclusionEntries.Remove(customExclusionEntry);
                EntityChanged = true;
            }
        }
        #endregion

        #region Third Party Antivirus methods
        /// <summary>
        /// Both the product name and the vendor name must match, ignoring case; stored entries need
        /// non-null names for the comparison. When no entry matches, nothing is added. The flag is
        /// raised only when the Remove value really changes.
        /// </summary>
        public void UpdateThirdPartyAvAction(string productName, string vendorName, bool removeProduct)
        {
            var thirdPartyAntivirus = ThirdPartyAntiviruses.Find(tpa => tpa.ProductName.Equals(productName, StringComparison.InvariantCultureIgnoreCase) && tpa.VendorName.Equals(vendorName, StringComparison.InvariantCultureIgnoreCase));
            if (thirdPartyAntivirus != null && thirdPartyAntivirus.Remove != removeProduct)
            {
                thirdPartyAntivirus.Remove = removeProduct;
                EntityChanged = true;
            }
        }
        #endregion

        #region Scan Schedule methods
        
        /// <summary>
        /// When no schedule has the given mode, this does nothing. Otherwise the new Schedule
        /// reference is stored and EntityChanged is raised, even if the same object was already
        /// there.
        /// </summary>
        public void ChangeScanSchedule(AntivirusScanMode mode, Schedule newSchedule)
        {
            var scanSchedule = Schedules.Find(s => s.ScanMode == mode);
            if (scanSchedule != null)
            {
                scanSchedule.Schedule = newSchedule;
                EntityChanged = true;
            }
        }
        #endregion

        #endregion

        #region Base Policy implementation

        /// <summary>
        /// The setters and helpers above assign EntityChanged, so they all go through this
        /// override. Their true therefore lands in base.EntityChanged via the setter below.
        /// </summary>
        public override bool EntityChanged
        {
            get
            {
                // Each of the four child lists is checked whenever it is non-null; a null list
                // counts as unchanged.
                var entityChanged = false;

                if (schedules != null)
                {
                    if (schedules.Any(s => s.EntityChanged))
                    {
                        entityChanged = true;
                    }
                }

                if (alertRecipients != null)
                {
                    if (alertRecipients.Any(ar => ar.EntityChanged))
                    {
                        entityChanged = true;
                    }
                }

                if (customExclusionEntries != null)
                {
                    if (customExclusionEntries.Any(cee => cee.EntityChanged))
                    {
                        entityChanged = true;
                    }
                }

                if (threatDetectionSettings != null)
                {
                    if (threatDetectionSettings.Any(tds => tds.EntityChanged))
                    {
                        entityChanged = true;
                    }
                }

                // For example, if the base flag is false but one schedule item reports a change,
                // the policy reports true.
                return entityChanged || base.EntityChanged;
            
            }
            // Assigning true only sets the base flag and leaves the children alone. Assigning
            // false also clears the four child lists, so a later read returns false unless a child
            // is changed again.
            set
            {
                base.EntityChanged = value;
                if (value != true) //if resetting the EntityChanged we want to recursively reset all children Entity properties
                {
                    if (schedules != null)
                    {
                        // Only items that are currently flagged are written, so unflagged children
                        // get no setter call.
                        schedules.ForEach(s => { if (s.EntityChanged) { s.EntityChanged = false; } });
                    }
                    if (alertRecipients != null)
                    {
                        alertRecipients.ForEach(ar => { if (ar.EntityChanged) { ar.EntityChanged = false; } });
                    }

                    if (customExclusionEntries != null)
                    {
                        customExclusionEntries.ForEach(cee => { if (cee.EntityChanged) { cee.EntityChanged = false; } });
                    }

                    if (threatDetectionSettings != null)
                    {
                        threatDetectionSettings.ForEach(tds => { if (tds.EntityChanged) { tds.EntityChanged = false; } });
                    }
                }
            }
        }		 

        /// <summary>
        /// The base runs first, and then each item in schedules, alert recipients, exclusion
        /// entries and threat settings receives the same tenant, in that order.
        /// </summary>
        public override void PrepareForConsumption(string forTenant)
        {
            base.PrepareForConsumption(forTenant);

            if (schedules != null)
            {
                schedules.ForEach(s => s.PrepareForConsumption(forTenant));
            }
            if (alertRecipients != null)
            {
                alertRecipients.ForEach(ar => ar.PrepareForConsumption(forTenant));
            }

            if (customExclusionEntries != null)
            {
                customExclusionEntries.ForEach(cee => cee.PrepareForConsumption(forTenant));
            }

            if (threatDetectionSettings != null)
            {
                threatDetectionSettings.ForEach(tds => tds.PrepareForConsumption(forTenant));
            }

            
        }
        #endregion
    }

}
