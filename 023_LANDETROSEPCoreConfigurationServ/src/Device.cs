/*
 * Models a managed device as a serializable entity whose property setters raise the inherited
 * EntityChanged flag only when a value actually differs. Its EntityChanged override also reports
 * changes made inside the owned patch approval, service status and antivirus exclusion lists.
 * Patch approvals are keyed by title, ignoring case, plus exact date, and AddPatchApproval and
 * SetActionForPatch each act as an insert-or-update by handing off to the other.
 * NeedsDatabaseUpdate compares a device with its stored copy field by field. Equals and
 * GetHashCode identify a device by the inherited Guid string regardless of letter case.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base.Patch_Management;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.Common.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base
{
    /// <summary>
    /// Class that encapsulates the attributes and state of a device (workstation/server)
    /// </summary>
    [DataContract]
    public class Device : Entity, IGroupable, IEquatable<Device>
    {
        /// <summary>
        /// Only these private fields carry DataMember, so DataContractSerializer reads and writes
        /// them directly without the setters. It also creates instances without running a
        /// constructor, so after deserialization the lists below can be null, which is why the
        /// methods null-check them.
        /// </summary>
        [DataMember]
        private string friendlyName;
        [DataMember]
        private string notes;
        [DataMember]
        private string description;
        [DataMember]
        private string ipAddress;
        [DataMember]
        private string parentGuid;
        [DataMember]
        private DeviceType deviceType;
        [DataMember]
        private string deviceModel;
        [DataMember]
        private string os;
        [DataMember]
        private string osVersion;
        [DataMember]
        private double freeSpace;
        [DataMember]
        private double usedSpace;
        [DataMember]
        private DateTime? lastReboot;
        [DataMember]
        private AgentStatus agentStatus;
        [DataMember]
        private string agentId;
        [DataMember]
        private List<ServiceStatus> serviceStatuses;
        [DataMember]
        private DateTime utcDiscoveryTime;
        [DataMember]
        private string servicePack;
        [DataMember]
        private DateTime lastLogon;
        [DataMember]
        private string controllerGuid;
        [DataMember]
        private List<PatchApproval> patchApprovals;
        [DataMember]
        private string userName;
        /// <summary>
        /// Holds only cipher text; the plain text is produced on demand by the Password getter.
        /// </summary>
        [DataMember]
        private string encryptedPassword;
        [DataMember]
        private List<AntivirusExclusionEntry> avExclusionEntries;
        
        /// <summary>
        /// Category passed to Logger when a FriendlyName change is refused.
        /// </summary>
        private const string CAT = "Device";

        /// <summary>
        /// Fixed member kind returned by Type; it carries no DataMember and is not serialized.
        /// </summary>
        private readonly MemberType type = MemberType.Device;

        /// <summary>
        /// Basic Device constructor
        /// </summary>
        public Device()
        {
            // Goes through the setter, so a new device is already marked changed and placed in the
            // unclassified group; avExclusionEntries is left null, unlike the other two lists.
            ParentGuid = Group.UNCLASSIFIED_GRP_GUID;
            serviceStatuses = new List<ServiceStatus>();
            patchApprovals = new List<PatchApproval>();
        }

        /// <summary>
        /// Constructor of Device
        /// </summary>
        /// <param name="source"></param>
        public Device(Device source)
        {
            // Written straight to the field, so this line raises no change flag by itself;
            // InitializeEntityChanged at the end sets it anyway.
            friendlyName = source.FriendlyName;
            Notes = source.Notes;
            Description = source.Description;
            IpAddress = source.IpAddress;
            Guid = source.Guid;
            ParentGuid = source.ParentGuid;
            this.DeviceType = source.DeviceType;
            DeviceModel = source.DeviceModel;
            OS = source.OS;
            OsVersion = source.OsVersion;
            FreeSpace = source.FreeSpace;
            UsedSpace = source.UsedSpace;
            LastReboot = source.LastReboot;
            this.AgentStatus = source.AgentStatus;
            AgentId = source.AgentId;
            UtcDiscoveryTime = source.UtcDiscoveryTime;
            ServicePack = source.ServicePack;
            LastLogon = source.LastLogon;
            ControllerGuid = source.ControllerGuid;
            // New lists are built so later adds or removes on one device's list don't show in the
            // other's; a null source list leaves the copy's list unset.
            if (source.ServiceStatuses != null)
            {
                ServiceStatuses = new List<ServiceStatus>(source.ServiceStatuses);
            }
            Id = source.Id;
            if(source.PatchApprovals != null)
            {
                PatchApprovals = new List<PatchApproval>(source.PatchApprovals);
            }
            UserName = source.UserName;
            // Password decrypts the source's value and this assignment encrypts it again, so
            // EncryptedPassword is produced fresh by Crypto.EncryptPassword rather than copied.
            Password = source.Password;
            // Marks the new instance changed whatever the setters above did or didn't flag.
            InitializeEntityChanged();
        }

        /// <summary>
        /// Constructor of Device
        /// </summary>
        /// <param name="friendlyName"></param>
        /// <param name="notes"></param>
        /// <param name="description"></param>
        /// <param name="ipAddress"></param>
        /// <param name="deviceGuid"></param>
        /// <param name="parentGuid"></param>
        /// <param name="deviceType"></param>
        /// <param name="os"></param>
        /// <param name="osVersion"></param>
        /// <param name="freeSpace"></param>
        /// <param name="usedSpace"></param>
        /// <param name="lastReboot"></param>
        public Device(string friendlyName, string notes, string description, string ipAddress, string deviceGuid, string parentGuid, DeviceType deviceType, string deviceModel, 
            string os, string osVersion, double freeSpace, double usedSpace, DateTime lastReboot, AgentStatus agentStatus, 
            DateTime utcDiscoveryTime, string servicePack, DateTime lastLogon, string controllerIpAddress)
        {
            // Every value goes through its setter; the last argument, controllerIpAddress, is
            // stored as ControllerGuid. The service status and patch approval lists are not
            // created here and stay null.
            FriendlyName = friendlyName;
            Notes = notes;
            Description = description;
            IpAddress = ipAddress;
            Guid = deviceGuid;
            ParentGuid = parentGuid;
            this.DeviceType = deviceType;
            DeviceModel = deviceModel;
            OS = os;
            OsVersion = osVersion;
            FreeSpace = freeSpace;
            UsedSpace = usedSpace;
            LastReboot = lastReboot;
            this.AgentStatus = agentStatus;
            UtcDiscoveryTime = utcDiscoveryTime;
            ServicePack = servicePack;
            LastLogon = lastLogon;
            ControllerGuid = controllerIpAddress;
            InitializeEntityChanged();
        }

        private void InitializeEntityChanged()
        {
            EntityChanged = true;
        }

        #region Public properties

        /// <summary>
        /// Friendly name of device
        /// </summary>
        public string FriendlyName
        {
            get { return friendlyName; }
            set 
            {
                // The test is on the current field, not on value: a name can be set only while the
                // field is null or empty, after which every later assignment is ignored and
                // logged. For example, setting "PC1" on a new device stores it, and setting "PC2"
                // afterwards leaves "PC1".
                if (string.IsNullOrEmpty(friendlyName))
                {
                    EntityChanged = true;
                    friendlyName = value;
                }
                else
                {
                    Logger.Warn("Device name cannot be changed", CAT, new object[] { });
                }
            }
        }

        /// <summary>
        /// Free text notes for device
        /// </summary>
        public string Notes
        {
            get { return notes; }
            set
            {
                // As in the other setters, string != is ordinal and case-sensitive, so assigning
                // "abc" over "ABC" still counts as a change.
                if (notes != value) EntityChanged = true;
                notes = value;
            }
        }

        /// <summary>
        /// Free text description for the device
        /// </summary>
        public string Description
        {
            get { return description; }
            set
            {
                if (description != value) EntityChanged = true;
                description = value;
            }
        }

        /// <summary>
        /// IP Address of the device
        /// </summary>
        public string IpAddress
        {
            get { return ipAddress; }
            set
            {
                if (ipAddress != value) EntityChanged = true;
                ipAddress = value;
            }
        }

        /// <summary>
        /// Unique identifier for the parent group
        /// </summary>
        public string ParentGuid
        {
            get { return parentGuid; }
            set
            {
                // Null or empty is dropped without a flag, so neither this setter nor MoveToGroup
                // can clear the parent group; the device keeps its current group.
                if (string.IsNullOrEmpty(value)) return;
                if (parentGuid != value) EntityChanged = true;
                parentGuid = value;
            }
        }

        /// <summary>
        /// Type of device (workstation/server/domain controller)
        /// </summary>
        public DeviceType DeviceType
        {
            get { return deviceType; }
            set
            {
                if (deviceType != value) EntityChanged = true;
                deviceType = value;
            }
        }

        /// <summary>
        /// Model of hardware for device
        /// </summary>
        public string DeviceModel
        {
            get { return deviceModel; }
            set
            {
                if (deviceModel != value) EntityChanged = true;
                deviceModel = value;
            }
        }

        /// <summary>
        /// Operating system name for the device
        /// </summary>
        public string OS
        {
            get { return os; }
            set
            {
                if (os != value) EntityChanged = true;
                os = value;
            }
        }

        /// <summary>
        /// Operating system version
        /// </summary>
        public string OsVersion
        {
            get { return osVersion; }
            set
            {
                if (osVersion != value) EntityChanged = true;
                osVersion = value;
            }
        }

        /// <summary>
        /// Amount of free disk space on the device
        /// </summary>
        public double FreeSpace
        {
            get { return freeSpace; }
            set
            {
                if (freeSpace != value) EntityChanged = true;
                freeSpace = value;
            }
        }

        /// <summary>
        /// Amount of used disk space on the device
        /// </summary>
        public double UsedSpace
        {
            get { return usedSpace; }
            set
            {
                if (usedSpace != value) EntityChanged = true;
                usedSpace = value;
            }
        }

        /// <summary>
        /// The last time the device rebooted
        /// </summary>
        public DateTime? LastReboot
        {
            get { return lastReboot; }
            set
            {
                // Lifted comparison on DateTime?: going from null to a value, or back to null,
                // counts as a change.
                if (lastReboot != value) EntityChanged = true;
                lastReboot = value;
            }
        }

        /// <summary>
        /// Status of the agent on the device
        /// </summary>
        public AgentStatus AgentStatus
        {
            get { return agentStatus; }
            set
            {
                if(agentStatus != value)
                    EntityChanged = true;
                agentStatus = value;
            }
        }

        /// <summary>
        /// Unique identifier for the agent
        /// </summary>
        public string AgentId
        {
            get { return agentId; }
            set
            {
                if (agentId != value) EntityChanged = true;
                agentId = value;
            }
        }

        /// <summary>
        /// Status of each service on the device
        /// </summary>
        public List<ServiceStatus> ServiceStatuses
        {
            get { return serviceStatuses; }
            set
            {
                // Compares list references, not contents: assigning another list with identical
                // entries still flags a change, while edits to items in the current list are
                // picked up by the EntityChanged getter instead.
                if (serviceStatuses != value)
                    EntityChanged = true;
                serviceStatuses = value;
            }
        }

        /// <summary>
        /// The time the device was discovered
        /// </summary>
        public DateTime UtcDiscoveryTime
        {
            get { return utcDiscoveryTime; }
            set
            {
                if (utcDiscoveryTime != value) EntityChanged = true;
                utcDiscoveryTime = value;
            }
        }

        /// <summary>
        /// Service pack version for operating system
        /// </summary>
        public string ServicePack
        {
            get { return servicePack; }
            set
            {
                if (servicePack != value) EntityChanged = true;
                servicePack = value;
            }
        }

        /// <summary>
        /// The last time a user logged on to the device
        /// </summary>
        public DateTime LastLogon
        {
            get { return lastLogon; }
            set
            {
                if (lastLogon != value)
                    EntityChanged = true;
                lastLogon = value;
            }
        }

        /// <summary>
        /// Ip address of controller
        /// </summary>
        public string ControllerGuid
        {
            get { return controllerGuid; }
            set
            {
                if (controllerGuid != value)
                    EntityChanged = true;
                controllerGuid = value;
            }
        }

        public List<PatchApproval> PatchApprovals
        {
            get { return patchApprovals; }
            set
            {
                if (patchApprovals != value) EntityChanged = true;
                patchApprovals = value;
            }
        }

        /// <summary>
        /// This device specific user name for auto deployment
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set
            {
                if (userName != value) EntityChanged = true;
                userName = value;
            }
        }

        /// <summary>
        /// This device specific password for auto deployment
        /// </summary>
        [NotMapped]
        public string Password
        {
            // Decrypts on every read and encrypts on every write; the flag comes from the
            // EncryptedPassword setter, so it rises only when the new cipher text differs.
            // NotMapped keeps this plain-text form out of the Entity Framework mapping, while
            // EncryptedPassword maps to the column named Password.
            get { return Crypto.DecryptPassword(EncryptedPassword); }
            set { EncryptedPassword = Crypto.EncryptPassword(value); }
        }

        /// <summary>
        /// This device specific password for auto deployment (encrypted)
        /// </summary>
        [Column("Password")]
        public string EncryptedPassword
        {
            get { return encryptedPassword; }
            set
            {
                if (encryptedPassword != value) EntityChanged = true;
                encryptedPassword = value;
            }
        }

        /// <summary>
        /// List of device specific AV product exclusions
        /// </summary>
        public List<AntivirusExclusionEntry> AvExclusionEntries
        {
            get { return avExclusionEntries; }
            set
            {
                if (avExclusionEntries != value)
                    EntityChanged = true;
                avExclusionEntries = value;
            }
        }

        #endregion

        #region Public methods
        
        /// <summary>
        /// The type of MemberType
        /// </summary>
        public MemberType Type
        {
            get { return type; }
        }

        public override bool EntityChanged
        {
            get
            {
                // A device counts as changed when its own flag is set or any item in the three
                // owned lists reports a change, so editing an approval's Action in place makes the
                // device dirty without touching the base flag; null lists contribute nothing.
                bool internalChanges = false;

                if (patchApprovals != null)
                {
                    if (patchApprovals.Any(pa => pa.EntityChanged)) internalChanges = true;
                }
                if (serviceStatuses != null)
                {
                    if (serviceStatuses.Any(ss => ss.EntityChanged)) internalChanges = true;
                }
                if (avExclusionEntries != null)
                {
                    if (avExclusionEntries.Any(av => av.EntityChanged)) internalChanges = true;
                }

                return internalChanges || base.EntityChanged;
            }
            set
            {
                // Setting true raises only the device's own flag; setting false also clears every
                // child flag, so after a reset the getter returns false until a new change.
                base.EntityChanged = value;
                if (!value)
                {
                    if (patchApprovals != null)
                    {
                        patchApprovals.ForEach(pa => { if (pa.EntityChanged) pa.EntityChanged = false; });
                    }
                    if (serviceStatuses != null)
                    {
                        serviceStatuses.ForEach(ss => { if (ss.EntityChanged) ss.EntityChanged = false; });
                    }
                    if (avExclusionEntries != null)
                    {
                        avExclusionEntries.ForEach(av => { if (av.EntityChanged) av.EntityChanged = false; });
                    }
                }
            }
        }

        /// <summary>
        /// Moves the device to the given group
        /// </summary>
        public void MoveToGroup(string groupGuid)
        {
            ParentGuid = groupGuid;
        }

        public ServiceStatus GetStatusForService(Service service)
        {
            // Returns null both when there are no statuses and when none matches; otherwise the
            // first match by Service, so any later duplicate is never returned.
            if (ServiceStatuses == null || ServiceStatuses.Count == 0) return null;
            return ServiceStatuses.FirstOrDefault(s => s.Service == service);
        }

        /// <summary>
        /// Set the device a patch approval for a particular title
        /// </summary>
        /// <param name="patchTitle"></param>
        /// <param name="patchDate"></param>
        /// <param name="action"></param>
        public void AddPatchApproval(string patchTitle, DateTime patchDate, ApprovalAction action)
        {
            // Created lazily because the field can be null after deserialization or after the
            // field-list constructor.
            if(patchApprovals == null)
            {
                patchApprovals = new List<PatchApproval>();
            }
            // Title and date together identify an approval: the same title with a different date
            // is added as a separate entry.
            if (GetPatchApproval(patchTitle, patchDate) == null)
            {
                patchApprovals.Add(new PatchApproval
                {
                    PatchTitle = patchTitle,
                    PatchDate = patchDate,
                    Action = action
                });
                EntityChanged = true;
            }
            else
            {
                SetActionForPatch(patchTitle, patchDate, action); //if the approval already exists, overwrite with the given action
            }
        }

        /// <summary>
        /// Gets the approval for a patch
        /// </summary>
        /// <returns></returns>
        public PatchApproval GetPatchApproval(string patchTitle, DateTime patchDate)
        {
            if (patchApprovals == null || patchApprovals.Count == 0) return null;
            // Titles are compared with invariant-culture rules ignoring case, dates to the tick,
            // so "KB1" and "kb1" at the same instant match but not one millisecond apart. Each
            // stored approval needs a non-null PatchTitle, since Equals is called on it.
            return patchApprovals.FirstOrDefault(pa => pa.PatchTitle.Equals(patchTitle, StringComparison.InvariantCultureIgnoreCase) && pa.PatchDate == patchDate);
        }

        /// <summary>
        /// gets an approval action for a patch
        /// </summary>
        /// <returns></returns>
        public ApprovalAction? GetActionForPatch(string patchTitle, DateTime patchDate)
        {
            PatchApproval approval = GetPatchApproval(patchTitle, patchDate);
            // Null means the device holds no approval of its own, letting callers tell a missing
            // entry from a stored action.
            return approval == null ? (ApprovalAction?)null : approval.Action;
        }

        /// <summary>
        /// gets the context dependent action for the device
        /// </summary>
        /// <returns></returns>
        public ApprovalAction? GetEffectiveActionForPatch(string patchTitle, DateTime patchDate, Group group)
        {
            ApprovalAction? action = GetActionForPatch(patchTitle, patchDate);
            // A device-level action wins when present; only when the device has none is the group
            // asked, so group must be non-null in that case.
            return action.HasValue ? action.Value : group.GetActionForPatch(patchTitle, patchDate);
        }

        /// <summary>
        /// sets an approval action for a patch, creates one if it does not exist
        /// </summary>
        /// <returns></returns>
        public void SetActionForPatch(string patchTitle, DateTime patchDate, ApprovalAction action)
        {
            // Updates Action on the stored object in place and raises the device's own flag as
            // well; when nothing matches, AddPatchApproval finds no entry and appends, so the
            // hand-off stops after one call.
            var approval = GetPatchApproval(patchTitle, patchDate);
            if (approval != null)
            {
                approval.Action = action;
                EntityChanged = true;
            }
            else
            {
                AddPatchApproval(patchTitle, patchDate, action);
            }
        }

        /// <summary>
        /// sets an approval action for a patch
        /// </summary>
        public void SetActionForPatch(PatchApproval approval)
        {
            // A null approval is ignored. Only PatchTitle, PatchDate and Action are read from it;
            // a missing entry is created as a new object, so later edits to the passed object
            // don't reach the device.
            if (approval == null)
                return;

            var approval2 = GetPatchApproval(approval.PatchTitle, approval.PatchDate);

            if (approval2 == null) //if it doesn't exist, add it
                AddPatchApproval(approval.PatchTitle, approval.PatchDate, approval.Action);
            else //if it does, just modify the existing one
            {
                approval2.Action = approval.Action;
                EntityChanged = true;
            }
        }

        /// <summary>
        /// Compares against the same device from database, returning true if changes need to be committed
        /// </summary>
        /// <param name="inDatabase"></param>
        /// <returns></returns>
        public bool NeedsDatabaseUpdate(Device inDatabase)
        {
            // Returns at the first difference, so the order of checks affects only speed, not the
            // result. inDatabase must be non-null, since its members are read without a check.
            if (StringChanged(ParentGuid, inDatabase.ParentGuid)) return true; //string
            if (StringChanged(FriendlyName, inDatabase.FriendlyName)) return true; //string
            if (StringChanged(Notes, inDatabase.Notes)) return true; //string
            if (StringChanged(Description, inDatabase.Description)) return true; //string
            if (StringChanged(IpAddress, inDatabase.IpAddress)) return true; //string
            if (DeviceType != inDatabase.DeviceType) return true;
            if (StringChanged(DeviceModel, inDatabase.DeviceModel)) return true; //string
            // Truncating toward zero means 10:00:00.2 against 10:00:00.9 (-0.7 s) gives 0 and is
            // equal, while 10:00:00.9 against 10:00:02.0 (-1.1 s) gives -1 and is a change.
            if (Math.Truncate((LastLogon - inDatabase.LastLogon).TotalSeconds) != 0) return true; //not sub-second resolution
            if (StringChanged(OS, inDatabase.OS)) return true; //string
            if (StringChanged(OsVersion, inDatabase.OsVersion)) return true; //string
            if (FreeSpace != inDatabase.FreeSpace) return true;
            if (UsedSpace != inDatabase.UsedSpace) return true;
            // Reboot times are compared only when both sides have a value; a value on one side and
            // null on the other is not reported as a change.
            if (LastReboot.HasValue)
                if (inDatabase.LastReboot.HasValue)
                    if (Math.Truncate((LastReboot.Value - inDatabase.LastReboot.Value).TotalSeconds) != 0) return true; //not sub-second resolution
            if(AgentStatus != inDatabase.AgentStatus) return true;
            // AgentId uses ordinal ==, not StringChanged, so null against empty, or a case
            // difference, counts as a change.
            if (AgentId != inDatabase.AgentId) return true;
            if (StringChanged(ServicePack, inDatabase.ServicePack)) return true;
            if (DeviceType != inDatabase.DeviceType) return true;
            if (StringChanged(ControllerGuid, inDatabase.ControllerGuid)) return true;
            // A null local list always reports a change. Otherwise each local status is matched by
            // Service to a stored one and compared with ServiceStatus.Equals; with no stored match
            // the comparison is against null. Stored statuses with no local counterpart are not
            // checked.
            if (ServiceStatuses == null || ServiceStatuses.Any(ss => !ss.Equals(inDatabase.ServiceStatuses?.FirstOrDefault(ss2 => ss2.Service == ss.Service)))) return true;
            // Set comparison ignores order and duplicates and relies on PatchApproval's Equals and
            // GetHashCode; a null local list always counts as a change, a null stored list as
            // empty.
            if (PatchApprovals == null || !new HashSet<PatchApproval>(PatchApprovals).SetEquals(inDatabase.PatchApprovals ?? new List<PatchApproval>())) return true;
            // Here a null list on either side is treated as empty, so null against an empty list
            // is no change.
            if (!new HashSet<AntivirusExclusionEntry>(AvExclusionEntries ?? new List<AntivirusExclusionEntry>()).SetEquals(inDatabase.AvExclusionEntries ?? new List<AntivirusExclusionEntry>())) return true;
            if (StringChanged(UserName, inDatabase.UserName)) return true;
            // Compares decrypted values, so only the plain-text passwords matter, not the stored
            // cipher text.
            if (StringChanged(Password, inDatabase.Password)) return true;
            
            return false;
        }

        private bool StringChanged(string newString, string oldString)
        {
            // Null and empty count as equal; anything else is compared ignoring case. For example
            // ("", null) gives false, ("Srv", "SRV") false, (null, "x") true, and ("x", null) true
            // because Equals with null returns false.
            if (string.IsNullOrEmpty(newString))
            {
                if (!string.IsNullOrEmpty(oldString)) return true;
            }
            else if (!newString.Equals(oldString, StringComparison.InvariantCultureIgnoreCase)) return true;

            return false;
        }
        #endregion

        /// <summary>
        /// Equals method for Device object
        /// </summary>
        /// <param name="obj">Device</param>
        /// <returns>Whether equals</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is Device item))
                return false;

            // Identity is the Guid string ignoring case, which agrees with GetHashCode because
            // parsing a GUID also ignores letter case.
            return Guid.Equals(item.Guid, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// GetHashCode for Device entity
        /// </summary>
        /// <returns>Hash Code for entity</returns>
        public override int GetHashCode()
        {
            // Parses the string so values differing only in case hash alike; Guid must hold a
            // parseable GUID, otherwise the Guid constructor throws FormatException, or
            // ArgumentNullException for null.
            return new Guid(Guid).GetHashCode();
        }

        #region IEquatable Implementation

        public bool Equals(Device other)
        {
            // Same rule as Equals(object), used by typed lookups such as List.Contains or
            // HashSet<Device>.
            if (other == null)
                return false;

            return Guid.Equals(other.Guid, StringComparison.InvariantCultureIgnoreCase);
        }
        #endregion

        /// <summary>
        /// Works as an upsert keyed on path ignoring case, so "C:\Temp" and "c:\temp" are one
        /// entry; EntityChanged is set even when the stored comment already equals the new one, and
        /// every stored Path must be non-null.
        /// </summary>
        public void AddAntivirusExclusionEntry(string path, string comment)
        {
            if (avExclusionEntries == null)
            {
                avExclusionEntries = new List<AntivirusExclusionEntry>();
            }
            // If path exists, update the comment of the existing element
            var existingAVEntry = AvExclusionEntries.Find(cee => cee.Path.Equals(path, StringComparison.InvariantCultureIgnoreCase));
            if (existingAVEntry == null)
                AvExclusionEntries.Add(new AntivirusExclusionEntry { Path = path, Comment = comment });
            else
                existingAVEntry.Comment = comment;

            EntityChanged = true;
        }
        /// <summary>
        /// Same as AddAntivirusExclusionEntry, so editing a path that isn't present adds it.
        /// </summary>
        public void EditAntivirusExclusionEntry(String path, String comment) { AddAntivirusExclusionEntry(path, comment); }

        public void RemoveAntivirusExclusionEntry(String path)
        {
            // A missing list or unknown path does nothing and leaves the flag untouched; only the
            // first matching entry is removed.
            if (AvExclusionEntries == null) return;
            AntivirusExclusionEntry avExclusionEntry = AvExclusionEntries.Find
                (cee => cee.Path.Equals(path, StringComparison.InvariantCultureIgnoreCase));
            if (avExclusionEntry != null)
            {
                AvExclusionEntries.Remove(avExclusionEntry);
                EntityChanged = true;
            }
        }
    }
}
