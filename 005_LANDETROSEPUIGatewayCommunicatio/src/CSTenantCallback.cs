using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using LANDETRO.SEP.WCF.Base;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// Remote callback for when WCF changes are made on the config service side.
    /// This serves as a stub for the local cached config service. We will not be watching
    /// for changes, we are only putting the stub in place in case we want to in the future.
    /// </summary>
    public class CSTenantCallback : IEventCallback, ISEPDuplexSubscriber
    {
        /// <summary>
        /// Public and writable, so callers can change the tenant name after construction;
        /// TenantName returns whatever value is current.
        /// </summary>
        public string _tenantName = "";
        public CSTenantCallback(string tenantName)
        {
            _tenantName = tenantName;
        }
        /// <summary>
        /// This is the only member with behaviour; every change notification below is an empty
        /// handler.
        /// </summary>
        public string TenantName()
        {
            return _tenantName;
        }
        /// <summary>
        /// Change notifications from the configuration service are accepted and dropped, so nothing
        /// cached here is ever updated by them.
        /// </summary>
        public void OnSettingsChanged(ConfigurationServiceEventArgs<Settings> changes, string tenantName) { }
        public void OnDevicesChanged(ConfigurationServiceEventArgs<Device> changes, string tenantName) { }
        public void OnGroupsChanged(ConfigurationServiceEventArgs<Group> changes, string tenantName) { }
        public void OnPoliciesChanged(ConfigurationServiceEventArgs<Policy> policyChanges,
            ConfigurationServiceEventArgs<GroupPolicyRelation> relationChanges, string tenantName)
        { }
        public void OnPoliciesChangedGrouped(ConfigurationServiceEventArgs<System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<Policy>>> policyChanges, string tenantName)
        {
            
        }
        public void OnRoleBasedAccessChanged(ConfigurationServiceEventArgs<Role> roleChanges, ConfigurationServiceEventArgs<Permission> permissionChanges,
            ConfigurationServiceEventArgs<RoleAssignment> roleAssignmentChanges, ConfigurationServiceEventArgs<GroupRoleRelation> relationChanges, string tenantName)
        { }
        /// <summary>
        /// Platform changes come without a tenant name because they are not tied to a single
        /// tenant.
        /// </summary>
        public void OnPlatformSettingsChanged(CSPlatform newSettings) { }
        /// <summary>
        /// Ignored as well, so this listener does nothing extra when a tenant's configuration is
        /// initialized.
        /// </summary>
        public void OnTenantConfigurationInitialized(string tenantName) { }

        public void OnAntivirusSettingsChanged(ConfigurationServiceEventArgs<Antivirus> settingsChanges, string tenantName) { }
        public void OnEndPointControlSettingsChanged(ConfigurationServiceEventArgs<EndPointControl> settingsChanges, string tenantName) { }

    }
}
