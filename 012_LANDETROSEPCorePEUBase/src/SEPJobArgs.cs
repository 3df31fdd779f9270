using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Security.Cryptography;

using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.ControllerManager.Base;

namespace LANDETRO.SEP.Core.PEU.Base
{
    /// <summary>
    /// Every derived argument type must be listed as a KnownType. Otherwise the DataContract
    /// serializer rejects it when it is sent as SEPJobArgs.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SEPJobPolicyArgs))]
    [KnownType(typeof(SEPJobChangeArgs))]
    [KnownType(typeof(SEPJobChangeServiceArgs))]
    [KnownType(typeof(SEPJobChangePatchArgs))]
    [KnownType(typeof(SEPJobStartLANGuardScanArgs))]
    [KnownType(typeof(SEPJobCreateNotificationArgs))]
    [KnownType(typeof(SEPJobOwnerActionArgs))]
    [KnownType(typeof(SEPJobMessageArgs))]
    [KnownType(typeof(SEPJobRebootArgs))]
    [KnownType(typeof(SEPJobCreateReportArgs))]
    [KnownType(typeof(SEPJobCreateReportScheduleArgs))]
    [KnownType(typeof(SEPJobCreateNotificationForReportArgs))]
    [KnownType(typeof(SEPJobCreateReportConfigurationArgs))]
    [KnownType(typeof(SEPAVJobArgs))]
    public class SEPJobArgs
    {
        #region properties
        /// <summary>
        /// What device the job will notify about
        /// </summary>
        [DataMember]
        public string DeviceName { get; set; }

        /// <summary>
        /// What tenant the job is executed in 
        /// </summary>
        [DataMember]
        public string TenantName { get; set; }
        #endregion

        #region constructor
        public SEPJobArgs(){}
        
        /// <param name="tenantName">Get from: Common.Models.SecurityContext</param>
        public SEPJobArgs( string tenantName)
        {
            TenantName = tenantName;
        }

        /// <param name="deviceName">Get from Common.Models.SecurityContext Device.Name</param>
        public SEPJobArgs(string deviceName, string tenantName)
        {
            DeviceName = deviceName;
            TenantName = tenantName;
        }

        #endregion

        #region methods

        /// <summary>
        /// Makes a stringbuilder out of all the arguments. Used to make a hash for this class
        /// </summary>
        /// <returns></returns>
        public virtual string GetArgumentsHash(int outputLength)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(TenantName).Append(DeviceName);

            return GenerateHash(outputLength,sb);
        }


        #region statics
        /// <summary>
        /// Tools for jobs to generate hash values
        /// </summary>
        /// <param name="concatInput"></param>
        /// <returns></returns>
        protected static string GenerateHash(int outputLength, StringBuilder concatInput)
        {
            if (concatInput == null) throw new ArgumentNullException("concatInput");

            using (SHA256Managed sha = new SHA256Managed())
            {
                string retValue = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(concatInput.ToString())));

                if (outputLength != 0)
                {
                    int length = retValue.Length < outputLength ? retValue.Length : outputLength;
                    retValue = retValue.Substring(0, length);
                }

                // '/' is not allowed in file names, so it is swapped for '('. '+' and '=' are left
                // unchanged.
                return retValue.Replace('/', '(');
            }
        }

        #endregion        
        #endregion
    }


    
    /// <summary>
    /// Contains the neessary information for starting a Reboot Job
    /// </summary>
    [DataContract]
    public class SEPJobRebootArgs : SEPJobArgs
    {

        #region properties
        /// <summary>
        /// If this is empty, there will be no message shown to the user
        /// </summary>
        [DataMember]
        public string MessageText { get; set; }

        /// <summary>
        /// If this is empty, there will be no message shown to the user
        /// </summary>
        [DataMember]
        public string HeaderText { get; set; }

        /// <summary>
        /// If forced, all applications will be closed with no save dialog
        /// </summary>
        [DataMember]
        public bool Forced { get; set; }

        /// <summary>
        /// Since the job will use EntLib, and Message Service that takes a time interval, the minutes will be converted to ms
        /// </summary>
        [DataMember]
        public int Minutes { get; set; } 
        #endregion


        public SEPJobRebootArgs(string deviceName, bool forced, int minutes, string headerText, string messageText, string tenantName):base(deviceName, tenantName)
        {
            MessageText = messageText;
            HeaderText = headerText;
            Forced = forced;
            Minutes = minutes;
        }

        public override string GetArgumentsHash(int outputLength)
        {
            StringBuilder sb = new StringBuilder();

            // Nulls are appended as empty strings, so null and empty produce the same hash.
            sb.Append(DeviceName ?? String.Empty).Append(MessageText ?? String.Empty).
                Append(HeaderText ?? String.Empty).Append(Forced).Append(Minutes).Append(TenantName ?? String.Empty);

            return GenerateHash(outputLength,sb);
        }
        


    }

    [DataContract]
    public class SEPJobMessageArgs : SEPJobArgs
    {
       
        #region properties
        /// <summary>
        /// The message to be sent
        /// </summary>
        [DataMember]
        public string Message { get; set; } 
        #endregion


        public SEPJobMessageArgs(string deviceName, string message, string tenantName):base(deviceName, tenantName)
        {
            Message = message;
        }


        public override string GetArgumentsHash(int outputLength)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(DeviceName ?? String.Empty).Append(Message ?? String.Empty).Append(TenantName ?? String.Empty);

            return GenerateHash(outputLength,sb);
        }

    }

    /// <summary>
    /// Base for jobs that install or remove content, when creatign the SEP PEU Controller job
    /// </summary>
    [DataContract]
    public class SEPJobChangeArgs : SEPJobArgs
    {
        #region properties
        /// <summary>
        ///  Wheater to install or remove content
        /// </summary>
        [DataMember]
        public bool Install { get; set; } 
        #endregion


        public SEPJobChangeArgs(string deviceName, string tenantName, bool install):base(deviceName, tenantName)
        {
            Install = install;
        }
    }

    /// <summary>
    /// Contains the enum values identifying the services that can be intalled, when creatign the SEP PEU Controller job
    /// </summary>
    [DataContract]
    public class SEPJobChangeServiceArgs : SEPJobChangeArgs
    {
        /// <summary>
        /// Is just combining the argument string
        /// </summary>
        /// <param name="outputLength"></param>
        /// <returns></returns>
        public override string GetArgumentsHash(int outputLength)
        {
            StringBuilder sb = new StringBuilder();
            // The service list order affects the hash. A null ServicesTypes throws here.
            sb.Append(string.Join(string.Empty, ServicesTypes.Select(sat => sat.ToString()))).
                Append(TenantName).Append(DeviceName).Append(Install.ToString());

            return GenerateHash(outputLength, sb);
        }


        #region properties
        /// <summary>
        /// Non-empty list of endables services that the PEU should enable on one or multiple devices
        /// </summary>
        [DataMember]
        public List<SEPPEUServiceType> ServicesTypes { get; set; } 
        #endregion

        public SEPJobChangeServiceArgs(List<SEPPEUServiceType> servicesTypes, string tenantName, string deviceName, bool install):base(deviceName,tenantName,install)
        {
            ServicesTypes = servicesTypes;
        }
    }

    [DataContract]
    public class SEPJobChangePatchArgs : SEPJobChangeArgs
    {
        /// <summary>
        /// Is just combining the argument string
        /// </summary>
        /// <param name="outputLength"></param>
        /// <returns></returns>
        public override string GetArgumentsHash(int outputLength)
        {
            StringBuilder sb = new StringBuilder();
            // PatchDate uses a fixed invariant format, so the hash is independent of locale.
            sb.Append(PatchDigest).Append(TenantName).Append(DeviceName).Append(PatchTitle).
                Append(PatchDate.ToString("HH:mm:ss dd-MM-yyyy", CultureInfo.InvariantCulture)).Append(Install.ToString());

            return GenerateHash(outputLength, sb);
        }

        #region properties

        /// <summary>
        /// of the upgrade/opdate/mmu
        /// </summary>
        [DataMember]
        public string PatchDigest { get; set; }

        /// <summary>
        /// Used to show the user the installed patch
        /// </summary>
        [DataMember]
        public string PatchTitle { get; set; }

        /// <summary>
        /// To determine when to remove/reinstall the MM
        /// </summary>
        [DataMember]
        public DateTime PatchDate { get; set; }
        #endregion

        public SEPJobChangePatchArgs(string patchDigest, string tenantName, string deviceName, string patchTitle, DateTime patchDate, bool install)
            :base(deviceName, tenantName, install)
        {
            PatchDigest = patchDigest;
            PatchTitle = patchTitle;
            PatchDate = patchDate;
        }

    }

    /// <summary>
    /// Contains the information specific to starting a LAnguard scanning job
    /// </summary>
    [DataContract]
    public class SEPJobStartLANGuardScanArgs : SEPJobArgs
    {
        
    }


    [DataContract]
    public class SEPJobCreateNotificationArgs : SEPJobArgs
    {
        /// <summary>
        /// Is just combining the argument string
        /// </summary>
        /// <param name="outputLength"></param>
        /// <returns></returns>
        public override string GetArgumentsHash(int outputLength)
        {
            return GenerateHash(outputLength, AsString());
        }

        /// <summary>
        /// Any Notification that is null, or that has null Arguments, throws here. Arguments are
        /// appended in enumeration order.
        /// </summary>
        public StringBuilder AsString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.Notification.Category.ToString()).Append(Notification.Date.ToString("HH:mm:ss dd-MM-yyyy", CultureInfo.InvariantCulture)).
                Append(Notification.DeviceGroupGuid ?? String.Empty).Append(Notification.DeviceName ?? String.Empty).
                Append(Notification.Reason.ToString()).Append(Notification.Source.ToString());

            foreach (var kvp in Notification.Arguments)
            {
                sb.Append(kvp.Key).Append(kvp.Value);
            }
            return sb;
        }

        #region properties
        /// <summary>
        /// The item to send to the Notification Module
        /// </summary>
        [DataMember]
        public NotificationData Notification { get; set; } 
        #endregion



        public SEPJobCreateNotificationArgs(NotificationData notification, string tenantName) : base(tenantName) { Notification = notification; }
    }

    /// <summary>
    /// Job Args used by the AVListController. Since Daldario must have a unique ID, it's part of the create job call
    /// </summary>
    [DataContract]
    public class SEPAVJobArgs : SEPJobArgs
    {
        /// <summary>
        /// DAT file name
        /// </summary>
        [DataMember]
        public string DaldarioId { get; set; }

        /// <summary>
        /// Used to determine which list we should add package to
        /// </summary>
        [DataMember]
        public AVListType AvListType { get; set; }

        /// <summary>
        /// Is just combining the argument string
        /// </summary>
        /// <param name="outputLength"></param>
        /// <returns></returns>
        public override string GetArgumentsHash(int outputLength)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(AvListType.ToString());
            sb.Append(DeviceName);
            sb.Append(DaldarioId);
            sb.Append(TenantName);

            return GenerateHash(outputLength, sb);
        }

        public SEPAVJobArgs(string deviceName, string tenantName, string daldarioId, AVListType avListType) : base(deviceName,tenantName)
        {
            DaldarioId = daldarioId;
            AvListType = avListType;
        }
    }

    /// <summary>
    /// Specialization of a CreateNotificationJob
    /// </summary>
    [DataContract]
    public class SEPJobCreateNotificationForReportArgs : SEPJobCreateNotificationArgs
    {
        /// <summary>
        /// Id of the report generated
        /// </summary>
        [DataMember]
        public string ReportGuid { get; set; }

        public override string GetArgumentsHash(int outputLength)
        {
            // Extends the notification hash with the report guid, so the same notification for two
            // reports does not share a ticket.
            StringBuilder sb = AsString().Append(ReportGuid);
            return GenerateHash(outputLength, sb);
        }

        /// <summary>
        /// Notification is assigned again after the base constructor has already set it.
        /// </summary>
        public SEPJobCreateNotificationForReportArgs(NotificationData notification, string tenantName, string reportGuid) : base(notification, tenantName) { Notification = notification; ReportGuid = reportGuid; }
    }

    /// <summary>
    /// Contains the necessary information to create a report
    /// </summary>
    [DataContract]
    public class SEPJobCreateReportArgs : SEPJobArgs
    {
        /// <summary>
        /// Is just combining the argument string
        /// </summary>
        /// <param name="outputLength"></param>
        /// <returns></returns>
        public override string GetArgumentsHash(int outputLength)
        {
            return GenerateHash(outputLength, AsString());
        }

        /// <summary>
        /// ReportConfigData, ReportFilters, ReportOwners and ForwardTo must all be non-null, or
        /// this throws.
        /// </summary>
        protected StringBuilder AsString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(TenantName).Append(ReportConfigData.Guid).Append(ReportConfigData.TenantName).
                Append(ReportConfigData.Name).Append(ReportConfigData.Description).
                Append(ReportConfigData.ReportDocumentType.ToString()).
                Append(ReportConfigData.ReportAccessType.ToString()).
                Append(ReportConfigData.ReportTypeId.ToString()).
                Append(ReportConfigData.IsFavourite.ToString()).
                Append(ReportConfigData.IsAttachment.ToString()).
                Append(ReportConfigData.SendNotification.ToString()).
                Append(ReportConfigData.CreatedBy).Append(ReportConfigData.ReportFilters.AsXmlString());

            foreach (string s in ReportConfigData.ReportOwners)
            {
                sb.Append(s);
            }

            foreach (string s in ReportConfigData.ForwardTo)
            {
                sb.Append(s);
            }

            return sb;
        }


        #region properties
        /// <summary>
        /// Holds information about this report: Guid, Tenant, Creator and report type
        /// </summary>
        [DataMember]
        public ReportConfigData ReportConfigData { get; set; } 
        #endregion

        /// <summary>
        /// Creates new SEPJobCreateReportArgs class instance.
        /// </summary>
        public SEPJobCreateReportArgs(string tenantName, ReportConfigData reportConfigData) : base(tenantName) { ReportConfigData = reportConfigData; }
    }

    [DataContract]
    public class SEPJobCreateReportScheduleArgs : SEPJobCreateReportConfigurationArgs
    {
        /// <summary>
        /// Is just combining the argument string
        /// </summary>
        /// <param name="outputLength"></param>
        /// <returns></returns>
        public override string GetArgumentsHash(int outputLength)
        {
            // Starts from the configuration hash text and then adds schedule fields. Dates use a
            // fixed invariant format, so they are independent of locale.
            StringBuilder sb = AsString();
            sb.Append(ScheduledReportConfigData.FirstOrLast.ToString()).
                Append(ScheduledReportConfigData.LastGenerationTime.ToString("HH:mm:ss dd-MM-yyyy", CultureInfo.InvariantCulture)).
                Append(ScheduledReportConfigData.NextGenerationTime.ToString("HH:mm:ss dd-MM-yyyy", CultureInfo.InvariantCulture)).
                Append(ScheduledReportConfigData.OnTime.ToString("HH:mm:ss dd-MM-yyyy", CultureInfo.InvariantCulture));

            foreach (DailyScheduleData dsd in ScheduledReportConfigData.DailySchedules)
            {
                sb.Append(dsd.DayOfWeek.ToString()).
                    Append(dsd.Time.ToString("HH:mm:ss dd-MM-yyyy", CultureInfo.InvariantCulture));
            }
            return GenerateHash(outputLength, sb);
        }

        #region properties
        [DataMember]
        public ScheduledReportConfigData ScheduledReportConfigData { get; set; } 
        #endregion

        /// <summary>
        /// The same object is passed to the base as the custom report configuration and is also
        /// kept as the schedule data.
        /// </summary>
        public SEPJobCreateReportScheduleArgs(string tenantName, ScheduledReportConfigData scheduledReportConfigData) :base(tenantName, scheduledReportConfigData) { ScheduledReportConfigData = scheduledReportConfigData; }
    }


    /// <summary>
    /// Contains the necessary information to register a new report in the DB
    /// </summary>
    [DataContract]
    public class SEPJobCreateReportConfigurationArgs : SEPJobArgs
    {
        /// <summary>
        /// Is just combining the report configuration into a string
        /// </summary>
        /// <returns></returns>
        protected StringBuilder AsString()
        {
            StringBuilder sb = new StringBuilder();
            // Requires CustomReportConfig, its ReportConfiguration, ReportFilters, owners and
            // forward list to be non-null.
            sb.Append(TenantName).Append(CustomReportConfig.ReportConfiguration.Guid).
                Append(CustomReportConfig.ReportConfiguration.TenantName).
                Append(CustomReportConfig.ReportConfiguration.Name).
                Append(CustomReportConfig.ReportConfiguration.Description).
                Append(CustomReportConfig.ReportConfiguration.ReportDocumentType.ToString()).
                Append(CustomReportConfig.ReportConfiguration.ReportAccessType.ToString()).
                Append(CustomReportConfig.ReportConfiguration.ReportTypeId.ToString()).
                Append(CustomReportConfig.ReportConfiguration.IsFavourite.ToString()).
                Append(CustomReportConfig.ReportConfiguration.IsAttachment.ToString()).
                Append(CustomReportConfig.ReportConfiguration.SendNotification.ToString()).
                Append(CustomReportConfig.ReportConfiguration.CreatedBy).Append(CustomReportConfig.ReportConfiguration.ReportFilters.AsXmlString());

            foreach (string s in CustomReportConfig.ReportConfiguration.ReportOwners)
            {
                sb.Append(s);
            }

            foreach (string s in CustomReportConfig.ReportConfiguration.ForwardTo)
            {
                sb.Append(s);
            }

            return sb;
        }

        #region properties
        /// <summary>
        /// Holds information about this report: Guid, Tenant, Creator and report type
        /// </summary>
        [DataMember]
        public CustomReportConfigData CustomReportConfig { get; set; } 
        #endregion

        /// <summary>
        /// Creates new SEPJobCreateReportConfigurationArgs class instance.
        /// </summary>
        public SEPJobCreateReportConfigurationArgs(string tenantName, CustomReportConfigData customReportConfigData) : base(tenantName) { CustomReportConfig = customReportConfigData; }
    }

    /// <summary>
    /// Contains the neessary information for starting a Owner Manipulation Job
    /// Used for actions: Mark notifications as Read/Unread,...
    /// </summary>
    [DataContract]
    public class SEPJobOwnerActionArgs : SEPJobArgs
    {

        #region properties
        /// <summary>
        /// The value that will be acted upon (i.e False)
        /// </summary>
        [DataMember]
        public string Identifier { get; set; }

        /// <summary>
        /// Which owner should be manipulated
        /// </summary>
        [DataMember]
        public string Owner { get; set; }

        [DataMember]
        public bool Action { get; set; }
        #endregion

        /// <summary>
        /// Is just combining the argument string
        /// </summary>
        /// <param name="outputLength"></param>
        /// <returns></returns>
        public override string GetArgumentsHash(int outputLength)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(DeviceName ?? String.Empty).Append(Identifier ?? String.Empty).
                Append(Owner ?? String.Empty).Append(Action.ToString()).Append(TenantName ?? String.Empty);

            return GenerateHash(outputLength, sb);
        }
        /// <summary>
        /// Sets Action after the three-argument constructor has run. Without this, Action stays
        /// false.
        /// </summary>
        public SEPJobOwnerActionArgs(string id, bool notificationAction, string owner, string tenantName):this(id,owner,tenantName) { Action = notificationAction; }

        /// <summary>
        /// Enables GetOwners functionality
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="id"></param>
        public SEPJobOwnerActionArgs(string id, string owner, string tenantName):base(tenantName) { Identifier = id; Owner = owner; }
    }


    /// <summary>
    /// A job that is concerned about policies
    /// Example 1: Delete Policy => guid as identifier with that guid's policy
    /// Example 2: Get Policies => guids of all policies currently installed on the machine
    /// Because Policies supports an action of getting all policies, the name was changed to a more generic name: Job policy args which can be used for gets and sets
    /// </summary>
    [DataContract]
    public class SEPJobPolicyArgs : SEPJobArgs
    {
        #region properties

        /// <summary>
        /// This property is ignored in it state, but if it is an empty guid, the policy created with it will be an all-encompassing one
        /// </summary>
        [DataMember]
        public string Guid { get; set; } 
        #endregion

        /// <summary>
        /// Is just combining the argument string
        /// </summary>
        /// <param name="outputLength"></param>
        /// <returns></returns>
        public override string GetArgumentsHash(int outputLength)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Guid).Append(TenantName).Append(DeviceName);

            return GenerateHash(outputLength,sb);
        }


        public SEPJobPolicyArgs(string guid, string tenantName) : base(tenantName) { Guid = guid; }
        public SEPJobPolicyArgs(string guid, string tenantName,string deviceName) : this(guid,tenantName)
        {
            DeviceName = deviceName;
        }
        
    }

    /// <summary>
    /// Desribes a job/job group failure
    /// </summary>
    [DataContract]
    public class SEPJobFailure
    {
        /// <summary>
        /// When the failure occured
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime DateFailed { get; set; }

        /// <summary>
        /// Why did it fail. If it's an enum, should specify all values in the desc
        /// </summary>
        [DataMember]
        public SEPJobFailureSource JobFailureSource;

        /// <summary>
        /// What job failed
        /// </summary>
        [DataMember]
        public SEPJobFailureType JobFailureType;

        /// <summary>
        /// Additional description
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Description { get; set; } // Extra info on the failure in string format

        /// <summary>
        /// Creates job failure
        /// </summary>
        public SEPJobFailure()
        {
            // Local time, not UTC.
            DateFailed = DateTime.Now;
        }

        /// <summary>
        /// Creates job failure
        /// </summary>
        /// <param name="failureType"></param>
        /// <param name="description"></param>
        public SEPJobFailure(SEPJobFailureType failureType, SEPJobFailureSource source, string description) : this()
        {
            JobFailureSource = source;
            JobFailureType = failureType;
            Description = description;
        }
    }


    [DataContract]
    public class SEPDelayedJob : SEPJob 
    {
        /// <summary>
        /// Defaults execution to 60 seconds after creation, in local time.
        /// </summary>
        public SEPDelayedJob(SEPJobType jobType, SEPJobArgs jobArguments) : this(jobType, jobArguments, DateTime.Now.AddSeconds(60)) { }

        public SEPDelayedJob(SEPJobType jobType, SEPJobArgs jobArguments, DateTime executionTime) : base(jobType, jobArguments)
        {
            ExecutionTime = executionTime;
        }

        /// <summary>
        /// As long as this date is not passed the job will be ignored. Deafult now + 60 seconds
        /// </summary>
        [DataMember]
        public DateTime ExecutionTime {get;set;}
    }
}
