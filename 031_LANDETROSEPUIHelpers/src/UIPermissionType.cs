namespace LANDETRO.SEP.UI.Helpers
{
    public enum UIPermissionType : int
    {
        /// <summary>Can create a new group.</summary>
        AddGroups = 0,
        /// <summary>Can modify a group's name, type and information.</summary>
        ModifyGroups = 1,
        /// <summary>Can view all devices in a group's hierarchical sub tree.</summary>
        ViewGroups = 2,
        /// <summary>Can move devices into another group.</summary>
        MoveDevices = 3,
        /// <summary>Can remove devices from a group.</summary>
        RemoveDevices = 4,
        /// <summary>Can view and perform device operations.</summary>
        ManageDeviceOperations = 5,
        
        /// <summary>Can view and modify endpoint protection policy settings.</summary>
        ModifyPolicySettings = 6,
        /// <summary>Can override endpoint protection settings using exceptions.</summary>
        DefinePolicyExceptions = 7,
        /// <summary>Can disable endpoint protection settings.</summary>
        DisablePolicies = 8,

        /// <summary>Can generate and view reports.</summary>
        GenerateReports = 9,
        /// <summary>Can share generated reports with other users.</summary>
        ShareReports = 10,

        /// <summary>Can configure system-wide settings.</summary>
        ConfigureSettings = 11,
        /// <summary>Can configure user roles and their associated permissions.</summary>
        ConfigureRolesAndPermissions = 12,

        /// <summary>Can enable and disable auditing for the endpoint protection settings.</summary>
        ConfigureAuditing = 13,
        /// <summary>Can view and generate auditing reports.</summary>
        GenerateAuditingReports = 14,

        /// <summary>Can downloaded, deploy and remove Anti-Virus solutions to/from the supported machines.</summary>
        ManageAntiVirus = 15,
        ManagePatchManagement = 16,
        /// <summary>Can view and modify endpoint protection policy settings.</summary>
        ManageEndPointControl = 17,
        /// <summary>Can view Endpoint Control's Activity Monitor section and related settings.</summary>
        ViewActivityMonitor = 18,
        /// <summary>Can cancel and reorder pending Jobs.</summary>
        ManageJobs = 19,
        Create = 21,
        Modify = 22
    }
}
