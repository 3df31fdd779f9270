/*
 * Implements the configuration service's group, device, database-config and role-based-access
 * operations, each scoped to a tenant. Most calls resolve the tenant from the caller's identity,
 * check access with ThrowIfAccessDenied, open a disposable business connection through
 * GetNewConnection for that tenant, and call PrepareForConsumption with the tenant name on each
 * entity before returning or broadcasting it. Device writes send the resulting changes to
 * authorized subscribers while holding the shared lck lock, which Unregister also takes. SYSTEM
 * callers can read every tenant's data through the provisioning service's tenant list, while
 * SetDevices and SetRoleBasedAccess reject callers in the "System" role. Most failures are logged
 * and turned into a FaultException carrying a SEPConfigurationErrorType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading;

using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.WCF.Base;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.SEP.Provisioning.Base;

using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;


namespace LANDETRO.SEP.Core.ConfigurationService
{
  /// <summary>
  /// Configuration Server.
  /// </summary>
  public partial class ConfigurationManager : SEPDuplexBase<IEventCallback>,
                                              IConfigurationManager
  {
    #region Groups

    /// <summary>
    /// Compares the incoming groups with the stored ones. Stored groups not contained in the new
    /// set are deleted. Changed groups are classed as modified when FindGroup finds their Guid, and
    /// as added otherwise. Entries whose EntityChanged is false are ignored. For example, with
    /// stored {A, B} and incoming {B changed, C changed}, the results are deleted [A], modified [B]
    /// and added [C]. Deletes run first, then adds, then updates, all on one connection, and the
    /// out lists let the caller report what changed.
    /// </summary>
    private void UpdateTenantGroups(string tenantName, CSGroups newTenantGroups, out List<Group> addedGroups, out List<Group> modifiedGroups, out List<Group> deletedGroups)
    {
      addedGroups = new List<Group>();
      modifiedGroups = new List<Group>();
      using (LANDETRO.SEP.Core.ConfigurationService.Business.Groups connectorGroups = GetNewConnection<LANDETRO.SEP.Core.ConfigurationService.Business.Groups>(tenantName))
      {
        // ToList fixes the deletion set before DeleteGroup starts changing the store, so the query
        // is not re-run against a partly modified group list.
        deletedGroups = connectorGroups.GroupsList.Where(tenantGroup => newTenantGroups.Groups.Contains(tenantGroup) == false).ToList();
        foreach (Group group in newTenantGroups.Groups)
        {
          if (group.EntityChanged)
          {
            if (connectorGroups.FindGroup(group.Guid) != null)
            {
              modifiedGroups.Add(group);
            }
            else
            {
              addedGroups.Add(group);
            }
          }
        }
        foreach (Group group in deletedGroups)
        {
          DeleteGroup(tenantName, group, connectorGroups);
        }
        // An empty list skips the store call entirely.
        if (addedGroups.Count > 0)
          connectorGroups.AddGroups(addedGroups);
        if (modifiedGroups.Count > 0)
          connectorGroups.UpdateGroups(modifiedGroups);
      }
    }


    /// <summary>
    /// Checks every group before anything is saved: Guid and ParentGuid must both be non-blank and
    /// must differ. The first group that fails logs its details and throws, so the groups after it
    /// are not checked.
    /// </summary>
    private void ValidateGroupsToBePersisted(CSGroups groups)
    {
      foreach (Group group in groups.Groups)
      {
        if (string.IsNullOrWhiteSpace(group.Guid) || string.IsNullOrWhiteSpace(group.ParentGuid))
        {
          Logger.Error("SetGroupsForTenant: Invalid group details: Display name [{0}], Guid [{1}], Parent Guid [{2}]", TraceCategory, group.DisplayName, group.Guid, group.ParentGuid);
          throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.INVALID_GROUP_DETAILS));
        }

        if (group.Guid.Equals(group.ParentGuid))
        {
          Logger.Error("SetGroupsForTenant: Group GUID equals Parent GUID: Display name [{0}], Guid [{1}], Parent Guid [{2}]", TraceCategory, group.DisplayName, group.Guid, group.ParentGuid);
          throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.GroupGuidSameAsParent));
        }
      }
    }
    #endregion

    #region Devices
    /// <summary>
    /// Gets the tenant names from the provisioning service over a forms-authenticated client and
    /// loads each tenant with GetDevicesForTenant. The dictionary ignores case, so two tenant names
    /// that differ only in case would make Add throw. The provisioning client is disposed only
    /// after every tenant has been loaded.
    /// </summary>
    private Dictionary<string, CSDevices> GetDevicesForAllTenants()
    {
      Dictionary<string, CSDevices> devices = new Dictionary<string, CSDevices>(StringComparer.InvariantCultureIgnoreCase);

      using (var provisioningClient = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.Forms))
      {
        List<string> tenantNames = provisioningClient.Client.GetTenantNames().ToList();
        foreach(string tenantName in tenantNames)
        {
          var tenantDevices = GetDevicesForTenant(tenantName);
          devices.Add(tenantName, tenantDevices);
        }
      }

      return devices;
    }
    
    /// <summary>
    /// SYSTEM callers get one entry per tenant. Other callers get a single entry keyed by the
    /// TenantName set on the loaded CSDevices. Because FaultException derives from Exception, the
    /// catch also replaces faults raised by GetDevicesForTenant, such as an access denial, with an
    /// INVALID_DEVICE_DETAILS fault.
    /// </summary>
    public Dictionary<string, CSDevices> GetDevices()
    {
      Dictionary<string, CSDevices> devices = new Dictionary<string, CSDevices>(StringComparer.InvariantCultureIgnoreCase);

      try
      {
        //if caller is SYSTEM, return devices for all tenants
        if (this.IsSystem)
        {
          Logger.Info("GetDevices: Caller is [SYSTEM], returning devices for all tenants", this.TraceCategory);

          return GetDevicesForAllTenants();
        }

        string tenantName = GetTenantNameFromIdentity();
        var tenantDevices = GetDevicesForTenant(tenantName);
        devices.Add(tenantDevices.TenantName, tenantDevices);

        return devices;
      }
      catch (Exception ex)
      {
        Logger.Error("GetDevices: {0}", TraceCategory, ex.ToString());
        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.INVALID_DEVICE_DETAILS));
      }
    }

    /// <summary>
    /// Moves the devices inside the caller's tenant, then re-reads them and notifies subscribers.
    /// It returns true whenever no exception occurs, and any failure becomes an
    /// INVALID_DEVICE_DETAILS fault.
    /// </summary>
    public Boolean MoveDevicesFromGroupToGroupBulk(String[] devicesGuid, String destinationGroupGuid)
    {
      Logger.Info("+++MoveDevicesFromGroupToGroupBulk()", TraceCategory);
      try
      {
        var tenantName = GetTenantNameFromIdentity();

        using (LANDETRO.SEP.Core.ConfigurationService.Business.Devices devicesConnection = GetNewConnection<LANDETRO.SEP.Core.ConfigurationService.Business.Devices>(tenantName))
        {
          devicesConnection.MoveDevicesFromGroupToGroup(devicesGuid, destinationGroupGuid);
          // Runs inside the using block because the notification step reuses devicesConnection to
          // look the moved devices up again.
          this.SetDevicesForGroup(devicesGuid, devicesConnection, tenantName);
          Logger.Info("---MoveDevicesFromGroupToGroupBulk()", TraceCategory);
          return true;
        }
      }
      catch (Exception ex)
      {
        Logger.Error("MoveDevicesFromGroupToGroupBulk: {0}", TraceCategory, ex.ToString());
        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.INVALID_DEVICE_DETAILS));
      }
    }

    /// <summary>
    /// Builds a change event in which only Modified is filled, using the devices found for the
    /// given GUIDs after they are prepared for the tenant. The broadcast holds lck, the same lock
    /// Unregister takes, so the subscriber set cannot be unregistered from while subscribers are
    /// being called.
    /// </summary>
    public void SetDevicesForGroup(String[] devicesGuid, LANDETRO.SEP.Core.ConfigurationService.Business.Devices devicesConn, String tenantName)
    {
      Logger.Info("+++SetDevicesForGroup()", TraceCategory);
      var changes = new ConfigurationServiceEventArgs<Device>();
      var modifiedDevices = devicesConn.FindDevicesByGuids(devicesGuid);
      modifiedDevices.ForEach(d => d.PrepareForConsumption(tenantName));
      changes.Changes.Modified = modifiedDevices;
      // When the lookup returns no devices and the other lists are empty, no event is sent.
      if (changes.Changes.Added.Count > 0 || changes.Changes.Modified.Count > 0 || changes.Changes.Removed.Count > 0)
      {
        lock (lck)
          this.GetAuthorizedSubscribersForTenant(tenantName)
              .ForEach(subscriber => subscriber.OnDevicesChanged(changes, tenantName));
      }
      Logger.Info("---SetDevicesForGroup()", TraceCategory);
    }

    /// <summary>
    /// Returns the device GUIDs for one group, looked up only within the caller's own tenant.
    /// </summary>
    public List<String> GetDevicesGuidByGroup(String groupGuid)
    {
      try
      {
        string tenantName = GetTenantNameFromIdentity();
        using (LANDETRO.SEP.Core.ConfigurationService.Business.Devices devicesConnection = GetNewConnection<LANDETRO.SEP.Core.ConfigurationService.Business.Devices>(tenantName))
        {
          return devicesConnection.GetDevicesGuidByGroup(groupGuid);
        }
      }
      catch (Exception ex)
      {
        Logger.Error("GetDevicesGuidByGroup: {0}", TraceCategory, ex.ToString());
        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.INVALID_DEVICE_DETAILS));
      }
    }

    /// <summary>
    /// Writes must come from a tenant identity, so a caller in the "System" role is refused before
    /// the tenant is resolved. The save goes through SetDevicesForTenant, which also requires
    /// exclusive access. Any failure becomes a SaveDeviceFailure fault.
    /// </summary>
    public void SetDevices(CSDevices devices)
    {
      if (Thread.CurrentPrincipal.IsInRole("System"))
      {
        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.AccessDenied));
      }

      try
      {
        string tenantName = GetTenantNameFromIdentity();
        SetDevicesForTenant(tenantName, devices);
      }
      catch (Exception ex)
      {
        Logger.Error("SetDevices: {0}", TraceCategory, ex.ToString());
        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.SaveDeviceFailure));
      }
    }

   
    /// <summary>
    /// The access check runs before the try block, so its exception is not rewrapped here.
    /// MigrateTenantDevices runs before every read, and the loaded devices are prepared after the
    /// connection has been disposed.
    /// </summary>
    public CSDevices GetDevicesForTenant(String tenantName)
    {
      this.ThrowIfAccessDenied(tenantName);

      Logger.Info(">> GetDevicesForTenant: Loading devices for tenant {0}", TraceCategory, tenantName);

      try
      {
        MigrateTenantDevices(tenantName);
        CSDevices csDevices;
        using (LANDETRO.SEP.Core.ConfigurationService.Business.Devices devices = GetNewConnection<LANDETRO.SEP.Core.ConfigurationService.Business.Devices>(tenantName))
        {
          csDevices = new CSDevices(devices.DeviceList)
          {
            TenantName = tenantName
          };
        }
        csDevices.Devices.ForEach(d => d.PrepareForConsumption(tenantName));

        Logger.Info("<< GetDevicesForTenant", TraceCategory);

        return csDevices;
      }
      catch (Exception ex)
      {
        Logger.Error("GetDevicesForTenant: {0}", TraceCategory, ex.ToString());
        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.INVALID_DEVICE_DETAILS));
      }
    }

    //override the base implementation to make it thread safe
    public override void Unregister(string clientIdentifier)
    {
      lock(lck)
        base.Unregister(clientIdentifier);
    }

    /// <summary>
    /// Treats the incoming set as the tenant's full device list. Stored devices missing from it are
    /// removed, changed devices are added or updated, and subscribers then receive the added and
    /// modified devices and the removed GUIDs. The access check and GUID validation come before the
    /// try block, so their faults reach the caller without being wrapped in SaveDeviceFailure.
    /// </summary>
    public void setDevicesForTenant(String tenantName, CSDevices devices)
    {
      Logger.Info(">> SetDevicesForTenant: Saving devices for tenant {0}", TraceCategory, tenantName);

      ThrowIfAccessDenied(tenantName);

      foreach (var device in devices.Devices)
      {
        // A single device without a GUID stops the whole save before the store is touched.
        if (string.IsNullOrEmpty(device.Guid))
        {
          Logger.Error(">> SetDevicesForTenant: Invalid device details: Friendly name [{0}], Guid [{1}], Parent Guid [{2}]", TraceCategory, device.FriendlyName, device.Guid, device.ParentGuid);
          throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.INVALID_GROUP_DETAILS));
        }
      }


      try
      {
        List<Device> addedDevices = new List<Device>();
        List<Device> modifiedDevices = new List<Device>();
        IEnumerable<Device> deleted;
        using (LANDETRO.SEP.Core.ConfigurationService.Business.Devices connectorDevices = GetNewConnection<LANDETRO.SEP.Core.ConfigurationService.Business.Devices>(tenantName))
        {
          deleted = connectorDevices.DeviceList.Where(d => devices.Devices.Contains(d) == false);
          // For each removed device, its patch approvals, services and exclusion entries are
          // deleted before the device row itself.
          foreach (var item in deleted)
          {
            connectorDevices.RemovePatchApprovalsForDevice(item);
            connectorDevices.RemoveServicesForDevice(item);
            connectorDevices.RemoveExclusionEntriesForDevice(item);
            connectorDevices.RemoveDevice(item);
          }
          foreach (var device in devices.Devices)
          {
            if (device.EntityChanged)
            {
              // Devices are matched against the store by GUID, so a device whose friendly name
              // was edited still resolves to its stored row. A device with a new GUID is still
              // matched by friendly name, so a name already stored is not added twice.
              Device connDevice = connectorDevices.FindDevicesByGuids(new[] { device.Guid }).FirstOrDefault() ?? connectorDevices.FindDevice(device.FriendlyName);
              // For example, suppose an incoming changed device has a new GUID but a friendly name
              // already stored. If the match has a non-zero Id, the device is updated. If the
              // match has Id 0, it is only logged as a duplicate and is neither added nor updated.
              if (connDevice != null)
              {
                if (connDevice.Id != 0)
                {
                  modifiedDevices.Add(device);
                }
                else
                {
                  Logger.Warn("Duplicate device detected", TraceCategory);
                }
              }
              else
              {
                addedDevices.Add(device);
              }
            }
          }
          if (addedDevices.Count > 0)
            connectorDevices.AddDevices(addedDevices);
          if (modifiedDevices.Count > 0)
            connectorDevices.UpdateDevices(modifiedDevices);
        }

        ConfigurationServiceEventArgs<Device> changes = new ConfigurationServiceEventArgs<Device>();
        // Devices are prepared for the tenant after the connection is closed, right before they
        // are put into the event.
        addedDevices.ForEach(d => d.PrepareForConsumption(tenantName));
        modifiedDevices.ForEach(d => d.PrepareForConsumption(tenantName));
        changes.Changes.Added = addedDevices;
        changes.Changes.Modified = modifiedDevices;
        changes.Changes.Removed = (from d in deleted select d.Guid).ToList();
        // An event is sent only when at least one list is non-empty. It is sent under lck, as in
        // SetDevicesForGroup.
        if (changes.Changes.Added.Count > 0 || changes.Changes.Modified.Count > 0 || changes.Changes.Removed.Count > 0)
        {
          lock (lck)
            this.GetAuthorizedSubscribersForTenant(tenantName)
                .ForEach(subscriber => subscriber.OnDevicesChanged(changes, tenantName));
        }

        Logger.Info("<< SetDevicesForTenant", TraceCategory);
      }
      catch (Exception
             ex)
      {
        Logger.Error("SetDevicesForTenant: {0}", TraceCategory, ex.ToString());
        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.SaveDeviceFailure));
      }
    }

    /// <summary>
    /// The public entry point requires exclusive access, then runs the same save logic as
    /// setDevicesForTenant.
    /// </summary>
    public void SetDevicesForTenant(String tenantName, CSDevices devices)
    {
      ThrowIfNotExclusiveAccess();

      setDevicesForTenant(tenantName, devices);
    }
    #endregion Devices

    #region Database store

    /// <summary>
    /// Only SYSTEM callers may read this. The result is built from the tenantConfigs field, and a
    /// failure while building it becomes a DatabaseConfigNotAvailable fault.
    /// </summary>
    public CSDatabaseConfig GetDatabaseConfig()
    {
      if (!IsSystem)
      {
        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.AccessDenied));
      }

      try
      {
        return new CSDatabaseConfig(tenantConfigs);
      }
      catch (Exception ex)
      {
        Logger.Error("GetStore: {0}", TraceCategory, ex.ToString());
        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.DatabaseConfigNotAvailable));
      }
    }
    
    #endregion

    #region RBAC
    /// <summary>
    /// Follows the same pattern as GetDevices. SYSTEM gets one case-insensitive entry per
    /// provisioned tenant, other callers get only their own tenant, and every exception becomes an
    /// RBAC_INVALID_DETAILS fault.
    /// </summary>
    public Dictionary<string, CSRoleBasedAccess> GetRoleBasedAccess()
    {
      Dictionary<string, CSRoleBasedAccess> roleBasedAccessMap = new Dictionary<string, CSRoleBasedAccess>(StringComparer.InvariantCultureIgnoreCase);

      try
      {
        //If SYSTEM getting RBAC, return RBAC for all tenants
        if (IsSystem)
        {
          Logger.Info("GetRoleBasedAccess: Caller is [SYSTEM], returning RBAC for all tenants", TraceCategory);

          using (var provisioningClient = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.Forms))
          {
            List<string> tenantNames = provisioningClient.Client.GetTenantNames().ToList();
            foreach (string tenantName in tenantNames)
            {
              CSRoleBasedAccess tenantRBAC = GetRoleBasedAccessForTenant(tenantName);
              roleBasedAccessMap.Add(tenantName, tenantRBAC);
            }
          }

          return roleBasedAccessMap;
        }

        string tenant = GetTenantNameFromIdentity();
        CSRoleBasedAccess roleBasedAccess = GetRoleBasedAccessForTenant(tenant);
        roleBasedAccessMap.Add(roleBasedAccess.TenantName, roleBasedAccess);

        return roleBasedAccessMap;
      }
      catch (Exception ex)
      {
        Logger.Error("GetRoleBasedAccess: {0}", TraceCategory, ex.ToString());
        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.RBAC_INVALID_DETAILS));
      }
    }

    /// <summary>
    /// As with SetDevices, a caller in the "System" role is refused, and the tenant comes from the
    /// caller's identity. Unlike SetDevicesForTenant, SetRoleBasedAccessForTenant has no
    /// exclusive-access check.
    /// </summary>
    public void SetRoleBasedAccess(CSRoleBasedAccess roleBasedAccess)
    {
      if (Thread.CurrentPrincipal.IsInRole("System"))
      {
        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.AccessDenied));
      }

      try
      {
        string tenantName = GetTenantNameFromIdentity();
        SetRoleBasedAccessForTenant(tenantName, roleBasedAccess);
      }
      catch (Exception ex)
      {
        Logger.Error("SetRoleBasedAccess: {0}", TraceCategory, ex.ToString());
        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.SaveRbacFailure));
      }
    }

    /// <summary>
    /// Reads roles, permissions, role assignments and group-role relations on one connection,
    /// prepares each entity for the tenant, and combines them into one CSRoleBasedAccess labelled
    /// with the tenant name.
    /// </summary>
    public CSRoleBasedAccess GetRoleBasedAccessForTenant(string tenantName)
    {
      ThrowIfAccessDenied(tenantName);

      Logger.Info(">> GetRoleBasedAccessForTenant: Loading role based access data for tenant {0}", TraceCategory, tenantName);

      try
      {
        CSRoleBasedAccess roleBasedAccess;
        using (LANDETRO.SEP.Core.ConfigurationService.Business.RoleBasedAccess rbaConn = GetNewConnection<LANDETRO.SEP.Core.ConfigurationService.Business.RoleBasedAccess>(tenantName))
        {
          List<Role> roles = rbaConn.Roles;
          List<Permission> permissions = rbaConn.Permissions;
          List<RoleAssignment> roleAssignments = rbaConn.RoleAssignments;
          List<GroupRoleRelation> groupRoleRelations = rbaConn.GroupRoleRelations;

          //prepare entities for consumption
          roles.ForEach(r => r.PrepareForConsumption(tenantName));
          permissions.ForEach(p => p.PrepareForConsumption(tenantName));
          roleAssignments.ForEach(ra => ra.PrepareForConsumption(tenantName));
          groupRoleRelations.ForEach(grr => grr.PrepareForConsumption(tenantName));

          roleBasedAccess = new CSRoleBasedAccess(roles, permissions, roleAssignments, groupRoleRelations)
          {
            TenantName = tenantName
          };

          Logger.Info("<< GetRoleBasedAccessForTenant", TraceCategory);
        }

        return roleBasedAccess;
      }
      catch (Exception ex)
      {
        Logger.Error("GetRoleBasedAccessForTenant: {0}", TraceCategory, ex.ToString());
        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.RBAC_INVALID_DETAILS));
      }
    }

    /// <summary>
    /// The null check comes first, so a null argument raises ArgumentNullException instead of a
    /// fault. The access check and role GUID validation also run outside the try block. The actual
    /// saving is done by ProcessRoleBasedAccess on a single connection.
    /// </summary>
    public void SetRoleBasedAccessForTenant(string tenantName, CSRoleBasedAccess roleBasedAccess)
    {
      if (roleBasedAccess == null)
      {
        throw new ArgumentNullException("roleBasedAccess");
      }

      ThrowIfAccessDenied(tenantName);

      Logger.Info(">> SetRoleBasedAccessForTenant: Saving role and permissions for tenant {0}", TraceCategory, tenantName);

      foreach (var role in roleBasedAccess.Roles)
      {
        if (string.IsNullOrWhiteSpace(role.Guid))
        {
          Logger.Error(">> SetRoleBasedAccessForTenant: Invalid role details: GUID [{0}]", TraceCategory, role.Guid);
          throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.INVALID_GROUP_DETAILS));
        }
      }

      try
      {
        using (LANDETRO.SEP.Core.ConfigurationService.Business.RoleBasedAccess rbaConn = GetNewConnection<LANDETRO.SEP.Core.ConfigurationService.Business.RoleBasedAccess>(tenantName))
        {
          this.ProcessRoleBasedAccess(tenantName, roleBasedAccess, rbaConn);
        }

        Logger.Info("<< SetRoleBasedAccessForTenant", TraceCategory);
      }
      catch (Exception ex)
      {
        Logger.Error("SetRoleBasedAccessForTenant: {0}", TraceCategory, ex.ToString());
        // Unlike the other handlers in this file, this fault keeps the original exception attached
        // to the SEPConfigurationException.
        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.SaveRbacFailure, ex));
      }
    }
    #endregion RBAC
  }
}
