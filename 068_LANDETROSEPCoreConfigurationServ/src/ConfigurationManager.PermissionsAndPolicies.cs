/*
 * Reads and writes per-tenant policy data and classifies role-based access changes for event
 * subscribers, turning failures into WCF faults carrying an SEPConfigurationException error type.
 * LoadPolicyTemplates fills the shared pmpTemplate field from pmpFile, and GetPoliciesForTenant
 * reads that field to bring older patch-management policies up to the template version before
 * returning them. GetPolicies and SetPolicies resolve the tenant from the caller's identity, or
 * from the provisioning service for the system caller, and pass it to the tenant-level methods.
 * SetupPermissionChanges and IsRoleBasedAccessChanged fill and inspect
 * ConfigurationServiceEventArgs change sets.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policy_Templates.Patch_Management;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.ConfigurationService.Business;
using LANDETRO.SEP.WCF.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService
{
    /// <summary>
    /// Main Configuration Manager Implementation
    /// </summary>
    public partial class ConfigurationManager : SEPDuplexBase<IEventCallback>, IConfigurationManager
    {
        #region Private Methods

        /// <summary>
        /// Method that handles propagation of role based access permission changes to events subscribers
        /// </summary>
        /// <param name="tenantName">Tenant name for which the changes are to be published</param>
        /// <param name="roleBasedAccess">Updated role based access instance</param>
        /// <param name="allPermissions">All tenant's permissions</param>
        /// <param name="permissionChanges">Generic permission changes classification object</param>
        private void SetupPermissionChanges(string tenantName, RoleBasedAccess roleBasedAccess, IEnumerable<Permission> allPermissions, ConfigurationServiceEventArgs<Permission> permissionChanges)
        {
            // The checks run before any change is made, so a null argument leaves the role and the
            // change set untouched.
            if (allPermissions == null)
            {
                throw new ArgumentNullException("allPermissions");
            }
            if (roleBasedAccess == null)
            {
                throw new ArgumentNullException("roleBasedAccess");
            }
            if (permissionChanges == null)
            {
                throw new ArgumentNullException("permissionChanges");
            }

            // Removed permissions are those the role holds that are missing from allPermissions.
            // The list is taken once, before any RemovePermission call changes the role.
            var removedPermissions = roleBasedAccess.Permissions.Where(p => allPermissions.Contains(p) == false).ToList();

            // Each permission is removed from the role before the lookups below, so the lookups
            // only see permissions the role keeps.
            foreach (var r in removedPermissions)
            {
                roleBasedAccess.RemovePermission(r);
            }

            var added = new List<Permission>();
            var modified = new List<Permission>();

            // Example: the role holds A and B, and allPermissions holds a changed B with a nonzero
            // Id and a changed C the role lacks; the result is Removed [A], Modified [B], Added
            // [C].
            foreach (var p in allPermissions)
            {
                // Permissions whose EntityChanged flag is false appear in neither Added nor
                // Modified, even when the role lacks them.
                if (p.EntityChanged == false)
                {
                    continue;
                }

                var META = roleBasedAccess.FindPermissionByGuid(p.Guid);
                bool isExisting = META != null;

                // Matching is by Guid, so a permission with a new Guid is counted as added.
                if (isExisting == false)
                {
                    added.Add(p);
                }
                else if (META.Id != 0)
                {
                    modified.Add(p);
                }
                else
                {
                    Logger.Warn("SetRoleBasedAccessForTenant: Duplicate permission detected", TraceCategory);
                }
            }

            // Added and Modified are prepared for the tenant here, but the Guids published as
            // Removed are taken from permissions that are not prepared.
            added.ForEach(p => p.PrepareForConsumption(tenantName));
            modified.ForEach(p => p.PrepareForConsumption(tenantName));

            permissionChanges.Changes.Added = added;
            permissionChanges.Changes.Modified = modified;
            // The list taken before RemovePermission was applied to the role is published here.
            permissionChanges.Changes.Removed = removedPermissions.Select(r => r.Guid).ToList();
        }

        /// <summary>
        /// Returns true as soon as one of the four change sets has any added, modified or removed
        /// entry, and checks the later sets only while the earlier ones are empty.
        /// </summary>
        private bool IsRoleBasedAccessChanged(ConfigurationServiceEventArgs<Role> roleChanges,
            ConfigurationServiceEventArgs<Permission> permissionChanges,
            ConfigurationServiceEventArgs<RoleAssignment> roleAssignmentChanges,
            ConfigurationServiceEventArgs<GroupRoleRelation> relationChanges)
        {
            if (IsRoleModified(roleChanges))
            {
                return true;
            }
            if (IsRoleModified(permissionChanges))
            {
                return true;
            }
            if (IsRoleModified(roleAssignmentChanges))
            {
                return true;
            }
            if (IsRoleModified(relationChanges))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Expects Changes and its Added, Modified and Removed lists to be non-null, since Count is
        /// read on each without a check.
        /// </summary>
        private static bool IsRoleModified<T>(ConfigurationServiceEventArgs<T> roleChanges)
        {
            Changes<T> data = roleChanges.Changes;

            if (data.Added.Count > 0)
            {
                return true;
            }
            if (data.Modified.Count > 0)
            {
                return true;
            }
            if (data.Removed.Count > 0)
            {
                return true;
            }

            return false;
        }

        private void LoadPolicyTemplates()
        {
            Logger.Info(">> LoadPolicyTemplates: Loading policy templates", TraceCategory);

            // Clearing the field first means a missing file leaves pmpTemplate null, and
            // GetPoliciesForTenant then upgrades no policy.
            pmpTemplate = null;
            XmlDocument xdoc = new XmlDocument();
            try
            {
                xdoc.Load(pmpFile);
                using (StringReader sr = new StringReader(xdoc.OuterXml))
                {
                    // The serializer reads the already loaded document through an XmlNodeReader
                    // rather than reading the file again.
                    using (XmlReader reader = new XmlNodeReader(xdoc))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(VendorsTemplate));
                        pmpTemplate = (VendorsTemplate)serializer.Deserialize(reader);
                    }
                }
            }
            catch (FileNotFoundException)
            {
                Logger.Warn("Could not find file: {0}.", TraceCategory, pmpFile);
            }

            Logger.Info("<< LoadXml", TraceCategory);
        }

        #endregion Private Methods

        #region IConfigurationManager

        /// <summary>
        /// IConfigurationManager.GetPolicies
        /// </summary>
        public Dictionary<string, CSPolicies> GetPolicies()
        {
            // Tenant keys are compared ignoring case, so two tenant names that differ only in case
            // make Add throw, and that error is reported as an E_DB fault.
            Dictionary<string, CSPolicies> tenantPolicies = new Dictionary<string, CSPolicies>(StringComparer.InvariantCultureIgnoreCase);

            try
            {
                if (IsSystem)
                {
                    Logger.Info("GetPolicies: Caller is [SYSTEM], returning policies for all tenants", TraceCategory);

                    // The system caller gets one entry per tenant name returned by the
                    // provisioning service, each loaded through GetPoliciesForTenant.
                    using (var provisioningClient = new SEPClient<LANDETRO.SEP.Provisioning.Base.IProvisioning, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.Forms))
                    {
                        foreach (string tenantName in provisioningClient.Client.GetTenantNames())
                        {
                            CSPolicies csPolicies = GetPoliciesForTenant(tenantName);
                            tenantPolicies.Add(tenantName, csPolicies);
                        }

                        return tenantPolicies;
                    }
                }
                else
                {
                    string tenantName = GetTenantNameFromIdentity();

                    CSPolicies csPolicies = GetPoliciesForTenant(tenantName);
                    tenantPolicies.Add(csPolicies.TenantName, csPolicies);

                    return tenantPolicies;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("GetPolicies: {0}", TraceCategory, ex.ToString());
                throw new System.ServiceModel.FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.E_DB));
            }
        }

        /// <summary>
        /// IConfigurationManager.GetPoliciesForTenant
        /// </summary>
        public CSPolicies GetPoliciesForTenant(string tenantName)
        {
            // The access check and the connection are made outside the try block, so their
            // exceptions reach the caller without being wrapped as E_DB.
            ThrowIfAccessDenied(tenantName);

            Logger.Info(">> GetPoliciesForTenant: Loading policy data for tenant {0}", TraceCategory, tenantName);

            using (var policies = GetNewConnection<LANDETRO.SEP.Core.ConfigurationService.Business.Policies>(tenantName))
            {
                try
                {
                    var policyList = policies.PolicyList;
                    var relationList = policies.RelationList;
                    var groupList = policies.GroupList;

                    // Policies, relations and groups are each prepared for the tenant before the
                    // upgrade pass below reads them.
                    policyList.ForEach(p => p.PrepareForConsumption(tenantName));
                    relationList.ForEach(gpr => gpr.PrepareForConsumption(tenantName));
                    groupList.ForEach(g => g.PrepareForConsumption(tenantName));

                    List<PatchManagementPolicy> pmpToUpgrade = new List<PatchManagementPolicy>();

                    foreach (var gpr in relationList)
                    {
                        // Only patch-management policies older than the template version are
                        // upgraded. If the template failed to load, pmpTemplate is null and no
                        // policy is upgraded.
                        pmpToUpgrade.AddRange(gpr.Policies.OfType<PatchManagementPolicy>().Where(pmp => pmpTemplate != null && pmp.Version < pmpTemplate.Version).ToList());
                    }

                    // Example: the template is version 3 with vendors X holding apps a and b, and
                    // Y; a version 2 policy holding vendor x with app a gains app b under x and a
                    // copy of Y, then is set to version 3.
                    foreach (PatchManagementPolicy pmp in pmpToUpgrade)
                    {
                        foreach (var vendor in pmpTemplate.Vendors) //upgrade vendors
                        {
                            // Vendors and applications are both matched by name ignoring case.
                            var tempVendor = pmp.VendorApprovals.FirstOrDefault(v => v.Name.Equals(vendor.Name, StringComparison.InvariantCultureIgnoreCase));
                            if (tempVendor == null)
                            {
                                pmp.VendorApprovals.Add(new Vendor(vendor));
                            }
                            else
                            {
                                // Applications the policy already has are left as they are; only
                                // template applications missing by name are copied in.
                                foreach (var app in vendor.Applications)//upgrade applications
                                {
                                    var tempApplication = tempVendor.Applications.FirstOrDefault(a=>a.Name.Equals(app.Name, StringComparison.InvariantCultureIgnoreCase));
                                    if (tempApplication == null)
                                    {
                                        tempVendor.Applications.Add(new Application(app));
                                    }
                                }
                            }
                        }
                        // The upgraded policy is prepared for the tenant again after its vendor
                        // lists change.
                        pmp.PrepareForConsumption(tenantName);
                        pmp.Version = pmpTemplate.Version;
                        // The upgrade only changes the objects being returned, and EntityChanged
                        // marks them as changed; nothing in this method writes them back to the
                        // database.
                        pmp.EntityChanged = true;
                    }

                    // The result is built from the relations and groups; the prepared policyList
                    // is not passed to CSPolicies.
                    CSPolicies setUpPolicies = new CSPolicies(relationList, groupList) { TenantName = tenantName };
                 
                    Logger.Info("<< GetPoliciesForTenant", TraceCategory);
                    return setUpPolicies;
                }
                catch (Exception exceptionGuid)
                {
                    Logger.Error("GetPoliciesForTenant: {0}", TraceCategory, exceptionGuid.ToString());
                    throw new System.ServiceModel.FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.E_DB));
                }
            }
        }

        /// <summary>
        /// Loads only the given group's relations and lets CSPolicies pick the relation for the
        /// requested service.
        /// </summary>
        public GroupPolicyRelation FindGroupPolicyRelation(string tenantName, string groupGuid, Base.Service forService)
        {
            ThrowIfAccessDenied(tenantName);

            Logger.Info(">> FindGroupPolicyRelation: Finding policy relation for tenant {0}, for group {1} and for service {2}", TraceCategory, tenantName, groupGuid, forService);

            using (var policies = GetNewConnection<LANDETRO.SEP.Core.ConfigurationService.Business.Policies>(tenantName))
            {
                try
                {
                    var list = policies.GetRelationsForGroup(groupGuid);

                    // A null relation list gives a null result rather than a fault.
                    if (list != null)
                    {
                        // The CSPolicies built here holds only this group's relations, with no
                        // groups and no tenant name set.
                        CSPolicies cs = new CSPolicies() { Relations = list.ToList() };

                        Logger.Info("<< FindGroupPolicyRelation", TraceCategory);
                        return cs.FindGroupPolicyRelation(groupGuid, forService);
                    }

                    return null;
                }
                catch (Exception exceptionGuid)
                {
                    Logger.Error("FindGroupPolicyRelation: {0}", TraceCategory, exceptionGuid.ToString());
                    throw new System.ServiceModel.FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.E_DB));
                }
            }
        }
        #endregion IConfigurationManager

        #region IConfigurationManager (Tenant caller operations)

        /// <summary>
        /// IConfigurationManager.SetPolicies
        /// </summary>
        /// <exception cref="System.ServiceModel.FaultException{SEPConfigurationException}">SEPConfigurationException is thrown
        /// with Type = SEPConfigurationErrorType.E_FunctionNotSupported when the caller is the system, and
        /// with Type = SEPConfigurationErrorType.E_UpdateDB when the update fails</exception>
        public void SetPolicies(CSPolicies policies)
        {
            // System callers are rejected before the try block, so this fault reaches the caller
            // as E_FunctionNotSupported and is not rewrapped.
            if (IsSystem)
            {
                throw new System.ServiceModel.FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.E_FunctionNotSupported));
            }

            try
            {
                // The tenant comes from the caller's identity, not from the policies object, and
                // any failure while resolving it or writing becomes an E_UpdateDB fault.
                var tenantName = GetTenantNameFromIdentity();

                SetPoliciesForTenant(tenantName, policies);
            }
            catch (Exception exceptionGuid)
            {
                Logger.Error("SetPolicies: {0}", TraceCategory, exceptionGuid.ToString());
                throw new System.ServiceModel.FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.E_UpdateDB));
            }
        }

        #endregion IConfigurationManager (Tenant caller operations)
    }
}
