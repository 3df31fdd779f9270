using LANDETRO.SEP.UI.Models.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// The model to represent the Endpoint Control policy settings
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ECPolicySettingsModel : BaseReturnModel
    {
        /// <summary>
        /// Default constructor for the EC policy
        /// </summary>
        public ECPolicySettingsModel()
        {
            // Lists start empty so rules and device exceptions can be added at once; AllFileTypes
            // is not created and starts null.
            RegisterTrial = false;
            ChildGroupGuids = new List<String>();
            PolicyRules = new List<ECPolicyRuleModel>();
            GlobalBlacklistedDevices = new List<DeviceExceptionModel>();
            GlobalWhitelistedDevices = new List<DeviceExceptionModel>();
        }

        /// <summary>
        /// If user is allowed to modify the current policy 
        /// </summary>
        public Boolean UserAllowedToModify { get; set; }

        /// <summary>
        /// If user is allowed to disable the current policy
        /// </summary>
        public Boolean UserAllowedToDisable { get; set; }

        /// <summary>
        /// If the user is allowed to define exceptions on the current policy
        /// </summary>
        public Boolean UserAllowedToDefineExceptions { get; set; }

        /// <summary>
        /// The group identifier for the current group
        /// </summary>
        public String GroupGuid { get; set; }

        /// <summary>
        /// The identifier of this policy
        /// </summary>
        public String Guid { get; set; }

        /// <summary>
        /// The name of this policy
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// The service type of this policy
        /// </summary>
        public String ServiceType { get; set; }

        /// <summary>
        /// If this policy is enabled or not
        /// </summary>
        public Boolean Enabled { get; set; }

        /// <summary>
        /// If this policy represents the EC service isn't enabled
        /// </summary>
        public Boolean ServiceEnabled { get; set; }

        /// <summary>
        /// If this policy represents a trial version of the EC
        /// </summary>
        public Boolean RegisterTrial { get; set; }

        /// <summary>
        /// If the policy can be applied to all child groups
        /// </summary>
        public Boolean ApplyGroupPolicyEnabledToChildren { get; set; }

        /// <summary>
        /// The service license status of this policy
        /// </summary>
        public ServiceLicenseStatusEnumModel ServiceLicenseStatus { get; set; }

        /// <summary>
        /// The list of child groups that can have this policy enabled
        /// </summary>
        public List<String> ChildGroupGuids { get; set; }

        /// <summary>
        /// If this policy is inheriting its settings from its parent
        /// </summary>
        public Boolean InheritFromParent { get; set; }

        /// <summary>
        /// The group identifier for the parent policy
        /// </summary>
        public String InheritFromParentGuid { get; set; }

        /// <summary>
        /// The name of the parent policy
        /// </summary>
        public String InheritFromParentName { get; set; }
        
        /// <summary>
        /// The list with device exceptions that will be automatically blacklised for all policy rules
        /// </summary>
        public List<DeviceExceptionModel> GlobalBlacklistedDevices { get; set; }

        /// <summary>
        /// The list with device exceptions that will be automatically whitelisted for all policy rules
        /// </summary>
        public List<DeviceExceptionModel> GlobalWhitelistedDevices { get; set; }

        /// <summary>
        /// The list with rules to be applied for this policy
        /// </summary>
        public List<ECPolicyRuleModel> PolicyRules { get; set; }

        /// <summary>
        /// Starts null; the constructor does not create it.
        /// </summary>
        public AllFileTypes AllFileTypes { get; set; }

    }
}
