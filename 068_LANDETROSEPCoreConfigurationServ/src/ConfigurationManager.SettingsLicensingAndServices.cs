/*
 * Serves tenant settings, licensing device counts and antivirus and endpoint-control service
 * settings for a duplex WCF configuration service, and holds private helpers that detect policy
 * changes and pass policies down inherited group relations. GetSettings, GetLicensing and
 * GetServices branch on IsSystem. A system caller gets the tenant list from a Forms-authenticated
 * provisioning client, and each tenant is loaded through the matching per-tenant method; any other
 * caller gets only the tenant resolved from its identity. Per-tenant methods check access, open a
 * business connection with GetNewConnection, and turn any failure into a FaultException carrying a
 * specific SEPConfigurationErrorType. SetSettingsForTenant also requires exclusive access, and
 * after each store change it notifies the tenant's authorized subscribers while holding the shared
 * lck lock.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using LANDETRO.SEP.Core.ConfigurationService.Business;
using LANDETRO.SEP.Core.ConfigurationService.Telemetry;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace LANDETRO.SEP.Core.ConfigurationService
{
    public partial class ConfigurationManager : SEPDuplexBase<IEventCallback>, IConfigurationManager
    {
        #region Private Methods
        /// <summary>
        /// Returns true when the policy change set has any Added, Modified or RemovedGrouped entry,
        /// or the relation change set has any Added or Modified entry. Relation removals are not
        /// checked, so a change set holding only removed relations yields false.
        /// </summary>
        private bool HasPolicyOrRoleChanged(ConfigurationServiceEventArgs<Policy> policyChanges, ConfigurationServiceEventArgs<GroupPolicyRelation> relationChanges)
        {
            if (policyChanges.Changes.Added.Count > 0 || policyChanges.Changes.Modified.Count > 0 || policyChanges.Changes.RemovedGrouped.Count > 0) return true;

            if (relationChanges.Changes.Added.Count > 0 || relationChanges.Changes.Modified.Count > 0) return true;

            return false;
        }

        /// <summary>
        /// Walks child relations depth first. For each relation marked Inherited, the group's
        /// policies of that relation's service type are put into resultant under the child group's
        /// Guid, and the walk continues into that child's own children; a relation that is not
        /// inherited stops the walk on that branch. Example: group A holds an AV and a PM policy,
        /// child B has an inherited AV relation, and grandchild C under B has an inherited AV
        /// relation; resultant then gains (B, [AV]) and (C, [AV]).
        /// </summary>
        private void ProcessEventsForInheritingChildren(CSPolicies policies, KeyValuePair<string, List<Policy>> group, IEnumerable<GroupPolicyRelation> childRelations, List<KeyValuePair<string, List<Policy>>> resultant)
        {
            // Relations are checked one at a time, so a child with relations for several service
            // types can gain policies from more than one of them.
            foreach (GroupPolicyRelation childRelation in childRelations)
            {
                if (childRelation.Inherited)
                {
                    //  find kvp for child group, assign policies, or create new kvp
                    KeyValuePair<string, List<Policy>> kvp = resultant.FirstOrDefault(kvp1 => kvp1.Key.Equals(childRelation.Group.Guid));

                    // FirstOrDefault returns the default pair, with a null key and a null list,
                    // when no entry matches, so comparing with default tells an existing entry
                    // from a missing one. AddRange appends to the list already stored in
                    // resultant, because the pair only holds a reference to it.
                    if (!kvp.Equals(default(KeyValuePair<string, List<Policy>>)))
                        kvp.Value.AddRange(group.Value.Where(p => p.ServiceType == childRelation.ServiceType).ToList());
                    else
                        resultant.Add(new KeyValuePair<string, List<Policy>>(childRelation.Group.Guid, group.Value.Where(p => p.ServiceType == childRelation.ServiceType).ToList()));

                    // Descends to relations of the same service type whose group's ParentGuid
                    // equals this child's Guid, ignoring case, so propagation stays within one
                    // service.
                    ProcessEventsForInheritingChildren(policies, group, policies.Relations.Where(r => r.ServiceType == childRelation.ServiceType && r.Group.ParentGuid.Equals(childRelation.Group.Guid, StringComparison.InvariantCultureIgnoreCase)), resultant);
                }
            }
        }

        /// <summary>
        /// Same depth-first descent as ProcessEventsForInheritingChildren, but it carries the
        /// group's string list unfiltered by service type. It adds a new pair for each inherited
        /// child rather than merging into an existing entry for that child.
        /// </summary>
        private void ProcessGroupedEventsForInheritingChildren(CSPolicies policies, KeyValuePair<string, List<string>> group, IEnumerable<GroupPolicyRelation> childRelations, List<KeyValuePair<string, List<string>>> resultant)
        {
            foreach (GroupPolicyRelation childRelation in childRelations)
            {
                if (childRelation.Inherited)
                {
                    // Every added pair references the same list instance as group.Value, so a
                    // later change to that list shows in all of them.
                    resultant.Add(new KeyValuePair<string, List<string>>(childRelation.Group.Guid, group.Value));
                    ProcessGroupedEventsForInheritingChildren(policies, group, policies.Relations.Where(r => r.ServiceType == childRelation.ServiceType && r.Group.ParentGuid.Equals(childRelation.Group.Guid, StringComparison.InvariantCultureIgnoreCase)), resultant);
                }
            }
        }
        #endregion

        #region Settings
        /// <summary>
        ///  Gets all the settings for all the tenants
        /// </summary>
        public Dictionary<string, CSSettings> GetSettings()
        {
            // Keys compare case-insensitively, so two tenant names that differ only by case make
            // Add throw, and the catch below reports that as LoadSettingsFailure.
            Dictionary<string, CSSettings> settings = new Dictionary<string, CSSettings>(StringComparer.InvariantCultureIgnoreCase);
            try
            {
                if (IsSystem)
                {
                    Logger.Info("GetSettings: Caller is [SYSTEM], returning settings for all tenants", TraceCategory);

                    // The provisioning client is disposed when the block ends, after the tenant
                    // list is read and every tenant has been loaded.
                    using (SEPClient<IProvisioning, SEPFormsInspector> client = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.Forms))
                    {
                        string[] tenantNames = client.Client.GetTenantNames().ToArray();
                        foreach (string tenantName in tenantNames)
                        {
                            // A fault from one tenant ends the loop and the whole call, because
                            // the outer catch replaces it with a new LoadSettingsFailure fault; no
                            // partial dictionary is returned.
                            CSSettings csSettings = GetSettingsForTenant(tenantName);
                            csSettings.TenantName = tenantName;
                            settings.Add(tenantName, csSettings);
                        }
                    }

                    return settings;
                }
                else
                {
                    // A caller that is not the system gets a one-entry dictionary keyed by the
                    // TenantName that GetSettingsForTenant sets to this same name.
                    string tenantName = GetTenantNameFromIdentity();
                    CSSettings csSettings = GetSettingsForTenant(tenantName);
                    settings.Add(csSettings.TenantName, csSettings);
                    return settings;
                }
            }
            catch (Exception ex)
            {
                // Full exception details go only to the log; the client sees just the error type.
                Logger.Error("GetSettings: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.LoadSettingsFailure));
            }
        }

        /// <summary>
        ///  Sets the settings passed in for the current tenant resolved from the request made
        /// </summary>
        public void SetSettings(CSSettings settings)
        {
            Logger.Info("+++SetSettings()", TraceCategory);

            // The System-role check sits outside the try, so its AccessDenied fault reaches the
            // caller as is instead of being replaced by SaveSettingsFailure.
            if (Thread.CurrentPrincipal.IsInRole("System"))
            {
                Logger.Info("---SetSettings() throw: System", TraceCategory);
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.AccessDenied));
            }

            try
            {
                string tenantName = GetTenantNameFromIdentity();
                // Any failure in SetSettingsForTenant, including its own access and exclusivity
                // checks, comes back to the caller as SaveSettingsFailure.
                SetSettingsForTenant(tenantName, settings);
            }
            catch (Exception ex)
            {
                Logger.Error("---SetSettings() throw: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.SaveSettingsFailure));
            }

            Logger.Info("---SetSettings()", TraceCategory);
        }

        /// <summary>
        ///  Gets the settings for the given tenant
        /// </summary>
        public CSSettings GetSettingsForTenant(string tenantName)
        {
            // The access check runs before the try, so its exception is not turned into
            // LoadSettingsFailure here.
            ThrowIfAccessDenied(tenantName);

            Logger.Info(">> GetSettingsForTenant: Loading settings for tenant {0}", TraceCategory, tenantName);

            try
            {
                CSSettings settings;
                // The connection is disposed at the end of this block, so the result is wrapped in
                // CSSettings while the connection is still open.
                using (SettingsBusiness business = GetNewConnection<SettingsBusiness>(tenantName))
                {
                    Settings settingsToReturn = business.Settings;

                    // A null value means the tenant has no stored settings; CSSettings then wraps
                    // null and no preparation is done.
                    if (settingsToReturn != null) settingsToReturn.PrepareForConsumption(tenantName);

                    // Just after this block the wrapped object gets EntityChanged cleared, so if a
                    // client sends it back unedited, SetSettingsForTenant skips both the write and
                    // the notifications.
                    settings = new CSSettings(settingsToReturn);
                    settings.TenantName = tenantName;
                }

                // Mark the entity as not changed
                if (settings.Settings != null) settings.Settings.EntityChanged = false;

                Logger.Info("<< GetSettingsForTenant", TraceCategory);

                return settings;
            }
            catch (Exception ex)
            {
                Logger.Error("GetSettingsForTenant: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.LoadSettingsFailure));
            }
        }

        /// <summary>
        ///  Sets the settings for the given tenant
        /// </summary>
        public void SetSettingsForTenant(string tenantName, CSSettings settings)
        {
            Logger.Info(">> SetSettingsForTenant: Saving settings for tenant {0}", TraceCategory, tenantName);

            // Exclusive access is checked before tenant access, and both checks run outside the
            // try, so their exceptions are not rewrapped here.
            ThrowIfNotExclusiveAccess();
            ThrowIfAccessDenied(tenantName);

            try
            {
                using (SettingsBusiness business = GetNewConnection<SettingsBusiness>(tenantName))
                {
                    // A null Settings value means delete. The stored entity is read before
                    // RemoveSettings so its Guid can be sent, and subscribers hear of a removal
                    // only if something was stored.
                    if (settings.Settings == null)
                    {
                        Settings existing = business.Settings;

                        business.RemoveSettings();
                        if (existing != null)
                            lock (lck)
                            {
                                // Each authorized subscriber for the tenant gets a Removed change
                                // holding the old Guid. A callback that throws ends the ForEach,
                                // and the catch reports it as SaveSettingsFailure even though the
                                // removal has already been done.
                                GetAuthorizedSubscribersForTenant(tenantName).ForEach(s => s.OnSettingsChanged(new ConfigurationServiceEventArgs<Settings>() { Changes = new Changes<Settings>() { Removed = new List<string>() { existing.Guid } } }, tenantName));
                            }
                    }
                    else
                    {
                        // Settings whose EntityChanged is false are ignored entirely: nothing is
                        // written and no subscriber is told.
                        if (settings.Settings.EntityChanged)
                        {
                            // Whether settings are already stored decides add or update. With none
                            // stored, AddSettings runs and subscribers get an Added change;
                            // otherwise UpdateSettings runs and they get a Modified change.
                            if (business.Settings == null)
                            {
                                business.AddSettings(settings.Settings);

                                // Preparation runs after the store write, so subscribers receive
                                // the prepared object while the store receives the caller's form.
                                settings.Settings.PrepareForConsumption(tenantName);

                                lock (lck)
                                {
                                    GetAuthorizedSubscribersForTenant(tenantName).ForEach(s => s.OnSettingsChanged(new ConfigurationServiceEventArgs<Settings>() { Changes = new Changes<Settings>() { Added = new List<Settings>() { settings.Settings } } }, tenantName));
                                }
                            }
                            else
                            {
                                business.UpdateSettings(settings.Settings);

                                settings.Settings.PrepareForConsumption(tenantName);

                                lock (lck)
                                {
                                    // In both branches the caller's object then gets EntityChanged
                                    // cleared, so sending the same instance again does nothing.
                                    GetAuthorizedSubscribersForTenant(tenantName).ForEach(s => s.OnSettingsChanged(new ConfigurationServiceEventArgs<Settings>() { Changes = new Changes<Settings>() { Modified = new List<Settings>() { settings.Settings } } }, tenantName));
                                }
                            }

                            // Mark the entity as not changed
                            settings.Settings.EntityChanged = false;
                        }
                    }
                }

                Logger.Info("<< SetSettingsForTenant", TraceCategory);
            }
            catch (Exception ex)
            {
                Logger.Error("SetSettingsForTenant: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.SaveSettingsFailure));
            }
        }
        #endregion

        #region Licensing
        /// <summary>
        /// Gets the licenses for all tenants
        /// </summary>
        public CSLicensing GetLicensing()
        {
            // The accumulator is used only on the system path; other callers receive their
            // tenant's own object.
            CSLicensing licensing = new CSLicensing();

            try
            {
                // A caller that is not the system gets only its own tenant's counts, not a total.
                if (!IsSystem)
                {
                    string ownTenantName = GetTenantNameFromIdentity();
                    return GetLicensingForTenant(ownTenantName);
                }

                using (SEPClient<IProvisioning, SEPFormsInspector> client = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.Forms))
                {
                    string[] tenantNames = client.Client.GetTenantNames().ToArray();
                    foreach (string tenantName in tenantNames)
                    {
                        CSLicensing tenantLicensing = GetLicensingForTenant(tenantName);

                        // The four counts are summed across tenants; for example AV counts of 10
                        // and 5 in two tenants give an AvDeviceCount of 15.
                        licensing.AvDeviceCount += tenantLicensing.AvDeviceCount;
                        licensing.PatchManagementDeviceCount += tenantLicensing.PatchManagementDeviceCount;
                        licensing.AtDeviceCount += tenantLicensing.AtDeviceCount;
                        licensing.EndPointControlDeviceCount += tenantLicensing.EndPointControlDeviceCount;
                    }
                }

                return licensing;
            }
            catch (Exception ex)
            {
                Logger.Error("GetLicensing: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.LicensingComputationFailure));
            }
        }

        /// <summary>
        /// For each group except the unclassified group, and for each of four service types, adds
        /// the group's child device count when the group has an enabled relation for that service.
        /// A group with 4 devices and enabled AV and PM relations adds 4 to both counts. Only the
        /// first relation found for each service type is considered.
        /// </summary>
        public CSLicensing GetLicensingForTenant(string tenantName)
        {
            // The access check runs before the try, so its exception is not turned into
            // LicensingComputationFailure.
            ThrowIfAccessDenied(tenantName);

            CSLicensing licensing = new CSLicensing();

            try
            {
                Logger.Info(">> GetLicensingForTenant: Loading licensing data for tenant {0}", TraceCategory, tenantName);

                // Both connections are opened for the same tenant: the groups and relations come
                // from the Policies connection, and the device lists from the Groups connection.
                using (Policies policiesBusiness = GetNewConnection<Policies>(tenantName))
                using (Groups groupsBusiness = GetNewConnection<Groups>(tenantName))
                {
                    IEnumerable<Group> groups = policiesBusiness.GroupList;

                    foreach (Group g in groups)
                    {
                        // The unclassified group is matched by Guid, ignoring case, and skipped,
                        // so its devices never enter any count.
                        if (!g.Guid.Equals(Group.UNCLASSIFIED_GRP_GUID, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // GetChildDevices is called once for each enabled service, so one
                            // group can be queried up to four times.
                            IEnumerable<GroupPolicyRelation> relations = policiesBusiness.GetRelationsForGroup(g.Guid);

                            GroupPolicyRelation relationPM = relations.FirstOrDefault(gpr => gpr.ServiceType == Service.PatchManagement);
                            if (relationPM != null && relationPM.Enabled) licensing.PatchManagementDeviceCount += groupsBusiness.GetChildDevices(g.Guid).Length;

                            GroupPolicyRelation relationAV = relations.FirstOrDefault(gpr => gpr.ServiceType == Service.AntiVirus);
                            if (relationAV != null && relationAV.Enabled) licensing.AvDeviceCount += groupsBusiness.GetChildDevices(g.Guid).Length;

                            // Asset tracking relations are counted into AtDeviceCount.
                            GroupPolicyRelation relationAT = relations.FirstOrDefault(gpr => gpr.ServiceType == Service.AssetTracking);
                            if (relationAT != null && relationAT.Enabled) licensing.AtDeviceCount += groupsBusiness.GetChildDevices(g.Guid).Length;

                            GroupPolicyRelation relationEPC = relations.FirstOrDefault(gpr => gpr.ServiceType == Service.EndPointControl);
                            if (relationEPC != null && relationEPC.Enabled) licensing.EndPointControlDeviceCount += groupsBusiness.GetChildDevices(g.Guid).Length;
                        }
                    }
                }

                return licensing;
            }
            catch (Exception ex)
            {
                Logger.Error("GetLicensingForTenant: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.LicensingComputationFailure));
            }
        }
        #endregion

        #region Services
        /// <summary>
        ///  Gets services defined for all tenants
        /// </summary>
        public Dictionary<string, CSServices> GetServices()
        {
            // Keys compare case-insensitively, so tenant names that differ only by case make Add
            // throw, which is reported as LoadServicesFailure.
            Dictionary<string, CSServices> services = new Dictionary<string, CSServices>(StringComparer.InvariantCultureIgnoreCase);
            try
            {
                if (IsSystem)
                {
                    Logger.Info("GetSettings: Caller is [SYSTEM], returning services for all tenants", TraceCategory);

                    using (SEPClient<IProvisioning, SEPFormsInspector> client = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.Forms))
                    {
                        string[] tenantNames = client.Client.GetTenantNames().ToArray();
                        foreach (string tenantName in tenantNames)
                        {
                            // A fault from any tenant ends the call with a new LoadServicesFailure
                            // fault instead of a partial result.
                            CSServices csServices = GetServicesForTenant(tenantName);
                            csServices.TenantName = tenantName;
                            services.Add(tenantName, csServices);
                        }
                    }

                    return services;
                }
                else
                {
                    // A caller that is not the system gets a one-entry dictionary keyed by the
                    // TenantName that GetServicesForTenant sets.
                    string tenantName = GetTenantNameFromIdentity();
                    CSServices csServices = GetServicesForTenant(tenantName);
                    services.Add(csServices.TenantName, csServices);
                    return services;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("GetServices: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.LoadServicesFailure));
            }
        }

        /// <summary>
        ///  Sets services for the current tenant
        /// </summary>
        /// <param name="services"></param>
        public void SetServices(CSServices services)
        {
            // The System-role check sits outside the try, so its AccessDenied fault is not
            // replaced by SaveServicesFailure; unlike SetSettings, nothing is logged first.
            if (Thread.CurrentPrincipal.IsInRole("System"))
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.AccessDenied));

            try
            {
                string tenantName = GetTenantNameFromIdentity();
                // Any exception from SetServicesForTenant is logged and comes back to the caller
                // as SaveServicesFailure.
                SetServicesForTenant(tenantName, services);
            }
            catch (Exception ex)
            {
                Logger.Error("SetServicesForTenant: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.SaveServicesFailure));
            }
        }

        /// <summary>
        ///  Gets the services for a given tenant
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        public CSServices GetServicesForTenant(string tenantName)
        {
            // The access check runs before the try, so its exception is not turned into
            // LoadServicesFailure.
            ThrowIfAccessDenied(tenantName);

            Logger.Info(">> GetServicesForTenant: Loading services for tenant {0}", TraceCategory, tenantName);

            try
            {
                CSServices services;
                using (Business.Services business = GetNewConnection<Business.Services>(tenantName))
                {
                    // Either service entity may be null when the tenant has none stored; only
                    // non-null entities are prepared for the tenant.
                    Antivirus antivirusSettings = business.AntivirusSettings;
                    if (antivirusSettings != null) antivirusSettings.PrepareForConsumption(tenantName);

                    EndPointControl endPointControlSettings = business.EndPointControlSettings;
                    if (endPointControlSettings != null) endPointControlSettings.PrepareForConsumption(tenantName);

                    // CSServices wraps both objects while the connection is still open, with null
                    // for any service the tenant lacks.
                    services = new CSServices(antivirusSettings, endPointControlSettings);
                    services.TenantName = tenantName;
                }

                // Mark both entities as not changed
                if (services.AntivirusSettings != null) services.AntivirusSettings.EntityChanged = false;
                if (services.EndPointControlSettings != null) services.EndPointControlSettings.EntityChanged = false;

                Logger.Info("<< GetServicesForTenant", TraceCategory);

                return services;
            }
            catch (Exception ex)
            {
                Logger.Error("GetServicesForTenant: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.LoadServicesFailure));
            }
        }
        #endregion
    }
}
