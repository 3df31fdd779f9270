/*
 * Declares forty permission values numbered 0 to 39 in declaration order, none with an explicit
 * number. The values are consecutive rather than powers of two, so each names a single permission
 * and they cannot be combined as bit flags.
 */
namespace LANDETRO.SEP.UI.Models.Settings.RolesPermissions
{
    public enum PermissionTypeModel
    {
        /// <summary>
        /// AddGroups is 0 and the default. Inserting a member anywhere renumbers every member after
        /// it.
        /// </summary>
        AddGroups,
        ModifyGroups,
        ViewGroups,
        MoveDevices,
        RemoveDevices,
        ManageDeviceOperations,
        ModifyPolicySettings,
        DefinePolicyExceptions,
        DisablePolicies,
        ManagePM,
        ManageAV,
        ManageEC,
        ViewActivityMonitor,
        GenerateReports,
        ShareReports,
        ConfigureSettings,
        ConfigureRolesAndPermissions,
        ConfigureAuditing,
        GenerateAuditingReports,
        ManageJobs,
        LogConfigurationPermission,
        LogInformationPermission,
        ManageRetentionPolicyPermission,
        SettingsManagerPermission,
        CsaPermission,
        LanguagePermission,
        RbacPermission,
        ViewPermission,
        AddPermission,
        ModifyPermission,
        DeletePermission,
        AcknowledgePermission,
        ViewQuarantinePermission,
        ReviewQuarantinePermission,
        ArchivePermission,
        MessageCenterRestore,
        ViewAndDesignPermission,
        RepairPermission,
        RetryExportPermission,
        /// <summary>
        /// RequestEntityContentPermission is 39, the highest value.
        /// </summary>
        RequestEntityContentPermission
    }
}
